/*
 * Issues documents through the same view models the program uses: a list opens the editor through
 * a document service mapped to factories, lines are added as the grid adds them, buyer fields are
 * typed in, and Save assigns numbers and writes the contractor, goods and log. Shared settings and
 * the global messenger are set in the constructor. Dispose closes every editor to release its
 * reserved number and reloads the settings. Uslugi gives each created view model the same message
 * and document services, and Podatnik seeds the seller with numbering that starts at 7 for sales
 * invoices and at 1 for customer orders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Backend.Tests.Start;
using Backend.Tests.Vat;
using Desktop2;
using Desktop2.ViewModels;
using DevExpress.Mvvm;
using FakturaData;
using Xunit;

namespace Backend.Tests.Documents
{
    /// <summary>
    /// Wystawienie faktury sprzedaży tak, jak robi to program: lista dokumentów otwiera edytor
    /// (DokumentViewModel), pozycje wpisane w siatce pozycji, zapis nadaje numer z Numeracji.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class WystawianieDokumentuTests : IDisposable
    {
        private readonly BazaDokumentow baza = new BazaDokumentow();
        private readonly Desktop2.Properties.Settings ustawienia = Desktop2.Properties.Settings.Default;
        /// <summary>
        /// Records the message texts view models show; an empty Pokazane after Save means no
        /// question or error came up.
        /// </summary>
        private readonly KomunikatyVat komunikaty = new KomunikatyVat();
        private readonly DokumentyTestowe dokumenty;

        public WystawianieDokumentuTests()
        {
            // Listy z poprzednich testów (inne pliki bazy) nie słuchają już komunikatów.
            Messenger.Default = new Messenger();
            // Zapis dokumentu pyta KSeFService.Instance, który przy pierwszym użyciu zapamiętuje
            // katalog KSeF: ten sam katalog co w KSeFTests, żeby kolejność testów nie miała znaczenia.
            ustawienia.KSeFKatalog = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "fd-ksef-" + Environment.ProcessId);
            ustawienia.FilterTime = Desktop2.Properties.Resources.DokumentCollection_Time_Year;
            ustawienia.TypDokumentuSprzedaz = 0;
            // NIP checking is on; the buyer NIP values used here pass it, in both the plain and
            // the dashed form.
            ustawienia.WeryfikacjaNIP = true;
            Desktop2.GlobalVar.KategoriaDok = KategorieDokumentowEnum.DokumentySprzedazowe;
            // Keys are the view names the models ask to open; each factory builds the model on
            // this test's database and passes it through Uslugi.
            dokumenty = new DokumentyTestowe(new Dictionary<string, Func<object>>
            {
                ["DokumentView"] = () => Uslugi(DokumentViewModel.Create(baza)),
                ["PodatnikView"] = () => Uslugi(PodatnikViewModel.Create(baza)),
            });
        }

        public void Dispose()
        {
            // Zamknięcie edytorów zwalnia zarezerwowane przez nie numery (rezerwacje są wspólne dla procesu).
            foreach (var dokument in dokumenty.Documents)
                if (dokument.Content is IDocumentContent tresc)
                    dokumenty.Close(tresc, true);
            // Reload drops the unsaved setting changes, undoing the constructor's edits.
            ustawienia.Reload();
            baza.Dispose();
        }

        /// <summary>
        /// Registers the shared message and document services on a model and returns the same
        /// model, so a factory can create it and wire it in one expression.
        /// </summary>
        private T Uslugi<T>(T model)
        {
            var kontener = ((ISupportServices)model).ServiceContainer;
            kontener.RegisterService(komunikaty);
            kontener.RegisterService(dokumenty);
            return model;
        }

        /// <summary>
        /// Seeds the seller and replaces the default numbering with yearly formats for sales
        /// invoices and customer orders; no numbering is added for purchase invoices.
        /// </summary>
        private void Podatnik()
        {
            using var ctx = baza.Kontekst();
            ctx.Podatnicy.Add(new Podatnik { Name = "Sprzedawca Sp. z o.o.", Adress = "ul. Długa 1", Code = "00-001", City = "Warszawa", NIP = "5260250274", MiejscowoscWystawiania = "Warszawa" });
            ctx.Numeracje.RemoveRange(ctx.Numeracje); // w miejsce domyślnej numeracji NR/ROK
            var format = new TypNumeracji { Name = "roczna", Format = "SYMBOL NR/ROK" };
            // Starting sales invoices at 7 makes the first number FV 7 of the current year, which
            // shows that the number comes from this numbering.
            ctx.Numeracje.Add(new Numeracja { NumeracjaOD = 7, TypNumeracji = format, TypDokumentuID = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz).TypDokumentuID });
            ctx.Numeracje.Add(new Numeracja { NumeracjaOD = 1, TypNumeracji = format, TypDokumentuID = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == TypyDokumentowEnum.ZamowienieOdKlienta).TypDokumentuID });
            ctx.SaveChanges();
        }

        /// <summary>
        /// Each call gives a new list with the services registered, so a test can keep separate
        /// lists with different filters.
        /// </summary>
        private DokumentCollectionViewModel Lista() => Uslugi(DokumentCollectionViewModel.Create(baza));

        /// <summary>Wiersz wpisany w siatce pozycji: siatka dodaje go do Pozycje, po zatwierdzeniu widok woła DodajPozycjeZNowegoWiersza.</summary>
        private void Pozycja(DokumentViewModel faktura, string nazwa, decimal ilosc, decimal cenaNetto, string stawka)
        {
            using var ctx = baza.Kontekst();
            // The VAT rate is looked up by its name, such as "23%".
            var wiersz = new PozycjaDokumentu { NazwaPozycji = nazwa, Ilosc = ilosc, CenaNetto = cenaNetto, StawkaVATID = ctx.StawkiVAT.Single(s => s.Name == stawka).StawkaVATID };
            faktura.Pozycje.Add(wiersz);
            faktura.DodajPozycjeZNowegoWiersza(wiersz);
        }

        [Fact]
        public void Faktura_z_dwiema_pozycjami_dostaje_numer_sumy_nowego_kontrahenta_i_wpis_w_logu()
        {
            Podatnik();
            // On the sales list, New opens a DokumentViewModel through the document service, and
            // Ostatni returns it.
            Lista().New();
            var faktura = dokumenty.Ostatni<DokumentViewModel>();
            Assert.Equal(TypyDokumentowEnum.FVSprzedaz, faktura.Entity.TypDokumentu.TypyDokumentowEnum);
            // The number is already filled in when the editor opens, before Save.
            Assert.Equal($"FV 7/{DateTime.Now.Year}", faktura.Entity.NumerDokumentu);

            // Sprzedaż od cen netto: w siatce wpisuje się cenę netto.
            faktura.Entity.SposobSprzedazy = SposobSprzedazy.netto;
            // Changing the sale mode through the command makes the editor treat the prices typed
            // next as net prices.
            faktura.ChangeSposobSprzedazyCommand.Execute(null);
            Pozycja(faktura, "Usługa projektowa", 2m, 100m, "23%");
            Pozycja(faktura, "Książka", 1m, 50m, "5%");
            faktura.NazwaFirmy = "Nowy Klient Sp. z o.o.";
            faktura.Adresfirmy = "ul. Krótka 2";
            faktura.KodFirmy = "30-001";
            faktura.MiejscowoscFirmy = "Kraków";
            faktura.NIPFirmy = "7740001454";
            faktura.Save();

            Assert.Empty(komunikaty.Pokazane);
            using var ctx = baza.Kontekst();
            var zapisana = ctx.Dokumenty.Single();
            Assert.Equal($"FV 7/{DateTime.Now.Year}", zapisana.NumerDokumentu);
            // 2 × 100 net at 23% gives 246, and 1 × 50 net at 5% gives 52.5, so the total is
            // 298.5.
            Assert.Equal(298.5m, zapisana.WartoscBrutto);
            Assert.Equal(new[] { ("Książka", 52.5m), ("Usługa projektowa", 246m) },
                zapisana.PozycjeDokumentu.OrderBy(p => p.NazwaPozycji).Select(p => (p.NazwaPozycji, p.WartoscBrutto)));
            // Both typed lines were stored as new goods.
            Assert.Equal(new[] { "Książka", "Usługa projektowa" }, ctx.Towary.Select(t => t.Name).OrderBy(x => x));
            // VAT summary: 23% of 200 is 46, and 5% of 50 is 2.5.
            Assert.Equal(new[] { ("23%", 46m), ("5%", 2.5m) }, faktura.StawkiVAT.OrderBy(s => s.StawkaVAT).Select(s => (s.StawkaVAT, s.KwotaVAT)));
            // The buyer typed in by name and NIP was stored as a new contractor linked to the
            // invoice.
            Assert.Equal("Nowy Klient Sp. z o.o.", ctx.Kotrahenci.Single(k => k.KotrahentID == zapisana.KotrahentID).Name);
            // The invoice numbering moved from 7 to 8 after the save; the order numbering, still
            // at 1, is left out by the > 1 filter.
            Assert.Equal(8, ctx.Numeracje.Single(n => n.NumeracjaOD > 1).NumeracjaOD);
            // Saving adds a new-document log entry whose text ends with the invoice number.
            Assert.Contains(ctx.Logi, l => l.TypZdarzeniaEnum == TypZdarzeniaEnum.NowyDokument && l.Name.EndsWith(zapisana.NumerDokumentu));
        }

        [Fact]
        public void Bez_danych_podatnika_zapis_jest_odrzucony()
        {
            Podatnik();
            using (var ctx = baza.Kontekst())
            {
                // Removing every taxpayer after the numbering is in place leaves the seller data
                // missing.
                ctx.Podatnicy.RemoveRange(ctx.Podatnicy);
                ctx.SaveChanges();
            }
            Lista().New();
            var faktura = dokumenty.Ostatni<DokumentViewModel>();
            Pozycja(faktura, "Usługa", 1m, 10m, "23%");
            faktura.Save();

            // Save asks whether to enter the missing seller data instead of storing the invoice.
            Assert.Contains(Desktop2.Properties.Resources.DokumentView_BrakDanychPlatnikaCzyChceszJeTerazWprowadzic, komunikaty.Pokazane);
            // Na „Tak” otwiera się edytor nowego podatnika; dokument i tak nie jest zapisany.
            Assert.True(dokumenty.Ostatni<PodatnikViewModel>().IsNew());
            using var ctx2 = baza.Kontekst();
            // The invoice is not stored.
            Assert.Empty(ctx2.Dokumenty);
        }

        private void Nabywca(DokumentViewModel dokument, string nazwa)
        {
            dokument.NazwaFirmy = nazwa;
            dokument.Adresfirmy = "ul. Krótka 2";
            dokument.KodFirmy = "30-001";
            dokument.MiejscowoscFirmy = "Kraków";
            dokument.NIPFirmy = "7740001454";
        }

        [Fact]
        public void Faktura_zakupu_z_numerem_dostawcy_i_zamowienie_ze_zmienionym_statusem()
        {
            Podatnik();
            var zakupy = Lista();
            // Switches the list to purchases; FiltryChange then reloads it, so New creates a
            // purchase invoice.
            zakupy.ZakupCheckCommand.Execute(null);
            zakupy.FiltryChangeCommand.Execute(null);
            zakupy.New();
            var zakup = dokumenty.Ostatni<DokumentViewModel>();
            Assert.Equal(TypyDokumentowEnum.FVZakup, zakup.Entity.TypDokumentu.TypyDokumentowEnum);
            // Dokument zakupu nie dostaje numeru z numeracji: wpisuje się numer dostawcy.
            Assert.Equal("", zakup.Entity.NumerDokumentu);
            zakup.Entity.NumerDokumentu = "FS/123/2026";
            zakup.Entity.SposobSprzedazy = SposobSprzedazy.netto;
            Pozycja(zakup, "Papier", 10m, 20m, "23%");
            Nabywca(zakup, "Hurtownia Papieru");
            zakup.Save();

            var zamowienia = Lista();
            // Switches the second list to orders in the same way before creating an order.
            zamowienia.ZamowieniaCheckCommand.Execute(null);
            zamowienia.FiltryChangeCommand.Execute(null);
            zamowienia.New();
            var zamowienie = dokumenty.Ostatni<DokumentViewModel>();
            Assert.Equal(TypyDokumentowEnum.ZamowienieOdKlienta, zamowienie.Entity.TypDokumentu.TypyDokumentowEnum);
            // Orders take their number from the numbering seeded at 1.
            Assert.Equal($"ZO 1/{DateTime.Now.Year}", zamowienie.Entity.NumerDokumentu);
            Pozycja(zamowienie, "Usługa", 1m, 10m, "23%");
            Nabywca(zamowienie, "Klient");
            zamowienie.Save();

            Assert.Empty(komunikaty.Pokazane);
            // Refreshes the list so the saved order is among its entities before it is selected.
            zamowienia.FiltryChangeCommand.Execute(null);
            zamowienia.SelectedEntity = zamowienia.Entities.Single();
            // The status change acts on the selected order.
            zamowienia.ZmienStatusZamowienia("2");

            zakupy.ZakupCheckCommand.Execute(null);
            zakupy.FiltryChangeCommand.Execute(null);
            // After the filters are reapplied, the purchase list holds only the purchase invoice,
            // not the order.
            Assert.Equal(new[] { "FS/123/2026" }, zakupy.Entities.Select(d => d.NumerDokumentu));
            using var ctx = baza.Kontekst();
            // 10 × 20 net at 23% gives 246.
            Assert.Equal(246m, ctx.Dokumenty.Single(d => d.NumerDokumentu == "FS/123/2026").WartoscBrutto);
            var zapisane = ctx.Dokumenty.Single(d => d.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.ZamowienieOdKlienta);
            Assert.Equal(1, zapisane.StatusZamowienia);
        }

        [Fact]
        public void Faktura_gotowkowa_rozliczona_automatycznie_przy_zapisie()
        {
            Podatnik();
            // Automatic settlement applies to the document type names listed with semicolons and
            // to the payment methods named below.
            ustawienia.AutoRozlRodzaje = DokumentTypy.NazwaTypu(TypyDokumentowEnum.FVSprzedaz) + ";" + DokumentTypy.NazwaTypu(TypyDokumentowEnum.Paragon);
            ustawienia.AutoRozlPlatnosci = "Gotówka";
            // With the message option on, the settlement question is shown and recorded in
            // Pokazane.
            ustawienia.AutoRozlKomunikat = true;
            Lista().New();
            var faktura = dokumenty.Ostatni<DokumentViewModel>();
            using (var ctx = baza.Kontekst())
                faktura.Entity.FormaPlatnosciID = ctx.FormyPlatnosci.Single(f => f.Name == "Gotówka").FormaPlatnosciID;
            faktura.Entity.SposobSprzedazy = SposobSprzedazy.netto;
            Pozycja(faktura, "Usługa", 1m, 100m, "23%");
            Nabywca(faktura, "Klient");
            faktura.Save();

            Assert.Contains(Desktop2.Properties.Resources.DokumentExt_AutoRozliczeniePytanie, komunikaty.Pokazane);
            using var ctx2 = baza.Kontekst();
            var d = ctx2.Dokumenty.Single();
            // 100 net plus 23% gives 123, fully paid with nothing left, and the payment date
            // equals the issue date.
            Assert.Equal((123m, 0m, d.DataWystawienia), (d.Zaplacono, d.Pozostalo, d.DataZaplaty.Value));
        }

        [Fact]
        public void Druga_faktura_dla_tego_samego_NIP_uzywa_kontrahenta_i_kolejnego_numeru()
        {
            Podatnik();
            // The second NIP is the first one written with dashes; both must lead to the same
            // contractor.
            foreach (var nip in new[] { "7740001454", "774-000-14-54" })
            {
                Lista().New();
                var faktura = dokumenty.Ostatni<DokumentViewModel>();
                faktura.Entity.SposobSprzedazy = SposobSprzedazy.netto;
                Pozycja(faktura, "Usługa", 1m, 10m, "23%");
                Nabywca(faktura, "Klient");
                faktura.NIPFirmy = nip;
                faktura.Save();
            }

            Assert.Empty(komunikaty.Pokazane);
            using var ctx = baza.Kontekst();
            Assert.Single(ctx.Kotrahenci);
            // The second invoice takes the next number, FV 8, after FV 7.
            Assert.Equal(new[] { $"FV 7/{DateTime.Now.Year}", $"FV 8/{DateTime.Now.Year}" }, ctx.Dokumenty.OrderBy(d => d.DokumentID).Select(d => d.NumerDokumentu));
        }
    }
}
