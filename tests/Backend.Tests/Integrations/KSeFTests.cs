/*
 * Tests the KSeF integration, in which the program and the client exchange files in a directory
 * taken from the KSeFKatalog setting, with KlientKSeF acting as the client. For each test the
 * constructor clears that directory, points the setting at it, opens a fresh temporary database
 * through BazaProgramu and stores one taxpayer with NaszNip. A typical round goes like this:
 * KSeFSyncOrchestrator.RunSync exports unsent invoices and writes a SYNC signal, klient.Obsluz
 * answers through files, and CheckSyncStatus writes statuses, KSeF numbers and imported purchases
 * back into the database. Other tests call the XML generator directly, download the client from
 * SerwerAktualizacji and read QR links from .info files. Dispose releases the client, the
 * settings, the database and the directory, in that order.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Backend.Tests.Start;
using Desktop2.Importing;
using Desktop2.Integrations.KSeF;
using FakturaData;
using KSeFClient;
using Microsoft.EntityFrameworkCore;
using UpdateServer;
using Xunit;

namespace Backend.Tests.Integrations
{
    /// <summary>
    /// KSeF przez pliki wymieniane z klientem KSeF (zastępczy KlientKSeF w katalogu z ustawienia
    /// KSeFKatalog): wysyłka faktur, statusy i numery KSeF, import faktur zakupu, wizualizacja.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class KSeFTests : IDisposable
    {
        // Jeden katalog na proces: KSeFService.Instance zapamiętuje ścieżki przy pierwszym użyciu.
        internal static readonly string Katalog = Path.Combine(Path.GetTempPath(), "fd-ksef-" + Process.GetCurrentProcess().Id);
        /// <summary>
        /// NIP of the only taxpayer row. It appears as the seller NIP in the XML, as the prefix of
        /// issued KSeF numbers and inside the QR links.
        /// </summary>
        private const string NaszNip = "5260250995";

        private readonly BazaProgramu baza;
        private readonly UstawieniaTestowe ustawienia = new UstawieniaTestowe();
        private readonly KlientKSeF klient;

        public KSeFTests()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // The directory is shared by every test in the process, so leftovers from the previous
            // test are removed before the setting points at it.
            if (Directory.Exists(Katalog)) Directory.Delete(Katalog, true);
            ustawienia.Ustaw("KSeFKatalog", Katalog);
            // BazaProgramu redirects the database path, so every new FakturaDBContext below opens
            // the temporary database.
            baza = new BazaProgramu();
            klient = new KlientKSeF(Katalog, "", "TEST");
            using var ctx = new FakturaDBContext();
            ctx.Podatnicy.Add(new Podatnik { Name = "Nasza Firma Sp. z o.o.", NIP = NaszNip, Adress = "ul. Główna 1", Code = "00-950", City = "Warszawa" });
            ctx.SaveChanges();
            // Adding the taxpayer is followed by dropping the NIP cached on the KSeFService
            // singleton, which may have been read from an earlier test's database.
            KSeFService.Instance.InvalidateNipCache();
        }

        public void Dispose()
        {
            // The client is released first and the database before the directory is deleted.
            klient.Dispose();
            ustawienia.Dispose();
            baza.Dispose();
            if (Directory.Exists(Katalog)) Directory.Delete(Katalog, true);
        }

        /// <summary>
        /// Stores a document with one line: 2 × 100 net = 200, VAT 23% = 46, gross 246, and 246
        /// still outstanding. The type, the unit "szt." and the rate "23%" are looked up with
        /// Single, so the seeded dictionaries must hold exactly one match for each. The id is
        /// returned after SaveChanges.
        /// </summary>
        private static int DodajDokument(TypyDokumentowEnum typ, string numer, string nipNabywcy)
        {
            using var ctx = new FakturaDBContext();
            var dok = new Dokument
            {
                NumerDokumentu = numer,
                DataWystawienia = DateTime.Today,
                TypDokumentuID = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == typ).TypDokumentuID,
                Kotrahent = new Kotrahent { Name = "Odbiorca S.A.", NIP = nipNabywcy, Adress = "ul. Krótka 2", Code = "30-001", City = "Kraków" },
                NazwaNabywcy = "Odbiorca S.A.",
                NIPNabywcy = nipNabywcy,
                WartoscBrutto = 246m,
                Pozostalo = 246m
            };
            dok.PozycjeDokumentu.Add(new PozycjaDokumentu
            {
                NazwaPozycji = "Usługa wdrożeniowa", Ilosc = 2, CenaNetto = 100m, CenaBrutto = 123m, WartoscNetto = 200m, KwotaVAT = 46m, WartoscBrutto = 246m,
                JM = "szt", StawkaVATNazwa = "23%", StawkaVATWartosc = 23,
                JednostkaMiaryID = ctx.JednostkiMiary.Single(j => j.Name == "szt.").JednostkaMiaryID,
                StawkaVATID = ctx.StawkiVAT.Single(s => s.Name == "23%").StawkaVATID
            });
            ctx.Dokumenty.Add(dok);
            ctx.SaveChanges();
            return dok.DokumentID;
        }

        /// <summary>
        /// Loads the type, contractor and lines that the eligibility check, the file naming and the
        /// XML generator read.
        /// </summary>
        private static Dokument Wczytaj(FakturaDBContext ctx, int id)
            => ctx.Dokumenty.Include(d => d.TypDokumentu).Include(d => d.Kotrahent).Include(d => d.PozycjeDokumentu)
                .Single(d => d.DokumentID == id);

        /// <summary>Synchronizacja jak z menu KSeF: start, praca klienta, odczyt sygnału.</summary>
        private (KSeFSyncResult, KSeFSyncStatusResult) Synchronizuj()
        {
            // Mirrors the menu action. The export runs inside RunSync, the client answers, and
            // CheckSyncStatus reads the result in a fresh context; both results are returned.
            var orkiestrator = new KSeFSyncOrchestrator(KSeFService.Instance.GetEffectiveNip());
            KSeFSyncResult start;
            using (var ctx = new FakturaDBContext())
            {
                var podatnik = ctx.Podatnicy.First();
                // The task is awaited synchronously so that ctx is not disposed while the export
                // still uses it.
                start = orkiestrator.RunSync(ctx, () => KSeFExportService.ExportUnsent(ctx, podatnik, null, null)).GetAwaiter().GetResult();
            }
            Assert.True(start.Success, start.ErrorMessage);
            Assert.True(klient.Obsluz());
            using (var ctx = new FakturaDBContext())
                return (start, orkiestrator.CheckSyncStatus(ctx));
        }

        [Fact]
        public void Faktury_wyslane_do_KSeF_dostaja_numery_a_dokument_spoza_KSeF_jest_pominiety()
        {
            int fv = DodajDokument(TypyDokumentowEnum.FVSprzedaz, "FV 1/12/2026", "7740001454");
            int wz = DodajDokument(TypyDokumentowEnum.WZ, "WZ 1/12/2026", "7740001454");
            string nazwaFv, nazwaWz;
            using (var ctx = new FakturaDBContext())
            {
                // A WZ document is not eligible for KSeF, and the export below must skip it.
                Assert.False(KSeFEligibility.IsEligible(Wczytaj(ctx, wz)));
                nazwaFv = Vb6FlatFileExporter.GetNazwaDokumentu(Wczytaj(ctx, fv));
                nazwaWz = Vb6FlatFileExporter.GetNazwaDokumentu(Wczytaj(ctx, wz));
            }

            var orkiestrator = new KSeFSyncOrchestrator(KSeFService.Instance.GetEffectiveNip());
            KSeFSyncResult start;
            using (var ctx = new FakturaDBContext())
                start = orkiestrator.RunSync(ctx, () => KSeFExportService.ExportUnsent(ctx, ctx.Podatnicy.First(), null, null)).GetAwaiter().GetResult();

            Assert.True(start.Success, start.ErrorMessage);
            // Only the sales invoice is exported, and RunSync leaves a signal file whose first
            // line is SYNC for the client.
            Assert.Equal(1, start.Exported);
            Assert.Equal("SYNC", File.ReadAllLines(Path.Combine(Katalog, "signal", "ksef.cmd"))[0]);
            var xml = XDocument.Load(Path.Combine(KSeFService.Instance.OutPath, nazwaFv + ".xml"));
            XNamespace fa = xml.Root.Name.Namespace;
            Assert.Equal("FA (3)", (string)xml.Root.Element(fa + "Naglowek").Element(fa + "KodFormularza").Attribute("kodSystemowy"));
            Assert.Equal("FV 1/12/2026", (string)xml.Root.Element(fa + "Fa").Element(fa + "P_2"));
            Assert.Equal(NaszNip, (string)xml.Root.Element(fa + "Podmiot1").Element(fa + "DaneIdentyfikacyjne").Element(fa + "NIP"));
            Assert.Equal("7740001454", (string)xml.Root.Element(fa + "Podmiot2").Element(fa + "DaneIdentyfikacyjne").Element(fa + "NIP"));
            // P_15 holds the gross total, 246 formatted with two decimals.
            Assert.Equal("246.00", (string)xml.Root.Element(fa + "Fa").Element(fa + "P_15"));
            Assert.False(File.Exists(Path.Combine(KSeFService.Instance.OutPath, nazwaWz + ".xml")));

            Assert.True(klient.Obsluz());
            KSeFSyncStatusResult status;
            using (var ctx = new FakturaDBContext())
                status = orkiestrator.CheckSyncStatus(ctx);

            Assert.Equal(KSeFSyncStatus.Done, status.Status);
            // Once the client has answered, exactly one document gets a status. Its number starts
            // with our NIP and today's date, and the same number is stored in the single
            // KSeFInvoices row.
            Assert.Equal(1, status.StatusesUpdated);
            using (var ctx = new FakturaDBContext())
            {
                var wyslana = Wczytaj(ctx, fv);
                Assert.Equal(KSeFStatusy.Wyslana, wyslana.StatusKSeF);
                Assert.StartsWith(NaszNip + "-" + DateTime.Today.ToString("yyyyMMdd") + "-", wyslana.NumerKSeF);
                Assert.Equal(wyslana.NumerKSeF, ctx.KSeFInvoices.Single().KSeFNumber);
                Assert.Null(Wczytaj(ctx, wz).NumerKSeF);
            }
            // Plik odpowiedzi przeniesiony do archiwum, razem z przyjętym XML (UPO).
            Assert.True(File.Exists(Path.Combine(KSeFService.Instance.OutArchivePath, nazwaFv + ".info")));
            // The archive keeps both the response .info file and the accepted XML.
            Assert.True(File.Exists(Path.Combine(KSeFService.Instance.OutArchivePath, nazwaFv + ".xml")));
        }

        [Fact]
        public void Faktura_OSS_ze_stawkami_zagranicznymi_sumowana_tylko_w_P_13_5()
        {
            // An OSS invoice with two lines of 100 net, taxed at 19% and 23%: 200 net and 19 + 42
            // = 42 VAT in total. Every line is summed into P_13_5 and P_14_5, and P_13_1 is left
            // out even though one rate is 23%.
            var dok = new Dokument { NumerDokumentu = "FV 2/12/2026", DataWystawienia = DateTime.Today, SposobRozliczenia = new SposobRozliczenia { Name = "OSS" },
                Kotrahent = new Kotrahent { Name = "Hans Müller", Adress = "Hauptstr. 1", Code = "10115", City = "Berlin" }, NazwaNabywcy = "Hans Müller", WartoscBrutto = 242m };
            foreach (var (nazwa, vat) in new[] { ("19%", 19m), ("23%", 23m) })
                dok.PozycjeDokumentu.Add(new PozycjaDokumentu { NazwaPozycji = "Lampa", Ilosc = 1, CenaNetto = 100m, WartoscNetto = 100m, KwotaVAT = vat, WartoscBrutto = 100m + vat, JM = "szt", StawkaVATNazwa = nazwa, StawkaVATWartosc = (double)vat });

            // The XML is generated straight from objects in memory, without a database or a sync.
            var fa = XDocument.Parse(KSeFXmlGenerator.GenerateXml(dok, new Podatnik { Name = "Nasza Firma", NIP = NaszNip })).Root.Elements().Single(e => e.Name.LocalName == "Fa");

            Assert.Equal(("200.00", "42.00"), ((string)fa.Element(fa.Name.Namespace + "P_13_5"), (string)fa.Element(fa.Name.Namespace + "P_14_5")));
            Assert.Null(fa.Element(fa.Name.Namespace + "P_13_1"));
        }

        [Fact]
        public void Odrzucona_faktura_dostaje_status_bledu_z_opisem_klienta()
        {
            int fv = DodajDokument(TypyDokumentowEnum.FVSprzedaz, "FV 2/12/2026", "7740001454");
            using (var ctx = new FakturaDBContext())
            {
                // Faktura z niepełnym NIP sprzedawcy nie przejdzie weryfikacji.
                ctx.Podatnicy.First().NIP = "52602509";
                ctx.SaveChanges();
            }

            var (_, status) = Synchronizuj();

            Assert.Equal(KSeFSyncStatus.Error, status.Status);
            Assert.Equal(11, status.ErrorCode);
            using var c = new FakturaDBContext();
            var dok = Wczytaj(c, fv);
            Assert.True(KSeFStatusy.CzyBlad(dok.StatusKSeF), dok.StatusKSeF);
            Assert.Contains("NIP sprzedawcy", dok.StatusKSeF);
            Assert.Null(dok.NumerKSeF);
        }

        [Fact]
        public void Faktura_zakupu_z_KSeF_importowana_i_reimportowana()
        {
            // Faktura dostawcy wystawiona dla nas, jak ją generuje program (FA(3)).
            string xmlZakupu;
            using (var ctx = new FakturaDBContext())
            {
                var dostawca = new Podatnik { Name = "Dostawca Sp. z o.o.", NIP = "1132853869", Adress = "ul. Polna 5", Code = "61-001", City = "Poznań" };
                // A purchase invoice is built by generating XML for a stored sales document that
                // names us as the buyer and the supplier as the seller. The document is then
                // deleted, so after the import the only row with that number is the imported one.
                var fvDostawcy = Wczytaj(ctx, DodajDokument(TypyDokumentowEnum.FVSprzedaz, "FS 77/2026", NaszNip));
                fvDostawcy.Kotrahent.Name = "Nasza Firma Sp. z o.o.";
                fvDostawcy.NazwaNabywcy = "Nasza Firma Sp. z o.o.";
                xmlZakupu = KSeFXmlGenerator.GenerateXml(fvDostawcy, dostawca);
                ctx.Dokumenty.Remove(fvDostawcy);
                ctx.SaveChanges();
            }
            string numerKSeF = "1132853869-20261201-0A1B2C3D4E5F-7A";
            // The queued purchase is handed out by the client during the next sync, under this
            // KSeF number.
            klient.Zakupy.Add((numerKSeF, DateTime.Now, xmlZakupu));

            var (_, status) = Synchronizuj();

            Assert.Equal(KSeFSyncStatus.Done, status.Status);
            // The first download counts as one download and one new import, with no reimport.
            Assert.Equal((1, 1, 0), (status.ImportResult.Downloaded, status.ImportResult.Imported, status.ImportResult.Reimported));
            int idZakupu;
            using (var ctx = new FakturaDBContext())
            {
                var zakup = ctx.Dokumenty.Include(d => d.Kotrahent).Include(d => d.TypDokumentu).Include(d => d.PozycjeDokumentu)
                    .Single(d => d.NumerKSeF == numerKSeF);
                idZakupu = zakup.DokumentID;
                Assert.Equal("FS 77/2026", zakup.NumerDokumentu);
                Assert.True(DokumentTypy.CzyDokumentZakupu(zakup.TypDokumentu.TypyDokumentowEnum));
                Assert.Equal("1132853869", zakup.Kotrahent.NIP);
                Assert.Equal("Dostawca Sp. z o.o.", zakup.Kotrahent.Name);
                Assert.Equal(246m, zakup.WartoscBrutto);
                Assert.Single(zakup.PozycjeDokumentu);
            }
            // The downloaded XML is archived under its KSeF number.
            Assert.True(File.Exists(Path.Combine(KSeFService.Instance.InArchivePath, numerKSeF + ".xml")));

            // Ponowne pobranie (kursor zerowany jak po "Zaimportuj") zastępuje dokument.
            KSeFConfig.ClearHwmCursor(NaszNip, Desktop2.Helpers.FeatureGate.ProfileFirm);
            (_, status) = Synchronizuj();

            // The second download counts as a reimport. The document is replaced by a new row with
            // a different id, while the supplier contractor is not duplicated.
            Assert.Equal((1, 0, 1), (status.ImportResult.Downloaded, status.ImportResult.Imported, status.ImportResult.Reimported));
            using (var ctx = new FakturaDBContext())
            {
                var zakup = ctx.Dokumenty.Single(d => d.NumerKSeF == numerKSeF);
                Assert.NotEqual(idZakupu, zakup.DokumentID);
                Assert.Single(ctx.Kotrahenci.Where(k => k.NIP == "1132853869"));
            }
        }

        [Fact]
        public void Klient_KSeF_pobrany_ze_sprawdzona_suma_i_uruchomiony()
        {
            // The server publishes client version 2.1.0, and the setting points the service at its
            // download address.
            using var serwer = new SerwerAktualizacji();
            serwer.PublikujKlientaKSeF("2.1.0");
            ustawienia.Ustaw("KSeFKlientUrl", serwer.AdresKlientaKSeF);
            string exe = Path.Combine(AppContext.BaseDirectory, "KSeF_Client.exe");
            var pliki = new[] { exe, Path.ChangeExtension(exe, ".version"), Path.ChangeExtension(exe, ".started") };
            try
            {
                var usluga = new KSeFClientService(Katalog);
                usluga.CheckAndUpdateClientAsync().GetAwaiter().GetResult();

                // The saved file must match the published bytes byte for byte, and the .version
                // file must hold the published version.
                Assert.Equal(SerwerAktualizacji.KlientKSeF, File.ReadAllBytes(exe));
                Assert.Equal("2.1.0", File.ReadAllText(pliki[1]));
                // Na Windows plik .exe; tu skrypt zastępczy, uruchamiany z bitem wykonywania.
                File.SetUnixFileMode(exe, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
                Assert.True(usluga.LaunchClient());
                // Waits up to 10 seconds for the .started file that appears once the launched
                // client runs.
                Assert.True(System.Threading.SpinWait.SpinUntil(() => File.Exists(pliki[2]), 10000));
            }
            finally
            {
                // These files sit next to the test binaries, outside the temporary directory, so
                // they are deleted even when an assertion fails.
                foreach (var p in pliki) File.Delete(p);
            }
        }

        [Fact]
        public void Link_QR_nie_jest_brany_z_pliku_info_faktury_o_dluzszym_numerze()
        {
            // "FV 13/12/2026" kończy się na "3/12/2026"; faktura "3/12/2026" nie ma jeszcze pliku .info.
            DodajDokument(TypyDokumentowEnum.FVSprzedaz, "FV 13/12/2026", "7740001454");
            Synchronizuj();

            Assert.StartsWith("https://qr-test.ksef.mf.gov.pl/invoice/", KSeFQrHelper.PobierzQRUrlZInfo("FV 13/12/2026"));
            // A number without its own .info file gets an empty string.
            Assert.Equal("", KSeFQrHelper.PobierzQRUrlZInfo("3/12/2026"));
        }

        [Fact]
        public void Link_QR_wyslanej_faktury_TEST_z_odpowiedzi_klienta_i_w_podgladzie_ze_skrotu_wyslanego_XML()
        {
            int fv = DodajDokument(TypyDokumentowEnum.FVSprzedaz, "FV 3/12/2026", "7740001454");
            Synchronizuj();
            string link = KSeFQrHelper.PobierzQRUrlZInfo("FV 3/12/2026");

            // The link is built from the qr-test host, our NIP and today's date as dd-MM-yyyy.
            Assert.StartsWith("https://qr-test.ksef.mf.gov.pl/invoice/" + NaszNip + "/" + DateTime.Today.ToString("dd-MM-yyyy") + "/", link);
            // Podgląd sekundę po wysyłce: XML wygenerowany na nowo miałby inny czas wytworzenia.
            System.Threading.Thread.Sleep(1100);
            using var ctx = new FakturaDBContext();
            // The preview must contain the very link from the client's response, one second after
            // sending.
            Assert.Contains(link, KSeFVisualizationService.BuildHtml(Wczytaj(ctx, fv), ctx.Podatnicy.First()));
        }
    }
}
