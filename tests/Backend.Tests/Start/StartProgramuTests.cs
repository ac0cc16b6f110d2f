/*
 * Drives program startup without the UI on a throwaway data folder. It covers database creation,
 * data migration from the previous edition, license checks against a local license server and the
 * daily tip. The constructor points AppDataPaths.KatalogBazowy at a unique temp folder and derives
 * DbPath from it. Dispose puts back the paths, the license-server URL and the database provider,
 * clears SQLite pools, and deletes the folder. Sprawdz writes a saved license copy and then runs
 * CheckLicense, and Demo builds such a copy with a check date some days back. These tests change
 * process-wide state, which is why they belong to the StanGlobalny collection.
 */
using System;
using System.IO;
using System.Linq;
using Desktop2;
using Desktop2.Helpers;
using FakturaData;
using LicenseServer;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Backend.Tests.Start
{
    /// <summary>
    /// Start programu bez interfejsu, w kolejności App.OnStartup, na tymczasowym folderze danych.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class StartProgramuTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test gets its own folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "fd-start-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The current database path, server URL and provider are captured here so Dispose can
        /// restore them after the test changes them.
        /// </summary>
        private readonly string _poprzedniaBaza = ConnectionStringProvider.DbPath;
        private readonly string _poprzedniSerwer = Desktop2.Properties.Settings.Default.SerwerLicencjiUrl;
        private readonly string _poprzedniDostawca = Desktop2.Properties.Settings.Default.BazaProvider;

        public StartProgramuTests()
        {
            AppDataPaths.KatalogBazowy = _folder;
            // This runs after KatalogBazowy is set because Root is derived from it, and the
            // database file is expected under the temp folder.
            ConnectionStringProvider.DbPath = Path.Combine(AppDataPaths.Root, ConnectionStringProvider.NazwaPliku);
        }

        public void Dispose()
        {
            AppDataPaths.KatalogBazowy = null;
            ConnectionStringProvider.DbPath = _poprzedniaBaza;
            Desktop2.Properties.Settings.Default.SerwerLicencjiUrl = _poprzedniSerwer;
            Desktop2.Properties.Settings.Default.BazaProvider = _poprzedniDostawca;
            // Pooled SQLite connections can keep the database file open, which would make deleting
            // the folder fail.
            SqliteConnection.ClearAllPools();
            if (Directory.Exists(_folder))
                Directory.Delete(_folder, true);
        }

        [Fact]
        public void Start_lokalna_baza_utworzona_licencja_odrzucona_przez_serwer()
        {
            using var serwer = new SerwerLicencji();
            Desktop2.Properties.Settings.Default.SerwerLicencjiUrl = serwer.Adres;
            // An empty provider must make Init choose the local database, as asserted next.
            Desktop2.Properties.Settings.Default.BazaProvider = "";

            UstawieniaZrodlaDanych.Init();
            Assert.True(DataSourceConfig.IsLocal);

            using (var ctx = new FakturaDBContext())
            {
                // These steps follow the order of OnStartup: create the database, fill the
                // dictionaries and countries, then document types, payment types, permission
                // profiles and data sources.
                FakturaDbBootstrap.EnsureDatabase(ctx);
                FakturaDBContext.EnsureSposobyRozliczenia(ctx);
                FakturaDBContext.EnsureRodzajPodatnikaNazwy(ctx);
                FakturaDBContext.EnsureSlownikiNazwyParytet(ctx);
                FakturaDBContext.EnsureSzablonyEmailDomyslne(ctx);
                FakturaDBInitializer.UzupelnijKraje(ctx);
                FakturaDBContext.EnsureDocumentTypes(ctx);
                FakturaDBContext.EnsurePaymentTypes(ctx);
                FakturaDBContext.EnsureProfileUprawnien(ctx);
                FakturaDBContext.EnsureZrodlaDanychWspierane(ctx);
            }
            Assert.True(File.Exists(Path.Combine(_folder, "DalneMex", "FVAT2027", "FakturaData.db")));
            using (var ctx = new FakturaDBContext())
            {
                Assert.True(ctx.TypyDokumentow.Any());
                Assert.True(ctx.FormyPlatnosci.Any());
                Assert.True(ctx.Profile.Any(p => p.CzyAdministrator));
                // Each document type must have exactly one numbering, so the two counts must
                // match.
                Assert.Equal(ctx.TypyDokumentow.Count(), ctx.Numeracje.Count());
            }

            // Pierwsze uruchomienie: bez NIP program pokazuje rejestrację.
            LicenseInfo lic = LicenseService.Instance.CheckLicense();
            Assert.False(lic.IsActive);
            Assert.True(string.IsNullOrEmpty(lic.NIP));

            // Rejestracja: serwer odmawia licencji.
            LicenseInfo zarejestrowana = LicenseService.Instance.RegisterOnline("5260250274", "biuro@firma.pl");
            // A refusal still returns an object rather than null: it is not active, not demo, and
            // has zero demo days.
            Assert.NotNull(zarejestrowana);
            Assert.False(zarejestrowana.IsActive);
            Assert.False(zarejestrowana.IsDemo);
            Assert.Equal(0, zarejestrowana.DniDoKoncaDemo);
            // The server must have stored today as the registration date for this NIP.
            Assert.Equal(DateTime.Today, serwer.DataRejestracji("5260250274"));

            // Następny start: NIP zapamiętany, licencja sprawdzona na serwerze — nadal nieaktywna.
            lic = LicenseService.Instance.CheckLicense();
            // The NIP given at registration is kept and used on the next check, even though the
            // license stays inactive.
            Assert.Equal("5260250274", lic.NIP);
            Assert.False(lic.IsActive);

            // Główne okno: model widoku z pozycjami nawigacji edycji PRO.
            var glowny = Desktop2.ViewModels.FakturaDBContextViewModel.Create();
            // Creating the main view model turns on the PRO flag, and its module list must include
            // a visible document list and the KPiR view.
            Assert.True(Desktop2.GlobalVar.PRO);
            Assert.Contains(glowny.Modules, m => m.DocumentType == "DokumentCollectionView" && !m.UkryjWNawigacji);
            Assert.Contains(glowny.Modules, m => m.DocumentType == "KPiRCollectionView");
        }

        [Fact]
        public void Migracja_przenosi_dane_i_kopiuje_licencje_poprzedniej_edycji()
        {
            // The old data folder lives under the legacy folder name; migration must move its
            // contents and remove it.
            string stary = Path.Combine(_folder, "DalneMex", AppDataPaths.LegacyFolderName);
            Directory.CreateDirectory(Path.Combine(stary, "Logs"));
            File.WriteAllText(Path.Combine(stary, "Logs", "fvat_startup.log"), "stary log");
            string staraLicencja = Path.Combine(_folder, AppDataPaths.LegacyLicenseFolderName);
            Directory.CreateDirectory(staraLicencja);
            File.WriteAllText(Path.Combine(staraLicencja, "licencja.dat"), "{}");
            var log = new System.Collections.Generic.List<string>();

            // The log collects migration messages, and any line starting with "BLAD" counts as a
            // failure.
            AppDataPaths.MigrateFromPreviousVersion(log.Add);

            Assert.Equal("stary log", File.ReadAllText(Path.Combine(AppDataPaths.Logs, "fvat_startup.log")));
            Assert.False(Directory.Exists(stary));
            Assert.True(File.Exists(Path.Combine(AppDataPaths.LicenseFolder, "licencja.dat")));
            // The license is copied, not moved, so the old copy must still exist.
            Assert.True(File.Exists(Path.Combine(staraLicencja, "licencja.dat")));
            Assert.DoesNotContain(log, k => k.StartsWith("BLAD"));
        }

        [Fact]
        public void Migracja_nie_usuwa_pliku_ktorego_nie_skopiowano_i_kopiuje_licencje()
        {
            string stary = Path.Combine(_folder, "DalneMex", AppDataPaths.LegacyFolderName);
            Directory.CreateDirectory(stary);
            File.WriteAllText(Path.Combine(stary, "dane.txt"), "stare dane");
            // A directory with the same name as the file makes the copy fail, so the source file
            // must stay. The license is still copied, and a null logger is accepted.
            Directory.CreateDirectory(Path.Combine(AppDataPaths.Root, "dane.txt"));   // kopia tego pliku się nie uda
            string staraLicencja = Path.Combine(_folder, AppDataPaths.LegacyLicenseFolderName);
            Directory.CreateDirectory(staraLicencja);
            File.WriteAllText(Path.Combine(staraLicencja, "licencja.dat"), "{}");

            AppDataPaths.MigrateFromPreviousVersion(null);

            Assert.Equal("stare dane", File.ReadAllText(Path.Combine(stary, "dane.txt")));
            Assert.True(File.Exists(Path.Combine(AppDataPaths.LicenseFolder, "licencja.dat")));
        }

        private static LicenseInfo Sprawdz(string kopia)
        {
            Directory.CreateDirectory(AppDataPaths.LicenseFolder);
            File.WriteAllText(Path.Combine(AppDataPaths.LicenseFolder, "licencja.dat"), kopia);
            return LicenseService.Instance.CheckLicense();
        }

        /// <summary>
        /// Example: Demo(nip, 10, 4) gives a copy with 10 demo days checked four days ago, so
        /// CheckLicense reports 10 − 4 = 6 days.
        /// </summary>
        private static string Demo(string nip, int dni, int dniTemu) =>
            "{\"status\":\"Demo\",\"nip\":" + (nip == null ? "null" : "\"" + nip + "\"") + ",\"dniDoKoncaDemo\":" + dni
            + ",\"dataSprawdzenia\":\"" + DateTime.Today.AddDays(-dniTemu).ToString("yyyy-MM-dd") + "\"}";

        [Fact]
        public void Zapisana_kopia_bez_serwera_daje_najwyzej_demo_odliczane_od_swojej_daty()
        {
            // With this local URL the server cannot be reached, so only the saved copy decides the
            // result.
            Desktop2.Properties.Settings.Default.SerwerLicencjiUrl = "http://127.0.0.1:9/";

            // Kopia „Active” bez daty i kopia bez statusu: koniec licencji (okno, które kończy program).
            Assert.True(Sprawdz("{\"status\":\"Active\",\"nip\":\"5260250274\",\"numerLicencji\":\"X\"}").IsExpired);
            Assert.False(LicenseService.Instance.GetCachedLicenseForStartup().IsActive);
            Assert.True(Sprawdz("{\"nip\":\"5260250274\"}").IsExpired);
            // Demo z kopii liczy dni od zapisanej daty; po nich koniec, z NIP i bez NIP.
            Assert.Equal(6, Sprawdz(Demo("5260250274", 10, 4)).DniDoKoncaDemo);
            // 10 days with 10 elapsed leaves 0, so it is expired; 31 days with 32 elapsed is
            // expired even without a NIP.
            Assert.True(Sprawdz(Demo("5260250274", 10, 10)).IsExpired);
            Assert.True(Sprawdz(Demo(null, 31, 32)).IsExpired);
            // The shop address generated for a demo license must end with the demo flag.
            Assert.EndsWith("&demo=1", Desktop2.ViewModels.FakturaDBContextViewModel.GenerujAdresSklepuVB6(new LicenseInfo { Status = LicenseStatusEnum.Demo }));
        }

        [Fact]
        public void Odmowa_serwera_dla_niezarejestrowanego_NIP_konczy_licencje_takze_w_kopii()
        {
            using var serwer = new SerwerLicencji();
            Desktop2.Properties.Settings.Default.SerwerLicencjiUrl = serwer.Adres;

            // The server's refusal overrides a fresh 31-day demo copy.
            Assert.True(Sprawdz(Demo("5260250274", 31, 0)).IsExpired);   // serwer: 404

            Desktop2.Properties.Settings.Default.SerwerLicencjiUrl = "http://127.0.0.1:9/";
            // With the server now unreachable the result stays expired, which shows the refusal
            // was written into the saved copy.
            Assert.True(LicenseService.Instance.CheckLicense().IsExpired);
        }

        [Fact]
        public void Porada_dnia_z_pliku_programu()
        {
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);   // jak App przy starcie
            var porady = new Desktop2.ViewModels.TipsViewModel();

            // Tips come from the program's file in a fixed order, so the first tip and the one
            // after Nastepna are checked by their text.
            Assert.Equal("Nową fakturę sprzedaży wystawisz skrótem Ctrl+F2.", porady.NastepnaTekst);
            porady.Nastepna();
            Assert.Equal("Cennik towarów i usług otworzysz klawiszem F4.", porady.NastepnaTekst);
        }

        [Fact]
        public void Rejestracja_bez_serwera_zwraca_null_z_opisem_bledu()
        {
            Desktop2.Properties.Settings.Default.SerwerLicencjiUrl = "http://127.0.0.1:9/";

            LicenseInfo lic = LicenseService.Instance.RegisterOnline("5260250274", "biuro@firma.pl");

            // With no server, registration returns null and leaves an error description in
            // LastOnlineError, and the current license stays inactive.
            Assert.Null(lic);
            Assert.False(string.IsNullOrWhiteSpace(LicenseService.Instance.LastOnlineError));
            Assert.False(LicenseService.Instance.CurrentLicense.IsActive);
        }
    }
}
