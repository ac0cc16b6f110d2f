/*
 * Exercises the update check, installer download and support and crash reports against a local
 * SerwerAktualizacji. The constructor redirects the app data folder to a unique temp folder,
 * points the update and report URLs in Settings at the stub server, and publishes a version with a
 * fake installer. Dispose restores the previous URLs, clears the folder override, stops the server
 * and deletes the temp folder. Settings and AppDataPaths are process-wide, so the class runs in
 * the StanGlobalny collection. The download tests also check that a rejected file leaves nothing
 * behind in AppDataPaths.Root.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Backend.Tests.Start;
using Desktop2;
using Desktop2.Helpers;
using Desktop2.Properties;
using UpdateServer;
using Xunit;

namespace Backend.Tests.ImportExport
{
    /// <summary>
    /// Aktualizacja programu (version.json, pobranie instalatora, suma SHA256 i podpis), zgłoszenie
    /// do pomocy technicznej i raport awarii - na serwerze zastępczym stubs/UpdateServer.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class AktualizacjaIZgloszeniaTests : IDisposable
    {
        private readonly SerwerAktualizacji serwer = new SerwerAktualizacji();
        private readonly string folder = Path.Combine(Path.GetTempPath(), "fd-aktualizacja-" + Guid.NewGuid().ToString("N"));
        private readonly string poprzedniAdresWersji = Settings.Default.AktualizacjaUrl;
        private readonly string poprzedniAdresZgloszen = Settings.Default.ZgloszenieUrl;
        /// <summary>
        /// The fake installer starts with "MZ" and is padded with 200,000 characters. It has no
        /// digital signature, which the first test relies on.
        /// </summary>
        private readonly byte[] instalator = Encoding.ASCII.GetBytes("MZ instalator testowy " + new string('x', 200_000));

        public AktualizacjaIZgloszeniaTests()
        {
            AppDataPaths.KatalogBazowy = folder;
            Settings.Default.AktualizacjaUrl = serwer.AdresWersji;
            Settings.Default.ZgloszenieUrl = serwer.AdresZgloszen;
            // 99.1.0 is published so that the check sees it as newer than the installed version.
            serwer.Publikuj("99.1.0", "2026-05-01", GlobalVar.NazwaEdycji, instalator, "Wersja 99.1: nowy JPK");
        }

        public void Dispose()
        {
            Settings.Default.AktualizacjaUrl = poprzedniAdresWersji;
            Settings.Default.ZgloszenieUrl = poprzedniAdresZgloszen;
            // Clears the folder override set in the constructor before the temp folder is removed.
            AppDataPaths.KatalogBazowy = null;
            serwer.Dispose();
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        [Fact]
        public async Task Nowa_wersja_jest_wykryta_pobrana_a_plik_bez_podpisu_producenta_odrzucony()
        {
            var usluga = new UpdateService();

            InfoOAktualizacji info = await usluga.SprawdzAsync(wymuszone: true);

            Assert.NotNull(info);
            Assert.Equal("99.1.0", info.Wersja);
            Assert.Equal("2026-05-01", info.Data);
            Assert.Equal("Wersja 99.1: nowy JPK", await usluga.PobierzHistorieZmianAsync(info.UrlChangelog));

            // Starting at −1 lets the assertion tell a reported 100 apart from no progress
            // callback at all.
            int ostatniPostep = -1;
            var ex = await Assert.ThrowsAsync<InvalidOperationException>(() =>
                usluga.PobierzAsync(info, p => ostatniPostep = p, null, CancellationToken.None));

            // Suma SHA256 się zgadza (plik pobrany w całości), ale plik nie ma podpisu cyfrowego producenta.
            Assert.Contains("podpisu cyfrowego", ex.Message);
            // Progress reaching 100 shows the whole file arrived and passed the hash before the
            // signature check rejected it.
            Assert.Equal(100, ostatniPostep);
            // The rejected installer must not be kept in the data folder.
            Assert.Empty(Directory.GetFiles(AppDataPaths.Root));
        }

        [Fact]
        public async Task Plik_zmieniony_po_publikacji_jest_odrzucony_po_sumie_kontrolnej()
        {
            var usluga = new UpdateService();
            var info = await usluga.SprawdzAsync(wymuszone: true);
            // Swapping the file after the check makes the downloaded bytes disagree with the
            // published SHA256. The download therefore fails on the checksum rather than on the
            // signature.
            serwer.PodmienInstalator(GlobalVar.NazwaEdycji, Encoding.ASCII.GetBytes("MZ podmieniony plik"));

            var ex = await Assert.ThrowsAsync<InvalidOperationException>(() =>
                usluga.PobierzAsync(info, null, null, CancellationToken.None));

            Assert.Contains("sumą kontrolną", ex.Message);
            Assert.Empty(Directory.GetFiles(AppDataPaths.Root));
        }

        [Fact]
        public async Task Wersja_nie_nowsza_niz_zainstalowana_nie_jest_proponowana()
        {
            // Republishing 0.9.0 replaces the entry from the constructor; a version that is not
            // newer makes the check return null.
            serwer.Publikuj("0.9.0", "2020-01-01", GlobalVar.NazwaEdycji, instalator);
            Assert.Null(await new UpdateService().SprawdzAsync(wymuszone: true));
        }

        [Fact]
        public async Task Zgloszenie_pomocy_technicznej_z_logami_trafia_na_serwer()
        {
            // A startup log is planted so that the report includes it as the "log_startup"
            // attachment.
            Directory.CreateDirectory(App.LogDirectoryPath);
            File.WriteAllText(Path.Combine(App.LogDirectoryPath, "fvat_startup.log"), "START programu\n");
            long wyslane = 0;

            // The progress callback keeps only its first argument, the amount sent so far.
            var (ok, blad) = await ZgloszenieService.WyslijAsync("Jan Kowalski", "jan@firma.pl", "Nie drukuje się faktura.",
                "ZGLOSZENIE", postep: (w, r) => wyslane = w);

            // blad is passed as the assertion message, so a failure shows the service's error
            // text.
            Assert.True(ok, blad);
            var z = serwer.Zgloszenia.Single();
            Assert.Equal("Jan Kowalski", z.Pola["name"]);
            Assert.Equal("jan@firma.pl", z.Pola["mail"]);
            Assert.Equal("Nie drukuje się faktura.", z.Pola["info"]);
            Assert.Equal("ZGLOSZENIE", z.Pola["typ"]);
            Assert.StartsWith("FVAT-NET PRO", z.Pola["version"]);
            Assert.Equal("START programu\n", Encoding.UTF8.GetString(z.Zalaczniki["log_startup"].Dane));
            Assert.True(wyslane > 0);
        }

        [Fact]
        public void Raport_awarii_jest_wysylany_jako_zgloszenie_CRASH()
        {
            // Tak jak App.TrySendCrashReport po krytycznym błędzie.
            var (ok, blad) = ZgloszenieService.Wyslij("AUTO-CRASH", "brak@brak", "Automatyczny raport awarii aplikacji FVAT.", "CRASH");

            Assert.True(ok, blad);
            var z = serwer.Zgloszenia.Single();
            Assert.Equal("CRASH", z.Pola["typ"]);
            Assert.Equal("AUTO-CRASH", z.Pola["name"]);
        }

        [Fact]
        public async Task Zgloszenie_odrzucone_przez_serwer_zwraca_jego_odpowiedz()
        {
            // Logs are left out; the stub rejects this report and its reply text is wrapped into
            // the returned error string.
            var (ok, blad) = await ZgloszenieService.WyslijAsync("Jan", "bez-adresu", "Treść", "ZGLOSZENIE", dolaczLogi: false);

            Assert.False(ok);
            Assert.Equal("Serwer odrzucil zgloszenie (odpowiedz: Brak adresu e-mail nadawcy.)", blad);
            // The stub records nothing for a rejected report.
            Assert.Empty(serwer.Zgloszenia);
        }
    }
}
