/*
 * Maps legacy document-type descriptions and list positions to TypyDokumentowEnum values,
 * returning null when nothing matches. Rozpoznaj strips diacritics, lowercases and collapses
 * whitespace. It then tests fragments in a fixed order where the first hit wins, so specific
 * phrases must stay above generic ones such as the final faktura fallback. ZIndeksuLegacy is a
 * separate fixed table.
 */
using System.Text.RegularExpressions;
using System.Globalization;
using System.Text;
using System.Linq;
using FakturaData;

namespace Desktop2.Importing
{
    /// <summary>
    /// Mapowanie typu dokumentu ze starego systemu na TypyDokumentowEnum - w dwoch wariantach:
    ///  - Rozpoznaj: z nazwy tekstowej typu,
    ///  - ZIndeksuLegacy: z indeksu listy typow w starych formatkach.
    /// Kolejnosc paragon PRZED rachunek: w nazwie paragonu tez wystepuje "rachunek".
    /// </summary>
    internal static class LegacyTypDokumentu
    {
        public static TypyDokumentowEnum? Rozpoznaj(string rodzajTxt)
        {
            // Null and whitespace-only input both give null.
            string n = (rodzajTxt ?? string.Empty).Trim();
            if (n.Length == 0) return null;
            // Accented and plain spellings are reduced to the same ASCII fragments; for example,
            // Faktura marża becomes faktura marza and hits the marz test.
            string u = RemoveDiacritics(n).ToLowerInvariant();
            u = Regex.Replace(u, @"\s+", " "); // scala wielokrotne odstepy

            // The short codes wz and pz match only as the whole name; longer names need the
            // spelled-out phrase.
            if (u == "wz" || u.Contains("wydanie zewnetrzne")) return TypyDokumentowEnum.WZ;
            if (u == "pz" || u.Contains("przyjecie zewnetrzne")) return TypyDokumentowEnum.PZ;
            // Commercial is tested before the generic pro forma test, so a commercial pro forma
            // never falls into FVProforma.
            if (u.Contains("commercial")) return u.Contains("proforma") || u.Contains("pro-forma") ? TypyDokumentowEnum.CommercialInvoiceProforma : TypyDokumentowEnum.CommercialInvoice;
            if (u.Contains("proforma") || u.Contains("pro-forma")) return TypyDokumentowEnum.FVProforma;
            // Korekt is tested before the advance and final tests, so a correction of an advance
            // invoice maps to FKorekta.
            if (u.Contains("korekt")) return TypyDokumentowEnum.FKorekta;
            if (u.Contains("zaliczk")) return TypyDokumentowEnum.Fzaliczkowa;
            if (u.Contains("konc")) return TypyDokumentowEnum.Fkoncowa;
            if (RrRegex.IsMatch(u)) return TypyDokumentowEnum.FRR;
            if (u.Contains("faktura mp") || u.Contains("metoda kasowa")) return TypyDokumentowEnum.FVMP;
            if (u.Contains("marz")) return TypyDokumentowEnum.Fmarza;
            // The specific dowod wewnetrzn phrase and zlecenie are tested before bare wewnetrzn.
            // So Zlecenie wewnętrzne maps to ZamowienieDlaDostawcy, not DowodWewnetrzny.
            if (u.Contains("dowod wewnetrzn")) return TypyDokumentowEnum.DowodWewnetrzny;
            if (u.Contains("zlecenie")) return TypyDokumentowEnum.ZamowienieDlaDostawcy;
            if (u.Contains("wewnetrzn")) return TypyDokumentowEnum.DowodWewnetrzny;
            if (u.Contains("eksport")) return TypyDokumentowEnum.Feksportowa;
            if (u.Contains("wdt")) return TypyDokumentowEnum.FWDT;
            if (u.Contains("wnt")) return TypyDokumentowEnum.FWNT;
            if (u.Contains("zbiorcz")) return TypyDokumentowEnum.Fzbiorcza;
            if (u.Contains("zlom")) return TypyDokumentowEnum.FakturaZlom;
            if (u.Contains("refakt")) return TypyDokumentowEnum.Refaktura;
            if (u.Contains("paragon")) return u.Contains("zakup") ? TypyDokumentowEnum.ParagonZakupu : TypyDokumentowEnum.Paragon;
            if (u.Contains("rachunek")) return u.Contains("zakup") ? TypyDokumentowEnum.RachunekZakupu : TypyDokumentowEnum.Rachunek;
            if (u.Contains("zamow")) return u.Contains("dostawc") ? TypyDokumentowEnum.ZamowienieDlaDostawcy : TypyDokumentowEnum.ZamowienieOdKlienta;
            if (u.Contains("oferta")) return TypyDokumentowEnum.Oferta;
            // Zakup alone, reached only after the receipt, bill and order tests, means a purchase
            // invoice. Faktura with no other marker falls back to a sales invoice.
            if (u.Contains("zakup")) return TypyDokumentowEnum.FVZakup;
            if (u.Contains("faktura")) return TypyDokumentowEnum.FVSprzedaz;
            return null;
        }

        /// <summary>Indeks listy typu dokumentu w starych formatkach -> enum.</summary>
        public static TypyDokumentowEnum? ZIndeksuLegacy(int indeks)
        {
            // Positions start at 1; 0, negatives and values above 27 give null. Some positions
            // share a target: 17 and 18 both give ZamowienieDlaDostawcy, and 15 and 25 both give
            // DowodWewnetrzny.
            switch (indeks)
            {
                case 1: return TypyDokumentowEnum.FVSprzedaz;
                case 2: return TypyDokumentowEnum.FVMP;
                case 3: return TypyDokumentowEnum.FVProforma;
                case 4: return TypyDokumentowEnum.FKorekta;
                case 5: return TypyDokumentowEnum.Fzaliczkowa;
                case 6: return TypyDokumentowEnum.Fkoncowa;
                case 7: return TypyDokumentowEnum.FRR;
                case 8: return TypyDokumentowEnum.Feksportowa;
                case 9: return TypyDokumentowEnum.Rachunek;
                case 10: return TypyDokumentowEnum.Paragon;
                case 11: return TypyDokumentowEnum.CommercialInvoice;
                case 12: return TypyDokumentowEnum.CommercialInvoiceProforma;
                case 13: return TypyDokumentowEnum.FVZakup;
                case 14: return TypyDokumentowEnum.Fmarza;
                case 15: return TypyDokumentowEnum.DowodWewnetrzny;
                case 16: return TypyDokumentowEnum.ZamowienieOdKlienta;
                case 17: return TypyDokumentowEnum.ZamowienieDlaDostawcy;
                case 18: return TypyDokumentowEnum.ZamowienieDlaDostawcy;
                case 19: return TypyDokumentowEnum.Oferta;
                case 20: return TypyDokumentowEnum.FWDT;
                case 21: return TypyDokumentowEnum.FWNT;
                case 22: return TypyDokumentowEnum.Fzbiorcza;
                case 23: return TypyDokumentowEnum.RachunekZakupu;
                case 24: return TypyDokumentowEnum.ParagonZakupu;
                case 25: return TypyDokumentowEnum.DowodWewnetrzny;
                case 26: return TypyDokumentowEnum.FakturaZlom;
                case 27: return TypyDokumentowEnum.Refaktura;
                default: return null;
            }
        }

        private static string RemoveDiacritics(string text)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;
            // FormD splits accented letters into a base letter plus combining marks. The marks are
            // dropped, and the result is recomposed with FormC.
            string normalized = text.Normalize(NormalizationForm.FormD);
            var sb = new StringBuilder();
            foreach (char c in normalized)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark) sb.Append(c);
            }
            return sb.ToString().Normalize(NormalizationForm.FormC);
        }

        /// <summary>
        /// Word boundaries make rr match only as a separate word, as in faktura vat rr, and not
        /// inside a longer word.
        /// </summary>
        private static readonly Regex RrRegex = new Regex(@"\brr\b", RegexOptions.Compiled);
    }
}
