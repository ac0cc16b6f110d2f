/*
 * Writes a semicolon-separated text file in code page 1250 that the GLS ADE program imports as
 * shipments. Rows come either from documents, whose contractor is the recipient, or directly from
 * a list of contractors. Both entry points build each row with Wiersz, which escapes every field
 * through Pole, and then pass the list to Zapisz, which writes the header from Kolumny before the
 * rows. One GlsParametry object applies to every row, so all shipments share the same weight, date
 * and services. The returned count covers data rows only, not the header.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using FakturaData;

namespace Desktop2.Helpers
{
    /// <summary>
    /// Parametry przesylki GLS wybrane w oknie GlsExportView (BuildParametry).
    /// </summary>
    public sealed class GlsParametry
    {
        /// <summary>
        /// The weight is written with two decimals and a point separator.
        /// </summary>
        public decimal Waga { get; set; }
        public DateTime DataNadania { get; set; }
        public bool EXW { get; set; }
        public bool COD { get; set; }
        /// <summary>
        /// The amount is written only when COD is set; otherwise that field stays empty.
        /// </summary>
        public decimal KwotaPobrania { get; set; }
        public bool ROD { get; set; }
        public bool Godz10 { get; set; }
        public bool Godz12 { get; set; }
        public bool Sobota { get; set; }
    }

    /// <summary>
    /// Plik tekstowy dla programu GLS ADE (import przesylek wg szablonu): naglowek z nazwami kolumn,
    /// potem jedna przesylka w wierszu - odbiorca (kontrahent dokumentu albo wskazany kontrahent),
    /// waga, data nadania, uslugi i kwota pobrania. Pola rozdzielone srednikiem, kodowanie 1250.
    /// Dokument bez kontrahenta jest pomijany; zwracana jest liczba zapisanych przesylek.
    /// </summary>
    public static class GlsExportService
    {
        /// <summary>
        /// The order here must match the order of the field array in Wiersz, because the header and
        /// the rows are matched by position.
        /// </summary>
        private static readonly string[] Kolumny =
        {
            "Nazwa", "Adres", "KodPocztowy", "Miasto", "Kraj", "Telefon", "Email", "OsobaKontaktowa",
            "Waga", "DataNadania", "Uslugi", "KwotaPobrania", "Referencja"
        };

        public static int Eksportuj(IEnumerable<Dokument> dokumenty, GlsParametry parametry, string sciezka)
        {
            var wiersze = new List<string>();
            // The context stays open for the whole loop so that documents without a loaded
            // contractor can be looked up.
            using (var db = new FakturaDBContext())
            {
                foreach (var dok in dokumenty ?? Enumerable.Empty<Dokument>())
                {
                    // Null documents and documents with no contractor found are skipped and not
                    // counted.
                    if (dok == null)
                        continue;
                    // Kontrahent z dokumentu, a gdy nawigacja nie jest wczytana - z bazy po identyfikatorze.
                    var kontrahent = dok.Kotrahent
                        ?? (dok.KotrahentID.HasValue ? db.Kotrahenci.FirstOrDefault(k => k.KotrahentID == dok.KotrahentID.Value) : null);
                    if (kontrahent == null)
                        continue;
                    // The document number becomes the shipment reference.
                    wiersze.Add(Wiersz(kontrahent, parametry, dok.NumerDokumentu));
                }
            }
            // The file is written even when no rows were collected, and then it holds only the
            // header.
            Zapisz(sciezka, wiersze);
            return wiersze.Count;
        }

        public static int EksportujKotrahentow(IEnumerable<Kotrahent> kotrahenci, GlsParametry parametry, string sciezka)
        {
            // For a direct contractor export, the contractor's Symbol becomes the reference.
            var wiersze = (kotrahenci ?? Enumerable.Empty<Kotrahent>())
                .Where(k => k != null)
                .Select(k => Wiersz(k, parametry, k.Symbol))
                .ToList();
            Zapisz(sciezka, wiersze);
            return wiersze.Count;
        }

        private static string Wiersz(Kotrahent k, GlsParametry p, string referencja)
        {
            // Services keep this fixed order and share one field, joined with commas, e.g. COD
            // with Sobota gives "COD,SAT".
            var uslugi = new List<string>();
            if (p.COD) uslugi.Add("COD");
            if (p.EXW) uslugi.Add("EXW");
            if (p.ROD) uslugi.Add("ROD");
            if (p.Godz10) uslugi.Add("10:00");
            if (p.Godz12) uslugi.Add("12:00");
            if (p.Sobota) uslugi.Add("SAT");

            // An empty country defaults to "PL".
            var pola = new[]
            {
                k.Name, k.Adress, k.Code, k.City, string.IsNullOrWhiteSpace(k.Country) ? "PL" : k.Country,
                k.Phone, k.Email, k.ContactPerson,
                p.Waga.ToString("0.00", CultureInfo.InvariantCulture),
                p.DataNadania.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                string.Join(",", uslugi),
                p.COD ? p.KwotaPobrania.ToString("0.00", CultureInfo.InvariantCulture) : string.Empty,
                referencja
            };
            return string.Join(";", pola.Select(Pole));
        }

        private static string Pole(string wartosc)
        {
            var w = (wartosc ?? string.Empty).Replace("\r", " ").Replace("\n", " ").Trim();
            // Line breaks become spaces, and a field containing a semicolon or quote is quoted
            // with its quotes doubled, e.g. Alfa "B"; sp becomes "Alfa ""B""; sp". Commas are not
            // quoted, because the separator is a semicolon.
            return w.IndexOfAny(new[] { ';', '"' }) >= 0 ? "\"" + w.Replace("\"", "\"\"") + "\"" : w;
        }

        private static void Zapisz(string sciezka, List<string> wiersze)
        {
            // An empty path throws before any file is created.
            if (string.IsNullOrWhiteSpace(sciezka))
                throw new ArgumentException("Sciezka pliku jest wymagana.", nameof(sciezka));
            // The code-pages provider has to be registered before code page 1250 can be obtained
            // on .NET Core and later.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // Passing false makes an existing file be overwritten rather than appended to.
            using var writer = new StreamWriter(sciezka, false, Encoding.GetEncoding(1250));
            writer.WriteLine(string.Join(";", Kolumny));
            foreach (var w in wiersze)
                writer.WriteLine(w);
        }
    }
}
