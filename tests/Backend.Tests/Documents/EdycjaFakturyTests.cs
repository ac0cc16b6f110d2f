/*
 * Tests the program's invoice editor as it opens from the main view model's navigation: lines
 * added from the grid, from the product list and from another invoice, then saving, editing again,
 * paying in full, corrections, pinning module lists and restricted modules. The constructor
 * changes the shared application settings and wires DokumentyTestowe so that each "DokumentView"
 * request gets a fresh DokumentViewModel with the test services. Because settings and the login
 * session are process-wide, the class runs in the StanGlobalny collection, and Dispose closes the
 * open editors and restores no-login mode. Nowa and Wiersz build invoices the way a user would,
 * and Wybor stands in for selection dialogs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Backend.Tests.Start;
using Desktop2.Exporting;
using Desktop2.Reports;
using Desktop2.ViewModels;
using DevExpress.Mvvm;
using FakturaData;
using Xunit;

namespace Backend.Tests.Documents
{
    /// <summary>
    /// Faktura z nawigacji (NewSprzedaz) w edytorze programu: pozycje z listy towarów i z innego
    /// dokumentu, zapis, ponowna edycja i rozliczenie; moduły zastrzeżone dla administratora;
    /// przypięcie listy modułu (tylko modułu z listą).
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class EdycjaFakturyTests : IDisposable
    {
        /// <summary>
        /// Owns the test database and the message recorder; it is disposed near the end of Dispose,
        /// after the editors that use it are closed.
        /// </summary>
        private readonly DaneDokumentow dane = new DaneDokumentow();
        private readonly DokumentyTestowe edytory;
        /// <summary>
        /// Field initializers run before the constructor body, so this view model exists before the
        /// settings below change; its services are registered there through Uslugi.
        /// </summary>
        private readonly FakturaDBContextViewModel glowny = FakturaDBContextViewModel.Create();
        /// <summary>
        /// A unique temporary path per test, reused for the XML export and the text report and
        /// deleted in Dispose.
        /// </summary>
        private readonly string plik = Path.Combine(Path.GetTempPath(), "edycja-" + Guid.NewGuid().ToString("N"));

        public EdycjaFakturyTests()
        {
            var ustawienia = Desktop2.Properties.Settings.Default;
            // Points the KSeF folder at a per-process temporary directory, so the user's own
            // folder is not used.
            ustawienia.KSeFKatalog = Path.Combine(Path.GetTempPath(), "fd-ksef-" + Environment.ProcessId);
            ustawienia.TypDokumentuSprzedaz = 0;
            // Turned off so that saving does not depend on checking the buyer NIPs used in these
            // tests.
            ustawienia.WeryfikacjaNIP = false;
            // Each factory runs on every request, so every "DokumentView" document gets its own
            // editor that already has services.
            edytory = new DokumentyTestowe(new Dictionary<string, Func<object>>
            {
                ["DokumentView"] = () => Uslugi(DokumentViewModel.Create(dane.Baza)),
                ["WygladDokumentuView"] = () => new DaneDokumentow.Edytor(),
            });
            // Without these services the navigation commands of glowny would have no document
            // manager or message box to use.
            Uslugi(glowny);
        }

        public void Dispose()
        {
            // Zamknięcie edytorów zwalnia zarezerwowane przez nie numery.
            foreach (var d in edytory.Documents)
                if (d.Content is IDocumentContent tresc)
                    edytory.Close(tresc, true);
            // Puts the session back into no-login mode, because these tests share the process-wide
            // session state.
            Desktop2.Helpers.SesjaUzytkownika.TrybBezLogowania();
            dane.Dispose();
            // File.Delete does not throw when a test never created the file.
            File.Delete(plik);
        }

        /// <summary>
        /// Returns the same model, so it can wrap a Create call inline.
        /// </summary>
        private T Uslugi<T>(T model)
        {
            var kontener = ((ISupportServices)model).ServiceContainer;
            kontener.RegisterService(dane.Komunikaty);
            kontener.RegisterService(edytory);
            return model;
        }

        private DokumentViewModel Nowa()
        {
            glowny.NewSprzedaz();
            var faktura = edytory.Ostatni<DokumentViewModel>();
            // Gross mode makes the price typed by Wiersz a gross price; the buyer fields are
            // filled so that saving has a buyer.
            faktura.Entity.SposobSprzedazy = SposobSprzedazy.brutto;
            (faktura.NazwaFirmy, faktura.Adresfirmy, faktura.KodFirmy, faktura.MiejscowoscFirmy, faktura.NIPFirmy) = ("Klient", "ul. Krótka 2", "30-001", "Kraków", "7740001454");
            return faktura;
        }

        /// <summary>Wiersz wpisany w siatce pozycji (cena brutto, VAT 23%).</summary>
        private void Wiersz(DokumentViewModel faktura, string nazwa, decimal brutto)
        {
            using var ctx = dane.Baza.Kontekst();
            // Quantity 1 at a gross price with the seeded 23% rate; the row is added to Pozycje
            // first and then passed to the same handler the grid calls for a new row.
            var wiersz = new PozycjaDokumentu { NazwaPozycji = nazwa, Ilosc = 1m, CenaBrutto = brutto, StawkaVATID = ctx.StawkiVAT.Single(s => s.Name == "23%").StawkaVATID };
            faktura.Pozycje.Add(wiersz);
            faktura.DodajPozycjeZNowegoWiersza(wiersz);
        }

        /// <summary>Okno wyboru bez okna: wybór robi test.</summary>
        private sealed class Wybor : IDialogService
        {
            private readonly Action<object> wybierz;
            public Wybor(Action<object> wybierz) { this.wybierz = wybierz; }
            /// <summary>
            /// Calls the test's callback instead of showing a window; the callbacks add to the
            /// static DialogSelectionResults, which the editor then reads as the user's choice. A
            /// null result is returned.
            /// </summary>
            public UICommand ShowDialog(IEnumerable<UICommand> dialogCommands, string title, object viewModel) { wybierz(viewModel); return null; }
        }

        [Fact]
        public void Pozycje_z_listy_towarow_i_z_innej_faktury_maja_nazwy_kwoty_i_sume_netto()
        {
            // Wiersz wpisany w siatce (cena brutto) tworzy towar „Usługa”.
            var pierwsza = Nowa();
            Wiersz(pierwsza, "Usługa", 615m);
            pierwsza.Save();
            Towar towar;
            using (var ctx = dane.Baza.Kontekst())
                towar = ctx.Towary.Single(t => t.Name == "Usługa");
            // A gross price of 615 at 23% gives a net price of 615 / 1.23 = 500, and the product
            // created from the row gets both prices.
            Assert.Equal((500m, 615m), (towar.CenaNettoA, towar.CenaBruttoA));

            var druga = Nowa();
            var kontener = ((ISupportServices)druga).ServiceContainer;
            // The dialogs are looked up by these keys: one picks the product from the first
            // invoice, the other picks the first invoice itself, so both added lines show "Usługa"
            // at 500 net.
            kontener.RegisterService("DialogServiceLista", new Wybor(vm => TowarCollectionViewModel.DialogSelectionResults.Add(towar)));
            kontener.RegisterService("DialogServiceDokumenty", new Wybor(vm => DokumentCollectionViewModel.DialogSelectionResults.Add(pierwsza.Entity)));
            druga.DodajPozycjeZListy();
            druga.WstawPozycjeZInnychDokumentow();
            druga.Save();

            Assert.Empty(dane.Komunikaty.Pokazane);
            using var ctx2 = dane.Baza.Kontekst();
            var zapisana = ctx2.Dokumenty.Find(druga.Entity.DokumentID);
            // The first invoice used number 1, so this one is expected to get 2 in the current
            // year.
            Assert.Equal($"FV 2/{DateTime.Now.Year}", zapisana.NumerDokumentu);
            Assert.All(zapisana.PozycjeDokumentu, p => Assert.Equal(("Usługa", 500m, 115m, 615m), (p.NazwaPozycji, p.WartoscNetto, p.KwotaVAT, p.WartoscBrutto)));
            // Two lines of 500 net and 115 VAT each give 1000 net and 1230 gross.
            Assert.Equal((1000m, 1230m), (zapisana.SumaNetto, zapisana.WartoscBrutto));
            Assert.True(StructuredXmlExportService.ExportDokumentyKIR(new List<Dokument> { zapisana }, plik));
            var naglowek = XDocument.Load(plik).Root.Element("Dokument");
            // The KIR XML header writes the same totals with two decimals and a dot: 1000.00 net
            // and 1230 − 1000 = 230.00 VAT.
            Assert.Equal(("1000.00", "230.00"), (naglowek.Element("Netto").Value, naglowek.Element("VAT").Value));

            var raport = DokumentReportFactory.Create(zapisana, Desktop2.Properties.Settings.Default.StylWydruku);
            raport.CreateDocument();
            raport.ExportToText(plik);
            // The text report is expected to show one "Usługa" line for each invoice line.
            Assert.Equal(2, File.ReadAllLines(plik).Count(l => l.Contains("Usługa")));
        }

        [Fact]
        public void Ponowny_zapis_nie_cofa_numeracji_a_calosc_zaplaty_rozlicza_fakture()
        {
            var faktura = Nowa();
            Wiersz(faktura, "Usługa", 123m);
            faktura.Save();
            var druga = Nowa();
            Wiersz(druga, "Usługa", 123m);
            druga.Save();

            // Edycja pierwszej faktury: „Całość zapłaty” i zapis.
            faktura.CaloscZaplaty();
            faktura.Save();

            using var ctx = dane.Baza.Kontekst();
            // Two new invoices used numbers 1 and 2, so the counter stands at 3; saving the first
            // invoice again must not move it.
            Assert.Equal(3, ctx.Numeracje.Single(n => n.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz).NumeracjaOD);
            // Only the two first saves are logged as new documents; the second save of an existing
            // invoice is not.
            Assert.Equal(2, ctx.Logi.Count(l => l.TypZdarzeniaEnum == TypZdarzeniaEnum.NowyDokument));
            var zaplacona = ctx.Dokumenty.Find(faktura.Entity.DokumentID);
            // After "Całość zapłaty" the full 123 is paid, nothing remains and the payment date is
            // today.
            Assert.Equal((123m, 0m, DateTime.Today), (zaplacona.Zaplacono, zaplacona.Pozostalo, zaplacona.DataZaplaty?.Date));
        }

        [Fact]
        public void Pozycja_dodana_i_usunieta_przed_zapisem_nie_jest_zapisana()
        {
            var faktura = Nowa();
            Wiersz(faktura, "Usługa", 123m);
            Wiersz(faktura, "Pomyłka", 324m);
            // Selects the second row, so UsunPozycje removes "Pomyłka" and the saved gross stays
            // 123.
            faktura.SelectedPozycja = faktura.Pozycje.Last();
            faktura.UsunPozycje();
            faktura.Save();

            using var ctx = dane.Baza.Kontekst();
            Assert.Equal(new[] { "Usługa" }, ctx.PozycjeDokumentu.Select(p => p.NazwaPozycji));
            Assert.Equal(123m, ctx.Dokumenty.Find(faktura.Entity.DokumentID).WartoscBrutto);
        }

        /// <summary>Pola typu, nabywcy i dokumentu korygowanego zmieniają tylko identyfikator; komenda pola bierze z niego resztę.</summary>
        [Fact]
        public void Komendy_pol_typu_nabywcy_i_korygowanego_biora_wybrany_identyfikator()
        {
            int zrodlo = dane.Dodaj(TypyDokumentowEnum.FVSprzedaz, "FV 5/2026", "Alfa", (100m, 23, 2m), (50m, 8, 1m));
            int beta = dane.Dodaj(TypyDokumentowEnum.FVSprzedaz, "FV 6/2026", "Beta", (40m, 23, 1m));
            using (var ctx = dane.Baza.Kontekst())
            {
                var alfa = ctx.Kotrahenci.Single(k => k.Name == "Alfa");
                (alfa.Adress, alfa.Code, alfa.City) = ("ul. Polna 3", "31-001", "Kraków");
                ctx.SaveChanges();
            }
            var faktura = Nowa();
            // Looks up the type's key in the editor's own lookup list, as the type field would.
            int Typ(TypyDokumentowEnum typ) => faktura.LookUpTypyDokumentowSprzedaz.Entities.Single(t => t.TypyDokumentowEnum == typ).TypDokumentuID;
            faktura.Entity.TypDokumentuID = Typ(TypyDokumentowEnum.FVProforma);
            // Setting the key alone changes nothing else; the command reloads the numbering, so
            // the proforma gets PF 1 of the current year.
            faktura.ChangeDokumentTypeCommand.Execute(null);
            Assert.Equal($"PF 1/{DateTime.Now.Year}", faktura.Entity.NumerDokumentu);
            foreach (var nazwa in new[] { "Alfa", "Beta" })
            {
                faktura.Entity.KotrahentID = faktura.LookUpKotrahenci.Entities.Single(k => k.Name == nazwa).KotrahentID;
                // Alfa and then Beta are chosen, and the buyer fields must follow the last choice.
                faktura.ChangeKotrahent();
            }
            Assert.Equal("Beta", faktura.NazwaFirmy);

            faktura.Entity.TypDokumentuID = Typ(TypyDokumentowEnum.FKorekta);
            faktura.ChangeDokumentTypeCommand.Execute(null);
            // Drugi wybrany dokument korygowany zastępuje pozycje skopiowane z pierwszego.
            foreach (int oryginal in new[] { beta, zrodlo })
            {
                faktura.Entity.OryginalnyDokumentID = oryginal;
                faktura.ChangeDokumentKorygowany();
            }
            // The buyer and address come from the original's counterparty Alfa, updated above; 250
            // matches its two lines read as 100 × 2 + 50 × 1, with Dodaj's tuples taken as (net
            // price, VAT rate, quantity).
            Assert.Equal(("Alfa", "ul. Polna 3", 250m), (faktura.NazwaFirmy, faktura.Adresfirmy, faktura.Pozycje.Sum(p => p.WartoscNetto)));

            // Korekta zapisana przez użytkownika: nagłówek z nabywcą i pozycje razem.
            faktura.Save();
            Assert.Empty(dane.Komunikaty.Pokazane);
            using var ctx2 = dane.Baza.Kontekst();
            var korekta = ctx2.Dokumenty.Find(faktura.Entity.DokumentID);
            // The saved correction keeps buyer Alfa, the chosen original and its two copied lines
            // worth 250 net.
            Assert.Equal(("Alfa", zrodlo, 2, 250m), (korekta.NazwaNabywcy, korekta.OryginalnyDokumentID, korekta.PozycjeDokumentu.Count, korekta.SumaNetto));
        }

        /// <summary>Zapisana korekta otwarta ponownie: inny wybór w polu dokumentu korygowanego nie zmienia zapisanego oryginału.</summary>
        [Fact]
        public void Zapisana_korekta_zachowuje_dokument_korygowany()
        {
            int zrodlo = dane.Dodaj(TypyDokumentowEnum.FVSprzedaz, "FV 2/2026", "Alfa", (100m, 23, 2m), (50m, 8, 1m));
            int inny = dane.Dodaj(TypyDokumentowEnum.FVSprzedaz, "FV 10/2026", "Beta", (40m, 23, 1m));
            var faktura = Nowa();
            faktura.Entity.TypDokumentuID = faktura.LookUpTypyDokumentowSprzedaz.Entities.Single(t => t.TypyDokumentowEnum == TypyDokumentowEnum.FKorekta).TypDokumentuID;
            faktura.ChangeDokumentTypeCommand.Execute(null);
            faktura.Entity.OryginalnyDokumentID = zrodlo;
            faktura.ChangeDokumentKorygowany();
            (faktura.Adresfirmy, faktura.KodFirmy, faktura.MiejscowoscFirmy) = ("ul. Polna 3", "31-001", "Kraków");
            faktura.Save();

            // Reopens the saved correction with its key as the parameter and glowny as the parent,
            // just as the list would.
            edytory.CreateDocument("DokumentView", null, faktura.Entity.DokumentID, glowny);
            var korekta = edytory.Ostatni<DokumentViewModel>();
            korekta.Entity.OryginalnyDokumentID = inny;
            korekta.ChangeDokumentKorygowany();
            korekta.Save();

            Assert.Empty(dane.Komunikaty.Pokazane);
            using var ctx = dane.Baza.Kontekst();
            // Choosing Beta's invoice in the reopened editor and saving must leave the stored
            // original unchanged.
            Assert.Equal(zrodlo, ctx.Dokumenty.Find(faktura.Entity.DokumentID).OryginalnyDokumentID);

            // Zapisana korekta bez oryginału: wybrany oryginał od razu pokazuje pozycje "przed korektą".
            edytory.CreateDocument("DokumentView", null, dane.Dodaj(TypyDokumentowEnum.FKorekta, "KOR 1/2026", "Alfa"), glowny);
            var bezOryginalu = edytory.Ostatni<DokumentViewModel>();
            var zmiany = new List<string>();
            ((System.ComponentModel.INotifyPropertyChanged)bezOryginalu).PropertyChanged += (s, e) => zmiany.Add(e.PropertyName);
            bezOryginalu.Entity.OryginalnyDokumentID = zrodlo;
            bezOryginalu.ChangeDokumentKorygowany();
            // For a saved correction with no original, picking one loads the original's two lines
            // and raises PropertyChanged for Entity, so the view can redraw them.
            Assert.Equal((2, true), (bezOryginalu.Entity.OryginalnyDokument.PozycjeDokumentu.Count, zmiany.Contains(nameof(DokumentViewModel.Entity))));
        }

        [Fact]
        public void Przypiecie_listy_tylko_modulu_z_lista()
        {
            ((ISupportServices)glowny).ServiceContainer.RegisterService("WorkspaceDocumentManagerService", edytory);
            // Of these four modules, only KPiR and the cash report have lists; the two "NAV:"
            // entries must open nothing.
            foreach (var typ in new[] { "NAV:ImportDokumenty", "KPiRCollectionView", "NAV:NowyKP", "DokumentKasowyCollectionView" })
                glowny.PinPeekCollectionView(glowny.Modules.First(m => m.DocumentType == typ));

            // The titles also show the order in which the pinned lists were opened.
            Assert.Equal(new[] { "KPiR", Desktop2.Properties.Resources.RaportKasowy }, edytory.Documents.Select(d => d.Title));
            Assert.All(edytory.Documents, d => Assert.NotNull(d.Content));
        }

        [Fact]
        public void Administrator_otwiera_modul_zastrzezony()
        {
            // No-login mode is expected to grant administrator rights, so the restricted module
            // opens without a message.
            Desktop2.Helpers.SesjaUzytkownika.TrybBezLogowania();
            glowny.Show(glowny.Modules.First(m => m.IsRestricted && m.DocumentType == "WygladDokumentuView"));

            Assert.Empty(dane.Komunikaty.Pokazane);
            Assert.IsType<DaneDokumentow.Edytor>(edytory.Documents.Single().Content);
        }

        [Fact]
        public void Dane_z_towaru_na_pozycji_nowej_faktury_zaliczkowej_pokazuja_kolumne_funduszu()
        {
            int typ, towar, nabywca;
            using (var ctx = dane.Baza.Kontekst())
            {
                typ = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == TypyDokumentowEnum.Fzaliczkowa).TypDokumentuID;
                var t = new Towar { Name = "Zaliczka", CenaNettoA = 100m, CenaBruttoA = 123m, StawkaVATID = ctx.StawkiVAT.Single(s => s.Name == "23%").StawkaVATID, JednostkaMiaryID = ctx.JednostkiMiary.First().JednostkaMiaryID };
                var k = new Kotrahent { Name = "Klient", NIP = "7740001454", PoziomCenowyID = ctx.PoziomyCenowe.First().PoziomCenowyID };
                ctx.AddRange(t, k);
                ctx.SaveChanges();
                (towar, nabywca) = (t.TowarID, k.KotrahentID);
            }
            // Pozycja nowego dokumentu: typ dokumentu i nabywca znani tylko z identyfikatorów.
            var pozycja = Uslugi(PozycjaDokumentuViewModel.Create(dane.Baza));
            ((ISupportParameter)pozycja).Parameter = new Action<PozycjaDokumentu>(p => { p.Dokument = new Dokument { TypDokumentuID = typ, KotrahentID = nabywca }; p.TowarID = towar; });
            // The command takes the prices from the product: 100 net and 123 gross for quantity 1.
            pozycja.FillTowarMembersCommand.Execute(null);
            Assert.Equal((100m, 123m), (pozycja.Entity.CenaNetto, pozycja.Entity.WartoscBrutto));
            // The advance invoice type must make the fund column visible even though the type is
            // known only by its key.
            Assert.Equal("Visible", pozycja.FunduszVisible);
        }
    }
}
