/*
 * Turns a decimal amount into Polish words without diacritics, with the złoty part spelled out and
 * the grosze given as digits over 100. KwotaSlownie handles the sign and zero, LiczbaSlownie
 * splits off the billion, million and thousand groups, GrupaSlownie spells each group of three
 * digits from the word tables, and FormaSlowa picks the plural form.
 */
using System;

namespace Desktop2.ViewModels
{
    /// <summary>
    /// Helper zmieniający kwotę wyrażoną w decimal na format tekstowy polski.
    ///
    /// Format: "jeden tysiac dwiescie trzydziesci cztery zl 56/100"
    /// </summary>
    public static class KwotaSlownieHelper
    {
        /// <summary>
        /// The index is the units digit; index 0 is empty so that a zero digit adds no word.
        /// </summary>
        private static readonly string[] jednosci = new string[]
        {
            "", "jeden", "dwa", "trzy", "cztery", "piec", "szesc", "siedem", "osiem", "dziewiec"
        };
        /// <summary>
        /// Used instead of the tens and units tables when the tens digit is 1, indexed by the units
        /// digit, so 14 uses index 4.
        /// </summary>
        private static readonly string[] nastki = new string[]
        {
            "dziesiec", "jedenascie", "dwanascie", "trzynascie", "czternascie",
            "pietnascie", "szesnascie", "siedemnascie", "osiemnascie", "dziewietnascie"
        };
        private static readonly string[] dziesiatki = new string[]
        {
            "", "dziesiec", "dwadziescia", "trzydziesci", "czterdziesci",
            "piecdziesiat", "szescdziesiat", "siedemdziesiat", "osiemdziesiat", "dziewiecdziesiat"
        };
        private static readonly string[] setki = new string[]
        {
            "", "sto", "dwiescie", "trzysta", "czterysta", "piecset",
            "szescset", "siedemset", "osiemset", "dziewiecset"
        };

        /// <summary>
        /// Example: 1234.56 splits into 1234 and 56, and the thousands branch gives "jeden tysiac
        /// dwiescie trzydziesci cztery zl 56/100".
        /// </summary>
        public static string KwotaSlownie(decimal kwota)
        {
            if (kwota == 0m)
                return "zero zlotych 00/100";

            int calkowite = (int)Math.Floor(Math.Abs(kwota));
            // Grosze are the fraction times 100, rounded by Math.Round's default to-even rule, so
            // 0.125 becomes 12.
            int grosze = (int)Math.Round((Math.Abs(kwota) - calkowite) * 100m);

            string wynik = "";
            if (kwota < 0)
                wynik = "minus ";

            if (calkowite == 0)
            {
                wynik += "zero";
            }
            else
            {
                // Trim removes the trailing space that LiczbaSlownie leaves when a lower group is
                // zero, as in 2000.
                wynik += LiczbaSlownie(calkowite).Trim();
            }

            wynik += " zl " + grosze.ToString("00") + "/100";

            return wynik;
        }

        /// <summary>
        /// Handles billions, millions and one group of thousands. The thousands part goes through GrupaSlownie
        /// too, which indexes setki only for values up to 999.
        /// </summary>
        private static string LiczbaSlownie(int n)
        {
            if (n == 0)
                return "";

            // Each large group is spelled by GrupaSlownie and the remainder recurses; a zero
            // remainder gives an empty string.
            if (n >= 1000000000)
                return GrupaSlownie(n / 1000000000) + " " + FormaSlowa(n / 1000000000, "miliard", "miliardy", "miliardow") + " " + LiczbaSlownie(n % 1000000000);

            if (n >= 1000000)
                return GrupaSlownie(n / 1000000) + " " + FormaSlowa(n / 1000000, "milion", "miliony", "milionow") + " " + LiczbaSlownie(n % 1000000);

            if (n >= 1000)
            {
                int tysiace = n / 1000;
                int reszta = n % 1000;

                string tysiaceSlownie = GrupaSlownie(tysiace);
                string słowoT = "tysiecy";

                // Plural of tysiac: 1 gives tysiac and 2 to 4 give tysiace; otherwise a last digit
                // of 2 to 4 gives tysiace unless the last two digits are 10 to 20, so 22 gives
                // tysiace while 12 and 25 give tysiecy.
                if (tysiace == 1)
                    słowoT = "tysiac";
                else if (tysiace >= 2 && tysiace <= 4)
                    słowoT = "tysiace";
                else
                {
                    int ostatniel = tysiace % 10;
                    int ostatnien = tysiace % 100;
                    if (ostatnien < 10 || ostatnien > 20)
                    {
                        if (ostatniel >= 2 && ostatniel <= 4)
                            słowoT = "tysiace";
                    }
                }

                return tysiaceSlownie + " " + słowoT + " " + GrupaSlownie(reszta);
            }

            return GrupaSlownie(n);
        }

        /// <summary>
        /// Spells 1 to 999 as the hundreds word, then either a nastki word or the tens and units
        /// words; Trim drops the outer spaces left by empty table entries, as in 20.
        /// </summary>
        private static string GrupaSlownie(int n)
        {
            if (n == 0)
                return "";

            string wynik = "";

            int setkiN = n / 100;
            int dziesiatkiN = (n % 100) / 10;
            int jednostkiN = n % 10;

            wynik += setki[setkiN];

            if (dziesiatkiN == 1)
            {
                wynik += " " + nastki[jednostkiN];
                return wynik.Trim();
            }

            wynik += " " + dziesiatki[dziesiatkiN];
            wynik += " " + jednosci[jednostkiN];

            return wynik.Trim();
        }

        /// <summary>
        /// Uses the same rule as the thousands branch, but only exactly 1 takes the singular: 3 and
        /// 23 give the second form, while 21 and 13 give the third.
        /// </summary>
        private static string FormaSlowa(int n, string jeden, string dwaCztery, string piecWiecej)
        {
            if (n == 1)
                return jeden;
            int ostatnia = n % 10;
            int ostatnieDwie = n % 100;
            if (ostatnia >= 2 && ostatnia <= 4 && (ostatnieDwie < 10 || ostatnieDwie > 20))
                return dwaCztery;
            return piecWiecej;
        }
    }
}
