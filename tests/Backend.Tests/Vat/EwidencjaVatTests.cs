/*
 * Builds a monthly VAT register through its view model over the seeded database: period filtering,
 * bulk commands that set the half-deduction flag, GTU code and procedure on selected documents,
 * per-rate amounts, item rows and the KIR XML export. Settings filters are reset first so only the
 * period decides which documents appear. The database path, culture and settings are restored, and
 * the export file removed, in finally.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Backend.Tests.Start;
using Desktop2.Exporting;
using Desktop2.ViewModels;
using DevExpress.Mvvm;
using FakturaData;
using Xunit;

namespace Backend.Tests.Vat
{
    /// <summary>
    /// Shares serial execution with the tests that change global settings, the database path and
    /// the culture.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public class EwidencjaVatTests
    {
        [Fact]
        public void Ewidencja_miesiaca_wg_stawek_z_GTU_procedurami_i_odliczeniem_polowy_VAT()
        {
            using var dane = new DaneVat();
            // March sale: 1000 at 23% and 200 at 8%.
            dane.Dokument(TypyDokumentowEnum.FVSprzedaz, "FV 1/03/2026", new DateTime(2026, 3, 5), "Odbiorca", "5260000001", ("23%", 1000m), ("8%", 200m));
            // March purchase: 400 at 23%, giving VAT of 92 before any deduction rule.
            dane.Dokument(TypyDokumentowEnum.FVZakup, "FZ 1/03/2026", new DateTime(2026, 3, 9), "Dostawca", "5270000002", ("23%", 400m));
            // A February sale, which must not appear in the March register.
            dane.Dokument(TypyDokumentowEnum.FVSprzedaz, "FV 9/02/2026", new DateTime(2026, 2, 25), "Odbiorca", "5260000001", ("23%", 999m));
            var ustawienia = Desktop2.Properties.Settings.Default;
            string poprzedniaBaza = ConnectionStringProvider.DbPath;
            var kultura = CultureInfo.CurrentCulture;
            // The base name has no extension; ".xml" is added where the export is written and
            // deleted.
            string plik = Path.Combine(Path.GetTempPath(), "ewidencja-" + Guid.NewGuid().ToString("N"));
            try
            {
                ConnectionStringProvider.DbPath = dane.Baza.Sciezka;
                CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
                // With every flag and filter cleared, both March documents pass the settings
                // filters.
                ustawienia.EwidencjaTypyDokumentow = "";
                ustawienia.EwidencjaZaokraglaj = true;
                ustawienia.Rozliczone = ustawienia.Nierozliczone = ustawienia.Gotowkowe = ustawienia.PlatnePrzelewem = false;
                ustawienia.EwidencjaFiltrFP = ustawienia.EwidencjaFiltrZNIP = ustawienia.EwidencjaFiltrBezNIP = false;
                // The view model reads through the test database factory; a message service is
                // registered before any command runs.
                var vm = EwidencjaVATViewModel.Create(new FabrykaVat(dane.Baza));
                ((ISupportServices)vm).ServiceContainer.RegisterService(new KomunikatyVat());
                vm.OkresRok = 2026;
                vm.OkresMiesiac = 3;
                vm.SelectedOkres = OkresEwidencji.ZaDanyMiesiac;
                // Only the two March documents remain; sorting the numbers makes the check
                // independent of list order.
                Assert.Equal(new[] { "FV 1/03/2026", "FZ 1/03/2026" }, vm.Entities.Select(d => d.NumerDokumentu).OrderBy(n => n));

                var fv = vm.Entities.Single(d => d.NumerDokumentu == "FV 1/03/2026");
                var fz = vm.Entities.Single(d => d.NumerDokumentu == "FZ 1/03/2026");
                // Only the purchase is selected, so the half deduction applies to it alone.
                vm.SelectedEntities.Add(fz);
                vm.Odlicz50Command.Execute(null);
                // The selection is replaced, so the GTU and procedure commands touch only the
                // sale.
                vm.SelectedEntities.Clear();
                vm.SelectedEntities.Add(fv);
                // GTU number 6 sets the GTU_06 flag.
                vm.UstawGtuCommand.Execute(6);
                vm.UstawProceduraCommand.Execute("WSTO_EE");
                // A fresh context proves the commands saved their changes to the database.
                using (var ctx = dane.Kontekst())
                {
                    Assert.True(ctx.Dokumenty.Single(d => d.NumerDokumentu == "FZ 1/03/2026").Odliczenie50VAT);
                    var zBazy = ctx.Dokumenty.Single(d => d.NumerDokumentu == "FV 1/03/2026");
                    Assert.True(zBazy.GTU_06 && zBazy.OznWSTO_EE);
                }

                // Per-rate sums are collected by rate name; each array holds net, VAT and gross.
                var sprzedaz = new System.Collections.Generic.SortedDictionary<string, decimal[]>();
                EwidencjaVATViewModel.ObliczKwotyEwidencjiPerStawka(vm.Entities.Single(d => d.NumerDokumentu == "FV 1/03/2026"), sprzedaz);
                // 1000 at 23% gives 230 VAT and 1230 gross.
                Assert.Equal(new[] { 1000m, 230m, 1230m }, sprzedaz["23%"]);
                // 200 at 8% gives 16 VAT and 216 gross.
                Assert.Equal(new[] { 200m, 16m, 216m }, sprzedaz["8%"]);
                EwidencjaVATViewModel.ObliczKwotyEwidencji(vm.Entities.Single(d => d.NumerDokumentu == "FZ 1/03/2026"), out var netto, out var vat, out var brutto);
                // Half deduction halves the 92 VAT to 46, while gross stays 400 + 92 = 492.
                Assert.Equal((400m, 46m, 492m), (netto, vat, brutto));

                // Switching to item view fills the per-item rows, which carry the document's GTU
                // and procedure.
                vm.PokazPozycje = true;
                var wiersz = vm.PozycjeEwidencji.First(w => w.NumerDokumentu == "FV 1/03/2026");
                Assert.Equal(("GTU_06", "WSTO_EE"), (wiersz.GTU, wiersz.Procedura));

                // Wydruk (EwidencjaVATReport) rysuje czcionkami System.Drawing (GDI+, tylko Windows);
                // te same kwoty wierszy i sumy daje eksport KIR z rejestru.
                Assert.True(StructuredXmlExportService.ExportEwidencjaVatKIR(vm.Entities.ToList(), plik + ".xml"));
                // The KIR export repeats the register rows and totals in XML, so its values are
                // checked here.
                var kir = XDocument.Load(plik + ".xml").Root;
                Assert.Equal("KIR", kir.Attribute("format").Value);
                var kirFz = kir.Elements("Wiersz").Single(w => w.Element("Numer").Value == "FZ 1/03/2026");
                // The purchase row shows the halved 46.00 VAT and the deduction flag as "1".
                Assert.Equal(("Zakup", "46.00", "1"), (kirFz.Element("Rodzaj").Value, kirFz.Element("VAT").Value, kirFz.Element("Odliczenie50VAT").Value));
                var kirFv = kir.Elements("Wiersz").Single(w => w.Element("Numer").Value == "FV 1/03/2026");
                // The GTU appears as its two-digit number "06".
                Assert.Equal("06", kirFv.Element("GTU").Value);
                Assert.Equal("WSTO_EE", kirFv.Element("Procedura").Value);
                var suma = kir.Element("Podsumowanie");
                // Two rows give net 1200 + 400 = 1600, VAT 246 + 46 = 292 and gross 1446 + 492 =
                // 1938.
                Assert.Equal(("2", "1600.00", "292.00", "1938.00"), (suma.Element("LiczbaWierszy").Value, suma.Element("Netto").Value, suma.Element("VAT").Value, suma.Element("Brutto").Value));
            }
            finally
            {
                ConnectionStringProvider.DbPath = poprzedniaBaza;
                CultureInfo.CurrentCulture = kultura;
                // Reload drops the filter values changed above; the database path and culture are
                // put back too.
                ustawienia.Reload();
                File.Delete(plik + ".xml");
            }
        }
    }
}
