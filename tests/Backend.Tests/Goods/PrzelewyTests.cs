/*
 * Creates a transfer of each kind through the list's commands, saves them, and checks the stored
 * values and the printed forms. Each New…Command opens a document through the test document
 * service, which builds an EdytorPrzelewu and hands it the list's initializer as its parameter.
 * The test then fills in the remaining fields and saves through that editor's own unit of work.
 * Saved transfers are read back from a fresh context, and the ZUS report is bound to one through
 * PrzelewZUSDataSource. The form test and the amount-in-words test use only values set inside
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Backend.Tests.Start;
using Desktop2;
using Desktop2.Reports;
using Desktop2.ViewModels;
using FakturaData;
using Xunit;

namespace Backend.Tests.Goods
{
    /// <summary>
    /// Przelewy z listy przelewów (zwykły, do US, do ZUS), tak jak tworzy je program, i ich wydruk
    /// na formularzach. Edytor przelewu (PrzelewUSViewModel) ma właściwości typu WPF
    /// (Visibility), więc na Linuksie zastępuje go EdytorPrzelewu: nowa encja z repozytorium
    /// programu, przygotowana inicjalizatorem listy i zapisana jej jednostką pracy.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class PrzelewyTests : IDisposable
    {
        private const string Mikrorachunek = "88101000712222123456321800";
        /// <summary>
        /// Maps the view name the list asks for to EdytorPrzelewu, so each New…Command opens one
        /// here.
        /// </summary>
        private readonly ProgramTestowy program = new ProgramTestowy(new Dictionary<string, Func<object>>
        {
            ["PrzelewUSView"] = () => new EdytorPrzelewu()
        });
        private readonly PrzelewUSCollectionViewModel lista;

        public PrzelewyTests()
        {
            using (var ctx = program.Kontekst())
            {
                // The micro-account reappears as the account of the new tax transfer, and NRS
                // becomes the payer account of the ZUS transfer; both are asserted below.
                ctx.Podatnicy.Add(new Podatnik
                {
                    Name = "Firma Testowa", Adress = "Polna 1", Code = "00-001", City = "Warszawa", NIP = "1234563218",
                    MikrorachunekPodatkowy = Mikrorachunek, NRS = "44600000011234563218000000"
                });
                ctx.KontaBankowe.Add(new KontoBankowe { NumerKonta = "61109010140000071219812874", Domyslne = true });
                ctx.SaveChanges();
            }
            lista = program.Przygotuj(PrzelewUSCollectionViewModel.Create());
        }

        public void Dispose() => program.Dispose();

        /// <summary>Edytor nowego przelewu: parametr to inicjalizator, który daje lista przelewów.</summary>
        private sealed class EdytorPrzelewu : DevExpress.Mvvm.ISupportServices, DevExpress.Mvvm.ISupportParentViewModel, DevExpress.Mvvm.ISupportParameter, DevExpress.Mvvm.IDocumentContent
        {
            /// <summary>
            /// Opened from the program's factory when the document is created, which is after
            /// ProgramTestowy has pointed the database path at the test file.
            /// </summary>
            private readonly Desktop2.FakturaDBContextDataModel.IFakturaDBContextUnitOfWork uow = Desktop2.FakturaDBContextDataModel.UnitOfWorkSource.GetUnitOfWorkFactory().CreateUnitOfWork();
            public PrzelewUS Entity { get; private set; }
            public DevExpress.Mvvm.IServiceContainer ServiceContainer { get; } = new DevExpress.Mvvm.ServiceContainer(null);
            public object ParentViewModel { get; set; }
            public object Parameter
            {
                get => null;
                set
                {
                    // Setting the parameter starts a new transfer: it is created through the
                    // repository, dated now, then handed to the list's initializer before the test
                    // edits it. A value that is not an Action<PrzelewUS> throws
                    // InvalidCastException. Dokumenty skips null parameters, so in that case
                    // Entity stays null.
                    Entity = uow.PrzelewyUS.Create();
                    Entity.DataPrzelewu = DateTime.Now;
                    ((Action<PrzelewUS>)value)(Entity);
                }
            }
            /// <summary>
            /// Commits whatever this editor's unit of work tracks; each editor has its own.
            /// </summary>
            public void Save() => uow.SaveChanges();
            public DevExpress.Mvvm.IDocumentOwner DocumentOwner { get; set; }
            public object Title => null;
            public void OnClose(System.ComponentModel.CancelEventArgs e) { }
            public void OnDestroy() { }
        }

        /// <summary>Zapisany przelew danego rodzaju; kontekst zostaje otwarty dla nawigacji.</summary>
        private PrzelewUS Zapisany(RodzajPrzelewuEnum rodzaj)
        {
            // Not disposed, because callers read navigations such as SymbolFormularza afterwards.
            // Single throws unless exactly one transfer of that kind was saved.
            var ctx = program.Kontekst();
            return ctx.PrzelewyUS.Single(x => x.RodzajPrzelewu.RodzajPrzelewuEnum == rodzaj);
        }

        [Fact]
        public void Przelew_zwykly_do_US_i_do_ZUS_zapisane_i_wydrukowane_na_formularzach()
        {
            // Przelew do urzędu skarbowego: rachunek US to mikrorachunek podatnika.
            lista.NowyUSCommand.Execute(null);
            // The editor opened by NowyUSCommand is the last entry among the open documents.
            var us = program.Dokumenty.Ostatni<EdytorPrzelewu>();
            Assert.Equal(Mikrorachunek, us.Entity.NumerRachunkuUS);
            us.Entity.NazwaPodatnika = "Firma Testowa";
            us.Entity.Identyfikator = "1234563218";
            // Słowniki formularza przelewu są w nowej bazie od startu.
            using (var ctx = program.Kontekst())
            {
                // Single throws if an entry is missing, so these lookups fail loudly on an
                // incomplete dictionary.
                us.Entity.TypIdentyfikatoraID = ctx.TypyIdentyfikatora.Single(x => x.Symbol == "N").TypIdentyfikatoraID;
                // The year is looked up by its full Name; its Symbol is checked below as two
                // digits.
                us.Entity.NumerRokuID = ctx.NumeryRokow.Single(x => x.Name == DateTime.Today.Year.ToString()).NumerRokuID;
                us.Entity.IdentyfikatorOkresuID = ctx.IdentyfikatoryOkresu.Single(x => x.Symbol == "M" && x.Numer == "03").IdentyfikatorOkresuID;
                us.Entity.SymbolFormularzaID = ctx.SymboleFormularza.Single(x => x.Symbol == "VAT7").SymbolFormularzaID;
            }
            us.Entity.NazwaIAdresUS = "Urząd Skarbowy Warszawa-Śródmieście";
            us.Entity.Kwota = 1234.56m;
            us.Save();

            // Przelew zwykły: zleceniodawca i jego rachunek z danych firmy.
            lista.NowyZwyklyCommand.Execute(null);
            var zwykly = program.Dokumenty.Ostatni<EdytorPrzelewu>();
            zwykly.Entity.NazwaZleceniodawcy = "Firma Testowa";
            zwykly.Entity.NazwaOdbiorcy = "Hurtownia Sp. z o.o.";
            zwykly.Entity.NumerRachunkuOdbiorcy = "11109010140000071219812874";
            zwykly.Entity.Tytulem = "FV 1/2025";
            zwykly.Entity.Kwota = 99.99m;
            zwykly.Save();

            // Przelew do ZUS: rachunek zleceniodawcy to NRS firmy.
            lista.NowyZUSCommand.Execute(null);
            var zus = program.Dokumenty.Ostatni<EdytorPrzelewu>();
            zus.Entity.NumerRachunkuZUS = "83101010230000261395100000";
            zus.Entity.ZUSDeklaracja = "032025";
            zus.Entity.Kwota = 1600.27m;
            using (var ctx = program.Kontekst())
                zus.Entity.TypWplatyZUSID = ctx.TypyWplatyZUS.Single(x => x.Symbol == "S").TypWplatyZUSID;
            zus.Save();

            // The three saves went through the editors' units of work, so the list is reloaded
            // before counting.
            lista.Refresh();
            Assert.Equal(3, lista.Entities.Count);

            // Formularze US i zwykły drukuje test niżej; tu dane, które na nie trafiają.
            PrzelewUS przelewUS = Zapisany(RodzajPrzelewuEnum.US);
            Assert.Equal(Mikrorachunek, przelewUS.NumerRachunkuUS);
            Assert.Equal(("VAT7", "N", "M", "03"), (przelewUS.SymbolFormularza.Symbol, przelewUS.TypIdentyfikatora.Symbol, przelewUS.IdentyfikatorOkresu.Symbol, przelewUS.IdentyfikatorOkresu.Numer));
            // The year is reduced with Year % 100 and padded with "00", so a year whose last two
            // digits are 05 gives "05", not "5".
            Assert.Equal((DateTime.Today.Year % 100).ToString("00"), przelewUS.NumerRoku.Symbol);
            Assert.Equal(1234.56m, przelewUS.Kwota);

            PrzelewUS przelewZwykly = Zapisany(RodzajPrzelewuEnum.Zwykly);
            Assert.Equal("Hurtownia Sp. z o.o.", przelewZwykly.NazwaOdbiorcy);

            PrzelewUS przelewZUS = Zapisany(RodzajPrzelewuEnum.ZUS);
            // The ZUS transfer's payer account is the company's NRS from the constructor.
            Assert.Equal("44600000011234563218000000", przelewZUS.NumerRachunku);
            var raportZUS = new PrzelewZUSReport();
            ((DevExpress.DataAccess.ObjectBinding.ObjectDataSource)raportZUS.DataSource).DataSource = new PrzelewZUSDataSource(przelewZUS);
            raportZUS.CreateDocument();
            string[] tekstZUS = raportZUS.Pages.SelectMany(p => p.Lines).ToArray();
            // The recipient account line must appear exactly twice across all pages of the ZUS
            // form.
            Assert.Equal(2, tekstZUS.Count(x => x == "Nr rachunku odbiorcy (NRS): 83101010230000261395100000"));
            Assert.Contains("Typ wpłaty: S", tekstZUS);
            // The expected amount is formatted with the current culture rather than with a fixed
            // decimal separator.
            Assert.Contains("Kwota: " + 1600.27m.ToString("0.00"), tekstZUS);
        }

        [Fact]
        public void Formularze_przelewu_zwyklego_i_do_US_drukuja_swoje_pola()
        {
            // Not registered through Przygotuj; its fields are set directly before CreateReport.
            var vm = PrzelewZwyklyViewModel.Create();
            vm.NazwaOdbiorcy = "Hurtownia Sp. z o.o.";
            vm.NumerRachunkuOdbiorcy = "11109010140000071219812874";
            vm.Kwota = 99.99m;
            vm.Tytulem = "FV 1/2025";
            var zwykly = vm.CreateReport();
            zwykly.CreateDocument();
            string[] tekst = zwykly.Pages.SelectMany(p => p.Lines).ToArray();
            // The recipient's name is expected twice, and the account line below is matched
            // together with its leading space.
            Assert.Equal(2, tekst.Count(x => x == "Hurtownia Sp. z o.o."));
            Assert.Contains(" 11109010140000071219812874", tekst);
            Assert.Contains("FV 1/2025", tekst);

            // The US form takes its fields as strings, so the amount is passed already formatted,
            // with a comma.
            var us = new PrzelewUSReport { NazwaUrzedu = "Urząd Skarbowy Warszawa-Śródmieście", NumerKontaUrzedu = Mikrorachunek, SymbolFormularza = "VAT7", Kwota = "1234,56" };
            us.CreateDocument();
            tekst = us.Pages.SelectMany(p => p.Lines).ToArray();
            Assert.Contains("Urząd Skarbowy Warszawa-Śródmieście", tekst);
            Assert.Contains("VAT7", tekst);
        }

        [Fact]
        public void Kwota_slownie_od_miliona()
        {
            // 1200005.10 reads as one million, two hundred thousand, five, with the grosze written
            // as 10/100; the expected words carry no Polish diacritics.
            Assert.Equal("jeden milion dwiescie tysiecy piec zl 10/100", KwotaSlownieHelper.KwotaSlownie(1200005.10m));
        }
    }
}
