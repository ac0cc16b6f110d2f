/*
 * Checks that NBP exchange rates flow into documents: the currency calculator of a single line,
 * and the exchange-rate dialog of the whole document editor. Each test instance starts its own
 * SerwerNbp, points the global NbpAdres setting at it, and seeds a table A for the latest weekday.
 * It then drives the view models with OknoKursow registered as their dialog service, so no window
 * opens. Dispose puts the setting back and releases the server and the database. Membership of the
 * StanGlobalny collection keeps xUnit from running these tests in parallel with other classes in
 * that collection that change the same static settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Backend.Tests.Start;
using Desktop2.ViewModels;
using DevExpress.Mvvm;
using FakturaData;
using NbpServer;
using Xunit;

namespace Backend.Tests.Documents
{
    /// <summary>
    /// Pozycja dokumentu z ceną w euro: kalkulator walut pozycji pobiera średni kurs NBP (serwer
    /// zastępczy pod adresem z ustawienia NbpAdres) i „Wstaw wartość” wstawia cenę w złotych,
    /// od której pozycja przelicza wartości.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class KursWalutyDokumentuTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the address in
        /// force before the constructor overwrites it; Dispose restores this value.
        /// </summary>
        private readonly string poprzedniAdres = Desktop2.Properties.Settings.Default.NbpAdres;
        private readonly SerwerNbp serwer = new SerwerNbp();
        private readonly BazaDokumentow baza = new BazaDokumentow();

        public KursWalutyDokumentuTests()
        {
            // DataItem and the dialog read the address from this shared setting, so it must point
            // at this instance's server before any test body runs.
            Desktop2.Properties.Settings.Default.NbpAdres = serwer.Adres;
        }

        public void Dispose()
        {
            // Restored before the server is disposed, so later tests never see an address whose
            // server is already gone.
            Desktop2.Properties.Settings.Default.NbpAdres = poprzedniAdres;
            serwer.Dispose();
            baza.Dispose();
        }

        /// <summary>Okno kursów bez okna: użytkownik coś robi w modelu i klika przycisk o podanym napisie.</summary>
        private sealed class OknoKursow : IDialogService
        {
            /// <summary>
            /// Runs against the dialog's view model before the button is chosen, which lets a test
            /// fetch rates or set options just as a user would inside the window.
            /// </summary>
            private readonly Action<KursyWalutViewModel> wybor;
            private readonly string przycisk;
            public OknoKursow(Action<KursyWalutViewModel> wybor, string przycisk) { this.wybor = wybor; this.przycisk = przycisk; }

            /// <summary>
            /// Stands in for the window: it calls the action, finds the command whose caption
            /// matches, executes it and returns it, so the caller reacts as if that button had been
            /// clicked.
            /// </summary>
            public UICommand ShowDialog(IEnumerable<UICommand> dialogCommands, string title, object viewModel)
            {
                wybor((KursyWalutViewModel)viewModel);
                // Single throws if no caption matches, or if several do, so a renamed button fails
                // the test here rather than silently doing nothing.
                var klik = dialogCommands.Single(c => (string)c.Caption == przycisk);
                klik.Command?.Execute(null);
                return klik;
            }
        }

        [Fact]
        public void Kurs_sredni_NBP_wstawia_cene_pozycji_w_zlotych()
        {
            // Okno kursów w sobotę i niedzielę cofa się do piątku.
            DateTime dzien = DateTime.Today;
            if (dzien.DayOfWeek == DayOfWeek.Saturday) dzien = dzien.AddDays(-1);
            // The Saturday step already lands on Friday, so on a Sunday only the second check
            // fires; each case ends on Friday.
            if (dzien.DayOfWeek == DayOfWeek.Sunday) dzien = dzien.AddDays(-2);
            // Table number 240 with EUR at 4.2500 and USD at 3.9000, both quoted per one unit.
            serwer.DodajTabeleA(dzien, 240, ("EUR", "euro", 1, 4.2500m), ("USD", "dolar amerykański", 1, 3.9000m));
            int stawka23;
            using (var ctx = baza.Kontekst())
                stawka23 = ctx.StawkiVAT.Single(s => s.Wartosc == 23).StawkaVATID;

            // Jak edytor dokumentu: model nowej pozycji na jednostkach pracy dokumentu.
            var pozycja = NowaPozycjaViewModel.Create(baza);
            // Net price 100 and quantity 2 at 23% VAT give 200 net and 246 gross, which checks the
            // starting point before the currency step changes the price.
            pozycja.SposobSprzedazy = SposobSprzedazy.netto;
            pozycja.StawkaVATID = stawka23;
            pozycja.Ilosc = 2;
            pozycja.Cena = 100m;
            pozycja.PrzeliczWartosciCommand.Execute(null);
            Assert.Equal(246m, pozycja.WartoscBrutto);

            // The dialog view model exists only inside the callback, so it is kept here for the
            // assertions after the calculator returns.
            KursyWalutViewModel okno = null;
            ((ISupportServices)pozycja).ServiceContainer.RegisterService(new OknoKursow(k =>
            {
                okno = k;
                // The rate is fetched first so that the net/gross switch below works on a loaded
                // rate; the flags are set before the change command runs, because the command
                // reads them.
                k.PobierzKursCommand.Execute(null);
                k.CzyNetto = true;
                k.CzyBrutto = false;
                k.NettoBruttoChangeCommand.Execute(null);
            }, "Wstaw wartość"));

            // Opens the dialog through the registered OknoKursow, which fetches the rate and
            // clicks "Wstaw wartość".
            pozycja.KalkulatorWalut();

            Assert.StartsWith("Tabela nr: 240/A/NBP/", okno.TytulTabeli);
            Assert.Equal(4.25m, okno.Przelicznik);
            // 100 EUR at 4.25 gives a price of 425 PLN. With quantity 2 that is 850 net, and 850 ×
            // 1.23 gives 1045.50 gross, so the line recalculated from the new price.
            Assert.Equal(425m, pozycja.Cena);
            Assert.Equal(425m, pozycja.CenaNetto);
            Assert.Equal(850m, pozycja.WartoscNetto);
            Assert.Equal(1045.50m, pozycja.WartoscBrutto);
        }

        [Fact]
        public void Kurs_sredni_NBP_przelicza_dokument_w_euro_na_zlote()
        {
            DateTime dzien = DateTime.Today;
            if (dzien.DayOfWeek == DayOfWeek.Saturday) dzien = dzien.AddDays(-1);
            if (dzien.DayOfWeek == DayOfWeek.Sunday) dzien = dzien.AddDays(-2);
            // Same weekday adjustment and table as the first test, because each test gets a fresh
            // server.
            serwer.DodajTabeleA(dzien, 240, ("EUR", "euro", 1, 4.2500m), ("USD", "dolar amerykański", 1, 3.9000m));

            int id;
            using (var ctx = baza.Kontekst())
            {
                // An EUR sales invoice with one 23% line worth 100 net and 123 gross, saved so the
                // editor can load it by id.
                var dok = new Dokument
                {
                    NumerDokumentu = "FV 1/2026",
                    TypDokumentuID = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz).TypDokumentuID,
                    Podatnik = new Podatnik { Name = "Sprzedawca Sp. z o.o.", NIP = "5250001009" },
                    Kotrahent = new Kotrahent { Name = "Kunde GmbH", PoziomCenowyID = ctx.PoziomyCenowe.First().PoziomCenowyID },
                    WalutaID = ctx.Waluty.Single(w => w.Name == "EUR").WalutaID,
                    DataWystawienia = DateTime.Today,
                    DataRejestracji = DateTime.Now,
                    WartoscBrutto = 123m,
                    Pozostalo = 123m,
                };
                dok.PozycjeDokumentu.Add(new PozycjaDokumentu
                {
                    NazwaPozycji = "Consulting", Ilosc = 1, CenaNetto = 100m, CenaBrutto = 123m, WartoscNetto = 100m, KwotaVAT = 23m, WartoscBrutto = 123m,
                    StawkaVATID = ctx.StawkiVAT.Single(s => s.Wartosc == 23).StawkaVATID, JednostkaMiaryID = ctx.JednostkiMiary.First().JednostkaMiaryID,
                });
                ctx.Dokumenty.Add(dok);
                ctx.SaveChanges();
                id = dok.DokumentID;
            }

            // Setting Parameter to the saved id makes the editor load that invoice into Entity.
            var edytor = DokumentViewModel.Create(baza);
            ((ISupportParameter)edytor).Parameter = id;
            ((ISupportServices)edytor).ServiceContainer.RegisterService(new OknoKursow(k =>
            {
                // The target currency, the recalculation flag and the note flag are set before
                // fetching, so the result the OK button confirms reflects all three.
                k.WynikW = "PLN";
                k.CzyPrzeliczycWartosci = true;
                k.CzyDodacInformacje = true;
                k.PobierzKursCommand.Execute(null);
            }, "OK"));
            ((ISupportServices)edytor).ServiceContainer.RegisterService(new Backend.Tests.Vat.KomunikatyVat());

            // The command shows the dialog through OknoKursow, which presses "OK" after the
            // callback has run.
            edytor.KursyWalutCommand.Execute(null);

            // The rate 4.25, the PLN symbol and the table number 240/A/NBP in the remarks all come
            // from the seeded table.
            Assert.True(edytor.Entity.CzyPrzeliczycWalute);
            Assert.Equal(4.25m, edytor.Entity.PrzelicznikWaluty);
            Assert.Equal("PLN", edytor.Entity.SymbolWaluty);
            Assert.Contains("240/A/NBP", edytor.Entity.Uwagi);
        }
    }
}
