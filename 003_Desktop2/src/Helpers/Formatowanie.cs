/*
 * Spells integers in Polish words and picks the grammatical form of a currency name that agrees
 * with a number, for amounts in words on printouts. LiczbaSlownie cuts the number into three-digit
 * groups starting from the lowest and spells each group with GrupaSlownie. For the thousand,
 * million and billion groups it adds a scale word whose form Forma chooses from that group.
 * WalutaSlownie uses the same Forma, so the number and the currency name agree. The word arrays
 * are indexed directly by digit.
 */
namespace Desktop2.Helpers
{
    /// <summary>
    /// Liczby i nazwy walut słownie (do kwot słownie na wydrukach).
    /// </summary>
    public static class Formatowanie
    {
        /// <summary>
        /// Index 0 is empty so that zero digits add no word; the Trim calls later remove the spaces
        /// this leaves behind.
        /// </summary>
        private static readonly string[] jednosci = { "", "jeden", "dwa", "trzy", "cztery", "pięć", "sześć", "siedem", "osiem", "dziewięć" };
        private static readonly string[] nastki = { "dziesięć", "jedenaście", "dwanaście", "trzynaście", "czternaście", "piętnaście", "szesnaście", "siedemnaście", "osiemnaście", "dziewiętnaście" };
        private static readonly string[] dziesiatki = { "", "dziesięć", "dwadzieścia", "trzydzieści", "czterdzieści", "pięćdziesiąt", "sześćdziesiąt", "siedemdziesiąt", "osiemdziesiąt", "dziewięćdziesiąt" };
        private static readonly string[] setki = { "", "sto", "dwieście", "trzysta", "czterysta", "pięćset", "sześćset", "siedemset", "osiemset", "dziewięćset" };
        // Formy: 1, 2-4, 5 i więcej.
        private static readonly string[][] rzedy =
        {
            new[] { "", "", "" },
            new[] { "tysiąc", "tysiące", "tysięcy" },
            new[] { "milion", "miliony", "milionów" },
            new[] { "miliard", "miliardy", "miliardów" }
        };

        /// <summary>
        /// Liczba całkowita słownie, np. 1234 - "jeden tysiąc dwieście trzydzieści cztery"; 0 - "zero".
        /// </summary>
        public static string LiczbaSlownie(int liczba)
        {
            // Zero needs its own case because the loop below would produce an empty string for it.
            if (liczba == 0)
                return "zero";
            string wynik = "";
            // Working in long lets int.MinValue be negated: -2147483648 becomes 2147483648, which
            // still fits. Four scale rows are enough because an int never goes past the billions.
            long n = liczba;
            if (n < 0)
            {
                wynik = "minus ";
                n = -n;
            }
            string slowa = "";
            int rzad = 0;
            while (n > 0)
            {
                // For 1234 the first pass gives group 234, "dwieście trzydzieści cztery". The
                // second pass gives group 1 at scale 1, "jeden tysiąc", which is placed in front.
                int grupa = (int)(n % 1000);
                // Empty groups are skipped, so 1000000 gives "jeden milion" with no word for the
                // zero thousands.
                if (grupa > 0)
                {
                    string tekst = GrupaSlownie(grupa);
                    if (rzad > 0)
                        tekst = (tekst + " " + rzedy[rzad][Forma(grupa)]).Trim();
                    slowa = (tekst + " " + slowa).Trim();
                }
                n /= 1000;
                rzad++;
            }
            return wynik + slowa;
        }

        /// <summary>
        /// Nazwa waluty w formie pasującej do liczby. Kod z kropką na początku (".PLN") oznacza
        /// jednostkę drobną (grosze, centy).
        /// </summary>
        public static string WalutaSlownie(int liczba, string kodWaluty)
        {
            string kod = (kodWaluty ?? "").Trim();
            // A leading dot switches to the minor unit and is removed before matching.
            bool drobne = kod.StartsWith(".");
            if (drobne)
                kod = kod.Substring(1);
            string[] formy;
            // Matching in upper case lets "zł", "Zł" and "pln" all match.
            switch (kod.ToUpperInvariant())
            {
                case "PLN":
                case "ZŁ":
                case "ZL":
                    formy = drobne ? new[] { "grosz", "grosze", "groszy" } : new[] { "złoty", "złote", "złotych" };
                    break;
                case "EUR":
                    formy = drobne ? new[] { "eurocent", "eurocenty", "eurocentów" } : new[] { "euro", "euro", "euro" };
                    break;
                case "USD":
                    formy = drobne ? new[] { "cent", "centy", "centów" } : new[] { "dolar", "dolary", "dolarów" };
                    break;
                case "GBP":
                    formy = drobne ? new[] { "pens", "pensy", "pensów" } : new[] { "funt", "funty", "funtów" };
                    break;
                case "CHF":
                    formy = drobne ? new[] { "centym", "centymy", "centymów" } : new[] { "frank", "franki", "franków" };
                    break;
                default:
                    // An unknown code is used as is for all three forms, and its minor unit
                    // becomes "/100".
                    formy = drobne ? new[] { "/100", "/100", "/100" } : new[] { kod, kod, kod };
                    break;
            }
            // E.g. 1 gives "złoty", 22 gives "złote", and 5 or 12 give "złotych".
            return formy[Forma(liczba)];
        }

        /// <summary>
        /// 0 - forma dla 1, 1 - dla 2-4 (bez 12-14), 2 - pozostałe.
        /// </summary>
        private static int Forma(long liczba)
        {
            // Negative numbers take the same form as their absolute value.
            liczba = System.Math.Abs(liczba);
            if (liczba == 1)
                return 0;
            long jedn = liczba % 10;
            long dzies = liczba % 100;
            // 23 gives 1 ("złote"), 13 gives 2 because 12-14 are excluded, and 21 gives 2 because
            // only exactly 1 takes form 0.
            if (jedn >= 2 && jedn <= 4 && (dzies < 12 || dzies > 14))
                return 1;
            return 2;
        }

        private static string GrupaSlownie(int n)
        {
            // n is 1..999 here. 115 gives "sto piętnaście" through the teens branch; 40 gives
            // "czterdzieści" once the empty hundreds and units are trimmed away.
            string wynik = setki[n / 100];
            int reszta = n % 100;
            if (reszta >= 10 && reszta < 20)
                return (wynik + " " + nastki[reszta - 10]).Trim();
            wynik = (wynik + " " + dziesiatki[reszta / 10]).Trim();
            return (wynik + " " + jednosci[reszta % 10]).Trim();
        }
    }
}
