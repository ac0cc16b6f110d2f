/*
 * Backs up and restores the application's data: the local database file, the user settings file
 * and the Faktury folder next to the executable. UtworzKopieZapasowa copies these into a temporary
 * staging folder and zips that folder into the chosen location. OdtworzKopieZapasowa either copies
 * a single database file over the live one, or unpacks a zip and copies each part back. The async
 * methods run this work on a worker thread, use PracaWToku to refuse a second start, and turn
 * PostepKopii reports into Status text and PostepProcent. OdsiezListeKopii lists the backups found
 * in Miejsce, newest first, and runs again whenever Miejsce changes.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using Desktop2.Helpers;
using FakturaData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Input;
using System.Threading;
using System.Threading.Tasks;
using Desktop2.Properties;

namespace Desktop2.ViewModels
{
    /// <summary>
    /// Postep statusu dlugich operacji (kopia/odtworzenie). Nr i Razem to liczniki etapow
    /// ([1/N]...), Ulamek to postep etapu 0..1, Procent to postep calkowity 0..100.
    /// </summary>
    public struct PostepKopii
    {
        /// <summary>Nazwa biezacego etapu.</summary>
        public string Etap { get; }
        /// <summary>Numer biezacego etapu (1..Razem).</summary>
        public int Nr { get; }
        /// <summary>Liczba etapow do wykonania.</summary>
        public int Razem { get; }
        /// <summary>Postep etapu 0..1 (np. ile plikow skopiowano z listy).</summary>
        public double Ulamek { get; }

        /// <summary>Postep calkowity 0..100 w trakcie wykonywania etapu.</summary>
        public int Procent
        {
            get
            {
                // A non-positive stage count returns 0 to avoid dividing by zero.
                if (Razem <= 0) { return 0; }
                double etap = 1.0 / Razem;
                // Finished stages count in full and the current stage counts by its clamped
                // fraction. Example: Nr=3, Razem=4, Ulamek=0.5 gives etap=0.25 and (2*0.25 +
                // 0.25*0.5)*100 = 62.5, which Math.Round turns into 62 because its default
                // midpoint rounding is to even.
                double procent = ((Nr - 1) * etap + etap * Math.Max(0.0, Math.Min(1.0, Ulamek))) * 100.0;

                // The clamp covers Nr values outside 1..Razem, which the constructors do not
                // check.
                if (procent < 0) { procent = 0; }
                if (procent > 100) { procent = 100; }
                return (int)Math.Round(procent);
            }
        }

        /// <summary>Poczatek etapu (postep etapu rowny 0).</summary>
        /// <param name="etap">Nazwa biezacego etapu.</param>
        /// <param name="nr">Numer etapu.</param>
        /// <param name="razem">Liczba etapow.</param>
        public PostepKopii(string etap, int nr, int razem)
            : this(etap, nr, razem, 0.0)
        {
        }

        /// <param name="etap">Nazwa biezacego etapu.</param>
        /// <param name="nr">Numer etapu.</param>
        /// <param name="razem">Liczba etapow (do wyliczenia paska calkowitego).</param>
        /// <param name="ulamek">Postep biezacego etapu 0..1.</param>
        public PostepKopii(string etap, int nr, int razem, double ulamek)
        {
            this.Etap = etap;
            this.Nr = nr;
            this.Razem = razem;
            this.Ulamek = ulamek;
        }
    }

    /// <summary>
    /// Marks this as a DevExpress POCO view model: its generated subclass makes the virtual
    /// properties raise change notifications and calls the matching On...Changed methods.
    /// </summary>
    [POCOViewModel]
    public class KopiaZapasowaViewModel : ViewModelBase
    {
        public KopiaZapasowaViewModel()
        {
            // The collection is created here so OdsiezListeKopii can clear it without a null
            // check.
            DostepneKopie = new ObservableCollection<string>();
        }

        public virtual string Miejsce { get; set; }
        public virtual string Ostatnia { get; set; }

        /// <summary>Wybrana kopia zapasowa do odtworzenia (z listy kopii).</summary>
        public virtual string WybranaKopia { get; set; }

        /// <summary>Kopie zapasowe w wybranej lokalizacji.</summary>
        public virtual ObservableCollection<string> DostepneKopie { get; set; }

        /// <summary>Status i postep dlugiej operacji (kopia/odtworzenie) - pasek statusu oraz
        /// pasek postepu okna kopii zapasowej.</summary>
        public virtual string Status { get; set; }

        /// <summary>Postep dlugiej operacji 0..100 (pasek postepu w oknie kopii zapasowej).</summary>
        public virtual double PostepProcent { get; set; }

        /// <summary>Czy biezaca operacja kopii/odtworzenia nie dobiegla konca
        /// (wtedy przyciski w oknie kopii zapasowej sa zablokowane).</summary>
        public virtual bool PracaWToku { get; set; }

        /// <summary>
        /// Asks WPF to re-evaluate CanExecute on commands whenever the busy flag flips, because the
        /// change would not otherwise trigger a requery.
        /// </summary>
        public void OnPracaWTokuChanged()
        {
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }

        public ICommand WybierzCommand
        {
            get
            {
                // Created on first access and cached in _WybierzCommand, so every caller gets the
                // same command instance.
                if (_WybierzCommand == null)
                    _WybierzCommand = new DelegateCommand(new Action(Wybierz));
                return this._WybierzCommand;
            }
        }

        /// <summary>
        /// Runs through the POCO convention whenever Miejsce changes, including when Wybierz sets
        /// it.
        /// </summary>
        public void OnMiejsceChanged()
        {
            OdsiezListeKopii();
        }

        /// <summary>Odswieza liste kopii zapasowych w wybranej lokalizacji
        /// oraz informacje o ostatniej kopii i domyslnie wybiera najnowsza.</summary>
        public void OdsiezListeKopii()
        {
            // The list and the selection are reset first, so an empty, missing or unset folder
            // leaves no stale entries; Ostatnia keeps its previous value in that case.
            DostepneKopie.Clear();
            WybranaKopia = null;

            if (string.IsNullOrEmpty(Miejsce)) { return; }

            DirectoryInfo katalog = new DirectoryInfo(Miejsce);
            if (!katalog.Exists) { return; }

            // Only top-level .zip, .db and .sdf files count, with the extension matched
            // case-insensitively. They are ordered by last write time, newest first, so index 0 is
            // the most recent backup.
            List<FileInfo> kopie = katalog.GetFiles()
                .Where(f => f.Extension.Equals(".zip", StringComparison.OrdinalIgnoreCase) ||
                            f.Extension.Equals(".db", StringComparison.OrdinalIgnoreCase) ||
                            f.Extension.Equals(".sdf", StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(f => f.LastWriteTime)
                .ToList();

            foreach (FileInfo f in kopie)
            {
                DostepneKopie.Add(f.Name);
            }

            if (kopie.Count > 0)
            {
                // The newest file supplies both the last-backup text and the default selection.
                Ostatnia = kopie[0].LastWriteTime.ToString("yyyy-MM-dd HH:mm");
                WybranaKopia = kopie[0].Name;
            }
        }

        /// <summary>
        /// Tworzy kopię zapasową bazy danych, plików konfiguracyjnych i folderu z fakturami.
        /// </summary>
        /// <param name="miejsce">Katalog, w którym zapisać kopię.</param>
        /// <returns>Nazwa pliku utworzonej kopii.</returns>
        public static string UtworzKopieZapasowa(string miejsce, IProgress<PostepKopii>? postep = null, CancellationToken anulowanie = default)
        {
            string dbPath = ConnectionStringProvider.DbPath;

            // Pools are cleared only for a local data source, which is the only case in which the
            // database file is copied below.
            if (DataSourceConfig.IsLocal)
            {
                ConnectionStringProvider.ClearPools();
            }

            string appDir = AppDomain.CurrentDomain.BaseDirectory;
            // The timestamp has one-second resolution and names both the zip and the staging
            // folder, so two runs in the same second share the same names.
            string timestamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
            string zipFileName = $"FakturaVAT_backup_{timestamp}.zip";
            string zipFilePath = Path.Combine(miejsce, zipFileName);

            string tempDir = Path.Combine(Path.GetTempPath(), $"FakturaVAT_backup_{timestamp}");
            // A staging folder left over with the same name is removed first, so old files cannot
            // end up in the new archive.
            if (Directory.Exists(tempDir))
            {
                Directory.Delete(tempDir, recursive: true);
            }
            Directory.CreateDirectory(tempDir);

            // The finally block deletes the staging folder whether the copy finishes, fails or is
            // cancelled.
            try
            {
                anulowanie.ThrowIfCancellationRequested();

                // Stage 1 of 4 applies only to a local database; otherwise the archive holds no
                // database file.
                if (DataSourceConfig.IsLocal)
                {
                    Raport(postep, Resources.KopiaZapasowa_EtapBazaDanych, 1, 4);
                    File.Copy(dbPath, Path.Combine(tempDir, Path.GetFileName(dbPath)), overwrite: true);
                }

                anulowanie.ThrowIfCancellationRequested();

                // Settings are stored as Config/user.config, the path that OdtworzKopieZapasowa
                // looks for.
                string? userConfigPath = ZgloszenieService.SciezkaUserConfig();
                if (!string.IsNullOrEmpty(userConfigPath) && File.Exists(userConfigPath))
                {
                    Raport(postep, Resources.KopiaZapasowa_EtapUstawienia, 2, 4);
                    string configDir = Path.Combine(tempDir, "Config");
                    Directory.CreateDirectory(configDir);
                    File.Copy(userConfigPath, Path.Combine(configDir, "user.config"), overwrite: true);
                }

                // The invoice tree is copied recursively. Substring(length + 1) strips the source
                // folder and its separator, so subfolders keep their relative layout.
                string fakturySource = Path.Combine(appDir, "Faktury");
                if (Directory.Exists(fakturySource))
                {
                    string fakturyDest = Path.Combine(tempDir, "Faktury");
                    Directory.CreateDirectory(fakturyDest);

                    string[] sourceFiles = Directory.GetFiles(fakturySource, "*", SearchOption.AllDirectories);
                    for (int i = 0; i < sourceFiles.Length; i++)
                    {
                        anulowanie.ThrowIfCancellationRequested();

                        string sourceFile = sourceFiles[i];
                        string relativePath = sourceFile.Substring(fakturySource.Length + 1);
                        string destFile = Path.Combine(fakturyDest, relativePath);
                        string destDir = Path.GetDirectoryName(destFile);

                        if (!Directory.Exists(destDir))
                        {
                            Directory.CreateDirectory(destDir);
                        }
                        File.Copy(sourceFile, destFile, overwrite: true);

                        // Pasek postepu odswiezany co kilka plikow (najwyzej co 25) zamiast przy kazdym pliku.
                        if (i % Math.Max(1, Math.Min(25, sourceFiles.Length / 100)) == 0 || i == sourceFiles.Length - 1)
                        {
                            // Example intervals: 5000 files gives 5000/100 = 50, capped to 25; 300
                            // files gives every 3rd file; under 200 files gives every file, since
                            // the quotient is 0 or 1 and Max lifts 0 to 1. The last file is always
                            // reported.
                            Raport(postep, Resources.KopiaZapasowa_EtapFaktury, 3, 4, i + 1, sourceFiles.Length);
                        }
                    }
                }

                anulowanie.ThrowIfCancellationRequested();

                // The old zip is deleted because ZipFile.CreateFromDirectory throws if the target
                // archive already exists.
                Raport(postep, Resources.KopiaZapasowa_EtapPakowanie, 4, 4);
                if (File.Exists(zipFilePath))
                {
                    File.Delete(zipFilePath);
                }
                // This overload stores the staging folder's contents at the archive root, without
                // the folder itself.
                ZipFile.CreateFromDirectory(tempDir, zipFilePath);
            }
            finally
            {
                if (Directory.Exists(tempDir))
                {
                    Directory.Delete(tempDir, recursive: true);
                }
            }

            // Only the file name is returned, not the full path.
            return zipFileName;
        }

        /// <summary>
        /// Przywraca kopie zapasową bazy danych, plików konfiguracyjnych i folderu z fakturami.
        /// </summary>
        /// <param name="zrodlo">Ścieżka do pliku kopii zapasowej (.zip) lub do bazy danych.</param>
        public static void OdtworzKopieZapasowa(string zrodlo, IProgress<PostepKopii>? postep = null, CancellationToken anulowanie = default)
        {
            string dbPath = ConnectionStringProvider.DbPath;
            // Unlike backup creation, pools are cleared here whatever the data source.
            ConnectionStringProvider.ClearPools();

            // Any extension other than .zip, compared case-insensitively, is treated as a bare
            // database file. It is copied straight over dbPath as stage 1 of 1, with no
            // cancellation check and without restoring settings or invoices.
            bool czyZipPakiet = Path.GetExtension(zrodlo).ToLowerInvariant() == ".zip";

            if (!czyZipPakiet)
            {
                Raport(postep, Resources.KopiaZapasowa_EtapBazaDanych, 1, 1);
                File.Copy(zrodlo, dbPath, overwrite: true);
                return;
            }

            string appDir = AppDomain.CurrentDomain.BaseDirectory;
            // A GUID name gives each restore its own fresh folder, which ExtractToDirectory needs
            // so it does not hit existing files.
            string tempDir = Path.Combine(Path.GetTempPath(), $"FakturaVAT_restore_{Guid.NewGuid():N}");

            try
            {
                Raport(postep, Resources.KopiaZapasowa_EtapRozpakowywanie, 1, 4);
                ZipFile.ExtractToDirectory(zrodlo, tempDir);

                // Cancellation is first checked only after extraction has finished.
                anulowanie.ThrowIfCancellationRequested();

                Raport(postep, Resources.KopiaZapasowa_EtapBazaDanych, 2, 4);
                string dbFileName = Path.GetFileName(dbPath);
                // A file with the live database's name is preferred. Otherwise the first top-level
                // *.db file is used, then *.sdf. With neither present, for example a backup made
                // from a non-local source, the current database is left unchanged.
                string savedDb = Path.Combine(tempDir, dbFileName);
                if (File.Exists(savedDb))
                {
                    File.Copy(savedDb, dbPath, overwrite: true);
                }
                else
                {
                    string[] backupDbFiles = Directory.GetFiles(tempDir, "*.db", SearchOption.TopDirectoryOnly)
                        .Concat(Directory.GetFiles(tempDir, "*.sdf", SearchOption.TopDirectoryOnly))
                        .ToArray();
                    if (backupDbFiles.Length > 0)
                    {
                        File.Copy(backupDbFiles[0], dbPath, overwrite: true);
                    }
                }

                // Invoices are merged into the existing folder: files with the same path are
                // overwritten, and files present only in the destination are kept.
                string fakturySource = Path.Combine(tempDir, "Faktury");
                if (Directory.Exists(fakturySource))
                {
                    string fakturyDest = Path.Combine(appDir, "Faktury");
                    if (!Directory.Exists(fakturyDest))
                    {
                        Directory.CreateDirectory(fakturyDest);
                    }

                    string[] sourceFiles = Directory.GetFiles(fakturySource, "*", SearchOption.AllDirectories);
                    for (int i = 0; i < sourceFiles.Length; i++)
                    {
                        anulowanie.ThrowIfCancellationRequested();

                        string sourceFile = sourceFiles[i];
                        string relativePath = sourceFile.Substring(fakturySource.Length + 1);
                        string destFile = Path.Combine(fakturyDest, relativePath);
                        string destDir = Path.GetDirectoryName(destFile);

                        if (!Directory.Exists(destDir))
                        {
                            Directory.CreateDirectory(destDir);
                        }
                        File.Copy(sourceFile, destFile, overwrite: true);

                        // Pasek postepu odswiezany co 10 plikow.
                        if (i % 10 == 0 || i == sourceFiles.Length - 1)
                        {
                            // Reports at i = 0, 10, 20 and so on, plus at the last file.
                            Raport(postep, Resources.KopiaZapasowa_EtapFaktury, 3, 4, i + 1, sourceFiles.Length);
                        }
                    }
                }

                // Settings are restored last as stage 4. If the archive has no settings, or no
                // target path is known, stage 4 is never reported.
                string configBackupPath = Path.Combine(tempDir, "Config", "user.config");
                if (File.Exists(configBackupPath))
                {
                    string? userConfigPath = ZgloszenieService.SciezkaUserConfig();
                    if (!string.IsNullOrEmpty(userConfigPath))
                    {
                        Raport(postep, Resources.KopiaZapasowa_EtapUstawienia, 4, 4);
                        string configDir = Path.GetDirectoryName(userConfigPath)!;
                        if (!Directory.Exists(configDir))
                        {
                            Directory.CreateDirectory(configDir);
                        }
                        File.Copy(configBackupPath, userConfigPath, overwrite: true);
                    }
                }
            }
            finally
            {
                if (Directory.Exists(tempDir))
                {
                    Directory.Delete(tempDir, recursive: true);
                }
            }
        }

        /// <summary>Status operacji kopii (tworzenie/odtwarzanie) - pasek statusu i pasek
        /// postepu okna kopii zapasowej, na poczatku etapu.</summary>
        private static void Raport(IProgress<PostepKopii>? postep, string etap, int nr, int razem)
        {
            // Reports the start of a stage, with the stage fraction left at 0.
            postep?.Report(new PostepKopii(etap, nr, razem));
        }

        /// <summary>Raport na paska z dokladnosci pojedynczego pliku (np. zapisano/odtworzono
        /// "wykonane/wszystkie" plikow z listy etapu).</summary>
        private static void Raport(IProgress<PostepKopii>? postep, string etap, int nr, int razem, int wykonane, int wszystkie)
        {
            if (postep != null)
            {
                // Example: 30 of 120 files gives fraction 0.25 and a stage label ending in
                // "30/120". An empty list gives 0 instead of dividing by zero.
                double ulamek = wszystkie > 0 ? (double)wykonane / wszystkie : 0.0;
                postep.Report(new PostepKopii($"{etap} {wykonane}/{wszystkie}", nr, razem, ulamek));
            }
        }

        /// <summary>Tworzy kopie zapasowa w wybranej lokalizacji i odswieza liste kopii.</summary>
        public async Task<string?> WykonajKopieAsync()
        {
            // Returns null rather than a message when work is already running, so a second click
            // does nothing.
            if (PracaWToku) { return null; }

            // Miejsce is captured before the worker starts, so changing it mid-run does not affect
            // this backup.
            string miejsce = Miejsce;
            PracaWToku = true;
            PostepProcent = 0;
            Status = Resources.KopiaZapasowa_Przygotowywanie;

            try
            {
                // Progress<T> is created on the calling thread and posts callbacks to that
                // thread's synchronization context, so the properties are updated there rather
                // than on the worker.
                var progress = new Progress<PostepKopii>(p =>
                {
                    PostepProcent = p.Procent;
                    Status = $"[{p.Nr}/{p.Razem}] {p.Etap} - {p.Procent}%";
                });

                // No cancellation token is passed, so the default token is used.
                string zipFileName = await Task.Run(() => UtworzKopieZapasowa(miejsce, progress));
                // Set explicitly because the last report, at the start of stage 4, stands at 75%.
                PostepProcent = 100;
                Status = $"{Resources.FakturaDBContext_KopiaZapasowaZostalaUtworzona}: {zipFileName}";
                // Refreshing makes the new zip appear at the top and become both WybranaKopia and
                // Ostatnia.
                OdsiezListeKopii();
                return Status;
            }
            catch (Exception ex)
            {
                PostepProcent = 0;
                Status = $"{Resources.FakturaDBContext_BladTworzeniaKopiiZapasowej}: {ex.Message}";
                return Status;
            }
            finally
            {
                // The flag is cleared on every path, which also triggers the command requery.
                PracaWToku = false;
            }
        }

        /// <summary>Odtwarza kopie z podanej sciezki (plik .zip lub .db/.sdf).</summary>
        public async Task<string?> OdtworzKopieAsync(string zrodlo)
        {
            if (PracaWToku) { return null; }

            PracaWToku = true;
            PostepProcent = 0;
            Status = Resources.KopiaZapasowa_Przygotowywanie;

            try
            {
                var progress = new Progress<PostepKopii>(p =>
                {
                    PostepProcent = p.Procent;
                    Status = $"[{p.Nr}/{p.Razem}] {p.Etap} - {p.Procent}%";
                });

                await Task.Run(() => OdtworzKopieZapasowa(zrodlo, progress));
                PostepProcent = 100;
                // On success the status only tells the user to restart; nothing is reloaded here.
                Status = Resources.FakturaDBContext_AbyZastosowacZmianeMusiszPonownieUruchomicProgram;
                return Status;
            }
            catch (Exception ex)
            {
                PostepProcent = 0;
                Status = $"{Resources.FakturaDBContext_BladOdtwarzaniaKopiiZapasowej}: {ex.Message}";
                return Status;
            }
            finally
            {
                PracaWToku = false;
            }
        }

        private void Wybierz()
        {
            // The dialog starts at the drive root; on OK the folder is stored in Miejsce and
            // persisted to the KopiaMiejsce setting.
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            folderBrowserDialog.SelectedPath = "C:\\";
            // Compares the name of the DialogResult value.
            if (folderBrowserDialog.ShowDialog().ToString() == "OK")
            {
                Miejsce = folderBrowserDialog.SelectedPath;
                Desktop2.Properties.Settings.Default.KopiaMiejsce = Miejsce;
                Desktop2.Properties.Settings.Default.Save();
            }
            // Raised even when the dialog is cancelled.
            RaisePropertyChanged(nameof(Miejsce));
        }
        private ICommand _WybierzCommand;

    }
}
