/*
 * Translates FVAT-NET values to and from the numeric ids and text formats of the
 * mobilna-faktura.pl panel: document types, units, VAT rates, GTU codes, country names,
 * HTML-encoded text and dates. Each lookup normalizes its input (trimming, case, separators)
 * before matching and returns a fixed fallback instead of failing. The pairs are not exact
 * inverses. Panel ids 10 and 15 collapse onto the types that map back to 3 and 4, and unit casing
 * differs, so a round trip can change a value.
 */
using System;
using System.Globalization;
using FakturaData;

namespace Desktop2.Integrations.Mobilna
{
    /// <summary>
    /// Mapowania identyfikatorow pomiedzy FVAT-NET a bazą danych mobilna-faktura.pl
    /// (typy dokumentow, jednostki miary, stawki VAT, panstwa, daty).
    /// </summary>
    public static class MobilnaMappings
    {
        /// <summary>FVAT-NET TypyDokumentow -> panel_dokument.typ</summary>
        public static int? TypDokumentuToPanelId(TypyDokumentowEnum typ) => typ switch
        {
            TypyDokumentowEnum.Paragon => 1,
            TypyDokumentowEnum.FVProforma => 2,
            TypyDokumentowEnum.FVSprzedaz => 3,
            TypyDokumentowEnum.FKorekta => 4,
            TypyDokumentowEnum.WZ => 6,
            TypyDokumentowEnum.Oferta => 16,
            TypyDokumentowEnum.PZ => 25,
            _ => null
        };

        /// <summary>panel_dokument.typ -> FVAT-NET TypyDokumentow. Nieznane ID -> typ jak dla ID 1.</summary>
        public static TypyDokumentowEnum PanelIdToTypDokumentu(int panelId) => panelId switch
        {
            1 => TypyDokumentowEnum.Paragon,
            2 => TypyDokumentowEnum.FVProforma,
            3 => TypyDokumentowEnum.FVSprzedaz,
            4 => TypyDokumentowEnum.FKorekta,
            6 => TypyDokumentowEnum.WZ,
            10 => TypyDokumentowEnum.FVSprzedaz,
            15 => TypyDokumentowEnum.FKorekta,
            16 => TypyDokumentowEnum.Oferta,
            25 => TypyDokumentowEnum.PZ,
            _ => TypyDokumentowEnum.Paragon
        };

        /// <summary>panel_jednostka_miary.id z nazwy jednostki w FVAT-NET (Towar.JednMiary).</summary>
        public static int JednostkaMiaryToId(string? nazwaJm)
        {
            // Case and surrounding spaces are ignored, so " KW " gives 14. Null, empty or unlisted
            // names fall back to 25, the same id as "szt".
            var n = (nazwaJm ?? "").Trim().ToLowerInvariant();
            // Keys are lowercase only, while IdToJednostkaMiary returns "kW" and "kWh" for ids 14
            // and 15, so those names come back with different casing.
            return n switch
            {
                "ar" => 0,
                "box" => 1,
                "but" => 2,
                "cm3" => 3,
                "dm3" => 4,
                "doba" => 5,
                "egz" => 6,
                "godz" => 7,
                "ha" => 8,
                "hl" => 9,
                "keg" => 10,
                "kg" => 11,
                "km" => 12,
                "kpl" => 13,
                "kw" => 14,
                "kwh" => 15,
                "l" => 16,
                "ltr" => 17,
                "m" => 18,
                "m2" => 19,
                "m3" => 20,
                "mb" => 21,
                "op" => 22,
                "qw" => 23,
                "rbg" => 24,
                "szt" => 25,
                "ton" => 26,
                "ząb" => 27,
                _ => 25 // szt
            };
        }

        /// <summary>panel_jednostka_miary.id -> nazwa jednostki w FVAT-NET (Towar.JednMiary). Nieznane -> "szt".</summary>
        public static string IdToJednostkaMiary(int id) => id switch
        {
            0 => "ar",
            1 => "box",
            2 => "but",
            3 => "cm3",
            4 => "dm3",
            5 => "doba",
            6 => "egz",
            7 => "godz",
            8 => "ha",
            9 => "hl",
            10 => "keg",
            11 => "kg",
            12 => "km",
            13 => "kpl",
            14 => "kW",
            15 => "kWh",
            16 => "l",
            17 => "ltr",
            18 => "m",
            19 => "m2",
            20 => "m3",
            21 => "mb",
            22 => "op",
            23 => "qw",
            24 => "rbg",
            25 => "szt",
            26 => "ton",
            27 => "ząb",
            _ => "szt"
        };

        /// <summary>
        /// Nazwa stawki VAT (np. "23%", "23", "np.", "zw.") -> panel_vat.id.
        /// </summary>
        public static int StawkaVatToId(string? nazwa)
        {
            // Inner spaces are removed as well as outer ones, so "23 %" becomes "23%" and maps to
            // 0.
            var s = (nazwa ?? "").Trim().ToLowerInvariant().Replace(" ", "");
            // Exact rates are tested before the prefix checks, so "np.", "np" and "zw." are caught
            // by StartsWith. Any other text, for example "4%" or an empty string, gives 0, the
            // same id as 23%.
            return s switch
            {
                "23%" or "23" => 0,
                "22%" or "22" => 1,
                "20%" or "20" => 2,
                "8%" or "8" => 3,
                "7%" or "7" => 4,
                "6%" or "6" => 5,
                "5%" or "5" => 6,
                "3%" or "3" => 7,
                "0%" or "0" => 8,
                _ when s.StartsWith("np") => 9,
                _ when s.StartsWith("zw") => 10,
                _ => 0 // domyslnie 23%
            };
        }

        /// <summary>panel_vat.id -> nazwa stawki (do wyslania w polu vat) oraz mnoznik brutto = (1+stawka) do policzenia brutto.</summary>
        public static string IdToStawkaVat(int id, out decimal mnoznikBrutto)
        {
            // Every branch sets the out multiplier before returning, so a caller can compute gross
            // as net times the multiplier: for id 3, a net of 100.00 gives 108.00. Ids 8, 9 and 10
            // all use 1.00, and an unknown id is treated as 23%.
            switch (id)
            {
                case 0: mnoznikBrutto = 1.23m; return "23%";
                case 1: mnoznikBrutto = 1.22m; return "22%";
                case 2: mnoznikBrutto = 1.20m; return "20%";
                case 3: mnoznikBrutto = 1.08m; return "8%";
                case 4: mnoznikBrutto = 1.07m; return "7%";
                case 5: mnoznikBrutto = 1.06m; return "6%";
                case 6: mnoznikBrutto = 1.05m; return "5%";
                case 7: mnoznikBrutto = 1.03m; return "3%";
                case 8: mnoznikBrutto = 1.00m; return "0%";
                case 9: mnoznikBrutto = 1.00m; return "np.";
                case 10: mnoznikBrutto = 1.00m; return "zw.";
                default: mnoznikBrutto = 1.23m; return "23%";
            }
        }

        /// <summary>
        /// Wykrywa kod GTU (1-13) w nazwie pozycji fakturowej: " GTU NN" przy konkretnym kodzie lub " GTU" (bez cyfr)
        /// przy wielu. Sprawdzamy od 13 w dol.
        /// </summary>
        public static int WykryjGtu(string? nazwa)
        {
            // Null or empty names give 0, the same as a name with no code.
            if (string.IsNullOrEmpty(nazwa)) return 0;
            // Rozpoznajemy oba ograniczniki: _ i niewidzialny 0x1F.
            var s = nazwa.Replace('\u001F', ' ').Replace('_', ' ').ToUpperInvariant();
            // After the delimiter replacement, "GTU" must be followed by a space. A name ending in
            // " GTU" with no digits therefore returns 0 here.
            if (!s.Contains("GTU ")) return 0;          // "GTU " (ze spacja) to marker konkretnego kodu
            // Codes are matched as two-digit numbers, so "ITEM GTU_05" becomes "ITEM GTU 05" and
            // yields 5. Counting down means that when a name holds several codes, such as "GTU_03
            // GTU_12", the highest one, 12, is returned.
            for (int gtu = 13; gtu >= 1; gtu--)
                if (s.Contains("GTU " + gtu.ToString("00"))) return gtu;
            return 0;                                    // " GTU" bez cyfr = pozycja z wieloma GTU
        }

        /// <summary>
        /// Nazwa panstwa UE (po polsku, angielsku, niemiecku lub w jezyku kraju) -> dwuliterowy kod kraju.
        /// </summary>
        public static string PanstwoToIso(string? panstwo)
        {
            // Only trimming and lowercasing are applied, and diacritics are not stripped. Only the
            // spellings listed below match, and any other name, including a non-EU country, gives
            // "".
            var s = (panstwo ?? "").Trim().ToLowerInvariant();
            // Greece maps to "EL", the prefix used for EU VAT numbers, rather than "GR".
            return s switch
            {
                "austria" or "osterreich" or "oesterreich" => "AT",
                "belgia" or "belgium" or "belgique" or "belgien" => "BE",
                "bulgaria" or "bulgarien" => "BG",
                "chorwacja" or "croatia" or "kroatien" or "hrvatska" => "HR",
                "cypr" or "cyprus" or "zypern" => "CY",
                "czechy" or "czech republic" or "tschechien" or "cesko" => "CZ",
                "dania" or "denmark" or "danemark" or "danmark" => "DK",
                "estonia" or "estland" or "eesti" => "EE",
                "finlandia" or "finland" or "finnland" or "suomi" => "FI",
                "francja" or "france" or "frankreich" => "FR",
                "niemcy" or "germany" or "deutschland" => "DE",
                "grecja" or "greece" or "griechenland" or "hellas" => "EL",
                "wegry" or "węgry" or "hungary" or "ungarn" or "magyarorszag" => "HU",
                "irlandia" or "ireland" or "irland" or "eire" => "IE",
                "wlochy" or "włochy" or "italy" or "italien" or "italia" => "IT",
                "lotwa" or "łotwa" or "latvia" or "lettland" or "latvija" => "LV",
                "litwa" or "lithuania" or "litauen" or "lietuva" => "LT",
                "luksemburg" or "luxembourg" or "luxemburg" => "LU",
                "malta" => "MT",
                "holandia" or "netherlands" or "niederlande" or "nederland" => "NL",
                "polska" or "poland" or "polen" => "PL",
                "portugalia" or "portugal" => "PT",
                "rumunia" or "romania" or "rumanien" => "RO",
                "slowacja" or "słowacja" or "slovakia" or "slowakei" or "slovensko" => "SK",
                "slowenia" or "słowenia" or "slovenia" or "slowenien" or "slovenija" => "SI",
                "hiszpania" or "spain" or "spanien" or "espana" => "ES",
                "szwecja" or "sweden" or "schweden" or "sverige" => "SE",
                _ => ""
            };
        }

        /// <summary>
        /// Odkodowanie encji HTML dla pol pobieranych z dokumentow (identyfikator, nazwa, dane kontrahenta).
        /// </summary>
        public static string OdkodujEncje(string? s)
        {
            if (string.IsNullOrEmpty(s)) return "";
            // This turns entities back into characters, e.g. "&amp;" into "&". Null or empty input
            // gives "".
            return System.Net.WebUtility.HtmlDecode(s);
        }

        /// <summary>
        /// Parsuje date przyslana z panelu (w praktyce "dd-MM-yyyy HH:mm:ss" lub "yyyy-MM-dd"). W razie problemu zwraca dzisiejsza date.
        /// </summary>
        public static DateTime SprDate(string? data)
        {
            // Blank input gives today's date instead of failing.
            if (string.IsNullOrWhiteSpace(data)) return DateTime.Today;
            // Slashes, backslashes and dots all become the dash separator, and anything after the
            // first space, such as a time, is dropped: "05.03.2024 10:15:00" becomes "05-03-2024".
            var s = data.Trim().Replace("/", "-").Replace("\\", "-").Replace(".", "-");
            // odcinamy czas jesli doklejony
            var sp = s.IndexOf(' ');
            if (sp > 0) s = s.Substring(0, sp);
            var parts = s.Split('-');
            try
            {
                // The position of the four-digit part decides the order. "2024-03-05" is read year
                // first and "05-03-2024" day first, and both give 5 March 2024 with no time part.
                if (parts.Length >= 3)
                {
                    if (parts[0].Trim().Length == 4) // yyyy-MM-dd
                        return new DateTime(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]));
                    if (parts[2].Trim().Length == 4) // dd-MM-yyyy
                        return new DateTime(int.Parse(parts[2]), int.Parse(parts[1]), int.Parse(parts[0]));
                }
                // Reached when neither the first nor the third part has four digits, as in
                // "05-03-24"; the shortened text is then left to invariant-culture parsing.
                if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)) return d;
            }
            catch { }
            // An impossible date such as "31-02-2024", or a non-numeric part, makes the DateTime
            // constructor or int.Parse throw. The exception is swallowed and today is returned, as
            // for any text that no branch can read.
            return DateTime.Today;
        }

        /// <summary>
        /// Null gives an empty string; otherwise the date is written day first, a form SprDate
        /// reads back through its day-first branch.
        /// </summary>
        public static string DataDoPanelu(DateTime? data) =>
            data.HasValue ? data.Value.ToString("dd/MM/yyyy") : "";
    }
}
