/*
 * Tests FktSyncService's FKT folder mode. With Settings.Default.DokumentyTrybFkt on and
 * DokumentyFolderFkt pointing at a fresh temp folder, saving a document writes its file, a file
 * that appears in the folder is imported, and a file removed from it deletes its document. The
 * constructor saves and overrides the two global settings; Dispose restores them, drops the
 * database and deletes the folder recursively. NowaFaktura builds a one-line sales invoice, which
 * the tests either write through the service or export with Vb6FlatFileExporter. The second test
 * checks that with the mode off, sync and delete leave both files and rows alone.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Backend.Tests.Start;
using Desktop2.Importing;
using Desktop2.Properties;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace Backend.Tests.ImportExport
{
    /// <summary>
    /// Tryb pracy na folderze *.fkt: zapis dokumentu tworzy jego plik, nowy plik w folderze to nowy
    /// dokument, usunięty plik usuwa dokument.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class TrybFktTests : IDisposable
    {
        private readonly BazaProgramu baza = new BazaProgramu();
        /// <summary>
        /// The N-format GUID gives each test instance its own folder, so files left from earlier
        /// runs cannot affect the sync counts.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "fd-fkt-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Both values are captured in field initialisers, which run before the constructor
        /// overwrites them, so Dispose can restore them.
        /// </summary>
        private readonly bool poprzedniTryb = Settings.Default.DokumentyTrybFkt;
        private readonly string poprzedniFolder = Settings.Default.DokumentyFolderFkt;

        public TrybFktTests()
        {
            // Registers the legacy code page provider, without which Encoding.GetEncoding(1250)
            // used below throws on .NET Core.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Directory.CreateDirectory(folder);
            Settings.Default.DokumentyTrybFkt = true;
            Settings.Default.DokumentyFolderFkt = folder;
        }

        public void Dispose()
        {
            Settings.Default.DokumentyTrybFkt = poprzedniTryb;
            Settings.Default.DokumentyFolderFkt = poprzedniFolder;
            baza.Dispose();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Adds and saves a sales invoice with one position worth 2 × 100 net + 46 VAT at 23% = 246
        /// gross, matching the header's WartoscBrutto and Pozostalo. It reuses the first taxpayer
        /// or creates one, and adds a new customer whose name and NIP are built from nr.
        /// </summary>
        private Dokument NowaFaktura(FakturaDBContext ctx, string numer, int nr)
        {
            var podatnik = ctx.Podatnicy.FirstOrDefault() ?? baza.DodajPodatnika(ctx);
            var dok = new Dokument
            {
                NumerDokumentu = numer,
                NumerAsInt = nr,
                NumerRoku = 2026,
                NumerMiesiaca = 4,
                DataWystawienia = new DateTime(2026, 4, 10),
                TypDokumentuID = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz).TypDokumentuID,
                PodatnikID = podatnik.PodatnikID,
                Kotrahent = baza.NowyKontrahent(ctx, "Klient " + nr, "111222333" + nr),
                WartoscBrutto = 246m,
                Pozostalo = 246m
            };
            // The unit id is nullable on Towar and is copied to the position with .Value, so the
            // database must already contain at least one unit.
            var towar = new Towar { Name = "Usługa " + nr, JednostkaMiaryID = ctx.JednostkiMiary.First().JednostkaMiaryID };
            dok.PozycjeDokumentu.Add(new PozycjaDokumentu
            {
                Towar = towar, Ilosc = 2, CenaNetto = 100m, WartoscNetto = 200m, KwotaVAT = 46m, WartoscBrutto = 246m,
                JednostkaMiaryID = towar.JednostkaMiaryID.Value, StawkaVATID = ctx.StawkiVAT.Single(s => s.Name == "23%").StawkaVATID
            });
            ctx.Dokumenty.Add(dok);
            ctx.SaveChanges();
            return dok;
        }

        [Fact]
        public void Zapis_tworzy_plik_nowy_plik_importuje_dokument_a_usuniety_plik_go_usuwa()
        {
            int id;
            using (var ctx = new FakturaDBContext())
            {
                var dok = NowaFaktura(ctx, "FV 1/2026", 1);
                // Loads the document type and each position's VAT rate onto the tracked entities
                // before the file is written.
                ctx.Entry(dok).Reference(d => d.TypDokumentu).Load();
                foreach (var p in dok.PozycjeDokumentu) ctx.Entry(p).Reference(x => x.StawkaVAT).Load();

                // ZAPISZ w trybie FKT: plik dokumentu w folderze i ścieżka zapamiętana na dokumencie.
                FktSyncService.ZapiszFktJesliTrybFkt(dok);
                // Persists the file path that the service stored on the entity.
                ctx.SaveChanges();
                id = dok.DokumentID;
                // The file name is 'faktura_' plus the number with '/' replaced by '_': 'FV
                // 1/2026' gives 'faktura_FV 1_2026.fkt'.
                Assert.Equal(Path.Combine(folder, "faktura_FV 1_2026.fkt"), dok.SciezkaPlikuFkt);
            }
            // The file is read with code page 1250. Its first line is a format header and its
            // sixth line holds the document number.
            var linie = File.ReadAllLines(Path.Combine(folder, "faktura_FV 1_2026.fkt"), Encoding.GetEncoding(1250));
            Assert.Equal("FVAT-NET", linie[0]);
            Assert.Equal("FV 1/2026", linie[5]);
            Assert.Contains("Usługa 1", linie);
            Assert.Contains("Klient 1", linie);

            // Plik zapisany przez inne stanowisko pojawia się w folderze: synchronizacja importuje go.
            string nowyPlik = Path.Combine(folder, "faktura_FV 2_2026.fkt");
            using (var ctx = new FakturaDBContext())
            {
                var obcy = NowaFaktura(ctx, "FV 2/2026", 2);
                ctx.Entry(obcy).Reference(d => d.TypDokumentu).Load();
                foreach (var p in obcy.PozycjeDokumentu) ctx.Entry(p).Reference(x => x.StawkaVAT).Load();
                // Export comes first, then the rows are removed (the position before its
                // document), so the only trace of FV 2/2026 is the file.
                Vb6FlatFileExporter.Eksportuj(obcy, nowyPlik);
                ctx.Remove(obcy.PozycjeDokumentu.Single());
                ctx.Remove(obcy);
                ctx.SaveChanges();
            }
            // wymus: true forces a sync at once. The result 1 counts the one imported file; the FV
            // 1 file, already linked to a document, is neither counted nor imported again.
            Assert.Equal(1, FktSyncService.SyncFolderIfFktMode(baza.JednostkaPracy(), wymus: true));
            using (var ctx = new FakturaDBContext())
            {
                var zaimportowany = ctx.Dokumenty.Include(d => d.PozycjeDokumentu).Single(d => d.NumerDokumentu == "FV 2/2026");
                Assert.Equal(nowyPlik, zaimportowany.SciezkaPlikuFkt);
                // Gross value and quantity are read back from the file: 246 and 2, as exported.
                Assert.Equal(246m, zaimportowany.WartoscBrutto);
                Assert.Equal(2, zaimportowany.PozycjeDokumentu.Single().Ilosc);
                // Dokument zapisany wcześniej nie jest importowany drugi raz.
                Assert.Equal(1, ctx.Dokumenty.Count(d => d.NumerDokumentu == "FV 1/2026"));
            }

            // Operator usuwa plik z folderu: dokument znika z bazy przy synchronizacji.
            File.Delete(nowyPlik);
            // The result is 0 even though a document is deleted, so the count covers imports only.
            Assert.Equal(0, FktSyncService.SyncFolderIfFktMode(baza.JednostkaPracy(), wymus: true));
            using (var ctx = new FakturaDBContext())
            {
                Assert.False(ctx.Dokumenty.Any(d => d.NumerDokumentu == "FV 2/2026"));
                // The FV 1 document, whose file is still in the folder, survives the sync.
                Assert.True(ctx.Dokumenty.Any(d => d.DokumentID == id));
            }

            // Usunięcie dokumentu w programie kasuje jego plik.
            using (var ctx = new FakturaDBContext())
                FktSyncService.UsunFktJesliTrybFkt(ctx.Dokumenty.Include(d => d.TypDokumentu).Single(d => d.DokumentID == id));
            Assert.False(File.Exists(Path.Combine(folder, "faktura_FV 1_2026.fkt")));
        }

        [Fact]
        public void Bez_trybu_fkt_synchronizacja_i_usuwanie_nic_nie_robia()
        {
            // Turns off the mode that the constructor turned on; Dispose still restores the
            // original value.
            Settings.Default.DokumentyTrybFkt = false;
            string plik = Path.Combine(folder, "faktura_FV 3_2026.fkt");
            using (var ctx = new FakturaDBContext())
            {
                var dok = NowaFaktura(ctx, "FV 3/2026", 3);
                ctx.Entry(dok).Reference(d => d.TypDokumentu).Load();
                Vb6FlatFileExporter.Eksportuj(dok, plik);
                // The path is set by hand as if the file had been written in FKT mode, so the
                // delete call has a linked file it could remove.
                dok.SciezkaPlikuFkt = plik;
                ctx.SaveChanges();
                FktSyncService.UsunFktJesliTrybFkt(dok);
            }
            // Adds a second file in the folder that no document's path points to.
            File.Copy(plik, Path.Combine(folder, "faktura_FV 4_2026.fkt"));

            // With the mode off, sync reports 0, the linked file survives the delete call, and the
            // single saved document is the only row.
            Assert.Equal(0, FktSyncService.SyncFolderIfFktMode(baza.JednostkaPracy(), wymus: true));
            Assert.True(File.Exists(plik));
            using var c = new FakturaDBContext();
            Assert.Equal(1, c.Dokumenty.Count());
        }
    }
}
