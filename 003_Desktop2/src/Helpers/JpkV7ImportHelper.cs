/*
 * Reads a JPK_V7M XML file into flat register rows: one JpkV7WierszImport per SprzedazWiersz or
 * ZakupWiersz element, with sales rows first. Each row gets document data, GTU and procedure
 * flags, and a list of net/VAT amounts per rate built from the K_ columns. Sales columns are
 * mapped to fixed rates and merged by DodajStawke so each rate appears once. Purchase rows have no
 * rate column, so their amounts are pooled into one entry whose rate is inferred from the
 * VAT-to-net ratio. Elements are matched by local name, and missing values become null, empty or
 * zero.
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
    /// Kwoty przypadajace na jedna stawke VAT w rekordzie JPK_V7M (np. 23% -> netto/vat).
    /// </summary>
    public sealed class JpkV7StawkaKwota
    {
        /// <summary>
        /// Instances are immutable; DodajStawke merges amounts for a repeated rate by replacing the
        /// instance.
        /// </summary>
        public JpkV7StawkaKwota(string stawka, decimal netto, decimal vat)
        {
            Stawka = stawka;
            Netto = netto;
            this.Vat = vat;
        }

        public string Stawka { get; }
        public decimal Netto { get; }
        public decimal Vat { get; }
    }

    /// <summary>
    /// Wiersz JPK_V7M (ewidencja sprzedazy/zakupow) odtworzony ze znacznika SprzedazWiersz
    /// lub ZakupWiersz.
    /// </summary>
    public sealed class JpkV7WierszImport
    {
        public JpkV7TypWiersza Typ { get; set; }
        public string? NumerDokumentu { get; set; }
        public DateTime? DataWystawienia { get; set; }
        public DateTime? DataSprzedazy { get; set; }

        public string? KontrahentNazwa { get; set; }
        public string? KontrahentNIP { get; set; }

        /// <summary>Zakup: w wierszu wystepuja kwoty w K_40/K_41 (nabycie srodkow trwalych).</summary>
        public bool SrodkiTrwale { get; set; }

        /// <summary>Sprzedaz: dokument to faktura do paragonu (TypDokumentu=FP).</summary>
        public bool TypFP { get; set; }

        /// <summary>Pozycje GTU_01..GTU_13 ustawione na 1.</summary>
        public List<string> Gtu { get; } = new List<string>();

        /// <summary>Kody procedur (WSTO_EE, IED, TP, ...) ustawione na 1.</summary>
        public List<string> Procedury { get; } = new List<string>();

        /// <summary>
        /// Parsuj leaves at most one entry per rate string and never adds a pair where both amounts
        /// are zero.
        /// </summary>
        public List<JpkV7StawkaKwota> Stawki { get; } = new List<JpkV7StawkaKwota>();

        /// <summary>
        /// Sums are recomputed from Stawki on each access, so an empty list gives 0. At 23% with
        /// 100 net and 23 VAT, SumaBrutto is 123.
        /// </summary>
        public decimal SumaNetto => Stawki.Sum(s => s.Netto);
        public decimal SumaVat => Stawki.Sum(s => s.Vat);
        public decimal SumaBrutto => SumaNetto + SumaVat;
    }

    /// <summary>
    /// Czyta plik JPK_V7M i odtwarza z niego wiersze ewidencji sprzedazy i zakupow.
    /// Odczyt "po prostu" - bez walidacji XSD; brakujace/puste wartosci zostaja puste
    /// (bezpieczny parser, jak przy JPK_FA).
    /// </summary>
    public static class ImportJpkV7Service
    {
        /// <summary>
        /// Each tag is read as a direct child flag of a sales row; matches are added to Procedury
        /// in this order.
        /// </summary>
        private static readonly string[] ProceduryTagi =
        {
            "WSTO_EE", "IED", "TP", "TT_WNT", "TT_D", "MR_T", "MR_UZ", "I_42", "I_63", "B_SPV",
            "B_SPV_DOSTAWA", "B_MPV_PROWIZJA", "KorektaPodstawyOpodt"
        };

        /// <summary>
        /// Throws FileNotFoundException for a missing path. Throws InvalidDataException for
        /// unloadable XML or for a file with neither row type; one row type alone is enough.
        /// </summary>
        public static List<JpkV7WierszImport> Parsuj(string sciezkaXml)
        {
            if (string.IsNullOrWhiteSpace(sciezkaXml) || !File.Exists(sciezkaXml))
                throw new FileNotFoundException("Nie znaleziono pliku JPK_V7M do zaimportowania.", sciezkaXml ?? string.Empty);

            XDocument doc;
            try { doc = XDocument.Load(sciezkaXml); }
            catch (Exception ex) { throw new InvalidDataException("Plik nie jest poprawnym dokumentem XML: " + ex.Message, ex); }

            if (doc.Root == null)
                throw new InvalidDataException("Plik XML jest pusty lub uszkodzony.");

            // Rows are found anywhere in the tree by local name; elements outside the two row
            // types are not read.
            var wierszeSprzedazy = doc.Descendants().Where(e => LocalName(e) == "SprzedazWiersz").ToList();
            var wierszeZakupu = doc.Descendants().Where(e => LocalName(e) == "ZakupWiersz").ToList();
            if (wierszeSprzedazy.Count == 0 && wierszeZakupu.Count == 0)
                throw new InvalidDataException("W pliku nie znaleziono zadnego wiersza ewidencji (SprzedazWiersz/ZakupWiersz). Upewnij sie, ze to plik JPK_V7M.");

            var wynik = new List<JpkV7WierszImport>();
            // Output order is all sales rows in document order, then all purchase rows.
            foreach (var e in wierszeSprzedazy) wynik.Add(ParsujSprzedaz(e));
            foreach (var e in wierszeZakupu) wynik.Add(ParsujZakup(e));
            return wynik;
        }

        private static JpkV7WierszImport ParsujSprzedaz(XElement elem)
        {
            var item = new JpkV7WierszImport
            {
                Typ = JpkV7TypWiersza.Sprzedaz,
                NumerDokumentu = ChildText(elem, "DowodSprzedazy"),
                DataWystawienia = ParsujDate(ChildText(elem, "DataWystawienia")),
                DataSprzedazy = ParsujDate(ChildText(elem, "DataSprzedazy")),
                KontrahentNazwa = ChildText(elem, "NazwaKontrahenta"),
                KontrahentNIP = OczyscNIP(ChildText(elem, "NrKontrahenta"))
            };

            // Case is ignored, so "fp" also sets TypFP; any other or missing type leaves it false.
            if (string.Equals((ChildText(elem, "TypDokumentu") ?? string.Empty).Trim(), "FP", StringComparison.OrdinalIgnoreCase))
                item.TypFP = true;

            // GTU_01..GTU_13 (opcjonalne, <xs:choice>) - flaga = 1
            for (int i = 1; i <= 13; i++)
            {
                // The "00" format yields GTU_01 through GTU_13, matching the element names.
                string tag = "GTU_" + i.ToString("00", CultureInfo.InvariantCulture);
                if (FlagaUstawiona(elem, tag)) item.Gtu.Add(tag);
            }
            // Procedury sprzedazy (opcjonalne, <xs:choice>)
            foreach (var tag in ProceduryTagi)
                if (FlagaUstawiona(elem, tag)) item.Procedury.Add(tag);

            // Mapowanie kolumn K_* -> stawki VAT:
            //   K_15/K_16 = 5% (netto/vat), K_17/K_18 = 8%, K_19/K_20 = 23%,
            //   K_13, K_21, K_22 = stawka 0 (bez VAT), K_10 = zwolnione,
            //   K_23/K_24 = netto/vat wg stawki 23%.
            DodajStawke(item, "5", ChildDecimal(elem, "K_15"), ChildDecimal(elem, "K_16"));
            DodajStawke(item, "8", ChildDecimal(elem, "K_17"), ChildDecimal(elem, "K_18"));
            // K_19/K_20 here and K_23/K_24 below merge into one "23" entry; for example, 100/23
            // and 50/11.5 become 150/34.5.
            DodajStawke(item, "23", ChildDecimal(elem, "K_19"), ChildDecimal(elem, "K_20"));
            // K_13, K_21 and K_22 are summed into one "0" entry with VAT fixed at 0; K_10 alone
            // forms the "zw" entry.
            DodajStawke(item, "0", ChildDecimal(elem, "K_13"), 0m);
            DodajStawke(item, "zw", ChildDecimal(elem, "K_10"), 0m);
            DodajStawke(item, "0", ChildDecimal(elem, "K_21"), 0m);
            DodajStawke(item, "0", ChildDecimal(elem, "K_22"), 0m);
            DodajStawke(item, "23", ChildDecimal(elem, "K_23"), ChildDecimal(elem, "K_24"));
            return item;
        }

        private static JpkV7WierszImport ParsujZakup(XElement elem)
        {
            // DataSprzedazy is null for purchase rows, and DataZakupu is stored as
            // DataWystawienia.
            var item = new JpkV7WierszImport
            {
                Typ = JpkV7TypWiersza.Zakup,
                NumerDokumentu = ChildText(elem, "DowodZakupu"),
                DataWystawienia = ParsujDate(ChildText(elem, "DataZakupu")),
                DataSprzedazy = null,
                KontrahentNazwa = ChildText(elem, "NazwaDostawcy"),
                KontrahentNIP = OczyscNIP(ChildText(elem, "NrDostawcy"))
            };

            // Zakup: K_40/K_41 = netto/VAT nabycia srodkow trwalych, K_42/K_43 = netto/VAT
            // pozostalych nabyc. Stawka nie jest przechowywana w pliku - odtwarzana
            // z relacji vat/netto (23%, 8%, 5% lub 0%).
            decimal stTrwNetto = ChildDecimal(elem, "K_40");
            decimal stTrwVat = ChildDecimal(elem, "K_41");
            decimal pozostaleNetto = ChildDecimal(elem, "K_42");
            decimal pozostaleVat = ChildDecimal(elem, "K_43");
            // True when either fixed-asset amount is non-zero, negative values included.
            item.SrodkiTrwale = (stTrwNetto != 0m || stTrwVat != 0m);

            // Both groups are pooled into a single entry, so the fixed-asset split survives only
            // as the SrodkiTrwale flag.
            decimal nettoLacznie = stTrwNetto + pozostaleNetto;
            decimal vatLacznie = stTrwVat + pozostaleVat;
            // A row with all four amounts zero or missing keeps an empty Stawki list.
            if (nettoLacznie != 0m || vatLacznie != 0m)
                item.Stawki.Add(new JpkV7StawkaKwota(WyliczStawkeZakupu(nettoLacznie, vatLacznie), nettoLacznie, vatLacznie));
            return item;
        }

        private static void DodajStawke(JpkV7WierszImport w, string stawka, decimal netto, decimal vat)
        {
            // Pairs with both amounts zero are skipped, so absent columns add nothing.
            if (netto == 0m && vat == 0m) return;
            var istniejaca = w.Stawki.FirstOrDefault(s => s.Stawka == stawka);
            if (istniejaca != null)
            {
                // Remove-then-add moves the merged entry to the end. With only K_13, K_10 and K_21
                // filled, the order becomes "zw" then "0".
                w.Stawki.Remove(istniejaca);
                w.Stawki.Add(new JpkV7StawkaKwota(stawka, istniejaca.Netto + netto, istniejaca.Vat + vat));
            }
            else
            {
                w.Stawki.Add(new JpkV7StawkaKwota(stawka, netto, vat));
            }
        }

        /// <summary>
        /// W JPK_V7M wiersz zakupu nie przechowuje jawnego kodu stawki - odtwarzamy go z
        /// relacji kwota VAT / netto (22% traktowana jak 23%).
        /// </summary>
        private static string WyliczStawkeZakupu(decimal netto, decimal vat)
        {
            // Zero net or zero VAT gives "0", which also avoids dividing by zero.
            if (netto == 0m || vat == 0m) return "0";
            // The bands are: 21% and up gives "23", 6.5 up to 21 gives "8", 2.5 up to 6.5 gives
            // "5", and anything lower gives "0". For example, 200 net with 16 VAT is 8% and gives
            // "8". Mixed signs give a negative percent and therefore "0".
            decimal procent = (vat / netto) * 100m;
            if (procent >= 21m) return "23"; // 23% i (starsze historyczne) 22%
            if (procent >= 6.5m) return "8";
            if (procent >= 2.5m) return "5";
            return "0";
        }

        private static bool FlagaUstawiona(XElement parent, string localName)
        {
            string? raw = ChildText(parent, localName);
            // Only "1", or "true" in any case, counts as set; "0", "false" or an absent element do
            // not.
            return !string.IsNullOrWhiteSpace(raw) &&
                   (raw.Trim() == "1" || raw.Trim().Equals("true", StringComparison.OrdinalIgnoreCase));
        }

        // ---- helpery ----
        private static string LocalName(XElement? e) => e?.Name?.LocalName ?? string.Empty;

        /// <summary>
        /// Returns null for a null parent or when no direct child has that local name.
        /// </summary>
        private static string? ChildText(XElement? parent, string localName)
            => parent?.Elements().FirstOrDefault(e => LocalName(e) == localName)?.Value?.Trim();

        /// <summary>
        /// Missing or unparseable amounts become 0, indistinguishable from an explicit zero.
        /// </summary>
        private static decimal ChildDecimal(XElement parent, string localName)
            => ParsujDecimal(ChildText(parent, localName));

        /// <summary>
        /// Tries exact yyyy-MM-dd first, then invariant parsing, then the current culture; anything
        /// else gives null.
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
        /// A comma decimal such as "12,50" fails the first attempt, which forbids thousands
        /// separators. It then succeeds as "12.50" in the second attempt.
        /// </summary>
        private static decimal ParsujDecimal(string? raw)
        {
            if (string.IsNullOrWhiteSpace(raw)) return 0m;
            raw = raw.Trim();
            if (decimal.TryParse(raw, NumberStyles.Any & ~NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var v)) return v;
            if (decimal.TryParse(raw.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out v)) return v;
            return 0m;
        }

        private static string OczyscNIP(string? nip)
        {
            if (string.IsNullOrWhiteSpace(nip)) return string.Empty;
            // Dashes and spaces are removed before the "BRAK" check below, so "B R A K" is also
            // treated as having no NIP.
            string s = nip.Replace("-", string.Empty).Replace(" ", string.Empty).Trim();
            // NrKontrahenta moze byc wypelniony tekstem "BRAK" (gdy kontrahent nie ma NIP) -
            // traktujemy jak pusty NIP.
            if (s.Equals("BRAK", StringComparison.OrdinalIgnoreCase)) return string.Empty;
            return s;
        }
    }
}
