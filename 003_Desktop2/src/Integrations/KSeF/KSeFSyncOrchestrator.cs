/*
 * Drives the file-based exchange with the external KSeF_Client program for one synchronization.
 * RunSync is the one-time start phase: it launches the client if needed, checks the mode, the
 * profile NIP and busy.lock, prepares folders and signals, runs the caller's export and writes the
 * sync command, and its KSeFSyncResult tells the caller whether to start polling. CheckSyncStatus
 * is then called repeatedly and maps busy, done and error signals to a KSeFSyncStatusResult,
 * updating invoice statuses and importing purchase invoices through the given database context.
 * GetSummaryMessage combines RunSync's export count with counts read from the OUT Info and error
 * folders, filtering .info files by the start time RunSync recorded.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using FakturaData;

namespace Desktop2.Integrations.KSeF
{
    /// <summary>
    /// Outcome of RunSync. Success is set only once the sync command has been written, while
    /// NeedsConfiguration and ClientNotFound mark two of the early exits.
    /// </summary>
    public class KSeFSyncResult
    {
        public int Exported { get; set; }
        public int StatusesUpdated { get; set; }
        public KSeFImportResult ImportResult { get; set; }
        public string ErrorMessage { get; set; }
        public bool Success { get; set; }
        public bool NeedsConfiguration { get; set; }
        public bool ClientNotFound { get; set; }
    }

    /// <summary>
    /// Returned by each CheckSyncStatus call. Counts and ImportResult are filled only when a done
    /// or error signal is handled, and Progress only for the busy and idle states.
    /// </summary>
    public class KSeFSyncStatusResult
    {
        public KSeFSyncStatus Status { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public string Progress { get; set; }
        public int StatusesUpdated { get; set; }
        public KSeFImportResult ImportResult { get; set; }
        /// <summary>
        /// Copied from the client's error action; the controller asks before opening settings when
        /// this is set, but opens them without asking when ForceOpenSettings is set.
        /// </summary>
        public bool OfferSettings { get; set; }
        public bool ForceOpenSettings { get; set; }
    }

    public class KSeFSyncOrchestrator
    {
        private readonly KSeFClientService _client;
        private readonly string _nip;
        /// <summary>
        /// Export count of the latest RunSync; GetSummaryMessage uses it when it gets no sync
        /// result.
        /// </summary>
        private int _lastExported;

        /// <summary>
        /// Kanal komunikatow czastkowych dla okna progresu - uzywany w
        /// RunSync i CheckSyncStatus.
        /// </summary>
        public Action<string> Info { get; set; }

        /// <summary>
        /// Exceptions from the Info handler are swallowed so that a failing progress window cannot
        /// abort the sync.
        /// </summary>
        private void AddInfo(string line)
        {
            try { Info?.Invoke(line); } catch { }
        }

        /// <summary>
        /// Stays MaxValue until the first RunSync, so CountConfirmedInfos counts no file before
        /// then, because every write time is earlier.
        /// </summary>
        private DateTime _syncStartTime = DateTime.MaxValue;

        public KSeFSyncOrchestrator(string nip)
        {
            _client = new KSeFClientService();
            _nip = nip;
        }

        /// <summary>
        /// The checks run in a fixed order, and each failure returns at once with Success false,
        /// before anything is written for the client.
        /// </summary>
        public async Task<KSeFSyncResult> RunSync(FakturaDBContext ctx, Func<int> exportCallback)
        {
            var result = new KSeFSyncResult();
            _syncStartTime = DateTime.Now;
            _lastExported = 0; // Reset przed każdym RunSync
            KSeFLog.Sync("SYNC start | env=" + KSeFConfig.GetEnvironment() + " | NIP=" + (string.IsNullOrEmpty(_nip) ? "(brak/START)" : _nip));

            // 0. Upewnij sie, ze KSeF_Client dziala, zanim cokolwiek zapiszemy w IN\
            if (!_client.IsClientRunning())
            {
                // 0a. Pre-check wersji (przed uruchomieniem klienta).
                try { await _client.CheckAndUpdateClientAsync(); }
                catch { /* nieblokujace - brak internetu/serwera nie przerywa uruchomienia */ }

                // Errors from the version check are ignored; only a failed launch ends the sync,
                // with ClientNotFound set.
                if (!_client.LaunchClient())
                {
                    result.ClientNotFound = true;
                    result.ErrorMessage = "Nie znaleziono KSeF_Client.exe!";
                    KSeFLog.Sync("SYNC przerwany: nie znaleziono KSeF_Client.exe");
                    return result;
                }
                KSeFLog.Sync("SYNC: KSeF_Client uruchomiony (nie dzialal)");
                // The fixed two-second pause gives a freshly started client time to come up before
                // the busy.lock check and the file writes below.
                await Task.Delay(2000);
            }

            // 1. Sprawdź tryb KSeF (czy w ogóle jest włączony)
            if (!KSeFConfig.IsKSeFModeEnabled())
            {
                result.NeedsConfiguration = true;
                result.ErrorMessage = "Tryb KSeF jest wylaczony. Czy chcesz otworzyc ustawienia KSeF Client?";
                KSeFLog.Sync("SYNC przerwany: tryb KSeF wylaczony (rejestr TrybKSeF)");
                return result;
            }

            // 2. Sprawdź NIP (per-NIP - profile). Bez profili firm brak NIP nie blokuje
            // synchronizacji.
            if (Desktop2.Helpers.FeatureGate.ProfileFirm && string.IsNullOrEmpty(KSeFConfig.NormalizeNip(_nip)))
            {
                // Success stays false, so the controller shows this message as an error.
                result.ErrorMessage = "Aktualny profil firmy nie ma ustawionego NIP - uzupelnij Dane podatnika.";
                KSeFLog.Sync("SYNC przerwany: profil bez NIP");
                return result;
            }

            // 3. Sprawdź busy.lock
            if (_client.IsBusy())
            {
                result.ErrorMessage = "KSeF Client jest w trakcie innej operacji. Sprobuj za chwile.";
                KSeFLog.Sync("SYNC przerwany: busy.lock (klient zajety)");
                return result;
            }

            // 4. Upewnij się że katalogi istnieją dla profilu
            _client.EnsureDirectories(_nip);

            // 4b. Sprawdź reimport (przed ClearSignals żeby nie skasować sygnałów reimportu)
            KSeFReimportService.CheckAndReimport(_nip);

            // 5. Wyczyść sygnały
            _client.ClearSignals();

            // 5b. Eksport usuniętych faktur do sygnału
            try { KSeFStatusUpdateService.ExportDeletedToSignal(ctx); } catch { }

            // 5c. Eksport brakujących QR-kodów do sygnału
            try { KSeFStatusUpdateService.ExportMissingQRCodesToSignal(KSeFService.Instance); } catch { }

            // 6. Eksport faktur
            AddInfo("");
            AddInfo("Generowanie faktur sprzedażowych do wysyłki...");
            // A null callback counts as zero exported invoices.
            _lastExported = exportCallback?.Invoke() ?? 0;

            if (_lastExported < 0)
            {
                // Użytkownik przerwał eksport - wartość ujemna koduje liczbę wygenerowanych faktur
                _lastExported = -1 - _lastExported;
                // Example: a callback result of -4 becomes 3 generated invoices, and -1 becomes 0.
                result.Exported = _lastExported;
                AddInfo("Synchronizacja przerwana przez użytkownika. Wygenerowano: " + _lastExported + " faktur (pójdą przy następnej synchronizacji).");
                KSeFLog.Sync("SYNC przerwany przez uzytkownika (Anuluj) | wygenerowano=" + _lastExported.ToString());
                result.ErrorMessage = "Synchronizacja przerwana przez użytkownika.";
                return result;
            }

            result.Exported = _lastExported;
            AddInfo("Wyeksportowano " + _lastExported + " faktur. Wysyłanie do KSeF...");

            // 7. Zarejestruj ksef.cmd (Sync)
            string qrRegenFileName = null;
            // The QR list is looked for in the signal folder under BasePath; when present, only
            // its file name is passed to the sync command.
            string signalFile = Path.Combine(KSeFConfig.BasePath, "signal", "qr_regen_list.txt");
            if (File.Exists(signalFile)) qrRegenFileName = "qr_regen_list.txt";
            _client.WriteSyncCommand(_nip, qrRegenFileName);
            KSeFLog.Sync("SYNC: ksef.cmd zapisany | wyeksportowano=" + result.Exported + (qrRegenFileName != null ? " | QR_REGEN_FILE=" + qrRegenFileName : ""));

            // Only this path returns Success true, and that is the caller's cue to start polling.
            result.Success = true;
            return result;
        }

        /// <summary>
        /// Wywoływana z UI thread (Timer_Tick)
        /// </summary>
        public KSeFSyncStatusResult CheckSyncStatus(FakturaDBContext ctx)
        {
            var result = new KSeFSyncStatusResult();

            // 1. Busy?
            if (_client.IsBusy())
            {
                // Busy takes priority even if a done or error file already exists; those are
                // processed only after busy.lock is gone.
                result.Status = KSeFSyncStatus.Busy;
                result.Progress = _client.ReadProgress();
                return result;
            }

            // 2. Done?
            if (_client.HasDoneSignal())
            {
                // The done file is deleted before processing, so a later call cannot repeat the
                // status update and the import.
                _client.DeleteDoneSignal();
                KSeFLog.Sync("SYNC: done.cmd odebrany - aktualizacja statusow + import zakupowych");

                AddInfo("Wysyłka zakończona pomyślnie! Proszę czekać...");
                AddInfo("");
                AddInfo("Aktualizacja numerów KSeF wysłanych faktur...");
                result.StatusesUpdated = KSeFStatusUpdateService.UpdateStatuses(ctx, _nip, Info);
                AddInfo("Zaktualizowano KSeF dla " + result.StatusesUpdated + " faktur");

                AddInfo("Importowanie pobranych faktur zakupu...");
                result.ImportResult = KSeFImportService.ImportFromFolder(ctx, _nip, Info);

                result.Status = KSeFSyncStatus.Done;
                KSeFLog.Sync("SYNC zakonczony OK | statusy=" + result.StatusesUpdated);
                return result;
            }

            // 3. Error?
            if (_client.HasErrorSignal())
            {
                // The code is read before the error file is deleted, because the code is stored in
                // that file.
                int errorCode = _client.ReadErrorCode();
                _client.DeleteErrorSignal();

                KSeFLog.Sync("SYNC: error.cmd odebrany, kod=" + errorCode);
                result.ErrorCode = errorCode;
                result.ErrorMessage = _client.GetErrorMessage(errorCode);
                var action = _client.GetErrorAction(errorCode);
                result.OfferSettings = action.OfferSettings;
                result.ForceOpenSettings = action.ForceOpenSettings;

                if (action.UpdateStatuses)
                {
                    AddInfo("Aktualizacja numerów KSeF wysłanych faktur...");
                    result.StatusesUpdated = KSeFStatusUpdateService.UpdateStatuses(ctx, _nip, Info);
                }

                if (action.ImportPurchases)
                {
                    AddInfo("Synchronizacja czesciowa - importuje pobrane faktury...");
                    result.ImportResult = KSeFImportService.ImportFromFolder(ctx, _nip, Info);
                }

                // Only ImportPurchases decides between PartialError and Error; a status update
                // alone still ends in Error.
                result.Status = action.ImportPurchases ? KSeFSyncStatus.PartialError : KSeFSyncStatus.Error;
                return result;
            }

            // 4. Brak sygnału
            result.Status = KSeFSyncStatus.Idle;
            // Neither busy nor signalled: the caller keeps polling and shows the latest progress
            // line.
            result.Progress = _client.ReadProgress();
            return result;
        }

        /// <summary>
        /// Otwiera okno ustawien KSeF Client i czeka na zakonczenie komendy Show.
        /// </summary>
        public async Task ShowSettingsAsync()
        {
            // Pre-check wersji klienta (nieblokujacy)
            try { await _client.CheckAndUpdateClientAsync().ConfigureAwait(false); }
            catch { /* nieblokujace */ }

            // A command file still present after 500 ms means no running client picked it up, so
            // the client is launched with the show option.
            _client.WriteShowCommand();
            // ConfigureAwait(false) lets the rest of the method continue off the UI thread, so
            // nothing after these awaits touches UI objects.
            await Task.Delay(500).ConfigureAwait(false);
            if (_client.ShowCommandStillExists())
            {
                _client.LaunchClientWithShow();
            }
        }

        /// <summary>
        /// Same as ShowSettingsAsync but without the version check, and it blocks the calling
        /// thread for 500 ms.
        /// </summary>
        public void ShowSettings()
        {
            _client.WriteShowCommand();
            System.Threading.Thread.Sleep(500);
            if (_client.ShowCommandStillExists())
            {
                _client.LaunchClientWithShow();
            }
        }

        public string GetSummaryMessage(KSeFSyncResult syncResult, KSeFSyncStatusResult statusResult)
        {
            int exported = syncResult?.Exported ?? _lastExported;
            int downloaded = statusResult?.ImportResult?.Downloaded ?? 0;
            int imported = statusResult?.ImportResult?.Imported ?? 0;
            int reimported = statusResult?.ImportResult?.Reimported ?? 0;
            // Example: 1 import error, 2 active error files and 3 skipped invoices give Błędy: 6.
            int errors = (statusResult?.ImportResult?.Errors ?? 0) + CountActiveErrors();
            // Counts only confirmations written since the last RunSync started.
            int confirmed = CountConfirmedInfos();
            // Faktury pominiete / odroczone liczone sa jako bledy
            int skipped = KSeFExportService.LastSkippedOrDeferred;
            errors += skipped;

            return "Synchronizacja zakończona!\r\n" +
                   "Wygenerowano do wysłania: " + exported + "\r\n" +
                   "Potwierdzone przez KSeF: " + confirmed + "\r\n" +
                   "Pobrano z KSeF: " + downloaded + "\r\n" +
                   "Zaimportowano nowych: " + imported + "\r\n" +
                   "Reimportowano (zaktualizowano): " + reimported + "\r\n" +
                   "Błędy: " + errors;
        }

        /// <summary>
        /// Liczba faktur potwierdzonych przez KSeF - pliki OUT\Info\*.info
        /// zapisane od startu tej synchronizacji.
        /// </summary>
        private int CountConfirmedInfos()
        {
            int count = 0;
            try
            {
                string infoPath = _client.GetOutInfoPath(_nip);
                if (!Directory.Exists(infoPath)) return 0;

                foreach (string infoFile in Directory.GetFiles(infoPath, "*.info"))
                {
                    // Files written before this sync started belong to earlier runs and are
                    // skipped.
                    if (File.GetLastWriteTime(infoFile) < _syncStartTime) continue;
                    // Liczy sie pierwsza linia STATUS= w pliku .info
                    try
                    {
                        // The .info files are read with the Windows-1250 code page.
                        foreach (string line in File.ReadLines(infoFile, System.Text.Encoding.GetEncoding(1250)))
                        {
                            if (!line.StartsWith("STATUS=")) continue;
                            // Example: a file whose first STATUS= line is STATUS=ERR adds nothing,
                            // even if a later line reads STATUS=OK.
                            if (line.Trim() == "STATUS=OK") count++;
                            break;
                        }
                    }
                    catch { }
                }
            }
            catch { }
            return count;
        }

        /// <summary>
        /// Liczba plikow .error w ERROR\, dla ktorych istnieje faktura XML w OUT\.
        /// </summary>
        private int CountActiveErrors()
        {
            int count = 0;
            try
            {
                string errorPath = _client.GetOutErrorPath(_nip);
                string outPath = _client.GetOutPath(_nip);
                if (!Directory.Exists(errorPath)) return 0;

                // Example: FV_7.error counts only if OUT holds FV_7.xml; error files without an
                // invoice XML are ignored.
                foreach (string errorFile in Directory.GetFiles(errorPath, "*.error"))
                {
                    string baseName = Path.GetFileNameWithoutExtension(errorFile);
                    if (File.Exists(Path.Combine(outPath, baseName + ".xml"))) count++;
                }
            }
            catch { }
            return count;
        }
    }
}
