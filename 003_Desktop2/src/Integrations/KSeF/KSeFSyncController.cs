/*
 * Runs one KSeF synchronization from the desktop UI. StartSync opens a progress window and lets
 * KSeFSyncOrchestrator.RunSync do the pre-checks, the invoice export and the command write. If
 * that succeeds, it starts a two-second DispatcherTimer whose ticks poll the client's done and
 * error signals until a final status arrives or 30 minutes pass. The static _isRunning flag is
 * shared by all controller instances: it is set at the start and cleared on each early exit, on
 * exceptions and in FinishPolling, so it stays true for the whole polling phase. Results go to the
 * progress window and to message boxes through the injected IMessageBoxService.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using DevExpress.Mvvm;
using Desktop2.Helpers;
using Desktop2.Views.KSeF;
using FakturaData;

namespace Desktop2.Integrations.KSeF
{
    public class KSeFSyncController
    {
        // Blokada wspolbiezna per instancja procesu.
        private static bool _isRunning = false;

        // Limit czasu jednej synchronizacji. Dluzsza obsluga to sygnal, ze klient KSeF
        // nie odpowiada - polling jest przerywany.
        private static readonly TimeSpan MaxDuration = TimeSpan.FromMinutes(30);

        private readonly IMessageBoxService _messageBox;
        private readonly KSeFSyncOrchestrator _orchestrator;
        /// <summary>
        /// A separate client instance from the orchestrator's own; here it only reads signals and
        /// progress in Timer_Tick and supplies the OUT path shown in the window.
        /// </summary>
        private readonly KSeFClientService _client;
        private readonly string _nip;
        private DispatcherTimer _timer;
        private KSeFSyncProgressWindow _window;
        /// <summary>
        /// Result of RunSync, kept so HandleFinalStatus can still report the exported count after
        /// polling ends.
        /// </summary>
        private KSeFSyncResult _syncResult;
        /// <summary>
        /// Set only after RunSync has succeeded, so the 30-minute limit counts from the written
        /// command and not from the export phase.
        /// </summary>
        private DateTime _startedAt;

        public static bool IsRunning => _isRunning;

        public KSeFSyncController(IMessageBoxService messageBox)
        {
            _messageBox = messageBox;
            // The NIP is read once, at construction; an empty value is shown by OpenProgressWindow
            // as START mode without per-NIP profiles.
            _nip = KSeFService.Instance.GetEffectiveNip();
            _orchestrator = new KSeFSyncOrchestrator(_nip);
            _client = new KSeFClientService();
        }

        /// <summary>
        /// The callback gets an interaction object for prompts and returns the export count, which
        /// RunSync reads as a cancel when negative. The method returns once polling has started,
        /// not when the sync has finished.
        /// </summary>
        public async Task StartSync(Func<IKSeFExportInteraction, int> exportCallback)
        {
            // Blokada wspolbiezna per instancja procesu: dwa rownoczesne przebiegi
            // wyscigiuja na busy.lock / done.cmd i tworza dwa okna progresu
            if (_isRunning)
            {
                // Returns without touching _isRunning, because the flag belongs to the run already
                // in progress.
                ShowInfo(Desktop2.Properties.Resources.KSeFSyncController_SynchronizacjaJuzTrwa);
                return;
            }
            _isRunning = true;

            try
            {
                // Okno progresu otwieramy natychmiast, zeby uzytkownik widzial postep
                // od pierwszej sekundy (faza uwierzytelnienia/eksportu bywa wolna)
                OpenProgressWindow();

                // The null-conditional is needed because OpenProgressWindow leaves _window null
                // when it fails; orchestrator messages are then dropped.
                _orchestrator.Info = line => { _window?.AddLine(line); };

                var interaction = new KSeFExportMessageBoxInteraction(_messageBox, line => _window?.AddLine(line));
                KSeFSyncResult result;
                // The context lives only for RunSync; each later tick opens its own context.
                using (var ctx = new FakturaDBContext())
                {
                    result = await _orchestrator.RunSync(ctx, () => exportCallback(interaction));
                }
                _syncResult = result;

                // On this path _isRunning stays true until the user has answered the prompt and
                // any awaited ShowSettingsAsync has finished, so no second sync can start
                // meanwhile.
                if (result.NeedsConfiguration)
                {
                    _window?.AddLine("Tryb KSeF wylaczony - synchronizacja przerwana.");
                    CloseWindowNow();
                    if (Confirm(result.ErrorMessage))
                    {
                        await _orchestrator.ShowSettingsAsync();
                    }
                    _isRunning = false;
                    return;
                }

                // Covers a missing client, a profile without NIP, a busy client and a user cancel;
                // the window stays open after Finish so the user can read why.
                if (!result.Success)
                {
                    _window?.AddLine(result.ErrorMessage ?? "Nie udalo sie rozpoczac synchronizacji KSeF.");
                    _window?.Finish();
                    ShowError(result.ErrorMessage ?? Desktop2.Properties.Resources.KSeFSyncController_NieUdaloSieRozpoczac);
                    _isRunning = false;
                    return;
                }

                _startedAt = DateTime.Now;
                // At two-second ticks the 30-minute limit allows about 900 polls.
                _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
                _timer.Tick += Timer_Tick;
                _timer.Start();
            }
            catch (Exception ex)
            {
                _window?.Finish();
                ShowError(string.Format(Desktop2.Properties.Resources.KSeFSyncController_BladSynchronizacji, ex.Message));
                // Clearing the flag here lets the user start a new sync after an exception.
                _isRunning = false;
            }
        }

        private void OpenProgressWindow()
        {
            try
            {
                string envName = KSeFConfig.GetEnvironmentDisplayName();
                _window = new KSeFSyncProgressWindow();
                // Owner is null when there is no application or main window, and the window then
                // shows without an owner.
                _window.Owner = Application.Current?.MainWindow;
                // Tytul okna: jawnie pokazuje srodowisko i wersje KSeF 2.0
                _window.SetCaption("Uwierzytelnianie w środowisku " + envName + " KSeF 2.0...");
                _window.AddLine("Trwa uwierzytelnianie w środowisku " + envName + " KSeF 2.0...");
                _window.AddLine("");
                _window.AddLine("Proszę czekać...");
                if (!string.IsNullOrEmpty(_nip))
                {
                    _window.AddLine("Profile: TAK (per-NIP wlaczony)");
                    _window.AddLine("NIP profilu: " + _nip);
                }
                else
                {
                    _window.AddLine("Profile: NIE (tryb START, bez per-NIP)");
                }
                // The client's OUT folder for this NIP, with a trailing backslash added only for
                // display.
                _window.AddLine("Folder OUT: " + _client.GetOutPath(_nip) + "\\");
                _window.Show();
            }
            catch
            {
                // Progres nie moze zablokowac synchronizacji
                _window = null;
            }
        }

        /// <summary>
        /// Exceptions are swallowed so that closing the window cannot stop the settings prompt that
        /// follows in StartSync.
        /// </summary>
        private void CloseWindowNow()
        {
            try
            {
                _window?.Finish();
                _window?.Close();
                _window = null;
            }
            catch { }
        }

        /// <summary>
        /// Each tick first enforces the time limit, then only refreshes progress until a done or
        /// error file appears, and only then asks the orchestrator, which may update the database.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Limit czasu: klient nie odpowiedzial w rozsadnym czasie.
                if (DateTime.Now - _startedAt > MaxDuration)
                {
                    FinishPolling();
                    _window?.AddLine("Brak odpowiedzi klienta KSeF - przerwano oczekiwanie.");
                    KSeFLog.Sync("SYNC przerwany: brak odpowiedzi klienta (limit 30 min)");
                    ShowError(Desktop2.Properties.Resources.KSeFSyncController_BrakOdpowiedziKlienta);
                    return;
                }

                // Bez sygnalu done/error tylko odswiezamy postep
                if (!_client.HasDoneSignal() && !_client.HasErrorSignal())
                {
                    // The progress line comes straight from the client's files; no database
                    // context is opened on these ticks.
                    _window?.UpdateFromProgressLine(_client.ReadProgress());
                    return;
                }

                // Aktualizacja bazy (EF) odbywa sie na watku UI
                KSeFSyncStatusResult status;
                using (var ctx = new FakturaDBContext())
                {
                    status = _orchestrator.CheckSyncStatus(ctx);
                }

                // The client may still hold busy.lock, or the signal seen above may be gone by
                // now; in both cases polling simply continues on the next tick.
                if (status.Status == KSeFSyncStatus.Busy || status.Status == KSeFSyncStatus.Idle)
                {
                    _window?.UpdateFromProgressLine(status.Progress);
                    return;
                }

                // The timer is stopped before any message box opens, so no further tick can run
                // while the final dialogs are shown.
                FinishPolling();
                HandleFinalStatus(status);
            }
            catch (Exception ex)
            {
                FinishPolling();
                _window?.AddLine("Blad podczas sprawdzania statusu: " + ex.Message);
                KSeFLog.Sync("tmrKSefCheck ERROR: " + ex.Message);
                ShowError(string.Format(Desktop2.Properties.Resources.KSeFSyncController_BladSynchronizacji, ex.Message));
            }
        }

        private void HandleFinalStatus(KSeFSyncStatusResult status)
        {
            if (status.Status == KSeFSyncStatus.Done || status.Status == KSeFSyncStatus.PartialError)
            {
                // Built before the window lines; the summary box also counts .error files that
                // have a matching XML in OUT, which the window line below does not.
                string summary = _orchestrator.GetSummaryMessage(_syncResult, status);

                int exported = _syncResult?.Exported ?? 0;
                int downloaded = status.ImportResult?.Downloaded ?? 0;
                int imported = status.ImportResult?.Imported ?? 0;
                int reimported = status.ImportResult?.Reimported ?? 0;
                int errors = status.ImportResult?.Errors ?? 0;
                // Static value left by the last export run, counting invoices that were skipped or
                // deferred.
                int skipped = KSeFExportService.LastSkippedOrDeferred;

                _window?.AddLine("");
                // Example: 1 import error and 2 skipped invoices are shown as błędy=3.
                _window?.AddLine("Podsumowanie: wygenerowano=" + exported + ", pobrano=" + downloaded + ", import=" + imported + ", reimport=" + reimported + ", błędy=" + (errors + skipped));

                if (skipped > 0)
                {
                    _window?.AddLine("UWAGA: " + skipped + " faktur NIE zostało wysłanych do KSeF.");
                    _window?.AddLine("Powód każdej z nich jest wypisany wyżej przy linii POMINIETO/ODROCZONO");
                    _window?.AddLine("oraz w kolumnie Status KSeF na liście dokumentów.");
                    _window?.AddLine("Uzupełnij brakujące dane i uruchom synchronizację ponownie - korekty");
                    _window?.AddLine("i faktury końcowe wyjdą dopiero, gdy oryginały otrzymają numery KSeF.");
                    KSeFLog.Sync("KSeF UWAGA: " + skipped + " faktur NIE wyslano do KSeF (pominiete + odroczone). Uzupelnij dane i ponow synchronizacje.");
                }

                _window?.AddLine("Synchronizacja zakończona.");
                _window?.AddLine("Sprawdź: logi w KSeF Client oraz kolumnę Status KSeF na liście.");
                _window?.AddLine("Aby zamknąć to okno kliknij przycisk [Zamknij] poniżej.");

                if (status.Status == KSeFSyncStatus.PartialError)
                {
                    _window?.AddLine("Synchronizacja czesciowa (kod 5) - czesc operacji nie powiodla sie.");
                }

                // The summary box appears after all window lines have been added.
                ShowInfo(summary);
                return;
            }

            // Blad - wyswietl komunikat i akcje zalezna od kodu bledu
            _window?.AddLine("Wystapil blad synchronizacji KSeF (kod: " + status.ErrorCode + ")");

            // OfferSettings asks the user first, ForceOpenSettings opens the settings after a
            // warning, and any other error only shows its message.
            if (status.OfferSettings)
            {
                if (Confirm(status.ErrorMessage))
                {
                    // ShowSettingsAsync is started and not awaited, so the lines below can run
                    // before the settings window appears.
                    _orchestrator.ShowSettingsAsync();
                    // Only error code 2 adds the log-in hint and closes the progress window; for
                    // other codes the window stays open.
                    if (status.ErrorCode == 2)
                    {
                        _window?.AddLine("Zaloguj sie w oknie KSeF Client, potem kliknij Synchronizacja ponownie.");
                        ShowInfo(Desktop2.Properties.Resources.KSeFSyncController_ZalogujSieKliknijPonownie);
                        try { _window?.Close(); } catch { }
                    }
                }
            }
            else if (status.ForceOpenSettings)
            {
                ShowError(status.ErrorMessage);
                _orchestrator.ShowSettingsAsync();
            }
            else
            {
                ShowError(status.ErrorMessage);
            }
        }

        private void FinishPolling()
        {
            // The null check makes repeated calls harmless, and detaching the handler stops any
            // later tick from reaching this controller.
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Tick -= Timer_Tick;
                _timer = null;
            }

            _window?.Finish();
            _isRunning = false;
        }

        private bool Confirm(string message)
        {
            // Without a message box service the answer counts as No, so settings are never opened.
            if (_messageBox == null) return false;
            return _messageBox.ShowMessage(message, "KSeF", MessageButton.YesNo, MessageIcon.Question) == MessageResult.Yes;
        }

        private void ShowInfo(string message)
        {
            _messageBox?.ShowMessage(message, "KSeF", MessageButton.OK, MessageIcon.Information);
        }

        private void ShowError(string message)
        {
            _messageBox?.ShowMessage(message, "KSeF", MessageButton.OK, MessageIcon.Warning);
        }
    }
}
