/*
 * Builds XML export files from lists of Dokument. There are three kinds: a KIR document file with
 * line items, a KIR VAT register with per-rate amounts, GTU codes, procedures and a totals block,
 * and a JPK_V7M (3) register built by JpkV7M3RowBuilder and JpkV7M3ExportService. Each dialog
 * overload asks for a path through WybierzPlik and then calls the path overload of the same name,
 * which does the actual writing. When the dialog is cancelled, the null path short-circuits the
 * call to false. Data and Kwota format every date and amount with the invariant culture, so the
 * files look the same whatever the user's locale is. JPK_FA export is passed straight on to
 * JpkFaExportService.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using FakturaData;
using Microsoft.Win32;

namespace Desktop2.Exporting
{
    /// <summary>
    /// Eksporty XML wywoływane z list dokumentów i z ewidencji VAT: dokumenty i ewidencja w formacie
    /// KIR, ewidencja jako JPK_V7M (3) bez deklaracji oraz JPK_FA (przez JpkFaExportService).
    /// Wersje z dialogiem zwracają false, gdy użytkownik nie wybrał pliku.
    /// </summary>
    internal static class StructuredXmlExportService
    {
        /// <summary>Dokumenty z pozycjami do pliku XML KIR (dialog zapisu).</summary>
        public static bool ExportDokumentyKIR(List<Dokument> dokumenty)
        {
            string sciezka = WybierzPlik("Zapisz dokumenty (XML KIR)", $"KIR_Dokumenty_{DateTime.Now:yyyyMMdd}.xml");
            // The && short-circuits, so nothing is written unless a path came back from the
            // dialog.
            return sciezka != null && ExportDokumentyKIR(dokumenty, sciezka);
        }

        public static bool ExportDokumentyKIR(List<Dokument> dokumenty, string sciezka)
        {
            // The creation timestamp is local time with no offset, formatted with the invariant
            // culture.
            var root = new XElement("Dokumenty", new XAttribute("format", "KIR"),
                new XAttribute("dataWytworzenia", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)));
            // A null or empty list still produces a file, holding only the root element with its
            // attributes.
            foreach (var dok in dokumenty ?? new List<Dokument>())
            {
                // DataSprzedazy falls back to DataWystawienia when DataZakonczenia is null. VAT is
                // not read from a field but derived as gross minus net, e.g. 123.00 - 100.00 gives
                // "23.00". The currency falls back from the Waluta name to SymbolWaluty and then
                // to "PLN".
                var el = new XElement("Dokument",
                    new XElement("Numer", dok.NumerDokumentu ?? ""),
                    new XElement("Typ", dok.TypDokumentu?.Name ?? ""),
                    new XElement("DataWystawienia", Data(dok.DataWystawienia)),
                    new XElement("DataSprzedazy", Data(dok.DataZakonczenia ?? dok.DataWystawienia)),
                    Kontrahent(dok),
                    new XElement("Netto", Kwota(dok.SumaNetto)),
                    new XElement("VAT", Kwota(dok.WartoscBrutto - dok.SumaNetto)),
                    new XElement("Brutto", Kwota(dok.WartoscBrutto)),
                    new XElement("Waluta", dok.Waluta?.Name ?? dok.SymbolWaluty ?? "PLN"));
                var pozycje = new XElement("Pozycje");
                // A document with no loaded items gets an empty Pozycje element. The item name
                // falls back to the product name. The quantity keeps up to four decimals without
                // trailing zeros, e.g. 2.5 gives "2.5" and 1.23456 gives "1.2346".
                foreach (var p in dok.PozycjeDokumentu ?? Enumerable.Empty<PozycjaDokumentu>())
                {
                    pozycje.Add(new XElement("Pozycja",
                        new XElement("Nazwa", p.NazwaPozycji ?? p.Towar?.Name ?? ""),
                        new XElement("Ilosc", p.Ilosc.ToString("0.####", CultureInfo.InvariantCulture)),
                        new XElement("Jednostka", p.JmZFaktury() ?? ""),
                        new XElement("CenaNetto", Kwota(p.CenaNetto)),
                        new XElement("Stawka", p.StawkaNazwaZFaktury() ?? ""),
                        new XElement("Netto", Kwota(p.WartoscNetto)),
                        new XElement("VAT", Kwota(p.KwotaVAT)),
                        new XElement("Brutto", Kwota(p.WartoscBrutto))));
                }
                el.Add(pozycje);
                root.Add(el);
            }
            // Save overwrites an existing file, and any exception it throws reaches the caller, so
            // true means the file was written.
            new XDocument(new XDeclaration("1.0", "UTF-8", null), root).Save(sciezka);
            return true;
        }

        /// <summary>Ewidencja VAT (wiersz na dokument, kwoty wg stawek) do pliku XML KIR (dialog zapisu).</summary>
        public static bool ExportEwidencjaVatKIR(List<Dokument> dokumenty)
        {
            string sciezka = WybierzPlik("Zapisz ewidencję VAT (XML KIR)", $"KIR_EwidencjaVAT_{DateTime.Now:yyyyMMdd}.xml");
            return sciezka != null && ExportEwidencjaVatKIR(dokumenty, sciezka);
        }

        public static bool ExportEwidencjaVatKIR(List<Dokument> dokumenty, string sciezka)
        {
            var root = new XElement("EwidencjaVAT", new XAttribute("format", "KIR"),
                new XAttribute("dataWytworzenia", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)));
            // The counter numbers the rows and also becomes LiczbaWierszy in the summary.
            int lp = 0;
            decimal sumaNetto = 0m, sumaVat = 0m, sumaBrutto = 0m;
            foreach (var dok in dokumenty ?? new List<Dokument>())
            {
                // Kwoty jak w gridzie ewidencji: korekta jako różnica, zaliczka proporcjonalnie,
                // waluta po kursie dokumentu, odliczenie 50% VAT.
                ViewModels.EwidencjaVATViewModel.ObliczKwotyEwidencji(dok, out decimal netto, out decimal vat, out decimal brutto);
                // Each value array holds net, VAT and gross at indexes 0, 1 and 2, as read further
                // down. The sorted dictionary makes the Stawka elements come out in key order
                // rather than in item order.
                var stawki = new SortedDictionary<string, decimal[]>();
                ViewModels.EwidencjaVATViewModel.ObliczKwotyEwidencjiPerStawka(dok, stawki);
                // A document without a type is written as Sprzedaz.
                bool zakup = dok.TypDokumentu != null && DokumentTypy.CzyDokumentZakupu(dok.TypDokumentu.TypyDokumentowEnum);

                var wiersz = new XElement("Wiersz",
                    new XElement("Lp", ++lp),
                    new XElement("Rodzaj", zakup ? "Zakup" : "Sprzedaz"),
                    new XElement("Numer", dok.NumerDokumentu ?? ""),
                    new XElement("DataWystawienia", Data(dok.DataWystawienia)),
                    new XElement("DataSprzedazy", Data(dok.DataZakonczenia ?? dok.DataWystawienia)),
                    Kontrahent(dok),
                    new XElement("Netto", Kwota(netto)),
                    new XElement("VAT", Kwota(vat)),
                    new XElement("Brutto", Kwota(brutto)),
                    new XElement("Odliczenie50VAT", dok.Odliczenie50VAT ? "1" : "0"));
                foreach (var s in stawki)
                    wiersz.Add(new XElement("Stawka", new XAttribute("nazwa", s.Key),
                        new XElement("Netto", Kwota(s.Value[0])),
                        new XElement("VAT", Kwota(s.Value[1])),
                        new XElement("Brutto", Kwota(s.Value[2]))));
                // Only the flags that are set produce an element, with a two-digit code, e.g.
                // GTU_06 gives "06".
                for (int n = 1; n <= 13; n++)
                    if (GtuDokumentu(dok, n)) wiersz.Add(new XElement("GTU", n.ToString("00", CultureInfo.InvariantCulture)));
                // Procedure elements follow the order of ProceduryJpkHelper.Definicje, one for
                // each definition whose Get returns true.
                foreach (var def in ProceduryJpkHelper.Definicje)
                    if (def.Get(dok)) wiersz.Add(new XElement("Procedura", def.Code));

                // The totals add up the register amounts computed above, not the raw document
                // sums, so the summary matches the rows.
                sumaNetto += netto; sumaVat += vat; sumaBrutto += brutto;
                root.Add(wiersz);
            }
            root.Add(new XElement("Podsumowanie",
                new XElement("LiczbaWierszy", lp),
                new XElement("Netto", Kwota(sumaNetto)),
                new XElement("VAT", Kwota(sumaVat)),
                new XElement("Brutto", Kwota(sumaBrutto))));
            new XDocument(new XDeclaration("1.0", "UTF-8", null), root).Save(sciezka);
            return true;
        }

        /// <summary>
        /// Ewidencja do JPK_V7M (3) bez części deklaracyjnej (dialog zapisu). Okres z daty
        /// wystawienia pierwszego dokumentu, podatnik i urząd z bazy.
        /// </summary>
        public static bool ExportEwidencjaVatJpk(List<Dokument> dokumenty)
        {
            // The period used in the suggested file name comes from the first document only. A
            // null or empty list returns false before any dialog is shown.
            var pierwszy = (dokumenty ?? new List<Dokument>()).FirstOrDefault();
            if (pierwszy == null) return false;
            string sciezka = WybierzPlik("Zapisz plik JPK V7M (3)",
                $"JPK_V7M_{pierwszy.DataWystawienia.Year}_{pierwszy.DataWystawienia.Month:D2}.xml");
            return sciezka != null && ExportEwidencjaVatJpk(dokumenty, sciezka);
        }

        public static bool ExportEwidencjaVatJpk(List<Dokument> dokumenty, string sciezka)
        {
            // The check is repeated because this overload can be called directly.
            var pierwszy = (dokumenty ?? new List<Dokument>()).FirstOrDefault();
            if (pierwszy == null) return false;

            Podatnik podatnik;
            string kodUrzedu = "";
            // The context is disposed before the export runs, so RodzajPodatnika is loaded
            // explicitly here to keep it available afterwards. If the table has no rows, podatnik
            // stays null and the office code stays empty.
            using (var db = new FakturaDBContext())
            {
                podatnik = db.Podatnicy.FirstOrDefault();
                if (podatnik?.RodzajPodatnikaID != null)
                    podatnik.RodzajPodatnika = db.RodzajePodatnika.FirstOrDefault(r => r.RodzajPodatnikaID == podatnik.RodzajPodatnikaID);
                if (podatnik?.UrzadskarbowyID != null)
                    kodUrzedu = db.UrzedySkarbowe.Where(u => u.UrzadskarbowyID == podatnik.UrzadskarbowyID)
                        .Select(u => u.Code).FirstOrDefault() ?? "";
            }

            var wiersze = JpkV7M3RowBuilder.Build(dokumenty, true);
            // Year and month come from the first document, and every document in the list goes
            // into that one period. The out result is discarded.
            return JpkV7M3ExportService.Export(wiersze, podatnik, pierwszy.DataWystawienia.Year, pierwszy.DataWystawienia.Month,
                1, kodUrzedu, false, true, null, null, sciezka, out _);
        }

        /// <summary>JPK_FA (4) wybranych dokumentów: eksport z dialogiem zapisu JpkFaExportService.</summary>
        public static bool ExportDokumentyJpkFa(List<Dokument> dokumenty, Podatnik podatnik,
            DateTime dataOd, DateTime dataDo, int celZlozenia, string kodUrzedu)
            => JpkFaExportService.Export(dokumenty, podatnik, dataOd, dataDo, celZlozenia, kodUrzedu);

        /// <summary>
        /// Returns the chosen path, or null when the dialog is closed without saving. The
        /// comparison with true also covers the nullable result of ShowDialog.
        /// </summary>
        private static string WybierzPlik(string tytul, string nazwa)
        {
            var dlg = new SaveFileDialog
            {
                Title = tytul,
                AddExtension = true,
                Filter = "Plik XML (*.xml)|*.xml",
                DefaultExt = ".xml",
                FileName = nazwa,
                RestoreDirectory = true
            };
            return dlg.ShowDialog() == true ? dlg.FileName : null;
        }

        /// <summary>
        /// The three address parts are joined with spaces and then trimmed, e.g. an empty street
        /// with "00-001" and "Warszawa" gives "00-001 Warszawa".
        /// </summary>
        private static XElement Kontrahent(Dokument dok)
            => new XElement("Kontrahent",
                new XElement("Nazwa", dok.NazwaNabywcyZFaktury() ?? ""),
                new XElement("NIP", dok.NIPNabywcyZFaktury() ?? ""),
                new XElement("Adres", ((dok.AdresNabywcyZFaktury() ?? "") + " " + (dok.KodNabywcyZFaktury() ?? "") + " " + (dok.MiejscowoscNabywcyZFaktury() ?? "")).Trim()));

        /// <summary>
        /// Maps 1..13 onto the GTU_01..GTU_13 flags; any other number gives false.
        /// </summary>
        private static bool GtuDokumentu(Dokument d, int n) => n switch
        {
            1 => d.GTU_01, 2 => d.GTU_02, 3 => d.GTU_03, 4 => d.GTU_04, 5 => d.GTU_05,
            6 => d.GTU_06, 7 => d.GTU_07, 8 => d.GTU_08, 9 => d.GTU_09, 10 => d.GTU_10,
            11 => d.GTU_11, 12 => d.GTU_12, 13 => d.GTU_13, _ => false
        };

        private static string Data(DateTime d) => d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

        /// <summary>
        /// Always two decimals with a point and no group separator, e.g. 1234.5 gives "1234.50".
        /// </summary>
        private static string Kwota(decimal v) => v.ToString("0.00", CultureInfo.InvariantCulture);
    }
}
