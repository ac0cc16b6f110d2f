/*
 * Drives document imports through the same entry points the program uses, against a BazaProgramu
 * database with a taxpayer added. Delimited and XML files are parsed by ManualImportParsers, and
 * the records go to the list's private import method by reflection. JPK files go through the main
 * view model's Import menu commands, where a stub dialog service runs the import view model's
 * executor in place of the window. Each test writes its input into a per-instance temp folder that
 * Dispose deletes, and Dispose also reloads the settings object so changes made during a test do
 * not carry over. Assertions reopen the database with a plain context and check documents,
 * contractors and dictionaries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Backend.Tests.Start;
using Backend.Tests.Vat;
using Desktop2.Helpers;
using Desktop2.Importing;
using Desktop2.ViewModels;
using DevExpress.Mvvm;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace Backend.Tests.ImportExport
{
    /// <summary>
    /// Import dokumentów z plików TXT/CSV i XML (okno importu na liście dokumentów) oraz
    /// z plików JPK_FA(4) i JPK_V7M (menu Import).
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class ImportDokumentowTests : IDisposable
    {
        /// <summary>
        /// The field initializer runs first, so the database path is switched before the
        /// constructor opens a context.
        /// </summary>
        private readonly BazaProgramu baza = new BazaProgramu();
        private readonly string katalog = Path.Combine(Path.GetTempPath(), "fd-import-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Settings.Default is one process-wide instance, so its in-memory state is reloaded in
        /// Dispose.
        /// </summary>
        private readonly Desktop2.Properties.Settings ustawienia = Desktop2.Properties.Settings.Default;

        public ImportDokumentowTests()
        {
            Directory.CreateDirectory(katalog);
            // The parameterless context reaches the temporary database because BazaProgramu has
            // already set the path.
            using var ctx = new FakturaDBContext();
            baza.DodajPodatnika(ctx);
        }

        public void Dispose()
        {
            // Reload discards in-memory setting changes made by the code under test; the folder is
            // then deleted recursively with all input files.
            ustawienia.Reload();
            baza.Dispose();
            Directory.Delete(katalog, true);
        }

        /// <summary>Lista dokumentów tak, jak tworzy ją program (menu Import używa tej samej).</summary>
        private static DokumentCollectionViewModel Lista()
        {
            // Each call builds a new list, so tests that import twice run the second pass through
            // a new instance.
            var lista = DokumentCollectionViewModel.Create();
            ((ISupportServices)lista).ServiceContainer.RegisterService(new KomunikatyVat());
            return lista;
        }

        private string Plik(string nazwa, string tresc)
        {
            string sciezka = Path.Combine(katalog, nazwa);
            File.WriteAllText(sciezka, tresc);
            return sciezka;
        }

        /// <summary>
        /// Ciąg dalszy ImportDokumentyByOption po wyborze pliku w oknie Windows (OpenFileDialog):
        /// rekordy pliku trafiają do importu listy dokumentów.
        /// </summary>
        private static ManualImportReport ImportujRekordy(DokumentCollectionViewModel lista, List<ManualImportRecord> rekordy, string plik)
        {
            // If the private method is renamed, GetMethod returns null and Invoke throws
            // NullReferenceException; exceptions thrown inside the method arrive wrapped in
            // TargetInvocationException.
            MethodInfo import = typeof(DokumentCollectionViewModel).GetMethod("ImportDokumentyFromManualRecords", BindingFlags.Instance | BindingFlags.NonPublic);
            // The method receives the records, the bare file name, the full path and false.
            return (ManualImportReport)import.Invoke(lista, new object[] { rekordy, Path.GetFileName(plik), plik, false });
        }

        /// <summary>
        /// Every delimited-file test here parses with these private default headers, including the
        /// file that has no header line.
        /// </summary>
        private static string[] NaglowkiDomyslne() =>
            (string[])typeof(DokumentCollectionViewModel).GetField("ManualDokumentDefaultHeaders", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

        /// <summary>
        /// Eager-loads positions with their goods, the contractor and the document type, because
        /// the assertions read those navigations. Single throws if the number is missing or appears
        /// more than once.
        /// </summary>
        private static Dokument Dokument(FakturaDBContext ctx, string numer) =>
            ctx.Dokumenty.Include(d => d.PozycjeDokumentu).ThenInclude(p => p.Towar).Include(d => d.Kotrahent).Include(d => d.TypDokumentu)
                .Single(d => d.NumerDokumentu == numer);

        [Fact]
        public void Import_CSV_i_XML_tworzy_dokumenty_z_pozycjami_i_kontrahentami()
        {
            // Three rows: the two FV rows share number, type and date; the second writes the rate
            // as 23 with no percent sign; the receipt row leaves name and NIP empty.
            string csv = Plik("dokumenty.csv",
                "Numer;Rodzaj;Data wyst;Nazwa;NIP;Towar;Ilość;Cena netto;Stawka VAT\r\n" +
                "FV 1/2026;Faktura VAT;2026-03-01;Alfa Sp. z o.o.;5250001009;Monitor;2;500,00;23%\r\n" +
                "FV 1/2026;Faktura VAT;2026-03-01;Alfa Sp. z o.o.;5250001009;Kabel;3;10,00;23\r\n" +
                "PA 2/2026;Paragon;2026-03-02;;;Kabel;1;10,00;23\r\n");
            string xml = Plik("dokumenty.xml",
                "<dokumenty><dokument><numer>FV 3/2026</numer><rodzaj>Faktura VAT</rodzaj><datawyst>2026-03-03</datawyst>" +
                "<nazwa>Beta SA</nazwa><nip>7740001454</nip><towar>Usługa</towar><ilosc>1</ilosc><cenabrutto>123,00</cenabrutto>" +
                "<stawkavat>23%</stawkavat></dokument></dokumenty>");

            var lista = Lista();
            var raportCsv = ImportujRekordy(lista, ManualImportParsers.ParseDelimitedFile(csv, NaglowkiDomyslne()), csv);
            // These are the element names the XML parser accepts for records and their container;
            // this file uses dokument inside dokumenty.
            var raportXml = ImportujRekordy(lista, ManualImportParsers.ParseXmlFile(xml, "dokument", "dokumenty", "invoice", "invoices", "record"), xml);

            // Three CSV rows give two documents, because the FV rows merge into one.
            Assert.Equal(2, raportCsv.ImportedCount);
            Assert.Empty(raportCsv.Errors);
            Assert.Equal(1, raportXml.ImportedCount);

            using var ctx = new FakturaDBContext();
            var fv = Dokument(ctx, "FV 1/2026");
            // Faktura VAT in the Rodzaj column maps to the sales invoice type, and Paragon maps to
            // the receipt type checked below.
            Assert.Equal(TypyDokumentowEnum.FVSprzedaz, fv.TypDokumentu.TypyDokumentowEnum);
            Assert.Equal(new DateTime(2026, 3, 1), fv.DataWystawienia);
            Assert.Equal("5250001009", fv.Kotrahent.NIP);
            // Wiersze o tym samym numerze, rodzaju i dacie to pozycje jednego dokumentu: 2 x 615,00 + 3 x 12,30.
            Assert.Equal(new[] { "Kabel", "Monitor" }, fv.PozycjeDokumentu.Select(p => p.NazwaPozycji).OrderBy(n => n));
            Assert.Equal(1266.90m, fv.WartoscBrutto);
            Assert.Equal(TypyDokumentowEnum.Paragon, Dokument(ctx, "PA 2/2026").TypDokumentu.TypyDokumentowEnum);

            // XML: cena brutto z pliku, netto wyliczone ze stawki.
            var fv3 = Dokument(ctx, "FV 3/2026");
            Assert.Equal("Beta SA", fv3.Kotrahent.Name);
            // 123 gross at 23%: 123 / 1.23 = 100 net.
            Assert.Equal(100m, fv3.PozycjeDokumentu.Single().CenaNetto);
            Assert.Equal(123m, fv3.WartoscBrutto);
        }

        [Fact]
        public void Plik_bez_naglowka_z_dwoma_numerami_daje_dwa_dokumenty()
        {
            // There is no header line; both rows are data and carry only number, type and date.
            string csv = Plik("bez_naglowka.csv",
                "FV 11/2026;Faktura VAT;2026-03-01\r\n" +
                "FV 12/2026;Faktura VAT;2026-03-01\r\n");

            var raport = ImportujRekordy(Lista(), ManualImportParsers.ParseDelimitedFile(csv, NaglowkiDomyslne()), csv);

            // Two distinct numbers give two documents.
            Assert.Equal(2, raport.ImportedCount);
            using var ctx = new FakturaDBContext();
            // The document still gets exactly one position, though its row has no goods, quantity
            // or price columns.
            Assert.Single(Dokument(ctx, "FV 12/2026").PozycjeDokumentu);
        }

        [Fact]
        public void Stawka_i_waluta_zapisane_w_pliku_inaczej_niz_w_bazie_nie_dubluja_slownikow()
        {
            // The rate is written as 23 and the currency as lowercase eur, while the database
            // names them 23% and EUR.
            string csv = Plik("towary.csv",
                "Numer;Towar;Ilość;Cena netto;Stawka VAT;Waluta\r\n" +
                "FV 5/2026;Kabel;1;10,00;23;eur\r\n" +
                "FV 6/2026;Wtyczka;1;5,00;23;eur\r\n");

            ImportujRekordy(Lista(), ManualImportParsers.ParseDelimitedFile(csv, NaglowkiDomyslne()), csv);

            using var ctx = new FakturaDBContext();
            // Single fails if the import added another rate named 23%; both goods must point at
            // the one that is there.
            var stawka = Assert.Single(ctx.StawkiVAT.Where(s => s.Name == "23%"));
            Assert.All(ctx.Towary.Where(t => t.Name == "Kabel" || t.Name == "Wtyczka"), t => Assert.Equal(stawka.StawkaVATID, t.StawkaVATID));
            // Exactly one EUR currency may exist, and every document in the database must use it.
            var euro = Assert.Single(ctx.Waluty.Where(w => w.Name == "EUR"));
            Assert.All(ctx.Dokumenty.ToList(), d => Assert.Equal(euro.WalutaID, d.WalutaID));
        }

        /// <summary>Okno importu bez okna: operator wczytuje plik i naciska Importuj.</summary>
        private sealed class OknoImportu : IDialogService
        {
            /// <summary>
            /// Callback that receives the view model the program passes to the dialog.
            /// </summary>
            private readonly Action<object> importuj;
            public OknoImportu(Action<object> importuj) { this.importuj = importuj; }

            public UICommand ShowDialog(IEnumerable<UICommand> dialogCommands, string title, object viewModel)
            {
                // Runs the import synchronously in place of a modal window; returning null reports
                // no dialog command back.
                importuj(viewModel);
                return null;
            }
        }

        /// <summary>
        /// One invoice, FV 7, with P_15 gross 175.50 and two lines: 100.00 at 23% and 2 × 25.00 =
        /// 50.00 at 5%, so 123.00 + 52.50 = 175.50. The comma, re-import and variant tests reuse it
        /// through string replacement.
        /// </summary>
        private const string JpkFa =
            "<tns:JPK xmlns:tns=\"http://jpk.mf.gov.pl/wzor/2022/02/17/02171/\">" +
            "<tns:Naglowek><tns:KodFormularza kodSystemowy=\"JPK_FA (4)\" wersjaSchemy=\"1-0\">JPK_FA</tns:KodFormularza><tns:WariantFormularza>4</tns:WariantFormularza></tns:Naglowek>" +
            "<tns:Faktura><tns:KodWaluty>PLN</tns:KodWaluty><tns:P_1>2026-03-05</tns:P_1><tns:P_2A>FV 7/2026</tns:P_2A>" +
            "<tns:P_3A>Odbiorca Sp. z o.o.</tns:P_3A><tns:P_3B>ul. Długa 5, 30-001 Kraków</tns:P_3B><tns:P_4B>5260250274</tns:P_4B>" +
            "<tns:P_5B>525-000-00-00</tns:P_5B><tns:P_6>2026-03-04</tns:P_6><tns:P_15>175.50</tns:P_15></tns:Faktura>" +
            "<tns:FakturaWiersz><tns:P_2B>FV 7/2026</tns:P_2B><tns:P_7>Usługa serwisowa</tns:P_7><tns:P_8A>usł.</tns:P_8A><tns:P_8B>1</tns:P_8B>" +
            "<tns:P_9A>100.00</tns:P_9A><tns:P_11>100.00</tns:P_11><tns:P_12>23</tns:P_12></tns:FakturaWiersz>" +
            "<tns:FakturaWiersz><tns:P_2B>FV 7/2026</tns:P_2B><tns:P_7>Książka</tns:P_7><tns:P_8A>szt.</tns:P_8A><tns:P_8B>2</tns:P_8B>" +
            "<tns:P_9A>25.00</tns:P_9A><tns:P_11>50.00</tns:P_11><tns:P_12>5</tns:P_12></tns:FakturaWiersz>" +
            "</tns:JPK>";

        [Fact]
        public void Import_JPK_FA_i_JPK_V7M_tworzy_faktury_sprzedazy_i_zakupu()
        {
            string fa = Plik("jpk_fa.xml", JpkFa);
            // The V7M file has one sale row (200.00 net, 46.00 VAT, GTU_12 set) and one purchase
            // row (100.00 net, 8.00 VAT).
            string v7 = Plik("jpk_v7m.xml",
                "<JPK xmlns=\"http://crd.gov.pl/wzor/2021/12/27/11148/\"><Ewidencja>" +
                "<SprzedazWiersz><LpSprzedazy>1</LpSprzedazy><NrKontrahenta>5250000000</NrKontrahenta><NazwaKontrahenta>Odbiorca Sp. z o.o.</NazwaKontrahenta>" +
                "<DowodSprzedazy>FV 8/2026</DowodSprzedazy><DataWystawienia>2026-03-10</DataWystawienia><GTU_12>1</GTU_12><K_19>200.00</K_19><K_20>46.00</K_20></SprzedazWiersz>" +
                "<ZakupWiersz><LpZakupu>1</LpZakupu><NrDostawcy>7740001454</NrDostawcy><NazwaDostawcy>Hurtownia SA</NazwaDostawcy>" +
                "<DowodZakupu>FZ 3/2026</DowodZakupu><DataZakupu>2026-03-02</DataZakupu><K_42>100.00</K_42><K_43>8.00</K_43></ZakupWiersz>" +
                "</Ewidencja></JPK>");

            // Menu Import: okna JPK_FA i JPK_V7M wczytują plik i przekazują wiersze do importu programu.
            var glowny = FakturaDBContextViewModel.Create();
            // Filled inside the stub callbacks when the menu commands open their dialogs.
            JpkFaImportResult wynikFa = null;
            JpkV7ImportResult wynikV7 = null;
            ((ISupportServices)glowny).ServiceContainer.RegisterService("ImportJpkFaDialogService", new OknoImportu(vm =>
            {
                // SprawdzWariant returns null for a variant 4 file, so no warning comes before the
                // import.
                Assert.Null(ImportJpkFaService.SprawdzWariant(fa));
                wynikFa = ((ImportJpkFaViewModel)vm).ImportExecutor(ImportJpkFaService.Parsuj(fa));
            }));
            ((ISupportServices)glowny).ServiceContainer.RegisterService("ImportJpkV7DialogService", new OknoImportu(vm =>
                wynikV7 = ((ImportJpkV7ViewModel)vm).ImportExecutor(ImportJpkV7Service.Parsuj(v7))));
            // The dialogs are found by the names registered above. The callbacks run during these
            // calls, so both results are set before the asserts start.
            glowny.ImportDaneKsiegoweFa4();
            glowny.ImportDaneKsiegoweJpkVat7m();

            Assert.Equal((1, 1), (wynikFa.Imported, wynikFa.Total));
            // Two of two: the sale row and the purchase row each become a document.
            Assert.Equal((2, 2), (wynikV7.Imported, wynikV7.Total));
            using var ctx = new FakturaDBContext();
            var fv = Dokument(ctx, "FV 7/2026");
            Assert.Equal(TypyDokumentowEnum.FVSprzedaz, fv.TypDokumentu.TypyDokumentowEnum);
            Assert.Equal(175.50m, fv.WartoscBrutto);
            // 2 × 25.00 = 50.00 net, plus 5% gives 52.50.
            Assert.Equal(52.50m, fv.PozycjeDokumentu.Single(p => p.NazwaPozycji == "Książka").WartoscBrutto);
            // Nabywca z P_3B: ulica, kod i miejscowość; NIP bez kresek.
            Assert.Equal(("ul. Długa 5", "30-001", "Kraków", "5250000000"), (fv.Kotrahent.Adress, fv.Kotrahent.Code, fv.Kotrahent.City, fv.Kotrahent.NIP));

            // JPK_V7M: sprzedaż z oznaczeniem GTU u tego samego nabywcy (po NIP), zakup jako faktura zakupu.
            var sprzedaz = Dokument(ctx, "FV 8/2026");
            Assert.True(sprzedaz.GTU_12);
            // The V7M NrKontrahenta equals the FA buyer's NIP with the dashes removed, so the sale
            // goes to the contractor created by the FA import and no new one is made.
            Assert.Equal(fv.KotrahentID, sprzedaz.KotrahentID);
            // 200.00 net + 46.00 VAT = 246.00.
            Assert.Equal(246m, sprzedaz.WartoscBrutto);
            // Each row becomes one summary position; the rate in its name matches 46 / 200 = 23%.
            Assert.Equal("Sprzedaz/zakup wg ewidencji VAT (23%)", sprzedaz.PozycjeDokumentu.Single().NazwaPozycji);
            var zakup = Dokument(ctx, "FZ 3/2026");
            Assert.Equal(TypyDokumentowEnum.FVZakup, zakup.TypDokumentu.TypyDokumentowEnum);
            Assert.Equal("Hurtownia SA", zakup.Kotrahent.Name);
            // 100.00 + 8.00 = 108.00, and 8 / 100 gives the 8% rate checked next.
            Assert.Equal(108m, zakup.WartoscBrutto);
            Assert.Equal("8%", ctx.StawkiVAT.Find(zakup.PozycjeDokumentu.Single().StawkaVATID).Name);
        }

        [Fact]
        public void Kwoty_z_przecinkiem_dziesietnym_w_JPK_FA_i_JPK_V7M_czytane_wprost()
        {
            // Only the P_15 total is rewritten with a comma; the line amounts keep dots.
            string fa = Plik("jpk_fa_przecinek.xml", JpkFa.Replace("175.50", "175,50"));
            // A minimal V7M file with no namespace and with comma decimals.
            string v7 = Plik("jpk_v7m_przecinek.xml", "<JPK><Ewidencja><SprzedazWiersz><DowodSprzedazy>FV 8/2026</DowodSprzedazy>" +
                "<K_19>200,50</K_19><K_20>46,12</K_20></SprzedazWiersz></Ewidencja></JPK>");

            Assert.Equal(175.50m, ImportJpkFaService.Parsuj(fa).Single().BruttoZJpk);
            // 200.50 + 46.12 = 246.62.
            Assert.Equal(246.62m, ImportJpkV7Service.Parsuj(v7).Single().SumaBrutto);
        }

        [Fact]
        public void Ponowny_import_tego_samego_JPK_FA_pomija_fakture_bez_dublowania()
        {
            string fa = Plik("jpk_fa.xml", JpkFa);
            // The first import runs through one list and the second through a new one.
            Lista().ImportJpkFaDokumenty(ImportJpkFaService.Parsuj(fa));

            var raport = Lista().ImportJpkFaDokumenty(ImportJpkFaService.Parsuj(fa));

            Assert.Equal(0, raport.ImportedCount);
            // The invoice already in the database counts as skipped, not imported, and the count
            // below stays at one.
            Assert.Equal(1, raport.SkippedCount);
            using var ctx = new FakturaDBContext();
            Assert.Equal(1, ctx.Dokumenty.Count(d => d.NumerDokumentu == "FV 7/2026"));
        }

        [Fact]
        public void Plik_innego_wariantu_niz_JPK_FA_4_jest_zglaszany()
        {
            // Changes the schema code in the namespace and sets the variant element to 3; the rest
            // of the invoice is unchanged.
            string fa = Plik("jpk_fa3.xml", JpkFa.Replace("02171", "01234").Replace("<tns:WariantFormularza>4", "<tns:WariantFormularza>3"));

            string ostrzezenie = ImportJpkFaService.SprawdzWariant(fa);

            // The returned warning names the variant found in the file.
            Assert.Contains("wariant: 3", ostrzezenie);
        }
    }
}
