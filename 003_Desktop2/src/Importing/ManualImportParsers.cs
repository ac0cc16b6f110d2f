using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Desktop2.Importing
{
    /// <summary>
    /// Odczyt plikow recznego importu (TXT/CSV, XLSX, XML, schowek) do rekordow ManualImportRecord
    /// oraz parsowanie ich wartosci. Nazwy kolumn sa sprowadzane do postaci bez polskich znakow,
    /// malymi literami i bez odstepow ("Cena netto" -> "cenanetto"), tak jak aliasy w wywolaniach.
    /// Kazda komorka jest tez dostepna pod nazwa pozycyjna col1, col2, ... (pliki bez naglowka).
    /// </summary>
    public static class ManualImportParsers
    {
        private static readonly char[] Separatory = { ';', '\t', ',', '|' };

        /// <summary>Pierwsza niepusta wartosc sposrod podanych nazw kolumn (przycieta) albo null.</summary>
        public static string? FirstValue(ManualImportRecord record, params string[] aliases)
        {
            if (record == null || aliases == null) return null;
            foreach (var alias in aliases)
            {
                var v = record[alias];
                if (!string.IsNullOrWhiteSpace(v)) return v.Trim();
            }
            return null;
        }

        /// <summary>Liczba z kropka lub przecinkiem dziesietnym i odstepami tysiecy ("1 234,56", "1.234,56", "1234.56").</summary>
        public static decimal? ParseDecimal(string? value)
        {
            if (string.IsNullOrWhiteSpace(value)) return null;
            var s = value.Trim().Replace(" ", string.Empty).Replace("\u00A0", string.Empty);
            int przecinek = s.LastIndexOf(',');
            int kropka = s.LastIndexOf('.');
            if (przecinek >= 0 && kropka >= 0)
            {
                // Ostatni z separatorow jest dziesietny, drugi oddziela tysiace.
                s = przecinek > kropka ? s.Replace(".", string.Empty).Replace(',', '.') : s.Replace(",", string.Empty);
            }
            else
            {
                s = s.Replace(',', '.');
            }
            return decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out var d) ? d : null;
        }

        public static bool? ParseBool(string? value)
        {
            if (string.IsNullOrWhiteSpace(value)) return null;
            switch (NormalizujNazwe(value))
            {
                case "1": case "tak": case "t": case "true": case "yes": case "y": case "x":
                    return true;
                case "0": case "nie": case "n": case "false": case "no":
                    return false;
                default:
                    return null;
            }
        }

        private static readonly string[] FormatyDat =
        {
            "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-ddTHH:mm:ss", "yyyy.MM.dd", "yyyy/MM/dd",
            "dd.MM.yyyy", "d.M.yyyy", "dd-MM-yyyy", "dd/MM/yyyy", "dd.MM.yyyy HH:mm:ss", "dd.MM.yy"
        };

        public static DateTime? ParseDate(string? value)
        {
            if (string.IsNullOrWhiteSpace(value)) return null;
            var s = value.Trim();
            if (DateTime.TryParseExact(s, FormatyDat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)) return d;
            if (DateTime.TryParse(s, CultureInfo.GetCultureInfo("pl-PL"), DateTimeStyles.None, out d)) return d;
            if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return d;
            return null;
        }

        /// <summary>Plik tekstowy z kolumnami rozdzielonymi srednikiem, tabulatorem, przecinkiem lub kreska.</summary>
        public static List<ManualImportRecord> ParseDelimitedFile(string path, string[] defaultHeaders)
        {
            return ParseDelimitedText(CzytajTekst(path), defaultHeaders);
        }

        public static List<ManualImportRecord> ParseClipboard(string[] defaultHeaders)
        {
            string tekst = System.Windows.Clipboard.ContainsText() ? System.Windows.Clipboard.GetText() : string.Empty;
            return ParseDelimitedText(tekst, defaultHeaders);
        }

        /// <summary>Pierwszy arkusz skoroszytu XLSX (wartosci komorek, teksty wspoldzielone i wpisane).</summary>
        public static List<ManualImportRecord> ParseXlsxFile(string path, string[] defaultHeaders)
        {
            XNamespace ns = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
            XNamespace nsRel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            XNamespace nsPkg = "http://schemas.openxmlformats.org/package/2006/relationships";
            var wiersze = new List<string[]>();
            using (var zip = ZipFile.OpenRead(path))
            {
                var wspolne = new List<string>();
                var sst = zip.GetEntry("xl/sharedStrings.xml");
                if (sst != null)
                {
                    using var s = sst.Open();
                    foreach (var si in XDocument.Load(s).Root!.Elements(ns + "si"))
                        wspolne.Add(string.Concat(si.Descendants(ns + "t").Select(t => t.Value)));
                }

                string arkusz = "xl/worksheets/sheet1.xml";
                var wb = zip.GetEntry("xl/workbook.xml");
                var rels = zip.GetEntry("xl/_rels/workbook.xml.rels");
                if (wb != null && rels != null)
                {
                    string? rid;
                    using (var s = wb.Open())
                        rid = XDocument.Load(s).Descendants(ns + "sheet").FirstOrDefault()?.Attribute(nsRel + "id")?.Value;
                    using (var s = rels.Open())
                    {
                        var cel = XDocument.Load(s).Root!.Elements(nsPkg + "Relationship")
                            .FirstOrDefault(r => (string?)r.Attribute("Id") == rid)?.Attribute("Target")?.Value;
                        if (!string.IsNullOrEmpty(cel))
                            arkusz = cel.StartsWith("/") ? cel.TrimStart('/') : "xl/" + cel;
                    }
                }

                var wpis = zip.GetEntry(arkusz) ?? throw new InvalidDataException("Brak arkusza w pliku XLSX.");
                using var strumien = wpis.Open();
                foreach (var row in XDocument.Load(strumien).Descendants(ns + "row"))
                {
                    var komorki = new SortedDictionary<int, string>();
                    int nastepna = 0;
                    foreach (var c in row.Elements(ns + "c"))
                    {
                        int kol = IndeksKolumny((string?)c.Attribute("r")) ?? nastepna;
                        nastepna = kol + 1;
                        string typ = (string?)c.Attribute("t") ?? "n";
                        string? v = c.Element(ns + "v")?.Value;
                        string tekst;
                        if (typ == "s")
                            tekst = int.TryParse(v, out int i) && i >= 0 && i < wspolne.Count ? wspolne[i] : string.Empty;
                        else if (typ == "inlineStr")
                            tekst = string.Concat(c.Descendants(ns + "t").Select(t => t.Value));
                        else
                            tekst = v ?? string.Empty;
                        komorki[kol] = tekst;
                    }
                    if (komorki.Count == 0) continue;
                    var tab = new string[komorki.Keys.Max() + 1];
                    for (int i = 0; i < tab.Length; i++) tab[i] = komorki.TryGetValue(i, out var t) ? t : string.Empty;
                    wiersze.Add(tab);
                }
            }
            return ZbudujRekordy(wiersze, defaultHeaders);
        }

        /// <summary>
        /// Rekordami sa elementy o podanych nazwach, ktore nie zawieraja innych takich elementow
        /// (np. "dokument" w "dokumenty"). Wartosci: atrybuty i elementy-liscie wewnatrz rekordu.
        /// Gdy zaden element nie pasuje, rekordami sa elementy potomne korzenia.
        /// </summary>
        public static List<ManualImportRecord> ParseXmlFile(string path, params string[] recordNames)
        {
            var doc = XDocument.Load(path);
            var nazwy = new HashSet<string>((recordNames ?? Array.Empty<string>()).Select(NormalizujNazwe));
            bool JestRekordem(XElement e) => nazwy.Contains(NormalizujNazwe(e.Name.LocalName));

            var elementy = doc.Descendants().Where(e => JestRekordem(e) && !e.Descendants().Any(JestRekordem)).ToList();
            if (elementy.Count == 0 && doc.Root != null)
                elementy = doc.Root.Elements().ToList();

            var wynik = new List<ManualImportRecord>();
            foreach (var e in elementy)
            {
                var rekord = new ManualImportRecord();
                foreach (var a in e.Attributes())
                    rekord.SetIfMissing(NormalizujNazwe(a.Name.LocalName), a.Value);
                foreach (var lisc in e.Descendants().Where(x => !x.HasElements))
                    rekord.SetIfMissing(NormalizujNazwe(lisc.Name.LocalName), lisc.Value);
                if (!e.HasElements && !e.HasAttributes)
                    rekord.SetIfMissing("col1", e.Value);
                if (rekord.HasAnyValue) wynik.Add(rekord);
            }
            return wynik;
        }

        /// <summary>Nazwa kolumny bez polskich znakow, malymi literami, tylko litery i cyfry.</summary>
        internal static string NormalizujNazwe(string nazwa)
        {
            if (string.IsNullOrEmpty(nazwa)) return string.Empty;
            var sb = new StringBuilder();
            foreach (char c in nazwa.Trim().ToLowerInvariant().Replace('ł', 'l').Normalize(NormalizationForm.FormD))
            {
                if (char.IsLetterOrDigit(c) && CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    sb.Append(c);
            }
            return sb.ToString();
        }

        private static List<ManualImportRecord> ParseDelimitedText(string tekst, string[] defaultHeaders)
        {
            if (string.IsNullOrWhiteSpace(tekst)) return new List<ManualImportRecord>();
            string pierwsza = tekst.Split('\n').FirstOrDefault(l => l.Trim().Length > 0) ?? string.Empty;
            // Separator wystepujacy najczesciej w pierwszym wierszu (poza cudzyslowem).
            char separator = Separatory.OrderByDescending(s => PoliczPozaCudzyslowem(pierwsza, s)).First();
            if (PoliczPozaCudzyslowem(pierwsza, separator) == 0) separator = '\0';
            return ZbudujRekordy(PodzielWiersze(tekst, separator), defaultHeaders);
        }

        private static List<ManualImportRecord> ZbudujRekordy(List<string[]> wiersze, string[] defaultHeaders)
        {
            var wynik = new List<ManualImportRecord>();
            wiersze = wiersze.Where(w => w.Any(k => !string.IsNullOrWhiteSpace(k))).ToList();
            if (wiersze.Count == 0) return wynik;

            var domyslne = (defaultHeaders ?? Array.Empty<string>()).Select(NormalizujNazwe).ToArray();
            var pierwszy = wiersze[0].Select(NormalizujNazwe).ToArray();
            // Pierwszy wiersz jest naglowkiem, gdy nazywa ktoras z kolumn domyslnych albo gdy
            // zadna z jego komorek nie zawiera cyfr (same nazwy).
            bool naglowek = pierwszy.Any(n => n.Length > 0 && domyslne.Contains(n))
                            || wiersze[0].All(k => string.IsNullOrWhiteSpace(k) || (!k.Any(char.IsDigit) && k.Any(char.IsLetter)));
            string[] nazwy = naglowek ? pierwszy : domyslne;

            foreach (var w in wiersze.Skip(naglowek ? 1 : 0))
            {
                var rekord = new ManualImportRecord();
                for (int i = 0; i < w.Length; i++)
                {
                    var wartosc = (w[i] ?? string.Empty).Trim();
                    if (i < nazwy.Length && nazwy[i].Length > 0)
                        rekord.SetIfMissing(nazwy[i], wartosc);
                    rekord.SetIfMissing("col" + (i + 1).ToString(CultureInfo.InvariantCulture), wartosc);
                }
                if (rekord.HasAnyValue) wynik.Add(rekord);
            }
            return wynik;
        }

        /// <summary>Wiersze i pola z obsluga cudzyslowow ("" = cudzyslow, znak nowej linii w cudzyslowie).</summary>
        private static List<string[]> PodzielWiersze(string tekst, char separator)
        {
            var wiersze = new List<string[]>();
            var pola = new List<string>();
            var pole = new StringBuilder();
            bool wCudzyslowie = false;
            for (int i = 0; i < tekst.Length; i++)
            {
                char c = tekst[i];
                if (wCudzyslowie)
                {
                    if (c == '"' && i + 1 < tekst.Length && tekst[i + 1] == '"') { pole.Append('"'); i++; }
                    else if (c == '"') wCudzyslowie = false;
                    else pole.Append(c);
                }
                else if (c == '"' && pole.ToString().Trim().Length == 0) { pole.Clear(); wCudzyslowie = true; }
                else if (separator != '\0' && c == separator) { pola.Add(pole.ToString()); pole.Clear(); }
                else if (c == '\n' || c == '\r')
                {
                    if (c == '\r' && i + 1 < tekst.Length && tekst[i + 1] == '\n') i++;
                    pola.Add(pole.ToString()); pole.Clear();
                    wiersze.Add(pola.ToArray()); pola.Clear();
                }
                else pole.Append(c);
            }
            if (pole.Length > 0 || pola.Count > 0)
            {
                pola.Add(pole.ToString());
                wiersze.Add(pola.ToArray());
            }
            return wiersze;
        }

        private static int PoliczPozaCudzyslowem(string linia, char znak)
        {
            int ile = 0;
            bool wCudzyslowie = false;
            foreach (char c in linia)
            {
                if (c == '"') wCudzyslowie = !wCudzyslowie;
                else if (c == znak && !wCudzyslowie) ile++;
            }
            return ile;
        }

        /// <summary>Tekst pliku: wg znacznika BOM, poprawny UTF-8, a w pozostalych razach Windows-1250.</summary>
        private static string CzytajTekst(string path)
        {
            byte[] dane = File.ReadAllBytes(path);
            if (dane.Length >= 2 && ((dane[0] == 0xFF && dane[1] == 0xFE) || (dane[0] == 0xFE && dane[1] == 0xFF)) ||
                dane.Length >= 3 && dane[0] == 0xEF && dane[1] == 0xBB && dane[2] == 0xBF)
            {
                using var reader = new StreamReader(new MemoryStream(dane), true);
                return reader.ReadToEnd();
            }
            try
            {
                return new UTF8Encoding(false, true).GetString(dane);
            }
            catch (DecoderFallbackException)
            {
                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                return Encoding.GetEncoding(1250).GetString(dane);
            }
        }

        private static int? IndeksKolumny(string? adres)
        {
            if (string.IsNullOrEmpty(adres)) return null;
            int kol = 0;
            int i = 0;
            while (i < adres.Length && char.IsLetter(adres[i]))
            {
                kol = kol * 26 + (char.ToUpperInvariant(adres[i]) - 'A' + 1);
                i++;
            }
            return i == 0 ? null : kol - 1;
        }
    }
}
