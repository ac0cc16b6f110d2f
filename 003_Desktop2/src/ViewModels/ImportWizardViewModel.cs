/*
 * Backs an import wizard dialog. It holds one checkbox flag per data module, the source folder,
 * the selected legacy version, and progress and status fields, and each setter raises
 * PropertyChanged through SetProperty so bindings refresh. On construction LoadVersions builds one
 * option per year and variant, probing the registry and then the file system for an installed
 * copy, and preselects an option. Selecting an option copies its install folder into ImportPath.
 * ImportExecutor holds a delegate that takes this view model, a cancellation token and a progress
 * sink and returns the run result.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Microsoft.Win32;

namespace Desktop2.ViewModels {
    public class ImportWizardViewModel : INotifyPropertyChanged {
        private string _importPath;
        private LegacyVersionOption _selectedVersion;
        private bool _isImporting;
        private int _progressValue;
        /// <summary>
        /// Starts at 1, not 0, which matches the setter's rule that the maximum is never below 1.
        /// </summary>
        private int _progressMaximum = 1;
        private string _statusText = "Gotowy do importu.";
        private bool _importAttempted;
        private bool _importSucceeded;
        private int _importedModulesCount;
        /// <summary>
        /// Every module flag starts as true, so a fresh wizard opens with all modules selected.
        /// </summary>
        private bool _faktury = true;
        private bool _kontrahenci = true;
        private bool _cennik = true;
        private bool _kpir = true;
        private bool _wzPz = true;
        private bool _cykliczne = true;
        private bool _kpKw = true;
        private bool _danePodatnika = true;
        private bool _numeracja = true;
        private bool _pozostale = true;
        private bool _ustawieniaKSeF = true;
        /// <summary>
        /// These two options also start as true, and SelectAllModules and DeselectAllModules leave
        /// them alone.
        /// </summary>
        private bool _importAutoDodajFirmy = true;
        private bool _importAutoDodajTowary = true;

        /// <summary>
        /// Versions must exist before LoadVersions runs, because LoadVersions clears and fills that
        /// collection and then sets SelectedVersion, which in turn sets ImportPath.
        /// </summary>
        public ImportWizardViewModel() {
            Versions = new ObservableCollection<LegacyVersionOption>();
            LoadVersions();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<LegacyVersionOption> Versions { get; }
        public System.Func<ImportWizardViewModel, System.Threading.CancellationToken, System.IProgress<ImportProgressInfo>, System.Threading.Tasks.Task<ImportRunResult>> ImportExecutor { get; set; }
        public string WykrytyKatalogDanych { get; set; }

        public bool Faktury { get => _faktury; set => SetProperty(ref _faktury, value); }
        public bool Kontrahenci { get => _kontrahenci; set => SetProperty(ref _kontrahenci, value); }
        public bool Cennik { get => _cennik; set => SetProperty(ref _cennik, value); }
        public bool Kpir { get => _kpir; set => SetProperty(ref _kpir, value); }
        public bool WzPz { get => _wzPz; set => SetProperty(ref _wzPz, value); }
        public bool Cykliczne { get => _cykliczne; set => SetProperty(ref _cykliczne, value); }
        public bool KpKw { get => _kpKw; set => SetProperty(ref _kpKw, value); }
        public bool DanePodatnika { get => _danePodatnika; set => SetProperty(ref _danePodatnika, value); }
        public bool Numeracja { get => _numeracja; set => SetProperty(ref _numeracja, value); }
        public bool Pozostale { get => _pozostale; set => SetProperty(ref _pozostale, value); }
        public bool UstawieniaKSeF { get => _ustawieniaKSeF; set => SetProperty(ref _ustawieniaKSeF, value); }

        public bool ImportAutoDodajFirmy { get => _importAutoDodajFirmy; set => SetProperty(ref _importAutoDodajFirmy, value); }
        public bool ImportAutoDodajTowary { get => _importAutoDodajTowary; set => SetProperty(ref _importAutoDodajTowary, value); }

        public string ImportPath {
            get => _importPath;
            set => SetProperty(ref _importPath, value);
        }

        public LegacyVersionOption SelectedVersion {
            get => _selectedVersion;
            set {
                // The path is copied only when the selection really changes to a non-null option
                // with a non-blank InstallPath. Trailing backslashes are trimmed, so C:\Dir\
                // becomes C:\Dir. Setting null leaves ImportPath as it was.
                if (SetProperty(ref _selectedVersion, value) && value != null && !string.IsNullOrWhiteSpace(value.InstallPath)) {
                    ImportPath = value.InstallPath.TrimEnd('\\');
                }
            }
        }

        public bool IsImporting {
            get => _isImporting;
            set {
                // CloseButtonText is computed from IsImporting and ImportAttempted, so a change to
                // either must raise a separate notification for it, or the bound button caption
                // will not update.
                if (SetProperty(ref _isImporting, value)) {
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CloseButtonText)));
                }
            }
        }

        public int ProgressValue {
            get => _progressValue;
            set => SetProperty(ref _progressValue, value);
        }

        public int ProgressMaximum {
            get => _progressMaximum;
            // Values of zero or below are stored as 1, so setting 0 or -5 leaves ProgressMaximum
            // at 1. SetProperty compares the clamped value, not the raw one.
            set => SetProperty(ref _progressMaximum, value <= 0 ? 1 : value);
        }

        public string StatusText {
            get => _statusText;
            set => SetProperty(ref _statusText, value);
        }

        public bool ImportAttempted {
            get => _importAttempted;
            set {
                if (SetProperty(ref _importAttempted, value)) {
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CloseButtonText)));
                }
            }
        }

        public bool ImportSucceeded {
            get => _importSucceeded;
            set => SetProperty(ref _importSucceeded, value);
        }

        public int ImportedModulesCount {
            get => _importedModulesCount;
            set => SetProperty(ref _importedModulesCount, value);
        }

        /// <summary>
        /// Gives the first caption while an import is running and before any attempt. The second
        /// caption appears only once ImportAttempted is true and no import is running.
        /// </summary>
        public string CloseButtonText => IsImporting ? "Anuluj" : (ImportAttempted ? "Zamknij" : "Anuluj");

        /// <summary>
        /// Each setter raises PropertyChanged only for flags that actually change. The two
        /// ImportAutoDodaj options are not part of this set.
        /// </summary>
        public void SelectAllModules() {
            Faktury = true;
            Kontrahenci = true;
            Cennik = true;
            Kpir = true;
            WzPz = true;
            Cykliczne = true;
            KpKw = true;
            DanePodatnika = true;
            Numeracja = true;
            Pozostale = true;
            UstawieniaKSeF = true;
        }

        public void DeselectAllModules() {
            Faktury = false;
            Kontrahenci = false;
            Cennik = false;
            Kpir = false;
            WzPz = false;
            Cykliczne = false;
            KpKw = false;
            DanePodatnika = false;
            Numeracja = false;
            Pozostale = false;
            UstawieniaKSeF = false;
        }

        /// <summary>
        /// Builds 48 options, three variants for each of 16 years. They are ordered newest year
        /// first, and Start, Standard, Pro within each year.
        /// </summary>
        public void LoadVersions() {
            Versions.Clear();
            for (int year = 2026; year >= 2011; year--) {
                AddVersionOption(year, LegacyProgramVariant.Start);
                AddVersionOption(year, LegacyProgramVariant.Standard);
                AddVersionOption(year, LegacyProgramVariant.Pro);
            }

            // Because of that order, the newest detected install is picked, with Start preferred
            // over Standard over Pro in the same year. If nothing is detected, the very first
            // option is picked, which is the newest Start entry.
            SelectedVersion = Versions.FirstOrDefault(v => v.IsDetected) ?? Versions.FirstOrDefault();
        }

        /// <summary>
        /// Every option gets an InstallPath: the detected folder when one is found, otherwise a
        /// fixed default folder. IsDetected is therefore the only sign that the path was really
        /// found.
        /// </summary>
        private void AddVersionOption(int year, LegacyProgramVariant variant) {
            string detectedPath = TryDetectVersionPath(year, variant);
            Versions.Add(new LegacyVersionOption {
                Year = year,
                Variant = variant,
                DisplayName = $"Faktura VAT {year} {ToVariantLabel(variant)}",
                IsDetected = !string.IsNullOrWhiteSpace(detectedPath),
                InstallPath = detectedPath ?? GetDefaultVersionPath(year, variant)
            });
        }

        private static string ToVariantLabel(LegacyProgramVariant variant) {
            return variant switch {
                LegacyProgramVariant.Start => "START",
                LegacyProgramVariant.Standard => "STANDARD",
                LegacyProgramVariant.Pro => "PRO",
                _ => "STANDARD"
            };
        }

        /// <summary>
        /// Registry ProgIDs are tried first, and the first one that yields a folder wins. Only when
        /// none does are the known folders scanned, and a folder counts only if it holds this
        /// variant's executable. Returns null when both searches fail.
        /// </summary>
        private static string TryDetectVersionPath(int year, LegacyProgramVariant variant) {
            foreach (string progId in GetProgIds(year, variant)) {
                string fromRegistry = TryPathFromRegistry(progId);
                if (!string.IsNullOrWhiteSpace(fromRegistry)) {
                    return fromRegistry;
                }
            }

            foreach (string candidate in GetVariantCandidates(year, variant)) {
                if (System.IO.Directory.Exists(candidate) &&
                    System.IO.File.Exists(System.IO.Path.Combine(candidate, GetExeName(year, variant)))) {
                    return candidate;
                }
            }

            return null;
        }

        /// <summary>
        /// Standard is tried under the bare year ID and then under the same ID with the STANDARD
        /// suffix. Start and Pro each have a single suffixed ID.
        /// </summary>
        private static string[] GetProgIds(int year, LegacyProgramVariant variant) {
            string baseId = $"FakturaVAT{year}";
            return variant switch {
                LegacyProgramVariant.Start => new[] { baseId + "START" },
                LegacyProgramVariant.Standard => new[] { baseId, baseId + "STANDARD" },
                LegacyProgramVariant.Pro => new[] { baseId + "PRO" },
                _ => new[] { baseId }
            };
        }

        private static string[] GetVariantCandidates(int year, LegacyProgramVariant variant) {
            var roots = new[] {
                @"C:\DALNEMEX",
                System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles), "DALNEMEX"),
                System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFilesX86), "DALNEMEX")
            };

            // Each variant tries its own suffixed folder name and then the plain name without a
            // suffix. A plain folder can therefore match any variant whose executable it contains.
            string[] names = variant switch {
                LegacyProgramVariant.Start => new[] { $"Faktura VAT {year} START", $"Faktura VAT {year}" },
                LegacyProgramVariant.Standard => new[] { $"Faktura VAT {year} STANDARD", $"Faktura VAT {year}" },
                LegacyProgramVariant.Pro => new[] { $"Faktura VAT {year} PRO", $"Faktura VAT {year}" },
                _ => new[] { $"Faktura VAT {year}" }
            };

            // Three roots times two names give six paths. Distinct drops repeats, for example when
            // both Program Files folders resolve to the same path.
            return roots.SelectMany(root => names.Select(name => System.IO.Path.Combine(root, name))).Distinct().ToArray();
        }

        private static string GetExeName(int year, LegacyProgramVariant variant) {
            return variant switch {
                LegacyProgramVariant.Start => $"FVAT{year}START.exe",
                LegacyProgramVariant.Standard => $"FVAT{year}.exe",
                LegacyProgramVariant.Pro => $"FVAT{year}PRO.exe",
                _ => $"FVAT{year}.exe"
            };
        }

        /// <summary>
        /// Reads the default value of HKEY_CLASSES_ROOT\&lt;progId&gt;\shell\open\command, which is
        /// the command line Windows registers for opening that type. Returns the executable's
        /// folder only if the file exists. A missing key, a non-string or blank value, an
        /// unparsable command or any exception all give null.
        /// </summary>
        private static string TryPathFromRegistry(string progId) {
            try {
                using RegistryKey key = Registry.ClassesRoot.OpenSubKey($@"{progId}\shell\open\command");
                if (key?.GetValue(string.Empty) is not string command || string.IsNullOrWhiteSpace(command)) {
                    return null;
                }

                string path = ExtractExecutablePath(command);
                if (!string.IsNullOrWhiteSpace(path) && System.IO.File.Exists(path)) {
                    return System.IO.Path.GetDirectoryName(path);
                }
            }
            catch {
                // Registry access can be blocked in restricted environments.
            }

            return null;
        }

        /// <summary>
        /// For the quoted form "C:\Dir\app.exe" "%1", the closing quote is found and C:\Dir\app.exe
        /// is returned. For the unquoted form C:\Dir\app.exe %1, the text up to and including .exe
        /// is taken. A quoted command with no closing quote falls through to the .exe search, where
        /// Trim removes the leading quote.
        /// </summary>
        private static string ExtractExecutablePath(string command) {
            if (string.IsNullOrWhiteSpace(command)) {
                return null;
            }

            command = command.Trim();
            if (command.StartsWith("\"", System.StringComparison.Ordinal)) {
                int end = command.IndexOf('"', 1);
                // end > 1 rejects an empty pair of quotes at the start, so that case also falls
                // through to the .exe search.
                if (end > 1) {
                    return command.Substring(1, end - 1);
                }
            }

            int exeIndex = command.IndexOf(".exe", System.StringComparison.OrdinalIgnoreCase);
            if (exeIndex > 0) {
                return command.Substring(0, exeIndex + 4).Trim('"');
            }

            return null;
        }

        /// <summary>
        /// Called only as the fallback in AddVersionOption when detection finds nothing. It points
        /// under the fixed root on drive C and uses the variant's suffixed folder name.
        /// </summary>
        private static string GetDefaultVersionPath(int year, LegacyProgramVariant variant) {
            return variant switch {
                LegacyProgramVariant.Start => $@"C:\DALNEMEX\Faktura VAT {year} START",
                LegacyProgramVariant.Standard => $@"C:\DALNEMEX\Faktura VAT {year} STANDARD",
                LegacyProgramVariant.Pro => $@"C:\DALNEMEX\Faktura VAT {year} PRO",
                _ => $@"C:\DALNEMEX\Faktura VAT {year}"
            };
        }

        /// <summary>
        /// Returns true only when the value changed, which lets setters such as SelectedVersion and
        /// IsImporting run follow-up work. CallerMemberName fills propertyName with the calling
        /// property's name. Equals is object.Equals, so two nulls count as equal and raise no
        /// event.
        /// </summary>
        private bool SetProperty<T>(ref T storage, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null) {
            if (Equals(storage, value)) {
                return false;
            }

            storage = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }
}
