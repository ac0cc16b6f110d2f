/*
 * Drives the late-payment interest calculator view model over the program's database. Rates come
 * from TypyZobowiazania rows, which each test seeds before creating the view model. Each test then
 * sets the amount, payment and dates, runs CalculateCommand and checks DoZaplaty, Odsetki and
 * Razem. The view model is created through DevExpress ViewModelSource, which generates its
 * commands and property-change notifications.
 */
using System;
using System.Linq;
using Backend.Tests.Start;
using Desktop2.ViewModels;
using DevExpress.Mvvm.POCO;
using FakturaData;
using Xunit;

namespace Backend.Tests.Documents
{
    /// <summary>
    /// Kalkulator odsetek za zwłokę (model widoku jak w programie, nad bazą programu): odsetki
    /// proste od kwoty pozostałej do zapłaty wg stawki rodzaju zobowiązania; zapis stawek.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class KalkulatorOdsetkowyTests : IDisposable
    {
        /// <summary>
        /// A fresh database for each test, released in Dispose.
        /// </summary>
        private readonly BazaDokumentow baza = new BazaDokumentow();

        public void Dispose() => baza.Dispose();

        [Fact]
        public void Odsetki_od_pozostalej_kwoty_i_zapis_zmienionej_stawki()
        {
            using (var ctx = baza.Kontekst())
            {
                // Rates are annual percentages: 11.25 enters the formula below as 0.1125.
                ctx.TypyZobowiazania.Add(new TypZobowiazania { Name = "Transakcje handlowe", Wartosc = 11.25m });
                ctx.TypyZobowiazania.Add(new TypZobowiazania { Name = "Ustawowe", Wartosc = 7m });
                ctx.SaveChanges();
            }

            // Created after the rows are saved, because the assertions expect both rates in
            // Rodzaje.
            var vm = ViewModelSource.Create(() => new KalkulatorOdsetkowyViewModel());
            Assert.Equal(2, vm.Rodzaje.Count);
            // The Transakcje handlowe type, the first one added, is expected as the preselected
            // Rodzaj.
            Assert.Equal(vm.Rodzaje.Single(x => x.Name == "Transakcje handlowe").TypZobowiazaniaId, vm.Rodzaj);

            vm.Kwota = 1000m;
            vm.Zaplacono = 200m;
            vm.TerminPlatnosci = new DateTime(2026, 1, 1);
            vm.DataUregulowania = new DateTime(2026, 1, 31);
            vm.CalculateCommand.Execute(null);

            // DoZaplaty is the amount minus the payment: 1000 − 200 = 800.
            Assert.Equal(800m, vm.DoZaplaty);
            // Simple interest on 800 for 30 days (1.01 to 31.01): 800 × 0.1125 × 30 / 365 ≈
            // 7.3973, compared at 4 decimal places.
            Assert.Equal(Math.Round(800m * 0.1125m * 30m / 365m, 4), Math.Round(vm.Odsetki, 4));
            Assert.Equal(vm.DoZaplaty + vm.Odsetki, vm.Razem);

            // Zapłata w terminie: bez odsetek, poprzedni wynik zostaje.
            decimal poprzednie = vm.Odsetki;
            // Settling on 20.12, before the 1.01 due date, is expected to leave Odsetki at the
            // previous value rather than reset them.
            vm.DataUregulowania = new DateTime(2025, 12, 20);
            vm.CalculateCommand.Execute(null);
            Assert.Equal(poprzednie, vm.Odsetki);

            // Zmiana stawki i zapis: stawka trafia do bazy, odsetki są przeliczone.
            vm.DataUregulowania = new DateTime(2026, 1, 31);
            vm.Rodzaje.Single(x => x.Name == "Transakcje handlowe").Wartosc = 12m;
            // ZapiszStawki is expected both to store the edited rate and to recalculate with it.
            vm.ZapiszStawki();

            Assert.Equal("Zapisano", vm.StatusStawek);
            using (var ctx = baza.Kontekst())
                Assert.Equal(12m, ctx.TypyZobowiazania.Single(x => x.Name == "Transakcje handlowe").Wartosc);
            // At 12%: 800 × 0.12 × 30 / 365 ≈ 7.8904.
            Assert.Equal(Math.Round(800m * 0.12m * 30m / 365m, 4), Math.Round(vm.Odsetki, 4));
        }

        [Fact]
        public void Zaplata_calej_kwoty_nie_zostawia_nic_do_zaplaty_ani_odsetek()
        {
            using (var ctx = baza.Kontekst())
            {
                ctx.TypyZobowiazania.Add(new TypZobowiazania { Name = "Transakcje handlowe", Wartosc = 11.25m });
                ctx.SaveChanges();
            }
            var vm = ViewModelSource.Create(() => new KalkulatorOdsetkowyViewModel());
            vm.Kwota = 1000m;
            // Paying the whole amount leaves 0 due, and interest on 0 is 0.
            vm.Zaplacono = 1000m;
            vm.TerminPlatnosci = new DateTime(2026, 1, 1);
            vm.DataUregulowania = new DateTime(2026, 1, 31);
            vm.CalculateCommand.Execute(null);

            Assert.Equal(0m, vm.DoZaplaty);
            Assert.Equal(0m, vm.Odsetki);
            Assert.Equal(0m, vm.Razem);
        }

        [Fact]
        public void Obliczenie_powiadamia_widok_o_wynikach()
        {
            using (var ctx = baza.Kontekst())
            {
                ctx.TypyZobowiazania.Add(new TypZobowiazania { Name = "Transakcje handlowe", Wartosc = 11.25m });
                ctx.SaveChanges();
            }
            var vm = ViewModelSource.Create(() => new KalkulatorOdsetkowyViewModel());
            // Collects the name of every PropertyChanged event the view model raises from here on.
            var zmiany = new System.Collections.Generic.List<string>();
            ((System.ComponentModel.INotifyPropertyChanged)vm).PropertyChanged += (s, e) => zmiany.Add(e.PropertyName);
            vm.Kwota = 1000m;
            vm.TerminPlatnosci = new DateTime(2026, 1, 1);
            vm.DataUregulowania = new DateTime(2026, 1, 31);
            // Zaplacono is left unset here; only the notifications are checked.
            vm.CalculateCommand.Execute(null);

            // Widok wiąże DoZaplaty, Odsetki i Razem: bez tych zmian ekran nie pokazuje wyniku.
            Assert.Contains("DoZaplaty", zmiany);
            Assert.Contains("Odsetki", zmiany);
            Assert.Contains("Razem", zmiany);
        }
    }
}
