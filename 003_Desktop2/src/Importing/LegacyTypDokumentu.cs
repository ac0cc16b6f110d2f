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
            string n = (rodzajTxt ?? string.Empty).Trim();
            // Null, empty or blank input gives null.
            if (n.Length == 0) return null;
            // Text is compared without diacritics and in lower case. "Wydanie zewnętrzne" becomes
            // "wydanie zewnetrzne".
            string u = RemoveDiacritics(n).ToLowerInvariant();
            u = Regex.Replace(u, @"\s+", " "); // scala wielokrotne odstepy

            // The first matching rule wins, so the order of these checks decides the result.
            if (u == "wz" || u.Contains("wydanie zewnetrzne")) return TypyDokumentowEnum.WydanieZewnetrzne;
            if (u == "pz" || u.Contains("przyjecie zewnetrzne")) return TypyDokumentowEnum.PrzyjecieZewnetrzne;
            // "commercial" is checked before "proforma", so a commercial pro forma becomes
            // CommercialInvoicePro and not ProFormaInvoice.
            if (u.Contains("commercial")) return u.Contains("proforma") || u.Contains("pro-forma") ? TypyDokumentowEnum.CommercialInvoicePro : TypyDokumentowEnum.CommercialInvoice;
            if (u.Contains("proforma") || u.Contains("pro-forma")) return TypyDokumentowEnum.ProFormaInvoice;
            // "korekt" is checked before "zaliczk" and "konc", so a correction of an advance
            // invoice becomes KorektaSprzedazy.
            if (u.Contains("korekt")) return TypyDokumentowEnum.KorektaSprzedazy;
            if (u.Contains("zaliczk")) return TypyDokumentowEnum.FakturaZaliczkowa;
            if (u.Contains("konc")) return TypyDokumentowEnum.FakturaKoncowa;
            // Word boundaries mean "rr" matches only as a separate word.
            if (RrRegex.IsMatch(u)) return TypyDokumentowEnum.FakturaRR;
            if (u.Contains("faktura mp") || u.Contains("metoda kasowa")) return TypyDokumentowEnum.FakturaKasowa;
            if (u.Contains("marz")) return TypyDokumentowEnum.FakturaVATMarza;
            // This must come before the general "wewnetrzn" check below, which would otherwise
            // catch it.
            if (u.Contains("dowod wewnetrzn")) return TypyDokumentowEnum.DowodWewnetrzny;
            if (u.Contains("zlecenie")) return TypyDokumentowEnum.ZlecenieNaDostawe;
            if (u.Contains("wewnetrzn")) return TypyDokumentowEnum.DokumentWewnetrzny;
            if (u.Contains("eksport")) return TypyDokumentowEnum.FakturaEksportowa;
            if (u.Contains("wdt")) return TypyDokumentowEnum.FakturaWDT;
            if (u.Contains("wnt")) return TypyDokumentowEnum.FakturaWNT;
            if (u.Contains("zbiorcz")) return TypyDokumentowEnum.FakturaZbiorcza;
            if (u.Contains("zlom")) return TypyDokumentowEnum.FakturaZlom;
            if (u.Contains("refakt")) return TypyDokumentowEnum.FakturaRefaktura;
            // Paragon is checked before rachunek. Both are checked before the general "zakup" and
            // "faktura" rules, so "rachunek zakupu" does not become FakturaZakup.
            if (u.Contains("paragon")) return u.Contains("zakup") ? TypyDokumentowEnum.ParagonZakup : TypyDokumentowEnum.Paragon;
            if (u.Contains("rachunek")) return u.Contains("zakup") ? TypyDokumentowEnum.RachunekZakup : TypyDokumentowEnum.RachunekSprzedazy;
            if (u.Contains("zamow")) return u.Contains("dostawc") ? TypyDokumentowEnum.ZamowienieDostawcy : TypyDokumentowEnum.ZamowienieOdbiorcy;
            if (u.Contains("oferta")) return TypyDokumentowEnum.OfertaHandlowa;
            if (u.Contains("zakup")) return TypyDokumentowEnum.FakturaZakup;
            // "faktura" is the last fallback. Text matching no rule gives null.
            if (u.Contains("faktura")) return TypyDokumentowEnum.FakturaVAT;
            return null;
        }

        /// <summary>Indeks listy typu dokumentu w starych formatkach -> enum.</summary>
        public static TypyDokumentowEnum? ZIndeksuLegacy(int indeks)
        {
            // Only indices 1 to 27 map. 0 and any other value give null.
            switch (indeks)
            {
                case 1: return TypyDokumentowEnum.FakturaVAT;
                case 2: return TypyDokumentowEnum.FakturaKasowa;
                case 3: return TypyDokumentowEnum.ProFormaInvoice;
                case 4: return TypyDokumentowEnum.KorektaSprzedazy;
                case 5: return TypyDokumentowEnum.FakturaZaliczkowa;
                case 6: return TypyDokumentowEnum.FakturaKoncowa;
                case 7: return TypyDokumentowEnum.FakturaRR;
                case 8: return TypyDokumentowEnum.FakturaEksportowa;
                case 9: return TypyDokumentowEnum.RachunekSprzedazy;
                case 10: return TypyDokumentowEnum.Paragon;
                case 11: return TypyDokumentowEnum.CommercialInvoice;
                case 12: return TypyDokumentowEnum.CommercialInvoicePro;
                case 13: return TypyDokumentowEnum.FakturaZakup;
                case 14: return TypyDokumentowEnum.FakturaVATMarza;
                case 15: return TypyDokumentowEnum.DokumentWewnetrzny;
                case 16: return TypyDokumentowEnum.ZamowienieOdbiorcy;
                case 17: return TypyDokumentowEnum.ZamowienieDostawcy;
                case 18: return TypyDokumentowEnum.ZlecenieNaDostawe;
                case 19: return TypyDokumentowEnum.OfertaHandlowa;
                case 20: return TypyDokumentowEnum.FakturaWDT;
                case 21: return TypyDokumentowEnum.FakturaWNT;
                case 22: return TypyDokumentowEnum.FakturaZbiorcza;
                case 23: return TypyDokumentowEnum.RachunekZakup;
                case 24: return TypyDokumentowEnum.ParagonZakup;
                case 25: return TypyDokumentowEnum.DowodWewnetrzny;
                case 26: return TypyDokumentowEnum.FakturaZlom;
                case 27: return TypyDokumentowEnum.FakturaRefaktura;
                default: return null;
            }
        }

        private static string RemoveDiacritics(string text)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;
            string normalized = text.Normalize(NormalizationForm.FormD);
            var sb = new StringBuilder();
            foreach (char c in normalized)
            {
                // After FormD decomposition, accents are separate marks and are dropped here.
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark) sb.Append(c);
            }
            return sb.ToString().Normalize(NormalizationForm.FormC);
        }

        /// <summary>
        /// No IgnoreCase is needed, because the input is already lower case.
        /// </summary>
        private static readonly Regex RrRegex = new Regex(@"\brr\b", RegexOptions.Compiled);
    }
}
