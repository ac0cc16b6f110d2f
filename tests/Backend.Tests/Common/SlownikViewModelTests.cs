/*
 * Tests the payment-term list view model and its editor, plus the reset to default units, payment
 * forms and VAT rates, against a real unit of work on a Sqlite file. The constructor seeds the
 * database, builds the list through Fabryka and registers the OknoKomunikatow and Dokumenty
 * doubles in the list's service container; New and Edit later reach them there, so registration
 * has to come first. Dokumenty builds editor view models where the program would open windows, and
 * hands itself to them as owner, so an editor's Close comes back into Dokumenty.Close. Dispose
 * unregisters the list and any open editors from the process-wide Messenger before deleting the
 * database.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Backend.Tests.FakturaDataTests;
using Desktop2.Common.DataModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.ViewModels;
using DevExpress.Mvvm;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace Backend.Tests.Common
{
    /// <summary>
    /// Lista terminów zapłaty i jej edytor, tak jak tworzy je program (ViewModelSource, prawdziwy
    /// FakturaDBContextUnitOfWork na pliku Sqlite); usługi okien zastępują proste atrapy.
    /// </summary>
    public sealed class SlownikViewModelTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own database file,
        /// which Dispose removes.
        /// </summary>
        private readonly BazaTestowa baza = new BazaTestowa();
        /// <summary>
        /// Records every message text; the validation test reads Pokazane to see which error was
        /// shown.
        /// </summary>
        private readonly OknoKomunikatow komunikaty = new OknoKomunikatow();
        private readonly Dokumenty dokumenty;
        private readonly TerminZaplatyCollectionViewModel lista;

        public SlownikViewModelTests()
        {
            // The tests rely on seeded rows such as the "szt." unit, so the schema and seed data
            // must exist before any view model is built.
            using (var ctx = baza.Kontekst())
                FakturaDbBootstrap.EnsureDatabase(ctx);
            var fabryka = new Fabryka(baza);
            dokumenty = new Dokumenty(fabryka);
            lista = TerminZaplatyCollectionViewModel.Create(fabryka);
            ((ISupportServices)lista).ServiceContainer.RegisterService(komunikaty);
            ((ISupportServices)lista).ServiceContainer.RegisterService(dokumenty);
        }

        public void Dispose()
        {
            // Messenger.Default is shared by the whole process, so this test's recipients are
            // removed before the next test runs.
            Messenger.Default.Unregister(lista);
            foreach (var d in dokumenty.Documents)
                Messenger.Default.Unregister(d.Content);
            baza.Dispose();
        }

        /// <summary>
        /// Reads through a fresh context, so the result shows what was committed rather than
        /// entities the view model holds in memory.
        /// </summary>
        private string[] NazwyWBazie()
        {
            using var ctx = baza.Kontekst();
            return ctx.TerminyZaplaty.Select(x => x.Name).ToArray();
        }

        [Fact]
        public void Lista_i_edytor_dodaja_zmieniaja_i_usuwaja_termin()
        {
            Assert.Equal(NazwyWBazie().OrderBy(x => x), lista.Entities.Select(x => x.Name).OrderBy(x => x));

            // With no view model passed in, Dokumenty.CreateDocument builds a new editor, and Last
            // picks the one just opened.
            lista.New();
            var nowy = (TerminZaplatyViewModel)dokumenty.Documents.Last().Content;
            Assert.True(nowy.IsNew());
            nowy.Entity.Name = "Termin testowy";
            nowy.Entity.IloscDni = 45;
            nowy.Save();

            Assert.Contains("Termin testowy", NazwyWBazie());
            // A successful save also selects the new entity in the list, and the Edit call below
            // relies on that.
            Assert.Equal("Termin testowy", lista.SelectedEntity.Name);
            nowy.Close();
            // Close goes through the editor's DocumentOwner, which removes the document from the
            // list that Dokumenty keeps.
            Assert.Empty(dokumenty.Documents);

            lista.Edit(lista.SelectedEntity);
            var edytor = (TerminZaplatyViewModel)dokumenty.Documents.Single().Content;
            Assert.False(edytor.IsNew());
            Assert.Equal("Termin testowy", edytor.Title);
            // Changes the days from 45 to 50; both the database and the list's own entity are then
            // expected to show 50.
            edytor.Entity.IloscDni = 50;
            edytor.Save();

            using (var ctx = baza.Kontekst())
                Assert.Equal(50, ctx.TerminyZaplaty.Single(x => x.Name == "Termin testowy").IloscDni);
            Assert.Equal(50, lista.Entities.Single(x => x.Name == "Termin testowy").IloscDni);

            // Any question shown through OknoKomunikatow is answered Yes, so this test expects the
            // deletion to go through.
            lista.Delete(lista.Entities.Single(x => x.Name == "Termin testowy"));
            Assert.DoesNotContain("Termin testowy", NazwyWBazie());
            Assert.DoesNotContain("Termin testowy", lista.Entities.Select(x => x.Name));
        }

        [Fact]
        public void Zapis_odrzucony_przez_walidacje_nie_trafia_do_bazy()
        {
            int przed = NazwyWBazie().Length;
            lista.New();
            var nowy = (TerminZaplatyViewModel)dokumenty.Documents.Last().Content;
            // The name stays empty, so validation must refuse the save: the row count stays the
            // same, the entity is still new and the "Proszę podać nazwę." message is recorded.
            nowy.Entity.IloscDni = 10;
            nowy.Save();

            Assert.Equal(przed, NazwyWBazie().Length);
            Assert.True(nowy.IsNew());
            Assert.Contains("Proszę podać nazwę.", komunikaty.Pokazane);
        }

        [Fact]
        public void Przywrocenie_domyslnych_jednostek_zostawia_jednostke_uzywana_przez_towar()
        {
            using (var ctx = baza.Kontekst())
            {
                // The product points to the seeded "szt." unit, so the reset has to keep that unit
                // while it rebuilds the rest.
                ctx.Towary.Add(new Towar { Name = "Śruba", JednostkaMiaryID = ctx.JednostkiMiary.Single(x => x.Name == "szt.").JednostkaMiaryID });
                ctx.SaveChanges();
            }
            var jednostki = JednostkaMiaryCollectionViewModel.Create(new Fabryka(baza));
            // Dispose only unregisters lista and the editors, so this view model is removed from
            // Messenger straight away.
            Messenger.Default.Unregister(jednostki);

            Assert.Equal(1, jednostki.WykonajResetDoDomyslnych());
            using (var ctx = baza.Kontekst())
                Assert.Equal("szt.", ctx.Towary.Select(x => x.JednostkaMiary.Name).Single());
        }

        [Fact]
        public void Przywrocenie_domyslnych_form_platnosci_zostawia_forme_uzywana_przez_kontrahenta()
        {
            using (var ctx = baza.Kontekst())
            {
                // "Barter" is created only here and is used by a counterparty; after the reset the
                // counterparty must still point to it.
                ctx.Kotrahenci.Add(new Kotrahent { Name = "Alfa", FormaPlatnosci = new FormaPlatnosci { Name = "Barter" } });
                ctx.SaveChanges();
            }
            var formy = FormaPlatnosciCollectionViewModel.Create(new Fabryka(baza));
            Messenger.Default.Unregister(formy);

            Assert.Equal(1, formy.WykonajResetDoDomyslnych());
            using (var ctx = baza.Kontekst())
                Assert.Equal("Barter", ctx.Kotrahenci.Select(x => x.FormaPlatnosci.Name).Single());
        }

        [Fact]
        public void Reset_stawek_VAT_zostawia_pozycje_dokumentow_i_nie_dubluje_uzywanej_stawki()
        {
            using var dane = new Backend.Tests.Vat.DaneVat();
            // Uses its own database with one sales invoice line at 23%.
            dane.Dokument(TypyDokumentowEnum.FVSprzedaz, "FV 1/2026", new DateTime(2026, 3, 2), "Odbiorca", "5260000001", ("23%", 100m));

            StawkaVATCollectionViewModel.Create(new Backend.Tests.Vat.FabrykaVat(dane.Baza)).WykonajResetDoDomyslnych();

            using var ctx = dane.Kontekst();
            Assert.Equal("23%", ctx.PozycjeDokumentu.Include(p => p.StawkaVAT).Single().StawkaVAT.Name);
            // A single "23%" rate shows that the reset kept the rate in use and did not add a
            // second copy next to it.
            Assert.Single(ctx.StawkiVAT.Where(s => s.Name == "23%"));
        }

        /// <summary>
        /// Jednostki pracy programu nad kontekstami tej bazy (z leniwie ładowanymi nawigacjami, których
        /// repozytoria i modele widoku używają).
        /// </summary>
        private sealed class Fabryka : IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>
        {
            private readonly BazaTestowa baza;
            public Fabryka(BazaTestowa baza) { this.baza = baza; }

            public IFakturaDBContextUnitOfWork CreateUnitOfWork()
            {
                // Each unit of work receives a delegate that builds a new context on the same
                // file, so separate units of work do not share tracked entities.
                return new FakturaDBContextUnitOfWork(() =>
                {
                    var opcje = new DbContextOptionsBuilder<FakturaDBContext>();
                    DataSourceConfig.ConfigureProvider(opcje, DatabaseProvider.Sqlite, "Data Source=" + baza.Sciezka, null);
                    // Without lazy loading, navigations that the repositories and view models read
                    // would stay unloaded.
                    opcje.UseLazyLoadingProxies();
                    return new FakturaDBContext(opcje.Options);
                });
            }
        }

        /// <summary>Zapamiętuje komunikaty; na pytania odpowiada „Tak”.</summary>
        private sealed class OknoKomunikatow : IMessageBoxService
        {
            public List<string> Pokazane { get; } = new List<string>();

            public MessageResult Show(string messageBoxText, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult)
            {
                Pokazane.Add(messageBoxText);
                // OK-only boxes get OK; every other button set gets Yes, so confirmations go ahead
                // without a window.
                return button == MessageButton.OK ? MessageResult.OK : MessageResult.Yes;
            }
        }

        /// <summary>
        /// Dokumenty jak w programie, bez okien: widok "TerminZaplatyView" to edytor
        /// TerminZaplatyViewModel, który dostaje model nadrzędny i parametr.
        /// </summary>
        private sealed class Dokumenty : IDocumentManagerService, IDocumentOwner
        {
            private readonly Fabryka fabryka;
            private readonly List<Dokument> otwarte = new List<Dokument>();
            public Dokumenty(Fabryka fabryka) { this.fabryka = fabryka; }

            /// <summary>
            /// Fails the test if any view other than the payment-term editor is requested; an
            /// existing view model passed in is reused, otherwise a new one is built on the shared
            /// factory.
            /// </summary>
            public IDocument CreateDocument(string documentType, object viewModel, object parameter, object parentViewModel)
            {
                Assert.Equal("TerminZaplatyView", documentType);
                object model = viewModel ?? TerminZaplatyViewModel.Create(fabryka);
                ((ISupportParentViewModel)model).ParentViewModel = parentViewModel;
                // The parameter is set only when one is given, so a new record opens without one.
                if (parameter != null)
                    ((ISupportParameter)model).Parameter = parameter;
                ((IDocumentContent)model).DocumentOwner = this;
                var dokument = new Dokument { Content = model };
                otwarte.Add(dokument);
                return dokument;
            }

            public IDocument ActiveDocument { get; set; }
            /// <summary>
            /// Returns a copy, so closing a document while a caller enumerates this list does not
            /// disturb the enumeration.
            /// </summary>
            public IEnumerable<IDocument> Documents => otwarte.ToList();
            /// <summary>
            /// Subscriptions are dropped and the event is never raised, because no active document
            /// ever changes here.
            /// </summary>
            public event ActiveDocumentChangedEventHandler ActiveDocumentChanged { add { } remove { } }

            /// <summary>
            /// The force flag is ignored; the document is found by its content reference and then
            /// destroyed.
            /// </summary>
            public void Close(IDocumentContent documentContent, bool force)
            {
                otwarte.RemoveAll(x => x.Content == documentContent);
                documentContent.OnDestroy();
            }

            private sealed class Dokument : IDocument
            {
                public object Id { get; set; }
                public object Title { get; set; }
                public object Content { get; set; }
                public bool DestroyOnClose { get; set; }
                /// <summary>
                /// Showing and closing the document do nothing; closing goes through the owner's
                /// Close instead.
                /// </summary>
                public void Show() { }
                public void Close(bool force = true) { }
            }
        }
    }
}
