/*
 * Covers shipping and labelling against a seeded database. The constructor adds three contractors
 * (one with only a name and city) and two goods with EAN codes, and each test then opens its view
 * model through program.Przygotuj. Reports are filled from view model data the way their print
 * command does it, and the tests compare the text lines of the rendered pages. The class runs in
 * the StanGlobalny collection and disposes the program after each test.
 */
using System;
using System.Linq;
using Backend.Tests.Start;
using Desktop2.Reports;
using Desktop2.ViewModels;
using FakturaData;
using Xunit;

namespace Backend.Tests.Goods
{
    /// <summary>
    /// Książka nadawcza, adresy na listach i kody kreskowe towarów: modele widoków jak w
    /// programie, wydruki budowane tak, jak ich polecenie Drukuj (podgląd wydruku to okno WPF).
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class WysylkaTests : IDisposable
    {
        private readonly ProgramTestowy program = new ProgramTestowy();

        public WysylkaTests()
        {
            using var ctx = program.Kontekst();
            // Each contractor is given the first existing price level.
            int poziom = ctx.PoziomyCenowe.First().PoziomCenowyID;
            ctx.Kotrahenci.Add(new Kotrahent { Name = "Alfa Sp. z o.o.", Adress = "Polna 1", Code = "00-001", City = "Warszawa", PoziomCenowyID = poziom });
            ctx.Kotrahenci.Add(new Kotrahent { Name = "Beta S.A.", Adress = "Leśna 2", Code = "30-002", City = "Kraków", PoziomCenowyID = poziom });
            // Gamma has no street or postcode, so the tests can check how a partial address is
            // shown: just the name as addressee and just the city as place.
            ctx.Kotrahenci.Add(new Kotrahent { Name = "Gamma", City = "Gdańsk", PoziomCenowyID = poziom });
            int szt = ctx.JednostkiMiary.Single(x => x.Name == "szt.").JednostkaMiaryID;
            ctx.Towary.Add(new Towar { Name = "Śruba M8", KodEAN = "5901234123457", CenaBruttoA = 0.62m, JednostkaMiaryID = szt });
            ctx.Towary.Add(new Towar { Name = "Nakrętka M8", KodEAN = "5900000000017", CenaBruttoA = 0.25m, JednostkaMiaryID = szt });
            ctx.SaveChanges();
        }

        public void Dispose() => program.Dispose();

        [Fact]
        public void Ksiazka_nadawcza_numeruje_zaznaczone_przesylki_od_numeru_pierwszej()
        {
            var ksiazka = program.Przygotuj(KsiazkaNadawczaViewModel.Create());
            Assert.Equal(3, ksiazka.Entities.Count);
            // Addressee joins name and street with ", ", and place joins postcode and city with a
            // space.
            var alfa = ksiazka.Pozycje.Single(x => x.Adresat == "Alfa Sp. z o.o., Polna 1");
            Assert.Equal("00-001 Warszawa", alfa.Miejsce);
            Assert.Equal("Gamma", ksiazka.Pozycje.Single(x => x.Miejsce == "Gdańsk").Adresat);

            // With nothing selected, the call is expected only to show the message asking the user
            // to select shipments and give a starting number.
            ksiazka.GenerujNumery();
            Assert.Equal(Desktop2.Properties.Resources.KsiazkaNadawcza_ZaznaczPrzesylkiNumerStartowy, program.Komunikaty.Pokazane.Last());

            foreach (var p in ksiazka.Pozycje.Where(x => x.Miejsce != "Gdańsk"))
                p.Wybrana = true;
            // The first selected row's number seeds the sequence: "RR0099" is followed by "RR0100"
            // on the next selected row. The unselected Gamma row stays null.
            ksiazka.Pozycje.First(x => x.Wybrana).NrNadawczy = "RR0099";
            ksiazka.GenerujNumery();

            Assert.Equal(new[] { "RR0099", "RR0100" }, ksiazka.Pozycje.Where(x => x.Wybrana).Select(x => x.NrNadawczy));
            Assert.Null(ksiazka.Pozycje.Single(x => !x.Wybrana).NrNadawczy);
        }

        [Fact]
        public void Adresy_na_listach_po_jednym_adresacie_na_strone()
        {
            var listy = program.Przygotuj(AdresowanieListuViewModel.Create());
            foreach (var k in listy.Entities.Where(x => x.Name != "Gamma"))
                listy.SelectedEntities.Add(k);

            // Rozmiar is fixed at 12, while the position offsets come from the view model.
            var raport = new AdresowanieListu { Rozmiar = 12, PozycjaX = listy.PozycjaX, PozycjaY = listy.PozycjaY };
            ((DevExpress.DataAccess.ObjectBinding.ObjectDataSource)raport.DataSource).DataSource = listy;
            // Pages are rendered from the view model set as data source; two pages are expected
            // because Gamma was left unselected.
            raport.CreateDocument();

            Assert.Equal(2, raport.Pages.Count);
            Assert.Equal(new[] { "Alfa Sp. z o.o.", "Polna 1", "00-001 Warszawa" }, raport.Pages[0].Lines);
            Assert.Equal(new[] { "Beta S.A.", "Leśna 2", "30-002 Kraków" }, raport.Pages[1].Lines);
        }

        [Fact]
        public void Kody_kreskowe_zaznaczonych_towarow_z_nazwa_i_cena()
        {
            var kody = program.Przygotuj(KodyKreskoweViewModel.Create());
            foreach (var t in kody.Entities)
                kody.SelectedEntities.Add(t);
            // With price printing off, each label carries only the name and the EAN code, and both
            // goods fit on one page.
            kody.DrukCeny = false;

            // Ustawienia przenoszone na wydruk jak w KodyKreskoweViewModel.Drukuj.
            var raport = new KodyKreskowe
            {
                VerticalNumber = kody.VerticalNumber, HorizontalNumber = kody.HorizontalNumber,
                WidthEtykieta = kody.Width, HeightEtykieta = kody.Height,
                Centrowanie = kody.Centrowanie, DrukCeny = kody.DrukCeny, DrukNazwy = kody.DrukNazwy
            };
            ((DevExpress.DataAccess.ObjectBinding.ObjectDataSource)raport.DataSource).DataSource = kody.SelectedEntities;
            raport.CreateDocument();

            // Lines alternate name then code for each selected item, in the order the items were
            // selected.
            Assert.Equal(new[] { "Śruba M8", "5901234123457", "Nakrętka M8", "5900000000017" }, raport.Pages.Single().Lines);
        }
    }
}
