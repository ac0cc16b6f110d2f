/*
 * Builds a service backup archive. Files are gathered into a timestamped temporary folder laid out
 * as the database file, Logs, KSEF2027, KSEF, Config and, optionally, Faktury, and then zipped
 * into the folder held in Miejsce. Wybierz stores the chosen folder in application settings, and
 * the constructor restores it. WykonajKopieSerwisowa needs Miejsce set first. It throws on
 * failures outside the per-file copies and removes the temporary folder in a finally block.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using Desktop2.Helpers;
using System;
using System.IO;
using System.IO.Compression;
using System.Windows;
using System.Windows.Input;

namespace Desktop2.ViewModels
{
    /// <summary>
    /// ViewModel okna Kopia Serwisowa - miejsce zapisu + dolacz faktury, tryb pelny backup.
    /// </summary>
    [POCOViewModel]
    public class KopiaSerwisowaViewModel : ViewModelBase
    {
        /// <summary>
        /// Fixed absolute source folders. Each is copied only if it exists.
        /// </summary>
        private const string KsefDir = "C:\\DALNEMEX\\KSEF2027";
        private const string KsefDirLegacy = "C:\\DALNEMEX\\KSEF";

        // Miejsce zapisu kopii
        public virtual string Miejsce { get; set; }

        // Dolacz faktury - tryb pelny backup (Logs, Config, KSEF, Faktury, baza)
        public virtual bool DolaczFaktury { get; set; }

        public KopiaSerwisowaViewModel()
        {
            DolaczFaktury = true; // tryb pelny backup domyslnie
            if (!string.IsNullOrEmpty(Desktop2.Properties.Settings.Default.KopiaMiejsce))
                Miejsce = Desktop2.Properties.Settings.Default.KopiaMiejsce;
        }

        // Wybór katalogu kopii (FolderBrowserDialog)
        public ICommand WybierzCommand
        {
            get
            {
                if (_WybierzCommand == null)
                    _WybierzCommand = new DelegateCommand(Wybierz);
                return _WybierzCommand;
            }
        }
        private System.Windows.Input.ICommand _WybierzCommand;

        private void Wybierz()
        {
            var fb = new System.Windows.Forms.FolderBrowserDialog();
            // With no saved location, the dialog opens at the root of drive C.
            fb.SelectedPath = string.IsNullOrEmpty(Miejsce) ? "C:\\" : Miejsce;
            if (fb.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Miejsce = fb.SelectedPath;
                Desktop2.Properties.Settings.Default.KopiaMiejsce = Miejsce;
                Desktop2.Properties.Settings.Default.Save();
            }
            // Raised even when the dialog is cancelled, in which case Miejsce is unchanged.
            RaisePropertyChanged(nameof(Miejsce));
        }

        // Wykonanie kopii - tryb pelny (Logs, Config, KSEF, Faktury, baza)
        public string WykonajKopieSerwisowa()
        {
            var dbPath = FakturaData.ConnectionStringProvider.DbPath;
            // ZWOLNIJ connection pooling, zeby WAL byl checkpointowany przed kopiowaniem bazy
            FakturaData.ConnectionStringProvider.ClearPools();

            var appDir = AppDomain.CurrentDomain.BaseDirectory;
            // The name holds only day, month and two-digit year. A second backup on the same day
            // into the same folder therefore replaces the first, because the existing file is
            // deleted before zipping.
            var zipName = $"kopia_serwisowa_fvat_{DateTime.Now:ddMMyy}.zip";
            // A null Miejsce makes Path.Combine throw here, before any temporary folder exists.
            var zipPath = Path.Combine(Miejsce, zipName);

            // Temp dir z ukladem folderow
            var tempDir = Path.Combine(Path.GetTempPath(), "FakturaVAT_kopia_serwisowa_" + DateTime.Now.ToString("yyyyMMdd_HHmmss"));
            // Removes a leftover folder with the same per-second name, so the archive holds only
            // files from this run.
            if (Directory.Exists(tempDir)) Directory.Delete(tempDir, true);
            Directory.CreateDirectory(tempDir);

            try
            {
                // FakturaData.db
                if (File.Exists(dbPath))
                    File.Copy(dbPath, Path.Combine(tempDir, Path.GetFileName(dbPath)), true);

                // Logs
                CopyDirectory(App.LogDirectoryPath, Path.Combine(tempDir, "Logs"));

                // KSEF2027 + KSEF (legacy) - pliki Storage\...
                if (Directory.Exists(KsefDir))
                    CopyDirectory(KsefDir, Path.Combine(tempDir, "KSEF2027"));
                if (Directory.Exists(KsefDirLegacy))
                    CopyDirectory(KsefDirLegacy, Path.Combine(tempDir, "KSEF"));

                // Config (*.config + user.config)
                CopyConfigFiles(appDir, Path.Combine(tempDir, "Config"));

                // Faktury (DolaczFaktury)
                if (DolaczFaktury)
                {
                    var fakturyDir = Path.Combine(appDir, "Faktury");
                    if (Directory.Exists(fakturyDir))
                        CopyDirectory(fakturyDir, Path.Combine(tempDir, "Faktury"));
                }

                if (File.Exists(zipPath)) File.Delete(zipPath);
                // The archive holds the folder's contents at its root, without the temporary
                // folder's own name.
                ZipFile.CreateFromDirectory(tempDir, zipPath);
            }
            finally
            {
                // Runs on success and on failure, so exceptions from copying or zipping reach the
                // caller without leaving the temporary copy behind.
                if (Directory.Exists(tempDir)) Directory.Delete(tempDir, true);
            }
            // Returns only the file name, not the full path.
            return zipName;
        }

        private static void CopyDirectory(string sourceDir, string destDir)
        {
            // A missing source is skipped, so an absent folder does not stop the backup.
            if (!Directory.Exists(sourceDir)) return;
            Directory.CreateDirectory(destDir);
            foreach (var file in Directory.GetFiles(sourceDir, "*", SearchOption.AllDirectories))
            {
                // Strips the source prefix and one separator, which requires sourceDir without a
                // trailing separator. For example, C:\A with file C:\A\b\c.txt gives b\c.txt.
                var relativePath = file.Substring(sourceDir.Length + 1);
                var destFile = Path.Combine(destDir, relativePath);
                var destFolder = Path.GetDirectoryName(destFile);
                if (!Directory.Exists(destFolder))
                    Directory.CreateDirectory(destFolder);
                // A file that fails to copy for any reason is left out of the archive without
                // notice.
                try { File.Copy(file, destFile, true); } catch { /* pomin zajety plik */ }
            }
        }

        //Kopiowanie plikow konfiguracyjnych
        private static void CopyConfigFiles(string basePath, string destDir)
        {
            try
            {
                Directory.CreateDirectory(destDir);
                // Only top-level .config files of the application folder are taken, and they keep
                // their names.
                string[] configFiles = Directory.GetFiles(basePath, "*.config", SearchOption.TopDirectoryOnly);
                foreach (var conf in configFiles)
                {
                    try { File.Copy(conf, Path.Combine(destDir, Path.GetFileName(conf)), true); } catch { }
                }
                try
                {
                    // The per-user settings file, when found, is stored under the fixed name
                    // user.config.
                    string userConfig = Desktop2.Helpers.ZgloszenieService.SciezkaUserConfig();
                    if (!string.IsNullOrEmpty(userConfig) && File.Exists(userConfig))
                        File.Copy(userConfig, Path.Combine(destDir, "user.config"), true);
                }
                catch { }
            }
            catch { }
        }
    }
}
