/*
 * Saving a ZUS contribution option for 2025 creates twelve monthly rows. The test checks the
 * amounts due, paid and remaining, and the payment deadline, in the monthly collection view model.
 * It then reads the same year through the ZUS summary view model, which uses the program database
 * path. A separate test only flips the PIT form between its two pages.
 */
using System;
using System.Linq;
using Backend.Tests.Start;
using Desktop2.ViewModels;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;
using Xunit;

namespace Backend.Tests.Vat
{
    [Collection(StanGlobalny.Nazwa)]
    public class ZusPitTests
    {
        [Fact]
        public void Opcja_skladek_roku_daje_miesiace_naleznosci_wplaty_i_termin()
        {
            using var dane = new DaneVat();
            var fabryka = new FabrykaVat(dane.Baza);
            var komunikaty = new KomunikatyVat();
            var opcja = OpcjaSkladekZUSViewModel.Create(fabryka);
            ((ISupportServices)opcja).ServiceContainer.RegisterService(komunikaty);
            ((ISupportParameter)opcja).Parameter = new Action<OpcjaSkladekZUS>(o => { o.Rok = "2025"; o.PodstawaSpoleczne = 5000m; o.PodstawaZdrowotne = 4000m; });
            // Saving the option creates months 1 to 12, and TerminDzien defaults to 15.
            opcja.Save();
            Assert.Equal(15, opcja.Entity.TerminDzien);
            using (var ctx = dane.Kontekst())
                Assert.Equal(Enumerable.Range(1, 12), ctx.SkladkiZUS.OrderBy(s => s.MiesiacInt).Select(s => s.MiesiacInt));

            var skladki = SkladkaZUSCollectionViewModel.Create(fabryka);
            ((ISupportServices)skladki).ServiceContainer.RegisterService(komunikaty);
            // The collection selects the option just saved without being told.
            Assert.Equal(opcja.Entity.OpcjaSkladekZUSID, skladki.SelectedOpcja);
            Assert.Equal(12, skladki.Entities.Count);
            // The totals add up: 1548.50 + 360 + 122.50 = 1858.50.
            Assert.Equal((1548.50m, 360m, 122.50m, 1858.50m), (skladki.SpoleczneNalezne, skladki.ZdrowotneNalezne, skladki.FunduszNalezne, skladki.RazemNalezne));

            var styczen = skladki.Entities.Single(s => s.MiesiacInt == 1);
            skladki.SelectedEntity = styczen;
            // January's payments total 1376 + 360 + 100 = 1836. Remaining is 1858.50 − 1836 =
            // 22.50.
            styczen.Spoleczne = 1376m;
            styczen.Zdrowotne = 360m;
            styczen.Fundusz = 100m;
            skladki.Save(styczen);
            Assert.Equal((1836m, 22.50m), (skladki.RazemZaplacone, skladki.Pozostalo));
            // With January selected and paid, the shown deadline is 15 February.
            Assert.Equal("15.02.2025", skladki.Termin);
            using (var ctx = dane.Kontekst())
                Assert.Equal(1376m, ctx.SkladkiZUS.Single(s => s.MiesiacInt == 1).Spoleczne);

            // Podsumowanie roku (okno ZUS) czyta bazę programu.
            string poprzedniaBaza = ConnectionStringProvider.DbPath;
            try
            {
                // ZUSViewModel opens the database by this global path, restored in finally.
                ConnectionStringProvider.DbPath = dane.Baza.Sciezka;
                var rok = ViewModelSource.Create(() => new ZUSViewModel());
                Assert.Equal(new[] { "2025" }, rok.Years);
                Assert.Equal("2025", rok.Year);
                // The yearly view reports its own social figure, 1550. Its total is 1550 + 360 +
                // 122.50 = 2032.50, and remaining is 2032.50 − 1836 = 196.50.
                Assert.Equal((1550m, 360m, 122.50m, 2032.50m), (rok.SpoleczneNalezne, rok.ZdrowotneNalezne, rok.FunduszNalezne, rok.RazemNalezne));
                Assert.Equal((1836m, 196.50m), (rok.RazemZaplacone, rok.Pozostalo));
                Assert.Equal("15.01.2025", rok.Termin);
            }
            finally
            {
                ConnectionStringProvider.DbPath = poprzedniaBaza;
            }
        }

        [Fact]
        public void Formularz_PIT_przechodzi_miedzy_stronami()
        {
            // Page visibility is exposed as the strings "Visible" and "Collapsed".
            var pit = ViewModelSource.Create(() => new PITViewModel());
            Assert.Equal(("Visible", "Collapsed"), (pit.PierwszaStrona, pit.DrugaStrona));
            pit.Nastepna();
            Assert.Equal(("Collapsed", "Visible"), (pit.PierwszaStrona, pit.DrugaStrona));
            pit.Poprzednia();
            Assert.Equal(("Visible", "Collapsed"), (pit.PierwszaStrona, pit.DrugaStrona));
        }
    }
}
