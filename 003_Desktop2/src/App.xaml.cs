/*
 * Starts, guards and shuts down the WPF desktop application. The static constructor picks a theme
 * before any XAML loads. OnStartup then does the following in order: migrates settings and data,
 * claims a named mutex so only one instance per edition (and per folder in portable mode) runs,
 * registers class-wide window, ribbon and keyboard handlers, sets cultures, shows the splash,
 * prepares the database, checks the licence and starts background warm-ups. Unhandled exceptions
 * from the dispatcher, unobserved tasks and the AppDomain all go to HandleFatalError, which lets
 * only the first one prompt for a crash report and shut down. Timings go to a startup log and
 * failures to a crash log, both in the logs folder; OnExit releases the mutex, saves settings,
 * logs the exit, may take a backup and may relaunch the program.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Diagnostics;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using FakturaData;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using System.ComponentModel;
using System.Configuration;
using Desktop2.Helpers;
using Microsoft.EntityFrameworkCore;

namespace Desktop2 
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Both log files sit in the folder returned by GetLogDirectoryPath, and AppendTextLog only
        /// ever appends to them.
        /// </summary>
        private const string StartupLogFileName = "fvat_startup.log";
        private const string CrashLogFileName = "fvat_crash.log";
        /// <summary>
        /// Named mutex held by the primary instance from OnStartup until OnExit; stays null when
        /// creating it threw UnauthorizedAccessException.
        /// </summary>
        private static Mutex _singleInstanceMutex = null;
        /// <summary>
        /// Set to true only after this process created the mutex. OnExit uses it to decide whether
        /// ReleaseMutex may be called and whether the exit backup runs.
        /// </summary>
        private static bool _isPrimaryInstance = false;
        /// <summary>
        /// Per-table count of executed SQL commands filled by PerfSqlZlicz; AddOrUpdate keeps each
        /// increment atomic from any thread.
        /// </summary>
        private static readonly ConcurrentDictionary<string, int> _perfSqlCounts = new ConcurrentDictionary<string, int>();
        /// <summary>
        /// Total counted commands, changed only through Interlocked calls and zeroed by
        /// PerfSqlReset.
        /// </summary>
        private static int _perfSqlTotal;
        /// <summary>
        /// Cancels the UI-stall probe loop started by PerfUiBlokadaStart; each start replaces it
        /// with a new source.
        /// </summary>
        private static CancellationTokenSource _perfUiCts;
        /// <summary>
        /// Started lazily by the first LogStartup call, so every logged offset counts from that
        /// first message rather than from process start.
        /// </summary>
        private static Stopwatch _startupStopwatch;
        /// <summary>
        /// Holds 0 or 1; the first HandleFatalError call swaps it to 1 and becomes the only one
        /// that prompts and shuts down.
        /// </summary>
        private static int _fatalErrorWToku;
        /// <summary>
        /// Counts fatal errors that arrive while the first one is being handled; only the first ten
        /// of them reach the crash log.
        /// </summary>
        private static int _fatalErrorStlumione;
        /// <summary>
        /// Raised once shutdown begins (OnExit or a fatal error) so the focus-restoring handler
        /// stops activating windows that are closing.
        /// </summary>
        private static bool _zamykanieAplikacji;
        /// <summary>
        /// Attached flag marking a window whose Closed and IsVisibleChanged focus handlers are
        /// already hooked, so a repeated Loaded event does not hook them twice.
        /// </summary>
        private static readonly DependencyProperty AktywacjaPodpietaProperty =
            DependencyProperty.RegisterAttached("AktywacjaPodpieta", typeof(bool), typeof(App), new PropertyMetadata(false));
        /// <summary>
        /// Guards the one-time Language metadata override in ApplyApplicationCulture, because WPF
        /// rejects a second OverrideMetadata for the same type.
        /// </summary>
        private static bool _jezykBindingowUstawiony;
        /// <summary>
        /// Culture used for all number and date formatting, whatever interface language is chosen.
        /// </summary>
        public const string KulturaFormatowania = "pl-PL";

        /// <summary>
        /// When set before shutdown, OnExit starts a new copy of the executable after its cleanup.
        /// </summary>
        public static bool RestartPoZamknieciu { get; set; }

        /// <summary>
        /// Each read also creates the folder if it is missing, so callers can write into it
        /// straight away.
        /// </summary>
        public static string LogDirectoryPath => GetLogDirectoryPath();

        /// <summary>
        /// Directory.CreateDirectory does nothing when the folder already exists, so calling it on
        /// every log write costs only an existence check.
        /// </summary>
        private static string GetLogDirectoryPath()
        {
            string katalog = AppDataPaths.Logs;
            Directory.CreateDirectory(katalog);
            return katalog;
        }

        private static string GetStartupLogPath()
        {
            return Path.Combine(GetLogDirectoryPath(), StartupLogFileName);
        }

        private static string GetCrashLogPath()
        {
            return Path.Combine(GetLogDirectoryPath(), CrashLogFileName);
        }

        private static void AppendTextLog(string path, string message)
        {
            try
            {
                // UTF-8 without a byte order mark. Any failure, such as a locked file, is
                // swallowed, so logging never throws into its caller.
                File.AppendAllText(path, message + Environment.NewLine, new UTF8Encoding(false));
            }
            catch
            {
            }
        }

        private static string BuildExceptionDump(Exception ex)
        {
            var sb = new StringBuilder();
            sb.AppendLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            // Walks the InnerException chain for at most ten levels (depth 0 to 9), writing type,
            // message and stack trace for each. A null exception yields only the timestamp line.
            for (int glebokosc = 0; ex != null && glebokosc < 10; ex = ex.InnerException, glebokosc++)
            {
                sb.AppendLine($"--- depth {glebokosc} ---");
                sb.AppendLine(ex.GetType().FullName);
                sb.AppendLine(ex.Message);
                sb.AppendLine(ex.StackTrace);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Hook assigned to FakturaDBContext.PerfSqlLog in OnStartup. It receives log text and
        /// counts only messages containing "Executed DbCommand", which EF Core writes after a
        /// command has run; other log lines return at once.
        /// </summary>
        internal static void PerfSqlZlicz(string sql)
        {
            if (string.IsNullOrEmpty(sql) || sql.IndexOf("Executed DbCommand", StringComparison.Ordinal) < 0)
                return;

            Interlocked.Increment(ref _perfSqlTotal);
            // Takes the first FROM clause, quoted or not. Example: "Executed DbCommand (212ms) ...
            // FROM "Dokumenty" AS d" counts under Dokumenty, while text without FROM, such as an
            // INSERT, counts under (inne).
            var tabelaMatch = Regex.Match(sql, "FROM\\s+\"?(\\w+)\"?", RegexOptions.IgnoreCase);
            string tabela = tabelaMatch.Success ? tabelaMatch.Groups[1].Value : "(inne)";
            _perfSqlCounts.AddOrUpdate(tabela, 1, (k, v) => v + 1);

            // Duration comes from the "(Nms)" part. With 212 ms the 150 ms threshold is met, so
            // the first 300 characters of the message are logged on one line, followed by up to
            // six stack frames from this project showing which call issued the query.
            var czasMatch = Regex.Match(sql, "\\((\\d+)ms\\)");
            if (czasMatch.Success && int.TryParse(czasMatch.Groups[1].Value, out int ms) && ms >= 150)
            {
                string skrot = sql.Length > 300 ? sql.Substring(0, 300) : sql;
                skrot = skrot.Replace("\r", " ").Replace("\n", " ");
                LogStartup($"PERF-SQL WOLNE {ms} ms [{tabela}]: {skrot}");
                // StackTrace(1, false) skips this method itself, and frames are kept only when
                // their text mentions Desktop2.
                var stos = new StackTrace(1, false).ToString().Split('\n')
                    .Where(x => x.IndexOf("Desktop2", StringComparison.Ordinal) >= 0)
                    .Take(6)
                    .Select(x => x.Trim());
                LogStartup("PERF-SQL WOLNE - stos: " + string.Join(" <- ", stos));
            }
        }

        /// <summary>
        /// Starts a background loop that measures how long the UI thread takes to run an empty
        /// Background-priority item; a long wait means one piece of work held the dispatcher.
        /// PerfUiBlokadaStop ends the loop.
        /// </summary>
        internal static void PerfUiBlokadaStart()
        {
            _perfUiCts = new CancellationTokenSource();
            var token = _perfUiCts.Token;
            var disp = Application.Current?.Dispatcher;
            // Without a running application there is nothing to probe. The new token source is
            // still stored, so Stop can cancel it.
            if (disp == null)
                return;

            Task.Run(async () =>
            {
                long maxCzekania = 0;
                while (!token.IsCancellationRequested)
                {
                    var sw = Stopwatch.StartNew();
                    try
                    {
                        // Background ranks below input and rendering, so this completes only once
                        // higher-priority work has drained. Cancellation or dispatcher shutdown
                        // throws and ends the loop.
                        await disp.InvokeAsync(() => { }, System.Windows.Threading.DispatcherPriority.Background, token);
                    }
                    catch
                    {
                        break;
                    }

                    long czas = sw.ElapsedMilliseconds;
                    // Only a new maximum of at least 500 ms is logged: waits of 600, 550 and 800
                    // ms log 600 and 800 only.
                    if (czas > maxCzekania && czas >= 500)
                    {
                        maxCzekania = czas;
                        LogStartup($"PERF-UI: watek UI zablokowany >= {czas} ms jednym zadaniem (priorytet Background czekal tyle na obsluge).");
                    }

                    try
                    {
                        // Pause between probes, so the loop queues at most one empty item every
                        // 200 ms plus the wait.
                        await Task.Delay(200, token);
                    }
                    catch
                    {
                        break;
                    }
                }
            }, token);
        }

        internal static void PerfUiBlokadaStop()
        {
            try
            {
                // Cancelling wakes both the pending InvokeAsync and the Delay, and each then
                // leaves the loop through its catch block.
                _perfUiCts?.Cancel();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts a fresh measuring period for the next PerfSqlRaport.
        /// </summary>
        internal static void PerfSqlReset()
        {
            _perfSqlCounts.Clear();
            Interlocked.Exchange(ref _perfSqlTotal, 0);
        }

        /// <summary>
        /// Writes the total and the eight most frequent tables, for example "RAZEM 40 zapytan |
        /// Dokumenty=25, Kontrahenci=9"; etap labels the stage being measured.
        /// </summary>
        internal static void PerfSqlRaport(string etap)
        {
            var najczestsze = _perfSqlCounts
                .OrderByDescending(x => x.Value)
                .Take(8)
                .Select(x => $"{x.Key}={x.Value}");
            LogStartup($"PERF-SQL [{etap}]: RAZEM {_perfSqlTotal} zapytan | {string.Join(", ", najczestsze)}");
        }

        /// <summary>
        /// Opens Konfiguracja on the e-mail templates node for the --edytuj-szablon command-line
        /// mode. The main view model may not exist yet at startup, so this polls every 300 ms.
        /// Attempts 0 to 21 are made, and after the 22nd failure it logs and gives up.
        /// </summary>
        internal static void OtworzSzablonyEmailDlaTestu(int probaNr = 0)
        {
            object vm = ZnajdzGlownyViewModel(Application.Current?.MainWindow);
            // Looked up by reflection as a public parameterless method named Konfiguracja, so any
            // view-model type carried by the main view works.
            MethodInfo konfiguracja = vm?.GetType().GetMethod("Konfiguracja", Type.EmptyTypes);
            if (konfiguracja == null)
            {
                if (probaNr > 20)
                {
                    LogStartup("--edytuj-szablon: nie znaleziono VM glownego okna, rezygnuje.");
                    return;
                }

                // A one-shot DispatcherTimer runs the retry on the UI thread. It stops itself
                // before recursing, so each attempt owns exactly one timer.
                var timer = new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromMilliseconds(300) };
                timer.Tick += (s, ev) =>
                {
                    timer.Stop();
                    OtworzSzablonyEmailDlaTestu(probaNr + 1);
                };
                timer.Start();
                return;
            }

            try
            {
                // The static start node is set first, so it is already in place during the
                // Konfiguracja call.
                Desktop2.Views.KonfiguracjaView.WezelStartowy = "K:SzablonEmail";
                konfiguracja.Invoke(vm, null);
                LogStartup("--edytuj-szablon: otwarto Konfiguracje ze slownikiem Szablony e-mail.");
            }
            catch (Exception ex)
            {
                LogStartup("--edytuj-szablon: blad otwierania Konfiguracji - " + ex.Message);
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree for the first FakturaDBContextView, returning its
        /// DataContext. A match whose DataContext is null counts as not found, so the search goes
        /// on to later siblings.
        /// </summary>
        private static object ZnajdzGlownyViewModel(DependencyObject korzen)
        {
            if (korzen == null)
                return null;

            if (korzen is Desktop2.Views.FakturaDBContextView widok)
                return widok.DataContext;

            int liczba = VisualTreeHelper.GetChildrenCount(korzen);
            for (int i = 0; i < liczba; i++)
            {
                object znaleziony = ZnajdzGlownyViewModel(VisualTreeHelper.GetChild(korzen, i));
                if (znaleziony != null)
                    return znaleziony;
            }
            return null;
        }

        /// <summary>
        /// Appends one timestamped line to the startup log, with the milliseconds since the first
        /// LogStartup call right-aligned in five characters; 312 ms appears as "[STARTUP +
        /// 312ms]".
        /// </summary>
        internal static void LogStartup(string message)
        {
            if (_startupStopwatch == null)
                _startupStopwatch = Stopwatch.StartNew();

            AppendTextLog(GetStartupLogPath(),
                $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [STARTUP +{_startupStopwatch.ElapsedMilliseconds,5}ms] {message}");
        }

        /// <summary>
        /// Writes the source tag and the full exception chain in a single append to the crash log.
        /// </summary>
        private static void LogCrash(string source, Exception ex)
        {
            var sb = new StringBuilder();
            sb.AppendLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} [{source}]");
            sb.AppendLine(BuildExceptionDump(ex));
            AppendTextLog(GetCrashLogPath(), sb.ToString());
        }

        /// <summary>
        /// Picks the crash-report sender: MailAdres if it contains @, otherwise MailLogin if it
        /// does, otherwise null. The chosen value is trimmed.
        /// </summary>
        private static string ResolveSenderEmail()
        {
            var ustawienia = Desktop2.Properties.Settings.Default;
            if (!string.IsNullOrWhiteSpace(ustawienia.MailAdres) && ustawienia.MailAdres.Contains("@"))
                return ustawienia.MailAdres.Trim();
            if (!string.IsNullOrWhiteSpace(ustawienia.MailLogin) && ustawienia.MailLogin.Contains("@"))
                return ustawienia.MailLogin.Trim();
            return null;
        }

        /// <summary>
        /// Builds a plain-text report (time, exception type, message and the inner-exception dump)
        /// and sends it through ZgloszenieService.Wyslij, whose tuple gives success in Item1 and an
        /// error text in Item2. It does not throw: a send exception goes to the crash log and comes
        /// back as errorMessage.
        /// </summary>
        private static bool TrySendCrashReport(Exception ex, out string errorMessage)
        {
            errorMessage = null;
            try
            {
                string tresc = "Automatyczny raport awarii aplikacji FVAT.\r\n\r\n"
                    + $"Data: {DateTime.Now:yyyy-MM-dd HH:mm:ss}\r\n"
                    + "Wyjatek: " + ex?.GetType().FullName
                    + "\r\nKomunikat: " + ex?.Message
                    + "\r\n\r\n" + BuildExceptionDump(ex);

                string nadawca = ResolveSenderEmail();
                // The sender falls back from the mail settings to ZgloszenieEMail and finally to a
                // fixed literal, so Wyslij always gets a non-empty sender.
                if (string.IsNullOrWhiteSpace(nadawca))
                    nadawca = Desktop2.Properties.Settings.Default.ZgloszenieEMail;
                if (string.IsNullOrWhiteSpace(nadawca))
                    nadawca = "brak@brak";

                var wynik = ZgloszenieService.Wyslij("AUTO-CRASH", nadawca, tresc, "CRASH");
                if (!wynik.Item1)
                {
                    errorMessage = wynik.Item2;
                    return false;
                }
                return true;
            }
            catch (Exception sendEx)
            {
                errorMessage = sendEx.Message;
                LogCrash("CRASH_REPORT_SEND", sendEx);
                return false;
            }
        }

        /// <summary>
        /// Asks the user whether to send a report, with the paths of both log files in the text. No
        /// ends here; otherwise a second box shows whether sending succeeded.
        /// </summary>
        private static void PromptToSendCrashReport(Exception ex)
        {
            string crashLog = GetCrashLogPath();
            string startupLog = GetStartupLogPath();
            if (MessageBox.Show(
                    string.Format(Desktop2.Properties.Resources.App_KrytycznyBladPrompt, crashLog, startupLog),
                    Desktop2.Properties.Resources.App_BladAplikacjiTytul,
                    MessageBoxButton.YesNo, MessageBoxImage.Error) != MessageBoxResult.Yes)
                return;

            if (TrySendCrashReport(ex, out string blad))
            {
                MessageBox.Show(Desktop2.Properties.Resources.App_RaportWyslany,
                    Desktop2.Properties.Resources.App_RaportWyslanyTytul,
                    MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // blad is null only when sending failed without a message, and then a generic resource
            // text is shown instead.
            MessageBox.Show(
                string.Format(Desktop2.Properties.Resources.App_RaportNieWyslany, blad ?? Desktop2.Properties.Resources.App_NieznanyBladWysylki),
                Desktop2.Properties.Resources.App_BladWysylkiRaportuTytul,
                MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Single exit path for unrecoverable errors. The first call logs, closes the splash,
        /// offers a crash report and shuts down with code -1. Any call arriving while that runs
        /// only logs (the first ten) and returns, so a burst of exceptions produces one dialog.
        /// </summary>
        private void HandleFatalError(string source, Exception ex)
        {
            // Stored before the guard, so GlobalVar.ErrException always holds the latest fatal
            // exception, including suppressed ones.
            GlobalVar.ErrException = ex;
            if (Interlocked.Exchange(ref _fatalErrorWToku, 1) == 1)
            {
                if (Interlocked.Increment(ref _fatalErrorStlumione) <= 10)
                    LogCrash(source + "_STLUMIONY", ex);
                return;
            }

            LogCrash(source, ex);
            try
            {
                // The splash is closed before the prompt appears; any error while closing it is
                // ignored.
                DXSplashScreen.Close();
            }
            catch
            {
            }

            try
            {
                PromptToSendCrashReport(ex);
            }
            catch (Exception promptEx)
            {
                LogCrash("CRASH_PROMPT", promptEx);
            }

            // Set before Shutdown so the focus-restore handlers do nothing while windows close.
            // OnExit then sees exit code -1 and skips the automatic backup.
            _zamykanieAplikacji = true;
            try
            {
                Application.Current.Shutdown(-1);
            }
            catch
            {
                // If Shutdown itself throws, for example when it runs off the UI thread as the
                // unobserved-task path can, the process is ended with the same code.
                Environment.Exit(-1);
            }
        }

        static App()
        {
            // Rejestracja dodatkowych stron kodowych (np. Windows-1250).
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

            try
            {
				ApplicationThemeHelper.UpdateApplicationThemeName();
            }
            catch
            {
                // Ignorujemy tutaj bledy... Moze byc problem np. z zapisem w Widows Registry, gdy brak dostepu.
            }

            // Uwaga! Setting up the default theme before any InitializeComponent calls in the App constructor is very important.
            // Actually, the default theme is set in the static App constructor. The static ctor is called before the instance ctor.

            bool isThemeSavedInSettings = false;
            // The saved theme is kept only when its name matches a registered theme, ignoring
            // case. An empty or unknown name, or any error reading it, falls back to Win11Light.
            try
            {
                string loadedTheme = ApplicationThemeHelper.ApplicationThemeName;
                isThemeSavedInSettings = !string.IsNullOrWhiteSpace(loadedTheme) &&
                    Theme.Themes.Any(t => string.Equals(t.Name, loadedTheme, System.StringComparison.OrdinalIgnoreCase));
            }
            catch
            {
            }
            if (!isThemeSavedInSettings)
            {
                // Domyslny motyw, gdy w ustawieniach nie zapisano poprawnego.
                ApplicationThemeHelper.ApplicationThemeName = "Win11Light";
            }
        }

        /// <summary>
        /// Hooks dispatcher and unobserved-task exceptions as early as possible; AppDomain
        /// exceptions are hooked later, in OnStartup.
        /// </summary>
        public App()
        {
            DispatcherUnhandledException += OnDispatcherUnhandledException;
            TaskScheduler.UnobservedTaskException += (_, e) =>
            {
                // Marked as observed so the runtime treats it as handled; HandleFatalError still
                // shuts the application down.
                e.SetObserved();
                this.HandleFatalError("TASK_UNOBSERVED", e.Exception);
            };
        }

        private void OnDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Wyjatek oznaczony jako obsluzony; raport, dialog i czyste zamkniecie.
            e.Handled = true;
            this.HandleFatalError("UI_DISPATCHER", e.Exception);
        }

        /// <summary>
        /// Zwolnienie mutexu, zapis ustawien, wpis w logu i automatyczna kopia zapasowa przy zamknieciu.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnExit(ExitEventArgs e)
        {
            // The flag is set first so focus handlers on closing windows stop at once. Each later
            // step has its own try block, so a failure in one (mutex, settings, log row, backup)
            // skips neither the rest nor the restart.
            _zamykanieAplikacji = true;
            base.OnExit(e);

            try
            {
                if (_singleInstanceMutex != null)
                {
                    // Only the owning instance releases the mutex; ReleaseMutex throws when the
                    // calling thread does not own it, hence the inner catch.
                    if (_isPrimaryInstance)
                    {
                        try
                        {
                            _singleInstanceMutex.ReleaseMutex();
                        }
                        catch
                        {
                        }
                    }

                    _singleInstanceMutex.Dispose();
                    _singleInstanceMutex = null;
                }
            }
            catch
            {
            }

            try
            {
                Desktop2.Properties.Settings.Default.Save();
            }
            catch
            {
            }

            try
            {
                // Records the exit as a Log row of type ZakonczenieProgramu in a fresh context; if
                // the database cannot be reached, the entry is simply skipped.
                using (var ctx = new FakturaDBContext())
                {
                    ctx.Logi.Add(new FakturaData.Log()
                    {
                        Name = "Zakonczenie pracy programu",
                        TypZdarzeniaEnum = TypZdarzeniaEnum.ZakonczenieProgramu,
                        DataOperacji = System.DateTime.Now
                    });
                    ctx.SaveChanges();
                }
            }
            catch
            {
            }

            try
            {
                // The exit backup needs all of the following: primary instance, exit code 0 (a
                // fatal shutdown uses -1), archiving enabled, and an existing target folder. On
                // success the time is stored and the last error is cleared.
                if (_isPrimaryInstance &&
                    e.ApplicationExitCode == 0 &&
                    Desktop2.Properties.Settings.Default.Archiwizacja &&
                    !string.IsNullOrWhiteSpace(Desktop2.Properties.Settings.Default.KopiaMiejsce) &&
                    System.IO.Directory.Exists(Desktop2.Properties.Settings.Default.KopiaMiejsce))
                {
                    Desktop2.ViewModels.KopiaZapasowaViewModel.UtworzKopieZapasowa(
                        Desktop2.Properties.Settings.Default.KopiaMiejsce);
                    Desktop2.Properties.Settings.Default.OstatniaKopiaData =
                        System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    Desktop2.Properties.Settings.Default.OstatniaKopiaBlad = "";
                    Desktop2.Properties.Settings.Default.Save();
                }
            }
            catch (System.Exception ex)
            {
                // A failed backup is written to the crash log, and its time (to the minute) and
                // message are saved in OstatniaKopiaBlad.
                LogCrash("AUTO_BACKUP_EXIT", ex);
                try
                {
                    Desktop2.Properties.Settings.Default.OstatniaKopiaBlad =
                        System.DateTime.Now.ToString("yyyy-MM-dd HH:mm") + " - " + ex.Message;
                    Desktop2.Properties.Settings.Default.Save();
                }
                catch { }
            }

            // Ponowne uruchomienie programu po zamknieciu, jesli zazadano.
            if (RestartPoZamknieciu)
            {
                try
                {
                    // Launches the current executable through the shell from the application base
                    // directory. If ProcessPath is null the empty file name makes Start throw, and
                    // the restart is silently skipped.
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = Environment.ProcessPath ?? string.Empty,
                        WorkingDirectory = System.AppDomain.CurrentDomain.BaseDirectory,
                        UseShellExecute = true,
                    });
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Ukrywa w selektorze motywow kategorie motywow, ktore nie sa dostepne.
        /// </summary>
        private void UsunNiedostepneMotywy()
        {
            // Theme categories to hide from the selector. The themes stay registered; only
            // ShowInThemeSelector is cleared.
            var niedostepne = new System.Collections.Generic.HashSet<string>
            {
                "Office 2007 Themes", "Office 2010 Themes", "Office 2013 Themes",
                "Office 2016 Themes", "Office 2016 Special Edition Themes",
                "Metropolis Themes", "Visual Studio Themes", "Standard Themes",
            };
            // ToList takes a snapshot before the flags change; themes without a category stay
            // visible.
            foreach (var t in Theme.Themes.ToList())
            {
                if (t.Category != null && niedostepne.Contains(t.Category))
                    t.ShowInThemeSelector = false;
            }
        }

        /// <summary>
        /// Krotki, stabilny dla sciezki skrot katalogu instalacji portable (mutex per
        /// katalog). Zwraca 8 hex znakow.
        /// </summary>
        private static string HashKatalogu(string sciezka)
        {
            // Hashes the normalized path, with trailing backslashes removed and the text
            // upper-cased, so "C:\Apps\FV\" and "c:\apps\fv" give the same result. The first four
            // SHA-256 bytes become eight hex digits without dashes.
            using (var sha = SHA256.Create())
            {
                var bajty = sha.ComputeHash(Encoding.UTF8.GetBytes(sciezka.TrimEnd('\\').ToUpperInvariant()));
                return BitConverter.ToString(bajty, 0, 4).Replace("-", "");
            }
        }

        /// <summary>
        /// Order matters here. Settings and data migration run before anything reads settings, and
        /// the mutex check comes before database or client work. Handlers are registered after
        /// base.OnStartup, culture is set before the splash and views, and the database is ready
        /// before the licence step, whose owner fallback reads the taxpayer table.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            // Migracja user.config ze starej nazwy i przeniesienie ustawien (Upgrade).
            var migracjaKomunikaty = new List<string>();
            // Messages from the rename migration are collected now and written only later, once
            // LogStartup is being used.
            AppDataPaths.MigrujUserConfigZeStarejNazwy(migracjaKomunikaty.Add);
            try
            {
                // UstawieniaPrzeniesione requests copying user settings from a previous settings
                // version. Upgrade does the copy, and clearing the flag makes it happen once.
                if (Desktop2.Properties.Settings.Default.UstawieniaPrzeniesione)
                {
                    Desktop2.Properties.Settings.Default.Upgrade();
                    Desktop2.Properties.Settings.Default.UstawieniaPrzeniesione = false;
                    Desktop2.Properties.Settings.Default.Save();
                }
            }
            catch { }
            // Jednorazowe wlaczenie opcji domyslnie wlaczonych w nowszej wersji
            // (flaga backfill per opcja, aby nie nadpisywac pozniejszych zmian uzytkownika).
            try
            {
                // The Backfill flag ensures the option is switched on only once; if the user turns
                // it off later, the flag stays true and that choice is kept.
                if (!Desktop2.Properties.Settings.Default.BackfillEdycjaInline)
                {
                    Desktop2.Properties.Settings.Default.EdycjaInlinePozycji = true;
                    Desktop2.Properties.Settings.Default.BackfillEdycjaInline = true;
                    Desktop2.Properties.Settings.Default.Save();
                }
            }
            catch { }
            try
            {
                // In portable mode the backfill flag stays unset, so this check repeats at each
                // portable start without changing the option.
                if (!Desktop2.Properties.Settings.Default.BackfillAktualizacjaOnline && !AppDataPaths.TrybPortable)
                {
                    Desktop2.Properties.Settings.Default.AktualizacjaOnline = true;
                    Desktop2.Properties.Settings.Default.BackfillAktualizacjaOnline = true;
                    Desktop2.Properties.Settings.Default.Save();
                }
            }
            catch { }


            // Migracja danych z poprzedniej wersji programu (FVAT2026 -> FVAT2027).
            var migracjaLegacyKomunikaty = new List<string>();
            var oknoStartStan = new List<string>();
            // Records whether the old and new data roots exist before MigrateFromPreviousVersion
            // runs, so the startup log shows the starting state.
            try { oknoStartStan.Add("OknoStart migracja: LegacyRoot(FVAT2026) istnieje=" + Directory.Exists(AppDataPaths.LegacyRoot) + ", Root(FVAT2027) istnieje=" + Directory.Exists(AppDataPaths.Root)); }
            catch { }
            Desktop2.Helpers.AppDataPaths.MigrateFromPreviousVersion(oknoStartStan.Add);
            // DataDirectory, which |DataDirectory| in connection strings resolves to, points at
            // the program folder.
            System.AppDomain.CurrentDomain.SetData("DataDirectory", System.AppDomain.CurrentDomain.BaseDirectory);

            // PERF: hook do rozliczania zapytan SQL per tabela (wolne >=150 ms rejestrowane w logu).
            FakturaDBContext.PerfSqlLog = PerfSqlZlicz;
            // PERF-TRACK: log stosu (ramki projektu) przy pierwszej encji Dokument w trackerze.
            FakturaDBContext.PerfTrackedLog = (ctx, stos) =>
            {
                // Keeps up to eight stack lines that mention Desktop2 and strips the "at
                // Desktop2." prefix to shorten them.
                var projektowy = System.Linq.Enumerable.Select(System.Linq.Enumerable.Take(System.Linq.Enumerable.Where(stos.Split('\n'), x => x.IndexOf("Desktop2", System.StringComparison.Ordinal) >= 0), 8), x => x.Trim().Replace("at Desktop2.", ""));
                LogStartup("PERF-TRACK: 1. encja Dokument w trackerze [" + ctx + "] <- " + string.Join(" <- ", projektowy));
            };

            // Data-source settings are initialized before the first FakturaDBContext is created
            // further down.
            Desktop2.Helpers.UstawieniaZrodlaDanych.Init();
            SetIE11EmulationMode();
            LogStartup("Start aplikacji.");
            foreach (var k in migracjaKomunikaty) LogStartup("MIGRACJA: " + k);
            foreach (var k in oknoStartStan) LogStartup("MIGRACJA: " + k);
            try
            {
                // Rejestracja wbudowanych palet motywow i ukrycie niedostepnych motywow w selektorze.
                DevExpress.Xpf.Core.Theme.CachePaletteThemes = true;
                DevExpress.Xpf.Core.Theme.RegisterPredefinedPaletteThemes();

                UsunNiedostepneMotywy();
            }
            catch (Exception ex)
            {
                LogStartup("Rejestracja palet/filtr motywow: " + ex.Message);
            }

            // The Global\ prefix makes the name visible to all sessions on the machine, so one
            // instance per edition runs machine-wide. Portable copies add the folder hash, which
            // lets copies in different folders run side by side.
            var mutexName = @"Global\FakturaVAT2027_" + GlobalVar.NazwaEdycji + "_SingleInstance";
            if (AppDataPaths.TrybPortable)
                mutexName += "_" + HashKatalogu(AppContext.BaseDirectory);
            bool createdNew;
            try
            {
                // With initiallyOwned true the creator owns the mutex until OnExit releases it;
                // createdNew false means another process already holds the name.
                _singleInstanceMutex = new Mutex(true, mutexName, out createdNew);
            }
            catch (UnauthorizedAccessException)
            {
                // The mutex already exists in another user's session, so another instance runs.
                createdNew = false;
            }

            // Second instance: the user is told, the app shuts down, and the method returns before
            // the database, handlers or client start. _isPrimaryInstance stays false, so OnExit
            // neither releases the mutex nor backs up.
            if (!createdNew)
            {
                LogStartup("Inna instancja aplikacji jest juz uruchomiona (" + GlobalVar.NazwaEdycji + "). Zamykanie.");
                string tytulEdycji = "Faktura VAT 2027 " + GlobalVar.NazwaEdycji;
                Desktop2.Helpers.Komunikaty.Informacja($"Program {tytulEdycji} jest już uruchomiony.", tytulEdycji);
                Shutdown();
                return;
            }

            _isPrimaryInstance = true;



            // Zapis sciezki programu dla KSeF Client i uruchomienie klienta w tle.
            if (!AppDataPaths.TrybPortable)
            {
                try
                {
                    // Writes this executable's full path, followed by CRLF, into fvatnet_path.txt
                    // in a fixed folder, creating the folder first. Errors are logged and startup
                    // continues.
                    string kskefPath = "C:\\DALNEMEX\\KSEF2027";
                    if (!Directory.Exists(kskefPath))
                        Directory.CreateDirectory(kskefPath);
                    File.WriteAllText(Path.Combine(kskefPath, "fvatnet_path.txt"),
                        Process.GetCurrentProcess().MainModule!.FileName + "\r\n");
                }
                catch (Exception pathEx)
                {
                    LogStartup($"Zapis fvatnet_path.txt: {pathEx.Message}");
                }

                // Sprawdzenie aktualizacji i uruchomienie KSeF Client w tle.
                _ = System.Threading.Tasks.Task.Run(async () =>
                {
                    try
                    {
                        var ksefClient = new Integrations.KSeF.KSeFClientService();
                        await ksefClient.CheckAndUpdateClientAsync();
                        if (!ksefClient.IsClientRunning())
                            LogStartup(ksefClient.LaunchClient()
                                ? "KSeF Client uruchomiony przy starcie."
                                : "KSeF Client NIE uruchomiony - szczegoly we wpisach 'KSeF launch/update' powyzej.");
                        else
                            LogStartup("KSeF Client juz dziala - start pominiety.");
                    }
                    catch (Exception ex)
                    {
                        LogStartup($"KSeF Client start: {ex.Message}");
                    }
                });
            }
            else
            {
                // Tryb portable nie zawiera dodatku KSeF Client w instalacji.
                LogStartup("Tryb portable - KSeF Client pominiety (nie wchodzi w sklad wersji przenosnej).");
            }

            // Shell-readiness and legacy-import prompt flags are reset at every start, before any
            // window exists.
            GlobalVar.IsMainWindowShellReady = false;
            GlobalVar.LegacyImportPromptShown = false;
            GlobalVar.LegacyImportPromptScheduled = false;

            // Exceptions from any thread are marshalled synchronously onto the UI thread, where
            // Shutdown and message boxes can run. A non-Exception object is wrapped in a new
            // Exception that carries its text.
            AppDomain.CurrentDomain.UnhandledException += (s, ex) =>
            {
                var fatal = ex.ExceptionObject as Exception ?? new Exception(ex.ExceptionObject?.ToString() ?? "Unknown AppDomain exception");
                this.Dispatcher.Invoke(() => this.HandleFatalError("APPDOMAIN_FATAL", fatal));
            };

            base.OnStartup(e);
            LogStartup("base.OnStartup zakonczony.");

            // Okna dokumentow otwierane przez WindowedDocumentUIService dostaja wspolny
            // selektor stylu okna, jesli widok nie ustawil wlasnego.
            EventManager.RegisterClassHandler(typeof(UserControl), FrameworkElement.LoadedEvent,
                new RoutedEventHandler((s, _) =>
                {
                    // Runs for every UserControl that loads anywhere in the app. Each
                    // WindowedDocumentUIService behaviour on it gets the shared
                    // SelektorStyluOknaWidoku selector, but only when the resource exists and the
                    // service has neither a selector nor a WindowStyle of its own.
                    if (s is not UserControl uc) return;
                    if (Application.Current.Resources["SelektorStyluOknaWidoku"] is not System.Windows.Controls.StyleSelector selector) return;
                    foreach (var behavior in DevExpress.Mvvm.UI.Interactivity.Interaction.GetBehaviors(uc))
                    {
                        if (behavior is WindowedDocumentUIService winDocSvc &&
                            winDocSvc.WindowStyleSelector == null &&
                            winDocSvc.WindowStyle == null)
                        {
                            winDocSvc.WindowStyleSelector = selector;
                        }
                    }
                }));
            LogStartup("Encoding/CustomTemplate start.");

            // Ribbon w oknach: w dialogach modalnych minimalizowany, w widokach okna glownego
            // sposob laczenia z ribbonem glownym wg ustawien, w oknach podrzednych widocznosc
            // powiazana z ustawieniem UkryjRibbonWOknach i przycisk menu opcji w naglowku okna.
            EventManager.RegisterClassHandler(typeof(DevExpress.Xpf.Ribbon.RibbonControl), FrameworkElement.LoadedEvent,
                new RoutedEventHandler((s, _) =>
                {
                    // Runs for every RibbonControl on load and applies rules keyed on the hosting
                    // window. Ribbons in dialogs and modal child windows are minimized, ribbons in
                    // the main window get an MDI merge style, and ribbons in child windows get a
                    // visibility binding and menu buttons.
                    if (s is not DevExpress.Xpf.Ribbon.RibbonControl rc) return;

                    var win = Window.GetWindow(rc);
                    // A DXDialogWindow, or an owned non-main window while the thread is in a modal
                    // loop, counts as a dialog. Minimizing is posted at Normal priority, so it
                    // applies after the current Loaded handling has finished.
                    if (win is DevExpress.Xpf.Core.DXDialogWindow ||
                        (win != null && win.Owner != null && !OknaHelper.CzyOknoGlowne(win) && System.Windows.Interop.ComponentDispatcher.IsThreadModal))
                    {
                        rc.Dispatcher.BeginInvoke((System.Action)(() => rc.IsMinimized = true),
                            System.Windows.Threading.DispatcherPriority.Normal);
                    }

                    if (win != null && OknaHelper.CzyOknoGlowne(win) && rc.Name != "ribbonGlowny")
                    {
                        // widok otwarty wewnatrz DokumentView ma osobny tryb laczenia
                        bool wZakladce = false;
                        // Climbs visual parents, falling back to logical parents where no visual
                        // one exists, to find an enclosing DokumentView.
                        for (DependencyObject c = rc; c != null; c = System.Windows.Media.VisualTreeHelper.GetParent(c) ?? LogicalTreeHelper.GetParent(c))
                        {
                            if (c is Views.DokumentView) { wZakladce = true; break; }
                        }
                        // Inside a DokumentView tab the ribbon merges only while its child is
                        // active. Otherwise RibbonWewnatrzOkna true keeps it inside the view
                        // (Never), and false always merges it into the main ribbon.
                        rc.MDIMergeStyle = wZakladce
                            ? DevExpress.Xpf.Bars.MDIMergeStyle.WhenChildActivated
                            : (Desktop2.Properties.Settings.Default.RibbonWewnatrzOkna
                                ? DevExpress.Xpf.Bars.MDIMergeStyle.Never
                                : DevExpress.Xpf.Bars.MDIMergeStyle.Always);
                    }

                    if (win != null && !OknaHelper.CzyOknoGlowne(win))
                    {
                        // Widocznosc ribbonu wiazana z UkryjRibbonWOknach tylko wtedy, gdy nie ma
                        // innego bindingu (lub jest juz ten sam).
                        var visBind = BindingOperations.GetBindingBase(rc, UIElement.VisibilityProperty);
                        bool menuPodedytoz = visBind is Binding vb
                            && vb.Path != null
                            && vb.Path.Path == "UkryjRibbonWOknach";
                        if (visBind == null || menuPodedytoz)
                        {
                            // The inverse converter makes UkryjRibbonWOknach true collapse the
                            // ribbon. IsMinimized is bound to the same setting only when the
                            // ribbon's title bar is not Visible.
                            rc.SetBinding(UIElement.VisibilityProperty, new Binding("UkryjRibbonWOknach")
                            {
                                Source = Desktop2.Properties.Settings.Default,
                                Converter = new DevExpress.Mvvm.UI.BooleanToVisibilityConverter { Inverse = true }
                            });
                            if (rc.RibbonTitleBarVisibility != DevExpress.Xpf.Ribbon.RibbonTitleBarVisibility.Visible)
                            {
                                rc.SetBinding(DevExpress.Xpf.Ribbon.RibbonControl.IsMinimizedProperty, new Binding("UkryjRibbonWOknach")
                                {
                                    Source = Desktop2.Properties.Settings.Default
                                });
                            }
                        }

                        // Przyciski menu opcji dodatkowych w naglowku i na pasku narzedzi okna.
                        if (win is DevExpress.Xpf.Core.ThemedWindow tw &&
                            rc.ApplicationMenu is DevExpress.Xpf.Ribbon.ApplicationMenu am)
                        {
                            // The MenuOpcjiHeader tag shows the buttons were already added, so a
                            // window whose ribbon loads again gets no duplicates; the toolbar twin
                            // is added in the same step.
                            bool juzJest = tw.HeaderItems.OfType<DevExpress.Xpf.Core.SimpleButton>()
                                .Any(hb => "MenuOpcjiHeader".Equals(hb.Tag));
                            if (!juzJest)
                            {
                                var przyciskHeader = UtworzPrzyciskMenuOkna(am, "MenuOpcjiHeader", hamburger: true);
                                tw.HeaderItems.Add(przyciskHeader);

                                var przyciskToolbar = UtworzPrzyciskMenuOkna(am, "MenuOpcjiToolbar", hamburger: false);
                                tw.ToolbarItems.Add(przyciskToolbar);
                            }
                        }
                    }
                    else if (win != null && OknaHelper.CzyOknoGlowne(win))
                    {
                        // The main ribbon itself is left untouched.
                        if (rc.Name == "ribbonGlowny") return;

                        // ribbon przeniesiony do okna glownego: usun binding z okna podrzednego
                        var visBind = BindingOperations.GetBindingBase(rc, UIElement.VisibilityProperty);
                        // A view moved into the main window keeps the binding it got in a child
                        // window. Both that visibility binding and an IsMinimized binding on the
                        // same path are cleared, so the ribbon shows normally there.
                        if (visBind is Binding visUk && visUk.Path != null && visUk.Path.Path == "UkryjRibbonWOknach")
                        {
                            rc.ClearValue(UIElement.VisibilityProperty);

                            if (BindingOperations.GetBindingBase(rc, DevExpress.Xpf.Ribbon.RibbonControl.IsMinimizedProperty) is Binding miniUk
                                && miniUk.Path != null && miniUk.Path.Path == "UkryjRibbonWOknach")
                            {
                                rc.ClearValue(DevExpress.Xpf.Ribbon.RibbonControl.IsMinimizedProperty);
                            }
                        }

                        // bez innych bindingow minimalizacja ribbonu wg UkryjRibbonWOknach
                        if (visBind == null
                            && rc.RibbonTitleBarVisibility != DevExpress.Xpf.Ribbon.RibbonTitleBarVisibility.Visible
                            && BindingOperations.GetBindingBase(rc, DevExpress.Xpf.Ribbon.RibbonControl.IsMinimizedProperty) == null)
                        {
                            // Reached only when visibility had no binding at load and IsMinimized
                            // has none either. A ribbon that has just lost its child-window
                            // binding had a non-null visBind, so it is skipped here.
                            rc.SetBinding(DevExpress.Xpf.Ribbon.RibbonControl.IsMinimizedProperty, new Binding("UkryjRibbonWOknach")
                            {
                                Source = Desktop2.Properties.Settings.Default
                            });
                        }
                    }
                }));

            // Zamykanie widokow listy klawiszem Esc - w GLOWNYM oknie zamyka aktywna zakladke
            // listy, w innym oknie zamyka okno z widokiem listy. Esc w polu edycji zostaje dla edytora.
            EventManager.RegisterClassHandler(typeof(ThemedWindow), UIElement.PreviewKeyDownEvent,
                new System.Windows.Input.KeyEventHandler((s, ke) =>
                {
                    // The preview phase reaches the window before focused controls see the key,
                    // hence the explicit editor check.
                    if (ke.Key != Key.Escape || ke.Handled) return;
                    if (s is not Window w) return;
                    if (FokusWEdytorze()) return;

                    // In the main window, Esc closes the active tab only when focus is inside a
                    // list view and the active document is a list; otherwise the key passes on
                    // unhandled.
                    if (OknaHelper.CzyOknoGlowne(w))
                    {
                        if (FokusWWidokuListy() && ZamknijAktywnaZakladkeListy(w))
                            ke.Handled = true;
                        return;
                    }

                    // Other windows close only when the first user control found inside them is a
                    // list view.
                    if (!OknoZawieraWidokListy(w)) return;

                    ke.Handled = true;
                    w.Close();
                }));

            EventManager.RegisterClassHandler(typeof(ThemedWindow), FrameworkElement.LoadedEvent,
                new RoutedEventHandler((s, _) =>
                {
                    // Restores and saves size and position for non-main windows, once per window
                    // through PersystencjaOkien's attached flag. Windows opened during a modal
                    // loop are skipped, except print previews, which are recognised by a type name
                    // containing DocumentPreview.
                    if (s is not Window w ||
                        OknaHelper.CzyOknoGlowne(w) ||
                        PersystencjaOkien.GetPodpieto(w)) return;

                    bool quickPrintPreview = w.GetType().Name.Contains("DocumentPreview");
                    if (!quickPrintPreview && System.Windows.Interop.ComponentDispatcher.IsThreadModal)
                        return;

                    // Edit windows are marked as hooked and skipped, so their later Loaded events
                    // return early without persistence.
                    if (!quickPrintPreview && StylOknaWidokuSelector.CzyOknoEdycyjne(StylOknaWidokuSelector.NazwaWidokuWOknie(w)))
                    {
                        PersystencjaOkien.SetPodpieto(w, true);
                        return;
                    }

                    // All print previews share one key. Other windows get theirs from KluczOkna
                    // and are skipped if it returns none.
                    string? klucz = quickPrintPreview ? "PodgladWydruku" : PersystencjaOkien.KluczOkna(w);
                    if (string.IsNullOrEmpty(klucz)) return;

                    PersystencjaOkien.SetPodpieto(w, true);

                    // Przywroc poprzedni rozmiar i pozycje; podglad wydruku bez zapisanego
                    // stanu dostaje duze okno na srodku ekranu.
                    if (!PersystencjaOkien.Przywroc(w, klucz) && quickPrintPreview)
                    {
                        // Runs when Przywroc restored nothing for a print preview: the window is
                        // centred in the work area at the large size. For example, a 1600x900
                        // window in a 1920x1040 work area starting at 0,0 gets Left 160 and Top
                        // 70.
                        w.WindowState = WindowState.Normal;
                        w.Width = RozmiarOkna.DuzeSzerokosc;
                        w.Height = RozmiarOkna.DuzeWysokosc;
                        var pracaEkranu = SystemParameters.WorkArea;
                        w.Left = pracaEkranu.Left + (pracaEkranu.Width - w.Width) / 2;
                        w.Top = pracaEkranu.Top + (pracaEkranu.Height - w.Height) / 2;
                    }

                    // klucz is captured, so on closing the state is saved under the same key it
                    // was restored from.
                    w.Closing += (sn, ev) => PersystencjaOkien.Zapisz(w, klucz);
                }));

            // Po zamknieciu lub ukryciu okna podrzednego aktywuj okno wlasciciela (lub glowne).
            EventManager.RegisterClassHandler(typeof(ThemedWindow), FrameworkElement.LoadedEvent,
                new RoutedEventHandler((s, _) =>
                {
                    // Hooked once per non-main window through AktywacjaPodpietaProperty, and never
                    // for windows opened during a modal loop. The flag is set before the modal
                    // check, so such a window stays unhooked on later loads too.
                    if (s is not Window w ||
                        OknaHelper.CzyOknoGlowne(w)) return;
                    if ((bool)w.GetValue(AktywacjaPodpietaProperty)) return;

                    w.SetValue(AktywacjaPodpietaProperty, true);

                    // Okna otwierane modalnie pomijamy.
                    if (System.Windows.Interop.ComponentDispatcher.IsThreadModal)
                        return;

                    // Does nothing during shutdown or when the owner (or else the main window) is
                    // not loaded or visible. The check repeats inside the call posted at
                    // ApplicationIdle, since state can change before it runs; an already active or
                    // minimized target is left as it is.
                    Action<Window> przywrocFokus = okno =>
                    {
                        if (_zamykanieAplikacji) return;
                        Window? cel = okno?.Owner
                            ?? System.Windows.Application.Current?.MainWindow;
                        if (cel == null || !cel.IsLoaded || !cel.IsVisible)
                            return;

                        okno.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            try
                            {
                                if (!cel.IsLoaded || !cel.IsVisible || cel.IsActive)
                                    return;
                                if (cel.WindowState == WindowState.Minimized)
                                    return;
                                cel.Activate();
                            }
                            catch
                            {
                            }
                        }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                    };

                    // Closing and hiding both call the same action. If a window is hidden and then
                    // closed, the second call finds the target already active and returns early.
                    w.Closed += (sn, ev) => przywrocFokus(sn as Window);
                    w.IsVisibleChanged += (sn, ev) =>
                    {
                        if (!(bool)ev.NewValue)
                            przywrocFokus(sn as Window);
                    };
                }));

            EventManager.RegisterClassHandler(typeof(ThemedWindow), UIElement.KeyDownEvent,
                new System.Windows.Input.KeyEventHandler((s, e) =>
                {
                    // Bubbling KeyDown on non-main windows: if nothing below marked Esc handled,
                    // the window closes. This covers windows the preview handler leaves open, such
                    // as those without a list view.
                    if (s is not Window w ||
                        OknaHelper.CzyOknoGlowne(w) ||
                        e.Handled ||
                        e.Key != Key.Escape) return;

                    e.Handled = true;
                    w.Close();
                }));

            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

            // Creates the custom invoice template when it does not exist yet.
            Reports.CustomInvoiceTemplateService.EnsureTemplateExists();

            // The Jezyk setting maps to an interface culture, and any other value, including an
            // empty one, uses pl-PL. Formatting stays Polish in every case.
            switch (Desktop2.Properties.Settings.Default.Jezyk)
            {
                case "angielski": ApplyApplicationCulture("en-US"); break;
                case "niemiecki": ApplyApplicationCulture("de-DE"); break;
                case "francuski": ApplyApplicationCulture("fr-FR"); break;
                case "czeski":    ApplyApplicationCulture("cs-CZ"); break;
                case "hiszpanski":ApplyApplicationCulture("es-ES"); break;
                case "ukrainski": ApplyApplicationCulture("uk-UA"); break;
                default:          ApplyApplicationCulture(KulturaFormatowania); break;
            }
            LogStartup("Culture skonfigurowana, splash start.");

            // Splash pokazuje sie przed inicjalizacja bazy (licencja z pamieci podrecznej).
            try
            {
                var asmVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                StartSplash.VersionText = asmVersion != null
                    ? $"{asmVersion.Major}.{asmVersion.Minor}.{asmVersion.Build}"
                    : "";
                // Uses the cached licence, so the splash appears without waiting for the full
                // check. Owner text falls back from the licence owner name to the first taxpayer
                // name in the database, then NIP, then the demo resource text.
                var startupLicense = LicenseService.Instance.GetCachedLicenseForStartup();
                if (startupLicense != null && startupLicense.IsActive)
                {
                    string owner = startupLicense.NazwaWlasciciela;
                    if (string.IsNullOrEmpty(owner))
                    {
                        try
                        {
                            using (var ctx = new FakturaDBContext())
                                owner = ctx.Podatnicy.Select(p => p.Name).FirstOrDefault();
                        }
                        catch { }
                    }
                    StartSplash.LicenseOwner = !string.IsNullOrEmpty(owner)
                        ? owner
                        : (!string.IsNullOrEmpty(startupLicense.NIP) ? startupLicense.NIP : Desktop2.Properties.Resources.Splash_WersjaDemo);
                }
                else
                {
                    StartSplash.LicenseOwner = Desktop2.Properties.Resources.Splash_WersjaDemo;
                }
                DevExpress.Xpf.Core.DXSplashScreen.Show<StartSplash>();
            }
            catch { /* fallback gdyby splash nie zadzialal */ }

            LogStartup("Splash pokazany, przed Database.Initialize.");

            // Gives the data layer the current user id lazily, so each call reflects whoever is
            // signed in at that moment.
            FakturaData.FakturaDBContext.AktualnyUzytkownikProvider =
                () => Desktop2.Helpers.SesjaUzytkownika.Current?.UzytkownikID;

            try
            {
                // All setup steps share one context and run in this order; a throw in any of them
                // skips the rest and goes to the catch below. Each step is followed by a log line,
                // so a stall can be located in the startup log.
                using (var ctx = new FakturaData.FakturaDBContext())
                {
                    FakturaData.FakturaDbBootstrap.EnsureDatabase(ctx);
                    LogStartup("FakturaDbBootstrap.EnsureDatabase zakonczone (Migrate+WAL+Seed).");

                    FakturaData.FakturaDBContext.EnsureSposobyRozliczenia(ctx);
                    LogStartup("EnsureSposobyRozliczenia zakonczone.");

                    FakturaData.FakturaDBContext.EnsureRodzajPodatnikaNazwy(ctx);
                    LogStartup("EnsureRodzajPodatnikaNazwy zakonczone.");

                    FakturaData.FakturaDBContext.EnsureSlownikiNazwyParytet(ctx);
                    LogStartup("EnsureSlownikiNazwyParytet zakonczone.");

                    FakturaData.FakturaDBContext.EnsureSzablonyEmailDomyslne(ctx);
                    LogStartup("EnsureSzablonyEmailDomyslne zakonczone.");
                    if (Desktop2.Properties.Settings.Default.MailPrzypomnieniaWlaczone)
                    {
                        // Posted at ApplicationIdle, so the reminders check waits until the
                        // startup work queued on the UI thread has finished.
                        Dispatcher.BeginInvoke(new Action(Desktop2.Views.PrzypomnieniaWindow.SprawdzIPokaz),
                            System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                    }

                    // Tryb testowy: --edytuj-szablon otwiera Konfiguracje ze slownikiem szablonow e-mail.
                    if (Environment.GetCommandLineArgs().Any(a => string.Equals(a, "--edytuj-szablon", System.StringComparison.OrdinalIgnoreCase)))
                        OtworzSzablonyEmailDlaTestu(0);

                    FakturaData.FakturaDBInitializer.UzupelnijKraje(ctx);
                    LogStartup("UzupelnijKraje zakonczone.");

                    FakturaData.FakturaDBContext.EnsureDocumentTypes(ctx);
                    LogStartup("EnsureDocumentTypes zakonczone.");

                    FakturaData.FakturaDBContext.EnsurePaymentTypes(ctx);
                    LogStartup("EnsurePaymentTypes zakonczone.");

                    FakturaData.FakturaDBContext.EnsureTypyWezwania(ctx);
                    LogStartup("EnsureTypyWezwania zakonczone.");

                    FakturaData.FakturaDBContext.EnsureProfileUprawnien(ctx);
                    LogStartup("EnsureProfileUprawnien zakonczone.");

                    FakturaData.FakturaDBContext.EnsureZrodlaDanychWspierane(ctx);
                    LogStartup("EnsureZrodlaDanychWspierane zakonczone.");
                }
                LogStartup("Inicjalizacja bazy zakonczona sukcesem.");
            }
            catch (Exception dbEx)
            {
                // For a remote database the user may switch back to local, which clears
                // BazaProvider; the program then asks for a restart and shuts down. Declining, or
                // a failure with a local database, ends in HandleFatalError.
                LogStartup("Inicjalizacja bazy zakonczona bledem krytycznym.");
                // Przy bazie zdalnej propozycja powrotu na lokalna baze danych.
                if (!FakturaData.DataSourceConfig.IsLocal)
                {
                    try { DevExpress.Xpf.Core.DXSplashScreen.Close(); } catch { }
                    if (Desktop2.Helpers.Komunikaty.Pokaz(
                        "Nie udało się połączyć ze zdalną bazą danych:\n" + dbEx.Message + "\n\n" +
                        "Przełączyć program z powrotem na lokalną bazę danych?\n" +
                        "(Ustawienia serwera pozostaną zapisane - można je poprawić w Konfiguracji.)",
                        "Faktura VAT 2027",
                        System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Error)
                        == System.Windows.MessageBoxResult.Yes)
                    {
                        Desktop2.Properties.Settings.Default.BazaProvider = "";
                        Desktop2.Properties.Settings.Default.Save();
                        Desktop2.Helpers.Komunikaty.Informacja("Przełączono na lokalną bazę danych. Uruchom program ponownie.", "Faktura VAT 2027");
                        Shutdown();
                        return;
                    }
                }
                HandleFatalError("DB_INIT", dbEx);
                return;
            }

            LogStartup("Przed CheckLicense (sieć belvetro.pl).");
            // Full licence check, logged before and after so its duration shows in the startup
            // log; its state is copied into GlobalVar.
            var lic = LicenseService.Instance.CheckLicense();
            LogStartup("Po CheckLicense.");
            GlobalVar.IsLicensed = lic.IsActive;
            GlobalVar.LicenseDaysLeft = lic.DniDoKoncaDemo;

            // Brak licencji i NIP = pierwsze uruchomienie: okno rejestracji programu;
            // bez rejestracji program sie nie uruchamia.
            if (!lic.IsActive &&
                string.IsNullOrEmpty(lic.NIP))
            {
                // No active licence and no NIP counts as a first run. Registration is shown
                // modally, and the process exits with code 0 if registration is not completed.
                try { DevExpress.Xpf.Core.DXSplashScreen.Close(); } catch { }

                // OnExplicitShutdown stops the app from ending when this window closes, since WPF
                // makes the first window MainWindow. Mode and MainWindow are restored right after,
                // so the real main window takes over.
                ShutdownMode = ShutdownMode.OnExplicitShutdown;
                var oknoRejestracji = new ThemedWindow
                {
                    Title = "Faktura VAT 2027 - Rejestracja programu",
                    SizeToContent = SizeToContent.WidthAndHeight,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    ShowInTaskbar = true,
                    Content = new Views.LicencjonowanieView()
                };
                bool zarejestrowano = oknoRejestracji.ShowDialog() ?? false;
                ShutdownMode = ShutdownMode.OnMainWindowClose;
                if (MainWindow == oknoRejestracji)
                    MainWindow = null;

                // Read again because completing the registration can change the current licence.
                lic = LicenseService.Instance.CurrentLicense;
                GlobalVar.IsLicensed = lic.IsActive;
                GlobalVar.LicenseDaysLeft = lic.DniDoKoncaDemo;
                if (!zarejestrowano)
                {
                    Environment.Exit(0);
                    return;
                }
            }

            var version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            StartSplash.VersionText = version != null
                ? $"{version.Major}.{version.Minor}.{version.Build}"
                : "";

            // The splash owner is recomputed from the checked licence: owner name, first taxpayer
            // name, NIP or empty text. An inactive licence shows WERSJA DEMO.
            if (lic.IsActive)
            {
                string owner = lic.NazwaWlasciciela;
                if (string.IsNullOrEmpty(owner))
                {
                    try
                    {
                        LogStartup("Przed SELECT Podatnicy (owner name fallback).");
                        using (var ctx = new FakturaData.FakturaDBContext())
                            owner = ctx.Podatnicy.Select(p => p.Name).FirstOrDefault();
                        LogStartup("Po SELECT Podatnicy.");
                    }
                    catch { }
                }
                if (string.IsNullOrEmpty(owner))
                    owner = lic.NIP ?? "";
                StartSplash.LicenseOwner = owner;
            }
            else
            {
                StartSplash.LicenseOwner = "WERSJA DEMO";
            }

            try
            {
                // Shown again only if it was closed, for example by the registration window.
                if (!DevExpress.Xpf.Core.DXSplashScreen.IsActive)
                    DevExpress.Xpf.Core.DXSplashScreen.Show<StartSplash>();
            }
            catch { }

            // Wstepne ladowanie danych dashboardu w tle.
            System.Threading.Tasks.Task.Run(() =>
            {
                // Dashboard data preloads on the thread pool; failures go to the crash log without
                // stopping startup.
                try { Desktop2.ViewModels.DashboardDataLoader.Preload(); LogStartup("Preload dashboard zakonczony."); }
                catch (Exception ex) { LogCrash("DASHBOARD_PRELOAD", ex); }
            });
            // Rozgrzewka DokumentView na osobnym watku STA, aby pierwsze otwarcie dokumentu
            // bylo szybsze.
            var rozgrz = new System.Threading.Thread(() =>
            {
                try
                {
                    var sw = System.Diagnostics.Stopwatch.StartNew();
                    // The view is built and laid out at 1600x900 off the UI thread, and the
                    // elapsed time is logged.
                    var widok = new Desktop2.Views.DokumentView();
                    widok.Measure(new System.Windows.Size(1600, 900));
                    widok.Arrange(new System.Windows.Rect(0, 0, 1600, 900));
                    LogStartup("PERF: rozgrzewka DokumentView (watek tla) - " + sw.ElapsedMilliseconds + " ms, elementy zbudowane i zmierzone.");
                    // Shuts down the dispatcher that belongs to this warm-up thread.
                    System.Windows.Threading.Dispatcher.CurrentDispatcher.InvokeShutdown();
                }
                catch (Exception ex)
                {
                    LogStartup("PERF: rozgrzewka DokumentView NIEUDANA (ignoruje) - " + ex.GetType().Name + ": " + ex.Message);
                }
            });
            // WPF elements need an STA thread. As a low-priority background thread it never keeps
            // the process alive at exit.
            rozgrz.SetApartmentState(System.Threading.ApartmentState.STA);
            rozgrz.IsBackground = true;
            rozgrz.Priority = System.Threading.ThreadPriority.BelowNormal;
            rozgrz.Start();
            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    // Fetches the news page with a 5-second timeout and caches it as
                    // news_cache.html in the log folder; any failure leaves the previous cache as
                    // it was.
                    using (var hc = new System.Net.Http.HttpClient())
                    {
                        hc.Timeout = System.TimeSpan.FromSeconds(5);
                        var html = hc.GetStringAsync("https://www.dalnemex.net/panel/news.html").GetAwaiter().GetResult();
                        System.IO.File.WriteAllText(System.IO.Path.Combine(GetLogDirectoryPath(), "news_cache.html"),
                            html, new System.Text.UTF8Encoding(false));
                        LogStartup("News.html cache zapisany.");
                    }
                }
                catch { }
            });
            System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    // Creates one WebView2 environment with its user data in WebView2Data and
                    // shares it through DashboardView.SharedWebView2Env. The null first argument
                    // lets WebView2 find the installed runtime.
                    var dataDir = Desktop2.Helpers.AppDataPaths.WebView2Data;
                    System.IO.Directory.CreateDirectory(dataDir);
                    Desktop2.Views.DashboardView.SharedWebView2Env =
                        await Microsoft.Web.WebView2.Core.CoreWebView2Environment.CreateAsync(null, dataDir);
                    LogStartup("WebView2 environment gotowy.");
                }
                catch { }
            });

            // Drukarka fiskalna.
            try
            {
                // Applies the fiscal printer settings and logs the name of the printer now
                // current; errors are only logged.
                Integrations.FiscalPrinter.FiscalPrinterFactory.ZastosujUstawienia();
                LogStartup("Drukarka fiskalna: " + Integrations.FiscalPrinter.FiscalPrinterManager.Instance.Current.PrinterName);
            }
            catch (Exception fpEx)
            {
                LogStartup("Drukarka fiskalna: blad inicjalizacji - " + fpEx.Message);
            }

            LogStartup("OnStartup zakonczony.");
        }

        /// <summary>
        /// Writes a DWORD of 11001, named after this executable's file name, under the current
        /// user's FEATURE_BROWSER_EMULATION key, creating the key if it is missing; errors are
        /// ignored.
        /// </summary>
        private static void SetIE11EmulationMode()
        {
            try
            {
                string appName = Path.GetFileName(Process.GetCurrentProcess().MainModule!.FileName);
                using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
                    @"SOFTWARE\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION", true)
                    ?? Microsoft.Win32.Registry.CurrentUser.CreateSubKey(
                    @"SOFTWARE\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION");
                key?.SetValue(appName, 11001, Microsoft.Win32.RegistryValueKind.DWord);
            }
            catch { }
        }

        /// <summary>
        /// Visual and Visual3D elements use their visual parent, and other elements, such as
        /// content elements, use their logical parent, because VisualTreeHelper.GetParent accepts
        /// only visuals.
        /// </summary>
        private static DependencyObject RodzicElementu(DependencyObject element)
        {
            return element is Visual || element is System.Windows.Media.Media3D.Visual3D
                ? VisualTreeHelper.GetParent(element)
                : LogicalTreeHelper.GetParent(element);
        }

        /// <summary>
        /// True when the focused element or any ancestor is a WPF text box or a DevExpress editor.
        /// </summary>
        private static bool FokusWEdytorze()
        {
            for (var element = Keyboard.FocusedElement as DependencyObject; element != null; element = RodzicElementu(element))
            {
                if (element is System.Windows.Controls.Primitives.TextBoxBase || element is DevExpress.Xpf.Editors.BaseEdit)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Name-based test: any type name ending in CollectionView, plus three named views, counts
        /// as a list view.
        /// </summary>
        private static bool CzyWidokListy(string nazwaTypu)
        {
            return nazwaTypu.EndsWith("CollectionView")
                || nazwaTypu == "EwidencjaVATView"
                || nazwaTypu == "RejestrPlatnosciView"
                || nazwaTypu == "TerminyPlatnosciView";
        }

        /// <summary>
        /// Walks up from focus, and the nearest UserControl outside a .Views.Common namespace
        /// decides, so shared controls inside a view are looked through. With no such ancestor the
        /// result is false.
        /// </summary>
        private static bool FokusWWidokuListy()
        {
            for (var element = Keyboard.FocusedElement as DependencyObject; element != null; element = RodzicElementu(element))
            {
                if (element is UserControl uc && !(uc.GetType().Namespace ?? "").EndsWith(".Views.Common"))
                    return CzyWidokListy(uc.GetType().Name);
            }
            return false;
        }

        /// <summary>
        /// Finds the tabbed document service registered as tabbedService on the main view model. It
        /// force-closes the active document only when its id or content type marks a list, for
        /// example an id containing CollectionView or content named with a CollectionViewModel
        /// suffix.
        /// </summary>
        private static bool ZamknijAktywnaZakladkeListy(Window mainWindow)
        {
            var kontener = (ZnajdzGlownyViewModel(mainWindow) as DevExpress.Mvvm.ISupportServices)?.ServiceContainer;
            var dokumenty = kontener?.GetService<DevExpress.Mvvm.IDocumentManagerService>("tabbedService", DevExpress.Mvvm.ServiceSearchMode.PreferLocal);
            var aktywny = dokumenty?.ActiveDocument;
            if (aktywny == null)
                return false;

            string id = aktywny.Id?.ToString() ?? "";
            string typ = aktywny.Content?.GetType().Name ?? "";
            bool lista = id.Contains("CollectionView") || typ.EndsWith("CollectionViewModel")
                || id.Contains("EwidencjaVAT") || typ.StartsWith("EwidencjaVAT")
                || id.Contains("RejestrPlatnosci") || typ.StartsWith("RejestrPlatnosci")
                || id.Contains("TerminyPlatnosci") || typ.StartsWith("TerminyPlatnosci");
            if (!lista)
                return false;

            aktywny.Close(true);
            return true;
        }

        /// <summary>
        /// Breadth-first search of the window's visual tree. The first UserControl other than the
        /// root decides the answer, even when it is not a list view.
        /// </summary>
        private static bool OknoZawieraWidokListy(DependencyObject root)
        {
            var kolejka = new Queue<DependencyObject>();
            kolejka.Enqueue(root);
            while (kolejka.Count > 0)
            {
                var element = kolejka.Dequeue();
                if (element != root && element is UserControl uc)
                    return CzyWidokListy(uc.GetType().Name);

                int liczba = VisualTreeHelper.GetChildrenCount(element);
                for (int i = 0; i < liczba; i++)
                    kolejka.Enqueue(VisualTreeHelper.GetChild(element, i));
            }
            return false;
        }

        /// <summary>
        /// Builds a button with a menu glyph that opens the ribbon's application menu as a popup
        /// under it.
        /// </summary>
        private static DevExpress.Xpf.Core.SimpleButton UtworzPrzyciskMenuOkna(DevExpress.Xpf.Ribbon.ApplicationMenu am, string tag, bool hamburger)
        {
            var btn = new DevExpress.Xpf.Core.SimpleButton
            {
                Content = "☰",
                Tag = tag,
                ToolTip = "Menu opcji dodatkowych",
                Padding = new Thickness(8, 0, 8, 0),
                Margin = hamburger ? new Thickness(0, 2, 4, 2) : new Thickness(4, 2, 0, 2),
                FontSize = 14
            };

            // Klik tuz po zamknieciu menu (klik poza popupem) nie otwiera go ponownie.
            var ostatnieZamkniecie = new Stopwatch();
            // Closed restarts the stopwatch. A click on an open menu closes it, and a click within
            // 250 ms after the menu closed is ignored.
            am.Closed += (cs, ce) => ostatnieZamkniecie.Restart();
            btn.Click += (bs, be) =>
            {
                bool wlasnieZamkniete = ostatnieZamkniecie.IsRunning && ostatnieZamkniecie.ElapsedMilliseconds < 250;
                if (am.IsOpen)
                {
                    am.ClosePopup();
                    return;
                }
                if (wlasnieZamkniete)
                    return;
                am.ShowPopup(btn);
            };

            // Visibility depends on both settings through WidocznoscMenuOknaConverter, so at most
            // one of the header and toolbar buttons shows at a time.
            var widocznosc = new MultiBinding { Converter = new WidocznoscMenuOknaConverter(hamburger) };
            widocznosc.Bindings.Add(new Binding("UkryjRibbonWOknach") { Source = Desktop2.Properties.Settings.Default });
            widocznosc.Bindings.Add(new Binding("MenuHamburger") { Source = Desktop2.Properties.Settings.Default });
            btn.SetBinding(UIElement.VisibilityProperty, widocznosc);
            return btn;
        }

        /// <summary>
        /// Applies the theme-dependent look: round corners, saved theme name, font, number format,
        /// theme colours and list style. Colours and list style are reapplied on every theme
        /// change, and the data layer gets a callback that reads the VAT rounding setting at each
        /// use.
        /// </summary>
        private void OnAppStartup_UpdateThemeName(object sender, StartupEventArgs e)
        {
            ThemedWindow.RoundCorners = true;
            ApplicationThemeHelper.UpdateApplicationThemeName();
            FontAplikacji.Zastosuj();
            FormatLiczb.Zastosuj();
            KoloryMotywu.Zastosuj();
            ThemeManager.ApplicationThemeChanged += (s, args) =>
            {
                KoloryMotywu.Zastosuj();
                StylListy.Zastosuj();
            };
            StylListy.Zastosuj();
            FakturaDBContext.ZrodloMetodyVat = () => Desktop2.Properties.Settings.Default.ZaokraglanieKwotVAT;
        }

        /// <summary>
        /// The interface language follows the setting, but CurrentCulture is always pl-PL, both on
        /// this thread and as the default for new threads. For example, angielski gives en-US
        /// interface texts with Polish numbers and dates.
        /// </summary>
        private static void ApplyApplicationCulture(string cultureName)
        {
            // Jezyk interfejsu wg ustawien, formatowanie liczb i dat zawsze polskie.
            var kulturaUI = new CultureInfo(cultureName);
            var kulturaFormatow = new CultureInfo(KulturaFormatowania);
            System.Threading.Thread.CurrentThread.CurrentCulture = kulturaFormatow;
            System.Threading.Thread.CurrentThread.CurrentUICulture = kulturaUI;
            CultureInfo.DefaultThreadCurrentCulture = kulturaFormatow;
            CultureInfo.DefaultThreadCurrentUICulture = kulturaUI;

            if (!_jezykBindingowUstawiony)
            {
                _jezykBindingowUstawiony = true;
                // Makes every FrameworkElement format bindings with pl-PL, because WPF binding
                // formatting uses the element's Language, not CurrentCulture.
                FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement),
                    new FrameworkPropertyMetadata(System.Windows.Markup.XmlLanguage.GetLanguage(kulturaFormatow.IetfLanguageTag)));
            }
        }

        /// <summary>
        /// Shows a menu button only when the ribbon is hidden in windows and MenuHamburger equals
        /// this button's kind. With UkryjRibbonWOknach true and MenuHamburger false, the toolbar
        /// button is visible and the header one collapsed; missing or non-bool values count as
        /// false.
        /// </summary>
        private sealed class WidocznoscMenuOknaConverter : IMultiValueConverter
        {
            private readonly bool _hamburger;

            public WidocznoscMenuOknaConverter(bool hamburger)
            {
                _hamburger = hamburger;
            }

            public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
            {
                bool ukryjRibbon = values.Length > 0 && values[0] is bool u && u;
                bool menuHamburger = values.Length > 1 && values[1] is bool h && h;
                return ukryjRibbon && menuHamburger == _hamburger ? Visibility.Visible : Visibility.Collapsed;
            }

            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
            {
                // One-way converter; converting back is not supported.
                throw new NotSupportedException();
            }
        }
    }
}
