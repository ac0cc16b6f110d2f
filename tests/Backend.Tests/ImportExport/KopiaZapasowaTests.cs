/*
 * Tests backup and restore of the local SQLite program database together with the Faktury folder
 * beside the test binaries. The constructor creates a unique backup folder, writes a marker
 * invoice file and stores the user "Przed kopią", so a restore can be judged by which users
 * remain. Dispose restores the KopiaMiejsce setting and the database path, then removes the
 * created files. Backups are zip archives from KopiaZapasowaViewModel.UtworzKopieZapasowa; the
 * service backup from KopiaSerwisowaViewModel also holds logs. The class runs in StanGlobalny
 * because it changes Settings and the global database path.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Backend.Tests.Start;
using Desktop2;
using Desktop2.Properties;
using Desktop2.ViewModels;
using DevExpress.Mvvm.POCO;
using FakturaData;
using Xunit;

namespace Backend.Tests.ImportExport
{
    /// <summary>
    /// Kopia zapasowa lokalnej bazy (zip z bazą i plikami faktur), odtworzenie, kopia przy
    /// zamknięciu programu (ta sama procedura z folderem z ustawień) i kopia serwisowa.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class KopiaZapasowaTests : IDisposable
    {
        private readonly BazaProgramu baza = new BazaProgramu();
        private readonly string miejsce = Path.Combine(Path.GetTempPath(), "fd-kopie-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The backups pick invoice files up from this folder under the app base directory and
        /// store them under "Faktury/".
        /// </summary>
        private readonly string faktury = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Faktury");
        private readonly string plikFaktury;
        private readonly string poprzednieMiejsce = Settings.Default.KopiaMiejsce;

        public KopiaZapasowaTests()
        {
            Directory.CreateDirectory(miejsce);
            Directory.CreateDirectory(faktury);
            plikFaktury = Path.Combine(faktury, "kopia-test-" + Guid.NewGuid().ToString("N") + ".fkt");
            File.WriteAllText(plikFaktury, "FVAT-NET");
            using var ctx = new FakturaDBContext();
            ctx.Uzytkownicy.Add(new Uzytkownik { Name = "Przed kopią" });
            ctx.SaveChanges();
        }

        public void Dispose()
        {
            Settings.Default.KopiaMiejsce = poprzednieMiejsce;
            baza.Dispose();
            Directory.Delete(miejsce, true);
            if (File.Exists(plikFaktury)) File.Delete(plikFaktury);
        }

        /// <summary>
        /// Sorting the names keeps the comparisons independent of row order.
        /// </summary>
        private static string[] Uzytkownicy()
        {
            using var ctx = new FakturaDBContext();
            return ctx.Uzytkownicy.Select(u => u.Name).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void Kopia_zip_i_odtworzenie_przywracaja_baze_i_pliki_faktur()
        {
            // Przy zamknięciu programu kopia powstaje w folderze z ustawienia KopiaMiejsce.
            Settings.Default.KopiaMiejsce = miejsce;
            // Only the archive's file name is returned, so the full path is rebuilt from miejsce.
            string nazwa = KopiaZapasowaViewModel.UtworzKopieZapasowa(Settings.Default.KopiaMiejsce);

            string zip = Path.Combine(miejsce, nazwa);
            Assert.StartsWith("FakturaVAT_backup_", nazwa);
            using (var archiwum = ZipFile.OpenRead(zip))
            {
                Assert.Contains(archiwum.Entries, e => e.FullName == Path.GetFileName(baza.Sciezka));
                // Entry names are normalised to '/' because the archive may store backslash
                // separators.
                Assert.Contains(archiwum.Entries, e => e.FullName.Replace('\\', '/') == "Faktury/" + Path.GetFileName(plikFaktury));
            }

            // Lista kopii w oknie: najnowsza wybrana.
            var vm = ViewModelSource.Create<KopiaZapasowaViewModel>();
            vm.Miejsce = miejsce;
            // Setting Miejsce fills DostepneKopie and selects the newest copy.
            Assert.Equal(new[] { nazwa }, vm.DostepneKopie);
            Assert.Equal(nazwa, vm.WybranaKopia);

            using (var ctx = new FakturaDBContext())
            {
                ctx.Uzytkownicy.Add(new Uzytkownik { Name = "Po kopii" });
                ctx.SaveChanges();
            }
            // After the backup a user is added and the invoice file is deleted, and the restore
            // must undo both.
            File.Delete(plikFaktury);

            KopiaZapasowaViewModel.OdtworzKopieZapasowa(Path.Combine(miejsce, vm.WybranaKopia));

            Assert.Equal(new[] { "Przed kopią" }, Uzytkownicy());
            Assert.True(File.Exists(plikFaktury));
        }

        [Fact]
        public void Odtworzenie_z_pliku_bazy_podmienia_tylko_baze()
        {
            string plikBazy = Path.Combine(miejsce, "stara.db");
            // Pools are cleared first so the file is copied after pooled connections are released.
            FakturaData.ConnectionStringProvider.ClearPools();
            File.Copy(baza.Sciezka, plikBazy);
            using (var ctx = new FakturaDBContext())
            {
                ctx.Uzytkownicy.Add(new Uzytkownik { Name = "Po kopii" });
                ctx.SaveChanges();
            }

            // A bare database file replaces only the database; the invoice folder is left alone.
            KopiaZapasowaViewModel.OdtworzKopieZapasowa(plikBazy);

            Assert.Equal(new[] { "Przed kopią" }, Uzytkownicy());
        }

        /// <summary>Nazwy użytkowników z bazy zapisanej w archiwum kopii.</summary>
        private string[] UzytkownicyZKopii(string zip)
        {
            string plik = Path.Combine(miejsce, Guid.NewGuid().ToString("N") + ".db");
            using (var archiwum = ZipFile.OpenRead(zip))
                archiwum.GetEntry(Path.GetFileName(baza.Sciezka)).ExtractToFile(plik);
            var opcje = new Microsoft.EntityFrameworkCore.DbContextOptionsBuilder<FakturaDBContext>();
            // Pooling=False keeps no pooled connection open on the extracted temp database.
            DataSourceConfig.ConfigureProvider(opcje, DatabaseProvider.Sqlite, "Data Source=" + plik + ";Pooling=False", null);
            using var ctx = new FakturaDBContext(opcje.Options);
            return ctx.Uzytkownicy.Select(u => u.Name).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void Kopia_i_kopia_serwisowa_zaraz_po_zapisie_zawieraja_zapisany_wiersz()
        {
            // Program trzyma otwarte połączenie z bazą: zapis zostaje w pliku WAL.
            using var otwarte = new Microsoft.Data.Sqlite.SqliteConnection(ConnectionStringProvider.Get());
            // The connection stays open until the test ends, so SQLite performs no checkpoint on
            // closing the last connection. The backups must still include the row.
            otwarte.Open();
            using (var ctx = new FakturaDBContext())
            {
                ctx.Uzytkownicy.Add(new Uzytkownik { Name = "Tuż przed kopią" });
                ctx.SaveChanges();
            }

            string kopia = KopiaZapasowaViewModel.UtworzKopieZapasowa(miejsce);
            Assert.Contains("Tuż przed kopią", UzytkownicyZKopii(Path.Combine(miejsce, kopia)));
            string serwisowa = new KopiaSerwisowaViewModel { Miejsce = miejsce }.WykonajKopieSerwisowa();
            Assert.Contains("Tuż przed kopią", UzytkownicyZKopii(Path.Combine(miejsce, serwisowa)));
        }

        [Fact]
        public void Kopia_serwisowa_zawiera_baze_logi_i_faktury()
        {
            // The log written here should appear in the service archive as
            // "Logs/fvat_startup.log".
            Directory.CreateDirectory(App.LogDirectoryPath);
            string log = Path.Combine(App.LogDirectoryPath, "fvat_startup.log");
            File.AppendAllText(log, "start\n");
            var vm = new KopiaSerwisowaViewModel { Miejsce = miejsce };

            string nazwa = vm.WykonajKopieSerwisowa();

            using var archiwum = ZipFile.OpenRead(Path.Combine(miejsce, nazwa));
            var pliki = archiwum.Entries.Select(e => e.FullName.Replace('\\', '/')).ToList();
            Assert.Contains(Path.GetFileName(baza.Sciezka), pliki);
            Assert.Contains("Logs/fvat_startup.log", pliki);
            Assert.Contains("Faktury/" + Path.GetFileName(plikFaktury), pliki);
        }
    }
}
