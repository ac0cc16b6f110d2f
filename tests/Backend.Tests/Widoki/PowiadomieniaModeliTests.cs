/*
 * Checks that the view models raise PropertyChanged for the properties their screens bind after
 * they run a command or method. Some raise the empty name, meaning all properties. None may raise
 * the name of the method that did the work. Each test subscribes through Zmiany before the action
 * and inspects the recorded names afterwards. The program database comes from BazaProgramu, and
 * tests run in the shared collection because some set globals.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Backend.Tests.ImportExport;
using Backend.Tests.Start;
using GlobalVar = Desktop2.GlobalVar;
using Desktop2.ViewModels;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;
using Xunit;

namespace Backend.Tests.Widoki
{
    /// <summary>
    /// Modele widoku po swojej pracy powiadamiają o tym, co związany ekran pokazuje (nazwa pusta:
    /// wszystkie właściwości), a nie o nazwie metody, która je zmieniła.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class PowiadomieniaModeliTests : System.IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own BazaProgramu,
        /// released in Dispose.
        /// </summary>
        private readonly BazaProgramu baza = new BazaProgramu();

        public void Dispose() => baza.Dispose();

        /// <summary>
        /// Must be called before the action under test. The returned list keeps filling for as long
        /// as the view model lives, because the handler is never removed.
        /// </summary>
        private static List<string> Zmiany(object vm)
        {
            var zmiany = new List<string>();
            ((INotifyPropertyChanged)vm).PropertyChanged += (s, e) => zmiany.Add(e.PropertyName);
            return zmiany;
        }

        [Fact]
        public void Zestawienia_po_obliczeniu_odswiezaja_swoje_wiersze()
        {
            var przychody = ViewModelSource.Create(() => new PrzychodyZaplatyViewModel());
            var zmiany = Zmiany(przychody);
            przychody.CalculateCommand.Execute(null);
            Assert.Contains(nameof(PrzychodyZaplatyViewModel.Wiersze), zmiany);
            Assert.Contains(nameof(PrzychodyZaplatyViewModel.DaneWykresu), zmiany);

            var statystyki = ViewModelSource.Create(() => new StatystykiViewModel());
            statystyki.SelectedRodzajRaportu = 3; // bieżący miesiąc, typy sprzedaży zaznaczone
            zmiany = Zmiany(statystyki);
            statystyki.CalculateCommand.Execute(null);
            // An empty name tells bindings that every property changed.
            Assert.Contains(string.Empty, zmiany);
            Assert.DoesNotContain("Calculate", zmiany);

            var analiza = new AnalizaZyskuViewModel();
            zmiany = Zmiany(analiza);
            analiza.CalculateCommand.Execute(null);
            Assert.Contains(nameof(AnalizaZyskuViewModel.Wiersze), zmiany);
            Assert.Contains(nameof(AnalizaZyskuViewModel.SeriePunktow), zmiany);
            // The first series is expected to hold 12 points after the calculation.
            Assert.Equal(12, analiza.SeriePunktow[0].Points.Count);
        }

        [Fact]
        public void Kasa_blokada_stanowiska_i_wyszukiwanie_towaru_odswiezaja_ekran()
        {
            var kasa = new SzybkaSprzedazViewModel(baza.JednostkaPracy());
            var zmiany = Zmiany(kasa);
            kasa.ZablokujStanowiskoCommand.Execute(null);
            Assert.Contains(nameof(SzybkaSprzedazViewModel.BlokadaVisible), zmiany);
            // The code-change command raises a full refresh, not a property named after itself.
            kasa.KodChangeCommand.Execute(null);
            Assert.Contains(string.Empty, zmiany);
            Assert.DoesNotContain("KodChange", zmiany);
        }

        [Fact]
        public void Sklepy_po_usunieciu_polaczenia_odswiezaja_liste_polaczen()
        {
            int id;
            using (var ctx = new FakturaDBContext())
            {
                var pol = new PolaczenieSklepu { Name = "Woo", HostName = "http://127.0.0.1", ZrodloDanych = new ZrodloDanych { Name = "WooCommerce", ZrodloDanychEnum = ZrodloDanychEnum.WooCommerce } };
                ctx.PolaczeniaSklepow.Add(pol);
                ctx.SaveChanges();
                id = pol.PolaczenieSklepuID;
            }
            var sklepy = ViewModelSource.Create(() => new SklepyViewModel());
            // Selects the new connection so that UsunPolaczenie deletes it, which leaves the list
            // empty.
            sklepy.PolaczenieID = id;
            var zmiany = Zmiany(sklepy);
            sklepy.UsunPolaczenie();
            Assert.Contains(nameof(SklepyViewModel.Polaczenia), zmiany);
            Assert.Empty(sklepy.Polaczenia);
        }

        [Fact]
        public void Edytor_zapisanego_przelewu_do_US_pokazuje_pola_US()
        {
            int id;
            using (var ctx = new FakturaDBContext())
            {
                var przelew = new PrzelewUS { RodzajPrzelewuID = ctx.RodzajePrzelewow.Single(r => r.RodzajPrzelewuEnum == RodzajPrzelewuEnum.US).RodzajPrzelewuID, DataPrzelewu = System.DateTime.Today };
                ctx.PrzelewyUS.Add(przelew);
                ctx.SaveChanges();
                id = przelew.PrzelewUSID;
            }
            // Globals start in "plain transfer" mode. Setting the parameter to a saved US transfer
            // must switch the editor to the US fields and announce both visibility properties.
            GlobalVar.isZwyklyPrzelew = true;
            GlobalVar.isUSPrzelew = false;
            var edytor = PrzelewUSViewModel.Create();
            var zmiany = Zmiany(edytor);
            ((ISupportParameter)edytor).Parameter = id;
            Assert.Contains(nameof(PrzelewUSViewModel.isUSVisible), zmiany);
            Assert.Contains(nameof(PrzelewUSViewModel.isZwyklyvisible), zmiany);
            Assert.Equal(Visibility.Visible, edytor.isUSVisible);
            // Leaves isUSPrzelew off for the tests that follow.
            GlobalVar.isUSPrzelew = false;
        }
    }
}
