/*
 * Offers and runs an import of data from a legacy VB6 installation into the current database.
 * TrySuggestLegacyImportOnStartup uses idle-priority dispatcher timers to wait for the main window
 * shell. ShowLegacyImportPromptIfNeeded then checks the import-completed marker, whether any
 * documents exist and whether the legacy program is installed, and asks the user. On Yes,
 * RunLegacyWizardImport opens the import wizard, which calls ExecuteLegacyImportAsync. That method
 * finds the legacy data folder and runs eleven steps in a fixed order, each adding to one shared
 * ImportRunResult. The GlobalVar flags LegacyImportPromptScheduled and LegacyImportPromptShown
 * stop the prompt from being scheduled or shown twice.
 */
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Ribbon;
using FakturaData;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using RestSharp;
using System;
using System.IO.Compression;
using System.Collections.Generic;
using System.Data;
using DevExpress.Xpf.LayoutControl;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Xaml;

namespace Desktop2.ViewModels
{
    public partial class FakturaDBContextViewModel : DocumentsViewModel<FakturaDBContextModuleDescription, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Returns at once; the prompt comes later from timer callbacks. It waits first for the
        /// shell to be ready and then for a further 2 seconds of idle time.
        /// </summary>
        public void TrySuggestLegacyImportOnStartup()
        {
            // Scheduled is set below before any timer exists, so repeated calls made while the
            // shell is still loading do not start a second set of timers.
            if (GlobalVar.LegacyImportPromptShown || GlobalVar.LegacyImportPromptScheduled)
                return;

            // Only the exact text "1" (ordinal comparison) turns the prompt off; values such as
            // "true" or " 1" do not.
            if (string.Equals(System.Environment.GetEnvironmentVariable("FVAT_SKIP_STARTUP_IMPORT_PROMPT"), "1", System.StringComparison.Ordinal))
                return;

            GlobalVar.LegacyImportPromptScheduled = true;

            // Shared by both paths below. It starts a one-shot timer at ApplicationIdle priority,
            // so the prompt appears about 2000 ms after the dispatcher runs out of higher-priority
            // work.
            Action scheduleShow = () =>
            {
                var delayedPromptTimer = new DispatcherTimer(DispatcherPriority.ApplicationIdle)
                {
                    Interval = TimeSpan.FromMilliseconds(2000)
                };
                delayedPromptTimer.Tick += (s2, e2) =>
                {
                    // Stopping comes first because the handler below can open modal dialogs. Their
                    // nested message loop would otherwise let this timer tick again and start a
                    // second prompt.
                    delayedPromptTimer.Stop();
                    ShowLegacyImportPromptIfNeeded();
                };
                delayedPromptTimer.Start();
            };

            // The shell is already up, so no polling is needed.
            if (GlobalVar.IsMainWindowShellReady)
            {
                scheduleShow();
                return;
            }

            // Polls readiness every 100 ms at idle priority. A busy dispatcher stretches the real
            // spacing between ticks.
            var waitForShellTimer = new DispatcherTimer(DispatcherPriority.ApplicationIdle)
            {
                Interval = TimeSpan.FromMilliseconds(100)
            };
            var attempts = 0;
            waitForShellTimer.Tick += (s, e) =>
            {
                attempts++;
                // The timer keeps waiting while the shell is not ready for up to 600 ticks, about
                // 60 seconds at 100 ms. On the 601st tick it stops whatever the state.
                if (!GlobalVar.IsMainWindowShellReady && attempts <= 600)
                    return;

                waitForShellTimer.Stop();
                // Timed out: clearing Scheduled lets a later call try again. Shown stays false, so
                // no prompt has been used up.
                if (!GlobalVar.IsMainWindowShellReady)
                {
                    GlobalVar.LegacyImportPromptScheduled = false;
                    return;
                }

                scheduleShow();
            };
            waitForShellTimer.Start();
        }

        private void ShowLegacyImportPromptIfNeeded()
        {
            // Checked again because this runs from a timer, possibly long after scheduling.
            if (GlobalVar.LegacyImportPromptShown)
                return;

            // The three facts are gathered and logged before deciding, so the startup log explains
            // why a prompt did or did not appear.
            var vb6ImportCompleted = Importing.Vb6LegacyDetector.IsImportCompleted();
            var bazaPusta = CzyBazaPusta();
            var legacyInstalled = Importing.Vb6LegacyDetector.IsLegacyFvatInstalled();
            App.LogStartup($"LegacyImportPrompt: VB6ImportDone={vb6ImportCompleted} bazaPusta={bazaPusta} legacyInstalled={legacyInstalled}");

            // The user is asked only if the import was never marked completed or the database has
            // no documents. For example, the marker is set but Dokumenty is empty gives a prompt,
            // while the marker is set and documents exist gives none. Either way the legacy
            // program must be installed.
            if (vb6ImportCompleted && !bazaPusta)
                return;
            if (!legacyInstalled)
                return;

            // Set before the question, so answering No also ends prompting for the rest of the
            // process.
            GlobalVar.LegacyImportPromptShown = true;

            var result = MessageBoxService.ShowMessage(
                Desktop2.Properties.Resources.FakturaDBContext_WykrytoStarszaInstalacjeFakturaVatVB6CzyChceszUruchomicImportDanych2011_2026,
                Desktop2.Properties.Resources.FakturaDBContext_ImportDanych,
                MessageButton.YesNo,
                MessageIcon.Question);

            if (result != MessageResult.Yes)
                return;

            RunLegacyWizardImport(true);
        }

        /// <summary>
        /// True only when Dokumenty has no rows. Any exception, for example an unreachable
        /// database, gives false, so a failed check counts as a non-empty database.
        /// </summary>
        private static bool CzyBazaPusta()
        {
            try
            {
                using (var uow = new FakturaDBContext())
                    return !uow.Dokumenty.Any();
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Shows the wizard modally and passes ExecuteLegacyImportAsync as its executor. Returns
        /// false if no import was attempted. After a successful import it records the completion
        /// marker and sends a Changed message for Dokument with key 0, telling listeners that
        /// documents changed in bulk.
        /// </summary>
        private bool RunLegacyWizardImport(bool showCompletionMessage)
        {
            var wizardModel = new ImportWizardViewModel
            {
                ImportExecutor = ExecuteLegacyImportAsync
            };

            // ShowDialog blocks until the wizard closes. The ImportAttempted and ImportSucceeded
            // flags are read only after that.
            ImportWizardDialogService.ShowDialog((IEnumerable<UICommand>)null, Desktop2.Properties.Resources.FakturaDBContext_ImportZFakturaVat2011_2026, wizardModel);

            if (!wizardModel.ImportAttempted)
                return false;

            if (wizardModel.ImportSucceeded)
            {
                Importing.Vb6LegacyDetector.MarkImportCompleted();
                Messenger.Default.Send(new EntityMessage<Dokument, int>(0, EntityMessageType.Changed));
            }

            return wizardModel.ImportSucceeded;
        }

        /// <summary>
        /// This async method has no await, so its work, the dialogs included, runs on the calling
        /// thread until it returns. PumpUiEvents lets queued progress updates render between steps.
        /// Cancellation comes through token and surfaces as OperationCanceledException.
        /// </summary>
        private async Task<ImportRunResult> ExecuteLegacyImportAsync(ImportWizardViewModel wizardModel, CancellationToken token, IProgress<ImportProgressInfo> progress)
        {
            var result = new ImportRunResult();
            // Trimmed so that pasted paths with spaces still resolve. An empty path or one that
            // does not exist fails early with a single error, and no step runs.
            var path = wizardModel.ImportPath?.Trim();
            if (string.IsNullOrWhiteSpace(path) || !Directory.Exists(path))
            {
                result.Errors.Add("Nie istnieje wskazana sciezka importu.");
                progress?.Report(new ImportProgressInfo { Current = 0, Total = 1, Message = "Blad: niepoprawna sciezka importu.", IsError = true });
                return result;
            }

            progress?.Report(new ImportProgressInfo { Current = 0, Total = 1, Message = "Wybrana sciezka: " + path });

            // Only Firmy.mdb, Cennik.mdb and Faktury.mdb decide which folder is accepted; the
            // other source files below are optional and each step checks its own.
            var dataDir = ResolveLegacyDataDirectory(path);
            if (string.IsNullOrWhiteSpace(dataDir))
            {
                var msg = "Nie znaleziono folderu danych VB6 (oczekiwane pliki: Firmy.mdb, Cennik.mdb, Faktury.mdb).";
                result.Errors.Add(msg);
                progress?.Report(new ImportProgressInfo { Current = 0, Total = 1, Message = msg + " Skanowano: " + path, IsError = true });
                return result;
            }

            progress?.Report(new ImportProgressInfo { Current = 0, Total = 1, Message = "Wykryty katalog danych: " + dataDir });
            // The detected folder is stored on the wizard model, which may differ from the folder
            // the user chose, for example a "dane" subfolder.
            wizardModel.WykrytyKatalogDanych = dataDir;

            var firmyPath = Path.Combine(dataDir, "Firmy.mdb");
            var cennikPath = Path.Combine(dataDir, "Cennik.mdb");
            var fakturyPath = Path.Combine(dataDir, "Faktury.mdb");
            var kpirPath = Path.Combine(dataDir, "dbKPiR1.mdb");
            var cyklicznePath = Path.Combine(dataDir, "FakturaCykliczna.mdb");
            var kontaPath = Path.Combine(dataDir, "konta.lst");
            var przelewyPath = Path.Combine(dataDir, "przelewy.dat");

            // Each database file is reported as OK or BRAK; a missing one is flagged IsError but
            // does not stop the import. konta.lst and przelewy.dat are checked later by their own
            // steps.
            progress?.Report(new ImportProgressInfo { Current = 0, Total = 1, Message = "Plik Firmy.mdb: " + (File.Exists(firmyPath) ? "OK" : "BRAK") + " (" + firmyPath + ")", IsError = !File.Exists(firmyPath) });
            progress?.Report(new ImportProgressInfo { Current = 0, Total = 1, Message = "Plik Cennik.mdb: " + (File.Exists(cennikPath) ? "OK" : "BRAK") + " (" + cennikPath + ")", IsError = !File.Exists(cennikPath) });
            progress?.Report(new ImportProgressInfo { Current = 0, Total = 1, Message = "Plik Faktury.mdb: " + (File.Exists(fakturyPath) ? "OK" : "BRAK") + " (" + fakturyPath + ")", IsError = !File.Exists(fakturyPath) });
            progress?.Report(new ImportProgressInfo { Current = 0, Total = 1, Message = "Plik dbKPiR1.mdb: " + (File.Exists(kpirPath) ? "OK" : "BRAK") + " (" + kpirPath + ")", IsError = !File.Exists(kpirPath) });
            progress?.Report(new ImportProgressInfo { Current = 0, Total = 1, Message = "Plik FakturaCykliczna.mdb: " + (File.Exists(cyklicznePath) ? "OK" : "BRAK") + " (" + cyklicznePath + ")", IsError = !File.Exists(cyklicznePath) });

            // Each step checks its wizard option first, then its source, then imports. It adds at
            // most one to ImportedModules and records every skip reason in result.Skipped. Steps
            // run in list order and match stepNames by index.
            var steps = new List<Action>
            {
                () =>
                {
                    if (!wizardModel.Kontrahenci) { result.Skipped.Add("Kontrahenci (wylaczone przez uzytkownika)"); return; }
                    if (!File.Exists(firmyPath)) { result.Skipped.Add("Kontrahenci (brak Firmy.mdb)"); return; }
                    // The module counts only when at least one company was imported; zero records
                    // becomes a skip entry.
                    var imported = KotrahentCollectionViewModel.Create().ImportFirm(firmyPath);
                    if (imported > 0) result.ImportedModules++;
                    else result.Skipped.Add("Kontrahenci: nie zaimportowano (" + firmyPath + ")");
                },
                () =>
                {
                    if (!wizardModel.Cennik) { result.Skipped.Add("Cennik (wylaczone przez uzytkownika)"); return; }
                    if (!File.Exists(cennikPath)) { result.Skipped.Add("Cennik (brak Cennik.mdb)"); return; }
                    var imported = TowarCollectionViewModel.Create().ImportCennika(cennikPath);
                    if (imported > 0) result.ImportedModules++;
                    else result.Skipped.Add("Cennik: nie zaimportowano (" + cennikPath + ")");
                },
                () =>
                {
                    if (!wizardModel.Faktury) { result.Skipped.Add("Faktury (wylaczone przez uzytkownika)"); return; }
                    // Success for this step is judged by the change in document count plus the
                    // .fkt import count. The count is therefore taken before anything runs.
                    var beforeDocs = CreateUnitOfWork().Dokumenty.Count();
                    LogLegacyImport($"Krok 3 START: beforeDocs={beforeDocs}, fakturyPath exists={File.Exists(fakturyPath)}");
                    if (File.Exists(fakturyPath))
                    {
                        DokumentCollectionViewModel.Create().ImportDokumentowFromFile(fakturyPath, false, false, false);
                        LogLegacyImport("Krok 3: po ImportDokumentowFromFile (docs=" + CreateUnitOfWork().Dokumenty.Count() + ")");
                    }

                    LogLegacyImport("Krok 3: przed ImportFakturyFromLegacyConfig (dataDir=" + dataDir + ")");
                    // The callback receives the file index fi and the total fn. For fn = 23,
                    // progress is reported at fi 0, 10, 20 and 22, and the UI is pumped at 0, 5,
                    // 10, 15, 20 and 22. Cancellation is checked after every file and ends the
                    // step through the loop's OperationCanceledException handler.
                    var importedFromFkt = Importing.Vb6FlatFileImporter.ImportFakturyFromLegacyConfig(dataDir, CreateUnitOfWork(), (fi, fn) =>
                    {
                        if (fi % 10 == 0 || fi == fn - 1)
                            progress?.Report(new ImportProgressInfo { Current = 3, Total = 10, Message = $"Importuje faktury z plikow .fkt: {fi + 1}/{fn}" });
                        if (fi % 5 == 0 || fi == fn - 1)
                            PumpUiEvents();
                        token.ThrowIfCancellationRequested();
                    });
                    LogLegacyImport("Krok 3: po ImportFakturyFromLegacyConfig (importedFromFkt=" + importedFromFkt + ")");
                    var afterDocs = CreateUnitOfWork().Dokumenty.Count();
                    // Either source is enough: new rows from Faktury.mdb or a positive .fkt count.
                    if (afterDocs > beforeDocs || importedFromFkt > 0)
                    {
                        result.ImportedModules++;
                        return;
                    }

                    // With nothing imported, the skip text says whether the database file was
                    // missing, listing the .fkt folders searched, or whether it was present but
                    // empty.
                    if (!File.Exists(fakturyPath))
                    {
                        var fktSearched = string.Join(", ", Importing.Vb6FlatFileImporter.GetInvoiceFktSearchPaths(dataDir));
                        result.Skipped.Add("Faktury: brak Faktury.mdb i brak .fkt (sprawdzone: " + fktSearched + ")");
                    }
                    else
                        result.Skipped.Add("Faktury/Dokumenty: brak rekordow w zrodle (" + fakturyPath + ")");
                },
                () =>
                {
                    if (!wizardModel.DanePodatnika) { result.Skipped.Add("Dane podatnika (wylaczone przez uzytkownika)"); return; }
                    if (!File.Exists(fakturyPath)) { result.Skipped.Add("Dane podatnika (brak Faktury.mdb)"); return; }
                    // This counts as imported whenever the call returns without throwing, since no
                    // count is returned.
                    DokumentCollectionViewModel.Create().ImportDanePodatnika(fakturyPath);
                    result.ImportedModules++;
                },
                () =>
                {
                    if (!wizardModel.KpKw) { result.Skipped.Add("KP/KW (wylaczone przez uzytkownika)"); return; }
                    if (!File.Exists(przelewyPath)) { result.Skipped.Add("KP/KW: plik " + przelewyPath + " nie istnieje"); return; }
                    // An empty file is reported separately from a missing one.
                    if (new FileInfo(przelewyPath).Length == 0) { result.Skipped.Add("KP/KW: plik " + przelewyPath + " jest pusty"); return; }

                    var imported = Importing.Vb6FlatFileImporter.ImportPrzelewyDat(przelewyPath, CreateUnitOfWork());
                    if (imported > 0)
                    {
                        result.ImportedModules++;
                        return;
                    }
                    result.Skipped.Add("KP/KW: plik " + przelewyPath + " nie zawiera rekordow do importu");
                },
                () =>
                {
                    // Numbering has two sources: konta.lst is optional, and ImportNumeracja always
                    // runs. The module counts if either imports something, so a skip note and a
                    // counted module can both appear.
                    if (!wizardModel.Numeracja) { result.Skipped.Add("Numeracja (wylaczone przez uzytkownika)"); return; }
                    var imported = 0;

                    if (File.Exists(kontaPath) && new FileInfo(kontaPath).Length > 0)
                        imported = Importing.Vb6FlatFileImporter.ImportKontaLst(kontaPath, CreateUnitOfWork());
                    else
                        result.Skipped.Add("Numeracja: plik " + kontaPath + " nie istnieje lub jest pusty");

                    var importedNumeracja = Importing.Vb6FlatFileImporter.ImportNumeracja(dataDir, CreateUnitOfWork());
                    if (importedNumeracja == 0)
                        result.Skipped.Add("Numeracja: brak Numeracja.dat lub plik bez licznikow");

                    if (imported + importedNumeracja > 0)
                        result.ImportedModules++;
                },
                () =>
                {
                    if (!wizardModel.WzPz) { result.Skipped.Add("WZ/PZ (wylaczone przez uzytkownika)"); return; }
                    var importedFromFaktury = 0;
                    // WZ/PZ records are read from Faktury.mdb only when the invoice step is turned
                    // off. The legacy folder import below always runs.
                    if (!wizardModel.Faktury && File.Exists(fakturyPath))
                        importedFromFaktury = DokumentCollectionViewModel.Create().ImportWzPzFromFakturyFile(fakturyPath);

                    var importedFromLegacyFolders = Importing.Vb6FlatFileImporter.ImportWzPzFromLegacyFolders(dataDir, CreateUnitOfWork());

                    var totalWzPz = importedFromFaktury + importedFromLegacyFolders;
                    if (totalWzPz > 0)
                    {
                        result.ImportedModules++;
                        return;
                    }

                    // Three cases when nothing was found: invoices off and no Faktury.mdb;
                    // invoices off and Faktury.mdb has no WZ/PZ rows; otherwise the .fkt search
                    // paths are listed.
                    if (!wizardModel.Faktury && !File.Exists(fakturyPath))
                        result.Skipped.Add("WZ/PZ: plik " + fakturyPath + " nie istnieje");
                    else if (!wizardModel.Faktury && File.Exists(fakturyPath) && importedFromFaktury == 0)
                        result.Skipped.Add("WZ/PZ: plik " + fakturyPath + " nie zawiera rekordow WZ/PZ");
                    else
                    {
                        var searched = string.Join(", ", Importing.Vb6FlatFileImporter.GetWzPzFktSearchPaths(dataDir));
                        result.Skipped.Add("WZ/PZ: brak plikow .fkt (sprawdzone: " + searched + ")");
                    }
                },
                () =>
                {
                    if (!wizardModel.Kpir) { result.Skipped.Add("KPiR (wylaczone przez uzytkownika)"); return; }
                    if (!File.Exists(kpirPath)) { result.Skipped.Add("KPiR: plik " + kpirPath + " nie istnieje"); return; }
                    if (new FileInfo(kpirPath).Length == 0) { result.Skipped.Add("KPiR: plik " + kpirPath + " jest pusty"); return; }

                    // The unit of work passed here is saved inside ImportKpirFromMdb once all rows
                    // are added.
                    var imported = ImportKpirFromMdb(kpirPath, CreateUnitOfWork());
                    if (imported > 0)
                    {
                        result.ImportedModules++;
                        return;
                    }
                    result.Skipped.Add("KPiR: plik " + kpirPath + " nie zawiera rekordow do importu");
                },
                () =>
                {
                    if (!wizardModel.Cykliczne) { result.Skipped.Add("Faktury cykliczne (wylaczone przez uzytkownika)"); return; }
                    if (!File.Exists(cyklicznePath)) { result.Skipped.Add("Faktury cykliczne: plik " + cyklicznePath + " nie istnieje"); return; }
                    if (new FileInfo(cyklicznePath).Length == 0) { result.Skipped.Add("Faktury cykliczne: plik " + cyklicznePath + " jest pusty"); return; }

                    var imported = ImportCykliczneFromMdb(cyklicznePath, CreateUnitOfWork());
                    if (imported > 0)
                    {
                        result.ImportedModules++;
                        return;
                    }
                    result.Skipped.Add("Faktury cykliczne: plik " + cyklicznePath + " nie zawiera rekordow do importu");
                },
                () =>
                {
                    if (!wizardModel.Pozostale) { result.Skipped.Add("Ustawienia/Pozostale (wylaczone przez uzytkownika)"); return; }
                    var imported = ImportPozostale(dataDir, CreateUnitOfWork());
                    if (imported > 0)
                    {
                        result.ImportedModules++;
                        return;
                    }
                    result.Skipped.Add("Ustawienia/Pozostale (brak danych do importu)");
                },
                () =>
                {
                    if (!wizardModel.UstawieniaKSeF) { result.Skipped.Add("Ustawienia KSeF (wylaczone przez uzytkownika)"); return; }

                    // Jezeli uzytkownik ma juz skonfigurowane ustawienia KSeF w 2027 — pytamy
                    // czy import ma je nadpisac starymi z VB6.
                    if (Importing.KSeFSettingsImporter.CelMaRealnaKonfiguracje())
                    {
                        // This Yes/No box can appear in the middle of the import, between progress
                        // updates. No keeps the current configuration and skips the step.
                        var odpowiedzNadpisz = MessageBoxService.ShowMessage(
                            Desktop2.Properties.Resources.ImportWizard_UstawieniaKSeF_Nadpisac,
                            Desktop2.Properties.Resources.ImportWizard_UstawieniaKSeF,
                            MessageButton.YesNo,
                            MessageIcon.Question);
                        if (odpowiedzNadpisz != MessageResult.Yes)
                        {
                            result.Skipped.Add("Ustawienia KSeF (uzytkownik zachowal istniejaca konfiguracje)");
                            return;
                        }
                    }

                    // The importer adds its own skip reasons straight into result.Skipped. The
                    // returned count only decides whether the module is counted.
                    var imported = Importing.KSeFSettingsImporter.ImportujUstawieniaKSeF(result.Skipped);
                    LogLegacyImport($"Ustawienia KSeF: przeniesiono {imported} elementow");
                    if (imported > 0)
                        result.ImportedModules++;
                }
            };

            // Must stay parallel to steps: the loop indexes both with i. A step without a name at
            // the same position throws IndexOutOfRangeException, which is outside the per-step
            // handlers.
            var stepNames = new[]
            {
                "Importuje kontrahentow...",
                "Importuje cennik/towary...",
                "Importuje faktury/dokumenty...",
                "Importuje dane podatnika...",
                "Importuje KP/KW...",
                "Importuje numeracje...",
                "Importuje WZ/PZ...",
                "Przetwarzam KPiR...",
                "Przetwarzam faktury cykliczne...",
                "Przetwarzam ustawienia, slowniki, noty i MM...",
                "Przenosze ustawienia KSeF do klienta 2027..."
            };

            // Na czas importu autododawanie firm i towarow wg wyboru w kreatorze; po imporcie przywracane.
            var prevAutoFirmy = Desktop2.Properties.Settings.Default.AutoDodajFirmyDoBazy;
            // Both user settings are restored in the finally block on every exit from the loop,
            // including cancellation and errors.
            var prevAutoTowar = Desktop2.Properties.Settings.Default.AutoDodajTowaryDoCennika;
            Desktop2.Properties.Settings.Default.AutoDodajFirmyDoBazy = wizardModel.ImportAutoDodajFirmy;
            Desktop2.Properties.Settings.Default.AutoDodajTowaryDoCennika = wizardModel.ImportAutoDodajTowary;

            // Set by any step that lacks the Access engine, so the dialog explaining it is shown
            // only once, after all steps.
            bool mdbEngineMissing = false;
            try
            {
                for (var i = 0; i < steps.Count; i++)
                {
                    // Checked before each step as well as inside the long ones. The exception
                    // leaves the method, so the caller gets no returned result.
                    token.ThrowIfCancellationRequested();
                    var step = i + 1;
                    // Current is the 1-based step number, so step five reads "Importuje KP/KW...
                    // 5/11".
                    progress?.Report(new ImportProgressInfo { Current = step, Total = steps.Count, Message = $"{stepNames[i]} {step}/{steps.Count}" });
                    PumpUiEvents();
                    try
                    {
                        steps[i]();
                        progress?.Report(new ImportProgressInfo { Current = step, Total = steps.Count, Message = stepNames[i] + " - zakonczono" });
                        PumpUiEvents();
                    }
                    catch (OperationCanceledException)
                    {
                        result.Cancelled = true;
                        // Cancelled is marked on the shared result before rethrowing, and the
                        // finally block still restores the settings.
                        throw;
                    }
                    catch (Importing.MdbEngineMissingException)
                    {
                        // Pominiecie jednego modulu bez Accessa NIE przerywa reszty importu.
                        // Komunikat o brakujacym enginie pokaze sie raz na koncu.
                        mdbEngineMissing = true;
                        // One error entry per affected step, so two steps needing the engine give
                        // two entries but one dialog.
                        var missingMsg = stepNames[i] + " — pominięto: brak Microsoft Access Database Engine (x64)";
                        result.Errors.Add(missingMsg);
                        progress?.Report(new ImportProgressInfo { Current = step, Total = steps.Count, Message = missingMsg, IsError = true });
                    }
                    catch (Exception ex)
                    {
                        var msg = stepNames[i] + " (" + ex.Message + ")";
                        result.Errors.Add(msg);
                        LogLegacyImport($"BLAD w kroku {step} ({stepNames[i]}):{Environment.NewLine}{ex}");
                        progress?.Report(new ImportProgressInfo { Current = step, Total = steps.Count, Message = msg, IsError = true });
                    }
                }
            }
            finally
            {
                Desktop2.Properties.Settings.Default.AutoDodajFirmyDoBazy = prevAutoFirmy;
                Desktop2.Properties.Settings.Default.AutoDodajTowaryDoCennika = prevAutoTowar;
            }

            // Reports the final total, with Current equal to Total, after the settings are
            // restored.
            progress?.Report(new ImportProgressInfo { Current = steps.Count, Total = steps.Count, Message = $"Zakonczono import. Zaimportowane moduly: {result.ImportedModules}." });

            if (mdbEngineMissing)
                Desktop2.Importing.MdbHelper.ShowAceMissingDialogOnce();

            return result;
        }

        /// <summary>
        /// Appends a line with a millisecond timestamp to import_legacy.log in
        /// App.LogDirectoryPath. Every exception is swallowed, so logging can never end an import
        /// step.
        /// </summary>
        private static void LogLegacyImport(string message)
        {
            try
            {
                var logPath = Path.Combine(App.LogDirectoryPath, "import_legacy.log");
                File.AppendAllText(logPath, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {message}{Environment.NewLine}");
            }
            catch
            {
                // best-effort
            }
        }

        /// <summary>
        /// Runs a nested dispatcher frame that a Background-priority callback ends. All queued work
        /// of higher priority, such as rendering and input, runs before control returns. It uses
        /// the calling thread's dispatcher.
        /// </summary>
        private static void PumpUiEvents()
        {
            try
            {
                var frame = new System.Windows.Threading.DispatcherFrame();
                System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.Background,
                    new System.Action(() => frame.Continue = false));
                System.Windows.Threading.Dispatcher.PushFrame(frame);
            }
            catch
            {
                // best-effort UI pump
            }
        }

        /// <summary>
        /// Tries the chosen folder and its "dane"/"Dane" subfolders first, then searches every
        /// subfolder in enumeration order and returns the first one holding all three core files.
        /// Returns null when none matches or when the search throws, for example on a folder it
        /// cannot read.
        /// </summary>
        private static string ResolveLegacyDataDirectory(string selectedPath)
        {
            // 1. Wybrany katalog lub jego podkatalog "dane"
            foreach (var candidate in new[] { selectedPath, Path.Combine(selectedPath, "dane"), Path.Combine(selectedPath, "Dane") }.Distinct())
            {
                if (Directory.Exists(candidate) && ContainsCoreLegacyFiles(candidate))
                    return candidate;
            }

            // 2. Rekurencyjne skanowanie podkatalogów
            try
            {
                foreach (var dir in Directory.EnumerateDirectories(selectedPath, "*", SearchOption.AllDirectories))
                {
                    if (ContainsCoreLegacyFiles(dir))
                        return dir;
                }
            }
            catch
            {
                // best-effort
            }

            return null;
        }

        /// <summary>
        /// All three must exist; dbKPiR1.mdb, FakturaCykliczna.mdb and the flat files play no part
        /// in finding the folder.
        /// </summary>
        private static bool ContainsCoreLegacyFiles(string directory)
        {
            return File.Exists(Path.Combine(directory, "Firmy.mdb")) &&
                   File.Exists(Path.Combine(directory, "Cennik.mdb")) &&
                   File.Exists(Path.Combine(directory, "Faktury.mdb"));
        }

        /// <summary>
        /// Returns an empty string for a null row, a missing column or DBNull, and trimmed text
        /// otherwise. The parse helpers below therefore see "" and fall back to their defaults
        /// instead of throwing.
        /// </summary>
        private static string SafeString(DataRow row, string columnName)
        {
            if (row == null || row.Table == null || !row.Table.Columns.Contains(columnName))
                return string.Empty;

            if (row[columnName] == null || row[columnName] == DBNull.Value)
                return string.Empty;

            return row[columnName].ToString()?.Trim() ?? string.Empty;
        }

        private static DateTime ParseDateOrDefault(DataRow row, string columnName, DateTime defaultValue)
        {
            var s = SafeString(row, columnName);
            // TryParse uses the current culture; empty or unparsable text gives defaultValue.
            return DateTime.TryParse(s, out var d) ? d : defaultValue;
        }

        private static decimal ParseDecimalOrZero(DataRow row, string columnName)
        {
            var s = SafeString(row, columnName);
            // Both ToString in SafeString and TryParse here use the current culture, so a numeric
            // column turns into text and back the same way. Text that does not parse becomes 0.
            return decimal.TryParse(s, out var d) ? d : 0m;
        }

        private static int ParseIntOrDefault(DataRow row, string columnName, int defaultValue = 0)
        {
            var s = SafeString(row, columnName);
            // Empty or non-numeric text, or a value outside the int range, gives defaultValue.
            return int.TryParse(s, out var i) ? i : defaultValue;
        }

        /// <summary>
        /// Loads the kpir table and maps each row to a new ledger entry. A null or empty table
        /// returns 0 without saving. Changes are saved once after the loop, so an exception
        /// part-way through leaves this call's rows unsaved.
        /// </summary>
        private int ImportKpirFromMdb(string kpirPath, IFakturaDBContextUnitOfWork unitOfWork)
        {
            var dt = Importing.MdbHelper.LoadTable(kpirPath, "SELECT * FROM kpir");
            if (dt == null || dt.Rows.Count == 0) return 0;
            int count = 0;
            foreach (DataRow row in dt.Rows)
            {
                var item = unitOfWork.KPiR.Create(true);
                // A blank ordinal falls back to the row's position: a third row with no value gets
                // LP 3.
                item.LP = ParseIntOrDefault(row, "liczbaPorzadkowa", count + 1);
                // Month and year of booking come from this date, so a missing date books the entry
                // in the current month.
                item.DataZdarzenia = ParseDateOrDefault(row, "dataZdarzenia", DateTime.Today);
                item.MiesiacKsiegowania = item.DataZdarzenia.Month;
                item.RokKsiegowania = item.DataZdarzenia.Year;
                item.NrDowoduKsiegowego = SafeString(row, "nrDowoduKsiegowego");
                item.NazwaFirmy = SafeString(row, "imieNazwisko");
                item.AdresFirmy = SafeString(row, "adres");
                item.OpisZdarzenia = SafeString(row, "opisZdarzenia");
                item.Uwagi = SafeString(row, "uwagi");
                var ksiegowanie = ParseIntOrDefault(row, "ksiegowanie", 0);
                // Values outside TypKsiegowania fall back to 0.
                if (Enum.IsDefined(typeof(TypKsiegowania), ksiegowanie))
                    item.TypKsiegowania = (TypKsiegowania)ksiegowanie;
                else
                    item.TypKsiegowania = 0;
                item.WartSprzedanychTowarow = ParseDecimalOrZero(row, "wartoscSprzedanych");
                item.PozostalePrzychody = ParseDecimalOrZero(row, "pozostalePrzychody");
                item.ZakupTowarowHandlowych = ParseDecimalOrZero(row, "zakupTowarow");
                item.KosztyUboczneZakupu = ParseDecimalOrZero(row, "kosztyUboczne");
                item.Wynagrodzenie = ParseDecimalOrZero(row, "wynagrodzenie");
                item.PozostaleWydatki = ParseDecimalOrZero(row, "pozostaleWydatki");
                item.KolumnaWolna = ParseDecimalOrZero(row, "pustePole");
                // Totals are recalculated rather than read from the source. With sales 100 and
                // other income 20, RazemPrzychody is 120. KolumnaWolna is left out of both totals.
                item.RazemPrzychody = item.WartSprzedanychTowarow + item.PozostalePrzychody;
                item.RazemWydatki = item.ZakupTowarowHandlowych + item.KosztyUboczneZakupu + item.Wynagrodzenie + item.PozostaleWydatki;
                unitOfWork.KPiR.Add(item);
                count++;
            }
            if (count > 0)
                unitOfWork.SaveChanges();
            return count;
        }

    }
}
