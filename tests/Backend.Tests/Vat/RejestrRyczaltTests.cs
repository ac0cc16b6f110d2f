/*
 * Saves three entries of the simplified sales register through the entry view model, two in
 * January and one in February 2025. It then checks that February's year-to-date total includes the
 * January entries, and that the printed February register lists only February while carrying that
 * running total. DbPath and the culture are set for the report and restored in finally.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Backend.Tests.Start;
using Desktop2.ViewModels;
using DevExpress.Mvvm;
using FakturaData;
using Xunit;

namespace Backend.Tests.Vat
{
    [Collection(StanGlobalny.Nazwa)]
    public class RejestrRyczaltTests
    {
        [Fact]
        public void Uproszczony_rejestr_miesiaca_drukuje_sprzedaz_i_kwoty_narastajaco_od_poczatku_roku()
        {
            using var dane = new DaneVat();
            var fabryka = new FabrykaVat(dane.Baza);
            // January holds 100 and 50; February holds 25.5.
            foreach (var (data, kwota, uwagi) in new[] { (new DateTime(2025, 1, 5), 100m, "utarg"), (new DateTime(2025, 1, 20), 50m, ""), (new DateTime(2025, 2, 3), 25.5m, "usługa") })
            {
                // A new view model for each entry. The Action parameter fills the new entity
                // before Save, and questions are answered "Yes".
                var wpis = UproszczonyRejestrSprzedazyViewModel.Create(fabryka);
                ((ISupportServices)wpis).ServiceContainer.RegisterService(new KomunikatyVat());
                ((ISupportParameter)wpis).Parameter = new Action<UproszczonyRejestrSprzedazy>(u => { u.DataSprzedazy = data; u.Kwota = kwota; u.Uwagi = uwagi; });
                wpis.Save();
            }

            var rejestr = UproszczonyRejestrSprzedazyCollectionViewModel.Create(fabryka);
            rejestr.OkresRok = 2025;
            rejestr.OkresMiesiac = 2;
            // The February filter leaves exactly one entry.
            var luty = rejestr.Entities.Single();
            // Running total from the start of the year: 100 + 50 + 25.5 = 175.5.
            Assert.Equal(175.5m, rejestr.GetNarastajaco(luty.UproszczonyRejestrSprzedazyId));

            string poprzedniaBaza = ConnectionStringProvider.DbPath;
            var kultura = CultureInfo.CurrentCulture;
            string plik = Path.Combine(Path.GetTempPath(), "rejestr-" + Guid.NewGuid().ToString("N") + ".txt");
            try
            {
                // The report reads the program database through this global path. The invariant
                // culture gives "." decimals in the text output.
                ConnectionStringProvider.DbPath = dane.Baza.Sciezka;
                CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
                rejestr.PrzygotujRaport().ExportToText(plik);
                var linie = File.ReadAllLines(plik);
                // The header starts with the test taxpayer's name.
                Assert.Equal("Firma Testowa Sp. z o.o.", linie[0]);
                Assert.Contains("Uproszczony rejestr sprzedaży", linie);
                Assert.Contains("za luty 2025r.", linie);
                // Ordinal "1." within the month, then date, amount 25.50, running total 175.50 and
                // remarks.
                Assert.Contains("1.\t03.02.2025\t25.50\t175.50\tusługa", linie);
                // January entries count toward the running total but are not printed as rows.
                Assert.DoesNotContain(linie, l => l.Contains("05.01.2025"));
            }
            finally
            {
                ConnectionStringProvider.DbPath = poprzedniaBaza;
                CultureInfo.CurrentCulture = kultura;
                File.Delete(plik);
            }
        }
    }
}
