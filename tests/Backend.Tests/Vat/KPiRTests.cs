/*
 * Runs the tax revenue and expense book (KPiR) end to end through the program's view models. March
 * and then February documents are loaded into the book. The test then checks numbering, skipping
 * of documents already booked, renumbering by date, closing and reopening a month, the full-year
 * text printout, and the March summary with its year-to-date column. Global settings, the current
 * culture and ConnectionStringProvider.DbPath are changed. They are restored in finally, and the
 * shared collection keeps other tests from running at the same time.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Backend.Tests.Start;
using Desktop2.Reports;
using Desktop2.ViewModels;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Mvvm;
using FakturaData;
using Xunit;

namespace Backend.Tests.Vat
{
    /// <summary>Księga przychodów i rozchodów jak w programie (ustawienia KPiR są globalne).</summary>
    [Collection(StanGlobalny.Nazwa)]
    public class KPiRTests
    {
        /// <summary>
        /// Okno „Wstaw dokumenty” bez okna: lista dokumentów okresu księgi, tak jak ją filtruje
        /// Dok4KPiRCollectionViewModel, wpisana w całości.
        /// </summary>
        private static void WstawDokumentyOkresu(ZdarzenieCollectionViewModel vm, FabrykaVat fabryka)
        {
            // The selection view model gets the same factory and the book's year and month, so it
            // offers exactly the documents the book's own insert window would list.
            var wybor = Dok4KPiRCollectionViewModel.Create(fabryka);
            wybor.Rok = vm.OkresRok;
            wybor.Miesiac = vm.OkresMiesiac;
            vm.WstawDokumenty(wybor.Entities.ToList());
        }

        [Fact]
        public void Dokumenty_wczytane_do_ksiegi_przenumerowane_miesiac_zamkniety_i_wydruk()
        {
            using var dane = new DaneVat();
            // Two March documents (a sale and a purchase) and one February sale, with net amounts
            // 500, 300 and 200.
            dane.Dokument(TypyDokumentowEnum.FVSprzedaz, "FV 1/03", new DateTime(2026, 3, 5), "Odbiorca", "5260000001", ("23%", 500m));
            dane.Dokument(TypyDokumentowEnum.FVZakup, "FZ 1/03", new DateTime(2026, 3, 9), "Dostawca", "5270000002", ("23%", 300m));
            dane.Dokument(TypyDokumentowEnum.FVSprzedaz, "FV 2/02", new DateTime(2026, 2, 20), "Odbiorca", "5260000001", ("8%", 200m));
            var ustawienia = Desktop2.Properties.Settings.Default;
            var kultura = CultureInfo.CurrentCulture;
            // Saved so it can be restored in finally; the summary view model later reads the
            // database through this global path.
            string poprzedniaBaza = ConnectionStringProvider.DbPath;
            string plik = Path.Combine(Path.GetTempPath(), "kpir-" + Guid.NewGuid().ToString("N") + ".txt");
            try
            {
                // Two global KPiR settings used by the booking below; ustawienia.Reload() in
                // finally discards them.
                ustawienia.KPiRTypZakupowy = 1;
                ustawienia.KPiRZwolnionyZVat = false;
                var fabryka = new FabrykaVat(dane.Baza);
                // Questions the view model asks are answered "Yes" by KomunikatyVat, so loading
                // goes ahead without a window.
                var vm = ZdarzenieCollectionViewModel.Create(fabryka);
                ((ISupportServices)vm).ServiceContainer.RegisterService(new KomunikatyVat());

                // Marzec, potem luty: numery LP rosną w kolejności wczytania.
                vm.OkresRok = 2026;
                // March first: its two documents get LP 1 and 2, and February's document then gets
                // 3.
                vm.OkresMiesiac = 3;
                WstawDokumentyOkresu(vm, fabryka);
                vm.OkresMiesiac = 2;
                WstawDokumentyOkresu(vm, fabryka);
                using (var ctx = dane.Kontekst())
                {
                    var wpisy = ctx.KPiR.OrderBy(k => k.LP).ToList();
                    Assert.Equal(new[] { "FV 1/03", "FZ 1/03", "FV 2/02" }, wpisy.Select(k => k.NrDowoduKsiegowego));
                    Assert.Equal(new[] { 1, 2, 3 }, wpisy.Select(k => k.LP));
                    // Amounts are booked net: the 23% sale of 500 appears as 500, not 615.
                    Assert.Equal(500m, wpisy[0].WartSprzedanychTowarow);
                    Assert.Equal(500m, wpisy[0].RazemPrzychody);
                    Assert.Equal(300m, wpisy[1].ZakupTowarowHandlowych);
                    Assert.Equal(TypKsiegowania.Przychodu, wpisy[1].TypKsiegowania);
                    Assert.Equal("Dostawca", wpisy[1].NazwaFirmy);
                    // The booking month comes from the document date, 20 February.
                    Assert.Equal(2, wpisy[2].MiesiacKsiegowania);
                }
                // Dokument już zaksięgowany nie wraca do wyboru ani nie trafia do księgi drugi raz.
                Assert.Empty(Dok4KPiRCollectionViewModel.Create(fabryka).Entities);
                // All three documents again, and the count stays 3: already booked documents are
                // not added a second time.
                vm.WstawDokumenty(dane.Dokumenty());
                using (var ctx = dane.Kontekst())
                    Assert.Equal(3, ctx.KPiR.Count());

                // Renumbering orders entries by date, so February's document moves to LP 1.
                vm.PrzenumerujLpCommand.Execute(null);
                using (var ctx = dane.Kontekst())
                    Assert.Equal(new[] { "FV 2/02", "FV 1/03", "FZ 1/03" }, ctx.KPiR.OrderBy(k => k.LP).Select(k => k.NrDowoduKsiegowego));

                vm.OkresMiesiac = 3;
                // Closes March. Loading, renumbering and new entries are then disabled for that
                // month only, as switching to February shows.
                vm.ZmienStatusMiesiacaCommand.Execute(null);
                Assert.True(vm.IsMonthClosed);
                Assert.Equal("Status miesiąca: zamknięty", vm.StatusMiesiaca);
                Assert.False(vm.WczytajDaneCommand.CanExecute(null));
                Assert.False(vm.PrzenumerujLpCommand.CanExecute(null));
                Assert.False(vm.CanNew());
                vm.OkresMiesiac = 2;
                Assert.False(vm.IsMonthClosed);
                vm.OkresMiesiac = 3;
                // The same command toggles, so a second run reopens March.
                vm.ZmienStatusMiesiacaCommand.Execute(null);
                Assert.False(vm.IsMonthClosed);

                // Wydruk księgi całego roku (miesiąc 0 = wszystkie).
                CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
                // Month 0 selects the whole year for the printout.
                vm.OkresMiesiac = 0;
                var raport = new KPiRReport();
                ((ObjectDataSource)raport.DataSource).DataSource = vm;
                raport.ExportToText(plik);
                var linie = File.ReadAllLines(plik);
                Assert.Contains("Podatkowa księga przychodów i rozchodów", linie);
                Assert.Contains("Rok: 2026   Miesiąc: 0", linie);
                // February sale: 200 sales, 0 other revenue and 200 total revenue.
                Assert.Contains(linie, l => l.StartsWith("1\t20.02.2026\tFV 2/02\tOdbiorca") && l.Contains("\t200.00\t0.00\t200.00\t"));
                Assert.Contains(linie, l => l.StartsWith("3\t09.03.2026\tFZ 1/03\tDostawca") && l.Contains("\t300.00\t"));
                // Year totals: revenue 500 + 200 = 700.00, purchases 300.00, and the remaining
                // columns zero.
                Assert.Contains(linie, l => l.StartsWith("\t\t\t\t\tRazem\t700.00\t0.00\t700.00\t300.00\t0.00\t0.00\t0.00\t0.00\t0.00"));

                // Sumowanie księgi za marzec i narastająco od stycznia (okno „Sumowanie” widoku KPiR) i jego wydruk.
                ConnectionStringProvider.DbPath = dane.Baza.Sciezka;
                // This view model reads the database named by DbPath, set just above, rather than
                // the factory.
                var sumowanie = new SumowanieKPiRViewModel(2026, 3);
                sumowanie.Przelicz();
                Assert.Equal(("01.03.2026 - 31.03.2026", "01.01.2026 - 31.03.2026"), (sumowanie.NaglowekZakres, sumowanie.NaglowekNarastajaco));
                // March alone gives 500 revenue and 300 purchases. Year to date adds February's
                // 200, for 700 revenue.
                Assert.Equal(new[] { 500m, 0m, 500m, 300m, 0m, 0m, 0m, 0m }, sumowanie.Wiersze.Select(w => w.KwotaZakres));
                Assert.Equal(new[] { 700m, 0m, 700m, 300m, 0m, 0m, 0m, 0m }, sumowanie.Wiersze.Select(w => w.KwotaNarastajaco));
                new SumowanieKPiRReport(sumowanie).ExportToText(plik);
                linie = File.ReadAllLines(plik);
                Assert.Contains("Sumowanie Księgi", linie);
                Assert.Contains("za okres: 01.03.2026 - 31.03.2026", linie);
                Assert.Contains(linie, l => l.StartsWith("Razem przychód\t") && l.Contains("500.00") && l.EndsWith("700.00"));
            }
            finally
            {
                // Restores every global that the test changed, even when an assertion fails.
                CultureInfo.CurrentCulture = kultura;
                ConnectionStringProvider.DbPath = poprzedniaBaza;
                ustawienia.Reload();
                File.Delete(plik);
            }
        }
    }
}
