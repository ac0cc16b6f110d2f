/*
 * Reads JPK_FA sales invoices from an XML file into JpkFaFakturaImport objects with their rows,
 * and splits the raw buyer address into street, postal code and town. SprawdzWariant is an
 * optional pre-check: it returns a warning text when the namespace or variant differs from the
 * expected ones, returns null otherwise, and leaves load errors to Parsuj. Parsuj throws for a
 * missing file, bad XML or no Faktura element, then links FakturaWiersz rows to each invoice by
 * document number. Elements are matched by local name only, and missing values become null text,
 * null dates or zero amounts rather than errors.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Desktop2.Helpers
{
    /// <summary>
    /// Pojedynczy wiersz faktury z pliku JPK_FA(4).
    /// </summary>
    public sealed class JpkFaWierszImport
    {
        public string? Nazwa { get; set; }
        public string? Jm { get; set; }
        public decimal Ilosc { get; set; }
        public decimal CenaNetto { get; set; }
        public decimal CenaBrutto { get; set; }
        public decimal WartoscNetto { get; set; }
        public decimal WartoscBrutto { get; set; }

        /// <summary>0, 5, 8, 23 lub "zw" / "np" / "oo" (odwrotne obciazenie).</summary>
        public string? StawkaVat { get; set; }
    }

    /// <summary>
    /// Faktura sprzedazowa odtworzona ze znacznika &lt;Faktura&gt; pliku JPK_FA(4).
    /// </summary>
    public sealed class JpkFaFakturaImport
    {
        public string? NumerDokumentu { get; set; }
        public DateTime? DataWystawienia { get; set; }
        public DateTime? DataSprzedazy { get; set; }

        public string? NabywcaNazwa { get; set; }
        public string? NabywcaNIP { get; set; }
        public string? NabywcaAdres { get; set; } // P_3B, surowy - do rozbicia przez RozbijAdresP3B

        public string? SprzedawcaNIP { get; set; }
        public string? KodWaluty { get; set; }
        public string? NrZamowienia { get; set; }

        /// <summary>"Razem do zaplaty" z JPK (P_15).</summary>
        public decimal BruttoZJpk { get; set; }

        /// <summary>
        /// True, gdy w ktoryms wierszu wypelniona jest cena brutto (P_9B) - ceny z VAT.
        /// False - ceny netto.
        /// </summary>
        public bool CenyWBrutto { get; set; }

        /// <summary>
        /// Parsuj fills this with the rows whose P_2B equals this invoice's number, in document
        /// order.
        /// </summary>
        public List<JpkFaWierszImport> Wiersze { get; } = new List<JpkFaWierszImport>();
    }

    /// <summary>
    /// Czyta plik JPK_FA(4) i odtwarza z niego faktury sprzedazowe ze znacznikow
    /// Faktura + FakturaWiersz. Odczyt "po prostu", bez walidacji XSD. Brak elementu nie wywraca
    /// parsowania - dane, ktorych zabraklo, sa puste/zero.
    /// </summary>
    public static class ImportJpkFaService
    {
        /// <summary>
        /// Compared case-insensitively with the root namespace, and only in SprawdzWariant; Parsuj
        /// matches by local name and ignores namespaces.
        /// </summary>
        private const string NamespaceJpkFa4 = "http://jpk.mf.gov.pl/wzor/2022/02/17/02171/";

        /// <summary>
        /// Sprawdza, czy wskazany plik jest poprawnym JPK_FA(4). Zwraca null gdy wszystko
        /// sie zgadza albo gdy nie da sie zweryfikowac (plik nie istnieje / jest niepoprawny -
        /// to obsluguje Parsuj); w przeciwnym razie opisuje wykryta nieprawidlowosc.
        /// </summary>
        public static string? SprawdzWariant(string sciezkaXml)
        {
            // A missing file, unreadable XML or an empty root returns null. The caller then goes
            // on to Parsuj, which reports the problem as an exception.
            if (string.IsNullOrWhiteSpace(sciezkaXml) || !File.Exists(sciezkaXml))
                return null;

            XDocument doc;
            try { doc = XDocument.Load(sciezkaXml); }
            catch { return null; /* blad odczytu obsluguje Parsuj */ }
            if (doc.Root == null) return null;

            // The namespace is taken from the root only. KodFormularza and WariantFormularza are
            // searched anywhere in the tree, and the first match wins.
            string ns = doc.Root.Name.NamespaceName ?? string.Empty;
            XElement? kodFormularza = doc.Descendants()
                .FirstOrDefault(e => LocalName(e) == "KodFormularza");
            string kodSystemowy = kodFormularza?.Attribute("kodSystemowy")?.Value ?? string.Empty;
            string wersjaSchemy = kodFormularza?.Attribute("wersjaSchemy")?.Value ?? string.Empty;
            string wariant = doc.Descendants()
                .FirstOrDefault(e => LocalName(e) == "WariantFormularza")?.Value?.Trim() ?? string.Empty;

            bool nsOk = string.Equals(ns, NamespaceJpkFa4, StringComparison.OrdinalIgnoreCase);
            // The variant text must be exactly "4" after trimming, so "04" counts as a different
            // variant.
            bool wariantOk = wariant == "4";

            // Nie wykryto zadnego JPK_FA (ani naglowka, ani wariantu, ani namespace) - to nie
            // jest plik do zweryfikowania; blad odczytu/wykrycia obsluguje Parsuj (wyjatek).
            if (kodFormularza == null && string.IsNullOrEmpty(wariant) && string.IsNullOrEmpty(ns))
                return null;

            // Both checks must pass. The right namespace with variant "3", or variant 4 in another
            // namespace, still yields a warning.
            if (nsOk && wariantOk) return null; // plik we wlasciwym wariancie

            var szczegoly = new List<string>();
            if (!string.IsNullOrEmpty(kodSystemowy)) szczegoly.Add("kod systemowy: " + kodSystemowy);
            if (!string.IsNullOrEmpty(wariant)) szczegoly.Add("wariant: " + wariant);
            if (!string.IsNullOrEmpty(wersjaSchemy)) szczegoly.Add("wersja schemy: " + wersjaSchemy);
            if (!string.IsNullOrEmpty(ns)) szczegoly.Add("namespace: " + ns);
            // Reached only when KodFormularza exists without attributes and there is neither a
            // variant nor a namespace, because a file lacking all three returned null above.
            if (szczegoly.Count == 0) szczegoly.Add("brak naglowka JPK w pliku");

            // The message only warns; it does not stop Parsuj from reading the file.
            return "Wykryto plik, ktory nie jest JPK_FA w wariancie 4:" +
                   Environment.NewLine + "  " +
                   string.Join(Environment.NewLine + "  ", szczegoly) +
                   Environment.NewLine + Environment.NewLine +
                   "Oczekiwano: kod systemowy \"JPK_FA (4)\", wariant 4, wersja schemy \"1-0\"." +
                   Environment.NewLine +
                   "Dane moga zostac zaimportowane niekompletnie.";
        }

        /// <summary>
        /// Throws FileNotFoundException for a missing path. Throws InvalidDataException wrapping
        /// the load error for bad XML, and also when no Faktura element exists. Otherwise returns
        /// one entry per Faktura in document order.
        /// </summary>
        public static List<JpkFaFakturaImport> Parsuj(string sciezkaXml)
        {
            if (string.IsNullOrWhiteSpace(sciezkaXml) || !File.Exists(sciezkaXml))
                throw new FileNotFoundException("Nie znaleziono pliku JPK_FA(4) do zaimportowania.", sciezkaXml ?? string.Empty);

            XDocument doc;
            try { doc = XDocument.Load(sciezkaXml); }
            catch (Exception ex) { throw new InvalidDataException("Plik nie jest poprawnym dokumentem XML: " + ex.Message, ex); }

            if (doc.Root == null)
                throw new InvalidDataException("Plik XML jest pusty lub uszkodzony.");

            // Bezpieczne wyszukiwanie znacznikow niezaleznie od namespace'u (jest 'tns', ale
            // parser nie powinien na to zakladac - to odczyt "po prostu").
            var faktury = doc.Descendants()
                .Where(e => LocalName(e) == "Faktura")
                .ToList();
            if (faktury.Count == 0)
                throw new InvalidDataException("W pliku nie znaleziono zadnej faktury (element 'Faktura'). Upewnij sie, ze to plik JPK_FA w wariancie 4.");

            // All rows are collected once and rescanned for every invoice, so the work grows with
            // invoices times rows.
            var wiersze = doc.Descendants()
                .Where(e => LocalName(e) == "FakturaWiersz")
                .ToList();

            var wynik = new List<JpkFaFakturaImport>();
            foreach (var fEl in faktury)
            {
                // Fields come from direct children of Faktura only; a missing child gives null
                // text, a null date or 0.
                var item = new JpkFaFakturaImport
                {
                    NumerDokumentu = ChildText(fEl, "P_2A"),
                    DataWystawienia = ParsujDate(ChildText(fEl, "P_1")),
                    DataSprzedazy = ParsujDate(ChildText(fEl, "P_6")),
                    NabywcaNazwa = ChildText(fEl, "P_3A"),
                    NabywcaAdres = ChildText(fEl, "P_3B"),
                    NabywcaNIP = OczyscNIP(ChildText(fEl, "P_5B")),
                    SprzedawcaNIP = OczyscNIP(ChildText(fEl, "P_4B")),
                    KodWaluty = ChildText(fEl, "KodWaluty"),
                    BruttoZJpk = ParsujDecimal(ChildText(fEl, "P_15"))
                };

                // The trimmed number is the join key. An invoice without P_2A gets "" and so
                // collects every row whose P_2B is missing or blank.
                string? nrDok = (item.NumerDokumentu ?? string.Empty).Trim();
                foreach (var wEl in wiersze)
                {
                    // 1:N, powiazanie przez P_2B (numer faktury) - nie przez kolejnosc XML.
                    if (!string.Equals((ChildText(wEl, "P_2B") ?? string.Empty).Trim(), nrDok, StringComparison.Ordinal))
                        continue;

                    // CenaBrutto is 0 when P_9B is absent. A non-zero value in any matching row
                    // sets CenyWBrutto on the invoice and nothing resets it, so an invoice without
                    // rows stays false.
                    var pojedynczy = new JpkFaWierszImport
                    {
                        Nazwa = ChildText(wEl, "P_7"),
                        Jm = ChildText(wEl, "P_8A"),
                        Ilosc = ParsujDecimal(ChildText(wEl, "P_8B")),
                        CenaNetto = ParsujDecimal(ChildText(wEl, "P_9A")),
                        CenaBrutto = ParsujDecimal(ChildText(wEl, "P_9B")),
                        WartoscNetto = ParsujDecimal(ChildText(wEl, "P_11")),
                        WartoscBrutto = ParsujDecimal(ChildText(wEl, "P_11A")),
                        StawkaVat = NormalizujStawke(ChildText(wEl, "P_12"))
                    };
                    // Kolumna "brutto" wypelniona -> ceny z VAT - zachowujemy to jako CenyWBrutto.
                    if (!string.IsNullOrWhiteSpace(ChildText(wEl, "P_9B")) && pojedynczy.CenaBrutto != 0m)
                        item.CenyWBrutto = true;

                    item.Wiersze.Add(pojedynczy);
                }

                wynik.Add(item);
            }

            return wynik;
        }

        /// <summary>
        /// Wyciaga kod pocztowy (00-000) z pola P_3B i dzieli reszte na "Ulica, Miejscowosc".
        /// </summary>
        public static JpkFaAdres RozbijAdresP3B(string? p3b)
        {
            // Example: "A, B, 12-345 C" gives Ulica "B", KodPocztowy "12-345" and Miejscowosc "C".
            // Only the text after the last comma before the code becomes Ulica.
            var wynik = new JpkFaAdres { Ulica = string.Empty, KodPocztowy = string.Empty, Miejscowosc = string.Empty };
            string s = (p3b ?? string.Empty).Trim();
            // Text shorter than six characters cannot contain a code, so all of it goes to Ulica.
            if (s.Length < 6)
            {
                wynik.Ulica = s;
                return wynik;
            }

            int kodIdx = ZnajdzKodPocztowy(s);
            // Without a code, the whole trimmed text is kept as Ulica and the other two parts stay
            // empty.
            if (kodIdx < 0)
            {
                wynik.Ulica = s;
                return wynik;
            }

            // A code at index 0 leaves Ulica empty.
            string przedKodem = kodIdx > 0 ? s.Substring(0, kodIdx) : string.Empty;
            przedKodem = przedKodem.TrimEnd(',', ' ', '\t');
            int ostatniPrzecinek = przedKodem.LastIndexOf(',');
            wynik.Ulica = ostatniPrzecinek >= 0
                ? przedKodem.Substring(ostatniPrzecinek + 1).Trim()
                : przedKodem.Trim();
            wynik.KodPocztowy = s.Substring(kodIdx, 6);
            // Everything after the six code characters, minus leading commas and blanks, becomes
            // Miejscowosc.
            string po = kodIdx + 6 <= s.Length ? s.Substring(kodIdx + 6) : string.Empty;
            po = po.TrimStart(',', ' ', '\t');
            wynik.Miejscowosc = po.Trim();
            return wynik;
        }

        /// <summary>
        /// Returns the first index of digit, digit, '-', three digits, or -1 if there is none. The
        /// pattern may sit inside a longer run: "123-4567" matches at index 1 as "23-456".
        /// </summary>
        private static int ZnajdzKodPocztowy(string s)
        {
            for (int i = 0; i <= s.Length - 6; i++)
            {
                if (s[i + 2] == '-' &&
                    char.IsDigit(s[i]) && char.IsDigit(s[i + 1]) &&
                    char.IsDigit(s[i + 3]) && char.IsDigit(s[i + 4]) && char.IsDigit(s[i + 5]))
                    return i;
            }
            return -1;
        }

        // ---- helpery ----
        private static string LocalName(XElement e) => e?.Name?.LocalName ?? string.Empty;

        /// <summary>
        /// Returns null when no direct child has that local name, and trimmed text otherwise; only
        /// the first match is used.
        /// </summary>
        private static string? ChildText(XElement parent, string localName)
            => parent?.Elements().FirstOrDefault(e => LocalName(e) == localName)?.Value?.Trim();

        /// <summary>
        /// Tries the exact yyyy-MM-dd form first, then invariant parsing, then the current culture;
        /// anything else gives null.
        /// </summary>
        private static DateTime? ParsujDate(string? raw)
        {
            if (string.IsNullOrWhiteSpace(raw)) return null;
            raw = raw.Trim();
            if (DateTime.TryParseExact(raw, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)) return d;
            if (DateTime.TryParse(raw, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return d;
            if (DateTime.TryParse(raw, out d)) return d;
            return null;
        }

        /// <summary>
        /// The first attempt rejects thousands separators, so "1,5" is not read as 15. It fails
        /// there, and the second attempt reads it as "1.5". Unparseable text gives 0, the same as a
        /// missing value.
        /// </summary>
        private static decimal ParsujDecimal(string? raw)
        {
            if (string.IsNullOrWhiteSpace(raw)) return 0m;
            raw = raw.Trim();
            if (decimal.TryParse(raw, NumberStyles.Any & ~NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var v)) return v;
            if (decimal.TryParse(raw.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out v)) return v;
            return 0m;
        }

        /// <summary>
        /// Strips dashes and spaces, so "111-222-33-44" becomes "1112223344"; blank input gives an
        /// empty string.
        /// </summary>
        private static string OczyscNIP(string? nip)
        {
            if (string.IsNullOrWhiteSpace(nip)) return string.Empty;
            return nip.Replace("-", string.Empty).Replace(" ", string.Empty).Trim();
        }

        /// <summary>
        /// Blank input and text without digits both become "23". The listed spellings map to "zw",
        /// "np" or "oo"; otherwise only the digits are kept, so "8%" becomes "8".
        /// </summary>
        private static string NormalizujStawke(string? p12)
        {
            string s = (p12 ?? string.Empty).Trim().ToLowerInvariant();
            if (string.IsNullOrEmpty(s)) return "23";
            if (s == "zw" || s == "zw.") return "zw";
            if (s == "np" || s == "np." || s == "np i" || s == "np ii") return "np";
            if (s == "oo" || s == "o.o." || s == "odb*") return "oo";
            string cyfry = new string(s.Where(char.IsDigit).ToArray());
            return string.IsNullOrEmpty(cyfry) ? "23" : cyfry;
        }
    }
}
