/*
 * Main application window that runs the login and license gates, hosts the main view and schedules
 * background update checks. On load it asks for a login when any users exist in the database and
 * otherwise switches to TrybBezLogowania. It then adds FakturaDBContextView to RootHost, queues
 * the license check and starts the update timers. Window placement is kept in an XML file under
 * AppDataPaths.Root: SourceInitialized reads, validates and normalizes it, moves and resizes
 * record the last acceptable normal bounds, and closing writes bounds chosen through a chain of
 * fallbacks. GlobalVar.IsMainWindowShellReady is cleared in OnLoaded and set on first render, and
 * update windows are only shown once it is set.
 */
using Desktop2;
using Desktop2.Helpers;
using Desktop2.ViewModels;
using DevExpress.Xpf.Core;
using System;
using System.Linq;
using System.Windows;
using FakturaData;
using System.Windows.Controls;
using System.Reflection;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Windows.Media;
using System.Windows.Threading;
using Desktop2.Views;
using System.ComponentModel;

namespace Desktop2
{
    public partial class MainWindow : ThemedWindow
    {
        /// <summary>
        /// Combined with AppDataPaths.Root in GetWindowPositionFilePath. The file is read at
        /// startup and by the closing fallback chain, and written on close and by
        /// ResetWindowPlacement.
        /// </summary>
        private const string WindowPositionFileName = "WindowPosition.xml";

        /// <summary>
        /// Last Normal-state bounds that passed the filters in ZapamietajNormalBoundsJesliMozna, or
        /// Rect.Empty until one passes. On close it is the third fallback, used when the window is
        /// not Normal and RestoreBounds is unusable.
        /// </summary>
        private Rect _lastNormalBounds = Rect.Empty;

    /// <summary>
    /// Set before the login attempt, so the login block runs at most once even if Loaded is raised
    /// again.
    /// </summary>
    bool _logowanieWykonane;

        /// <summary>
        /// Periodic update-check timer, held in a field so it stays referenced for the life of the
        /// window.
        /// </summary>
        System.Windows.Threading.DispatcherTimer _timerAktualizacji;

        public MainWindow()
        {
            App.LogStartup("MainWindow ctor: przed InitializeComponent.");
            InitializeComponent();
            App.LogStartup("MainWindow ctor: po InitializeComponent.");

            // SourceInitialized fires once the native window exists but before it is shown, so
            // placement restored there takes effect without a visible jump.
            SourceInitialized += OnSourceInitialized;
            // Logowanie przeniesione do OnLoaded: do Show() nie wykonywać modali i nie ruszać UI.
            Loaded += OnLoaded;
        }

        private void OnSourceInitialized(object sender, EventArgs e)
        {
            // Diagnostics are logged first, so the log shows the saved file contents and screen
            // metrics as they were before restoring changes anything.
            LogDiagnostykaStartuOkna();
            RestoreWindowPlacementOrDefault();
            App.LogStartup(string.Format(
                System.Globalization.CultureInfo.InvariantCulture,
                "OknoStart PO przywroceniu: State={0} W={1} H={2} L={3} T={4}",
                WindowState,
                Width,
                Height,
                Left,
                Top));
        }

        /// <summary>
        /// Writes only to the startup log. Every exception is caught and logged, so a failed read
        /// or DPI query never interrupts window initialization.
        /// </summary>
        private void LogDiagnostykaStartuOkna()
        {
            try
            {
                // Records whether Application.Current.MainWindow already refers to this instance,
                // and gives "(null)" when there is no application or main window.
                var onelyInstance = System.Windows.Application.Current is not null ? System.Windows.Application.Current.MainWindow : null;
                App.LogStartup(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "OknoStart guard: MainWindow==this={0} typ={1}",
                    ReferenceEquals(this, onelyInstance),
                    onelyInstance?.GetType().Name ?? "(null)"));

                var filePath = GetWindowPositionFilePath();
                var exists = System.IO.File.Exists(filePath);
                App.LogStartup("OknoStart plik: " + WindowPositionFileName + " istnieje=" + exists.ToString());
                if (exists)
                {
                    var raw = System.IO.File.ReadAllText(filePath);
                    // Line breaks are removed so the whole saved XML fits on one log line.
                    App.LogStartup("OknoStart plik tresc: " + raw.Replace("\r", "").Replace("\n", " "));
                }

                var wa = SystemParameters.WorkArea;
                App.LogStartup(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "OknoStart ekran: WorkArea={0}x{1} @ {2},{3} | VirtualScreen={4}x{5} @ {6},{7} | DPI={8}",
                    wa.Width, wa.Height, wa.Left, wa.Top,
                    SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight,
                    SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop,
                    VisualTreeHelper.GetDpi(this).DpiScaleX));
            }
            catch (Exception ex)
            {
                App.LogStartup("OknoStart diagnostyka BLAD: " + ex.Message);
            }
        }

        /// <summary>
        /// Records the current bounds only in the Normal state, with finite Left and Top and a size
        /// above 300x200. These are the same minimums used when saving and reading the file, so
        /// anything stored here passes those checks later.
        /// </summary>
        private void ZapamietajNormalBoundsJesliMozna()
        {
            if (WindowState != WindowState.Normal)
                return;
            if (double.IsNaN(Left) || double.IsNaN(Top) || Width <= 300 || Height <= 200)
                return;

            // Odrzuć zakres „wymuszony” przy starcie (cały ekran) — jeszcze przed przywróceniem
            // z pliku (np. zdarzenie LocationChanged przy WindowStartupLocation.CenterScreen).
            var wa = SystemParameters.WorkArea;
            // Example: with a 1920x1040 work area, a 1918x1040 window differs by 2 and 0, both
            // under 4, so it counts as the startup full-screen size and is not stored.
            if (Math.Abs(Width - wa.Width) < 4.0 && Math.Abs(Height - wa.Height) < 4.0)
                return;

            // An origin left of or above the virtual screen is not recorded, so such a position
            // never becomes a saved fallback.
            if (Left < SystemParameters.VirtualScreenLeft || Top < SystemParameters.VirtualScreenTop)
                return;

            _lastNormalBounds = new Rect(Left, Top, Width, Height);
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            // Both moving and resizing funnel into the same recorder, so _lastNormalBounds follows
            // the latest acceptable Normal geometry.
            ZapamietajNormalBoundsJesliMozna();
        }

        protected override void OnRenderSizeChanged(System.Windows.SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            ZapamietajNormalBoundsJesliMozna();
        }

        /// <summary>
        /// Logowanie i powłoka w OnLoaded (jeszcze przed pierwszym renderem); gotowość powłoki ustawiana w OnContentRendered.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            App.LogStartup("MainWindow.OnLoaded: enter.");
            // Cleared here so a background update check that finishes before the first render does
            // not open its window. OnContentRendered sets it back to true.
            GlobalVar.IsMainWindowShellReady = false;

            if (!_logowanieWykonane)
            {
                _logowanieWykonane = true;
                bool maUzytkownikow = false;
                try
                {
                    using (var db = new FakturaDBContext())
                    {
                        // Whether any row exists in Uzytkownicy decides whether a login is
                        // required.
                        maUzytkownikow = db.Uzytkownicy.Any();
                    }

                    if (maUzytkownikow)
                    {
                        // The splash is closed before the modal login so it cannot cover the
                        // dialog. Failures to close it are ignored.
                        try { DevExpress.Xpf.Core.DXSplashScreen.Close(); } catch { }

                        var logowanie = new Views.LoginWindow();
                        bool? wynik = logowanie.ShowDialog();
                        // A null result counts as a failure just like false. Shutdown is followed
                        // by return so the shell is not built for a rejected session.
                        if (wynik != true)
                        {
                            App.LogStartup("MainWindow.OnLoaded: logowanie anulowane/nieudane - zamykam program.");
                            System.Windows.Application.Current.Shutdown();
                            return;
                        }
                        App.LogStartup("MainWindow.OnLoaded: zalogowano: " + (Helpers.SesjaUzytkownika.NazwaZalogowanego ?? "?"));
                    }
                    else
                    {
                        Helpers.SesjaUzytkownika.TrybBezLogowania();
                    }
                }
                catch (Exception logEx)
                {
                    // maUzytkownikow tells apart where the failure happened. If the database query
                    // itself threw, it is still false and the program continues in
                    // TrybBezLogowania. If users were found and the login step failed, the program
                    // shuts down.
                    if (maUzytkownikow)
                    {
                        App.LogStartup("MainWindow.OnLoaded: blad logowania: " + logEx.Message + " - zamykam program.");
                        System.Windows.Application.Current.Shutdown();
                        return;
                    }
                    App.LogStartup("MainWindow.OnLoaded: blad logowania: " + logEx.Message + " - pelny dostep.");
                    Helpers.SesjaUzytkownika.TrybBezLogowania();
                }
            }

            try
            {
                // The view is added only when RootHost is empty, so a repeated Loaded does not
                // stack a second copy.
                if (RootHost.Children.Count == 0)
                {
                    App.LogStartup("MainWindow.OnLoaded: przed new FakturaDBContextView().");
                    RootHost.Children.Add(new FakturaDBContextView());
                    App.LogStartup("MainWindow.OnLoaded: po new FakturaDBContextView().");
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // The full exception text is appended to fvat_crash.log on the desktop. Any
                    // failure to write it is ignored so the user message below still appears.
                    var logPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "fvat_crash.log");
                    System.IO.File.AppendAllText(logPath, DateTime.Now + " MainWindow shell init error: " + ex + Environment.NewLine);
                }
                catch { }
                Helpers.Komunikaty.Blad("Błąd ładowania głównego widoku:\n\n" + ex.Message, "Błąd aplikacji");
            }

            // Queued on the dispatcher at Render priority, so the license check and its possible
            // modal dialog run after this handler returns rather than inside Loaded.
            Dispatcher.BeginInvoke(DispatcherPriority.Render, (System.Action)(() => CheckLicenseOnStartup()));

            // Started last, after the shell and the license check are in place.
            UruchomSprawdzanieAktualizacji();
        }

        private void UruchomSprawdzanieAktualizacji()
        {
            try
            {
                // Cleanup of old downloads runs fire-and-forget on the thread pool, with every
                // exception swallowed, so it never delays or breaks startup.
                _ = System.Threading.Tasks.Task.Run(
                    () =>
                    {
                        try
                        {
                            new Helpers.UpdateService(App.LogStartup).PosprzatajStarePobrania();
                        }
                        catch { }
                    });

                // Pierwsza kontrola po 20 s od startu, potem okresowo co OdstepSprawdzania.
                var opoznienie = new System.Windows.Threading.DispatcherTimer
                {
                    Interval = TimeSpan.FromSeconds(20)
                };
                // One-shot timer: it stops itself on the first tick, so exactly one early check
                // runs about 20 s after load, with pomijajDlawik set to true.
                opoznienie.Tick += (s, e) =>
                {
                    opoznienie.Stop();
                    SprawdzAktualizacjeWTle(pomijajDlawik: true);
                };
                opoznienie.Start();

                // The periodic timer runs every UpdateService.OdstepSprawdzania with the default
                // pomijajDlawik false. Both timers are DispatcherTimers, so their ticks run on the
                // UI thread.
                _timerAktualizacji = new System.Windows.Threading.DispatcherTimer
                {
                    Interval = Helpers.UpdateService.OdstepSprawdzania
                };
                _timerAktualizacji.Tick += (s, e) => SprawdzAktualizacjeWTle();
                _timerAktualizacji.Start();
            }
            catch (Exception ex)
            {
                App.LogStartup("Aktualizacja: nie uruchomiono sprawdzania - " + ex.Message);
            }
        }
    

        /// <summary>
        /// Runs as async void, so every exception is caught inside and only logged. SprawdzAsync
        /// returns null when there is nothing newer. The result is shown only once the shell is
        /// ready and the main view model can be found.
        /// </summary>
        private async void SprawdzAktualizacjeWTle(bool pomijajDlawik = false)
        {
            try
            {
                var usluga = new Helpers.UpdateService(App.LogStartup);

                var info = await usluga.SprawdzAsync(wymuszone: false, pomijajDlawik: pomijajDlawik);
                if (info is null)
                    return; // brak nowszej wersji

                if (!GlobalVar.IsMainWindowShellReady)
                    return;

                // The view model is reached through the first RootHost child. If the view failed
                // to load, the child or its DataContext is missing, and the check is logged and
                // skipped.
                var widok = (RootHost.Children.Count > 0 ? RootHost.Children[0] : null) as Views.FakturaDBContextView;
                var dataContext = (widok as FrameworkElement)?.DataContext as ViewModels.FakturaDBContextViewModel;
                if (dataContext is null)
                {
                    App.LogStartup("Aktualizacja: brak kontekstu widoku - okno pominiete.");
                    return;
                }

                dataContext.PokazOknoAktualizacji(info);
            }
            catch (Exception ex)
            {
                App.LogStartup("Aktualizacja: sprawdzenie w tle nieudane - " + ex.Message);
            }
        }

        /// <summary>Pierwszy render okna: oznacza powłokę jako gotową i zamyka splash.</summary>
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            // Guarded by the flag so that marking the shell ready and closing the splash happen
            // once, on the first render after OnLoaded cleared it.
            if (!GlobalVar.IsMainWindowShellReady)
            {
                App.LogStartup("MainWindow.OnContentRendered: pierwszy render, zamykam splash.");
                GlobalVar.IsMainWindowShellReady = true;
                try { DevExpress.Xpf.Core.DXSplashScreen.Close(); } catch { }
            }
        }

        /// <summary>
        /// An active license only updates the title. Otherwise an expired license shows
        /// DialogboxKoniecLicencjiView and any other inactive one shows KoniecLicencjiView, both as
        /// modal dialogs owned by this window.
        /// </summary>
        private void CheckLicenseOnStartup()
        {
            var license = LicenseService.Instance.CurrentLicense;

            if (license.IsActive)
            {
                UpdateWindowTitle(license);
                return;
            }

            if (license.IsExpired)
            {
                var window = new ThemedWindow
                {
                    Title = "Faktura VAT 2027 - Licencja wygasła",
                    Height = 460,
                    Width = 760,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ShowInTaskbar = false,
                    Owner = this,
                    Content = new Views.DialogboxKoniecLicencjiView()
                };
                window.ShowDialog();
            }
            else
            {
                var window = new ThemedWindow
                {
                    Title = "Faktura VAT 2027 - Wersja DEMO",
                    Height = 480,
                    Width = 560,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ShowInTaskbar = false,
                    Owner = this,
                    Content = new Views.KoniecLicencjiView()
                };
                window.ShowDialog();
            }

            // The license is read again after the dialog closes, so a change made while it was
            // open is reflected in GlobalVar.IsLicensed and the title. GlobalVar.IsLicensed is
            // only assigned on this path, not in the active branch above.
            license = LicenseService.Instance.CurrentLicense;
            GlobalVar.IsLicensed = license.IsActive;
            UpdateWindowTitle(license);
        }

        private static string GetEditionName()
            => "PRO";

        private void UpdateWindowTitle(LicenseInfo license)
        {
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            var versionString = $"{version.Major}.{version.Minor}.{version.Build}";
            var edition = GetEditionName();

            // Example: "Faktura VAT 2027 PRO 2.1.5", with " DEMO" appended below when the license
            // is not active.
            string baseTitle = "Faktura VAT 2027 " + edition + " " + versionString;

            if (license.IsActive)
            {
                Title = baseTitle;
                return;
            }

            Title = baseTitle + " DEMO";
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Pozycja/rozmiar okna zapisywane w DXWindow_Closing (WindowPosition.xml).
            // Ustawienia: zapisz przy zamknięciu
            try
            {
                // Settings are saved on every close attempt, before the base handler runs. Any
                // error is ignored so closing is not blocked.
                Desktop2.Properties.Settings.Default.Save();
            }
            catch { }
            base.OnClosing(e);
        }

        private void DXWindow_Closing(object sender, CancelEventArgs e)
        {
            // Otwarte dokumenty (CloseAllMessage z głównego modelu) mogą wstrzymać zamknięcie okna.
            var model = ((RootHost.Children.Count > 0 ? RootHost.Children[0] : null) as FrameworkElement)?.DataContext
                as ViewModels.FakturaDBContextViewModel;
            // The view model may set e.Cancel, for example when open documents hold the close. In
            // that case nothing is written and the saved placement stays as it was.
            model?.OnClosing(e);
            if (e.Cancel)
                return;
            try
            {
                Rect bounds;
                WindowState state;

                // Fallbacks in order: live Normal bounds, then RestoreBounds, then
                // _lastNormalBounds, then the previously saved file, then a 1024x768 default. Each
                // candidate must exceed 300x200.
                if (WindowState == WindowState.Normal
                    && !double.IsNaN(Left) && !double.IsNaN(Top)
                    && Width > 300 && Height > 200)
                {
                    bounds = new Rect(Left, Top, Width, Height);
                }
                else if (!RestoreBounds.IsEmpty && RestoreBounds.Width > 300 && RestoreBounds.Height > 200)
                {
                    bounds = RestoreBounds;
                }
                else if (!_lastNormalBounds.IsEmpty
                    && _lastNormalBounds.Width > 300 && _lastNormalBounds.Height > 200)
                {
                    bounds = _lastNormalBounds;
                }
                else if (TryReadWindowPlacement(out var loadedBounds, out _)
                    && loadedBounds.Width > 300 && loadedBounds.Height > 200)
                {
                    bounds = loadedBounds;
                }
                else
                {
                    var wa = SystemParameters.WorkArea;
                    // Default centered in the work area and clamped to it. Example: a 1920x1040
                    // work area gives Left 448, Top 136, and a size of 1024x768.
                    bounds = new Rect(
                        wa.Left + Math.Max(0, (wa.Width - 1024) / 2),
                        wa.Top + Math.Max(0, (wa.Height - 768) / 2),
                        Math.Min(1024, wa.Width),
                        Math.Min(768, wa.Height));
                }
                // The actual state is stored, including Minimized. On reading, any value other
                // than Maximized becomes Normal.
                state = WindowState;

                var filePath = GetWindowPositionFilePath();
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(filePath)!);

                using (var writer = XmlWriter.Create(filePath))
                {
                    writer.WriteStartElement("DXWindow");
                    // Invariant culture keeps a dot as the decimal separator, matching the
                    // invariant parsing in TryReadWindowPlacement regardless of the system locale.
                    writer.WriteElementString("Top", bounds.Top.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    writer.WriteElementString("Left", bounds.Left.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    writer.WriteElementString("Width", bounds.Width.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    writer.WriteElementString("Height", bounds.Height.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    writer.WriteElementString("WindowState", state.ToString());
                    // Maximazie repeats the state. The reader only falls back to it when the
                    // WindowState element is absent.
                    writer.WriteElementString(
                        "Maximazie",
                        WindowState.ToString());
                    writer.WriteEndElement();
                }
            }
            catch
            {
            }
        }

        private void RestoreWindowPlacementOrDefault()
        {
            // With no usable file, the window starts centered and maximized. Otherwise the saved
            // bounds are normalized to the current screens before being applied.
            if (!TryReadWindowPlacement(out var bounds, out var state))
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
                WindowState = WindowState.Maximized;
                return;
            }

            bounds = NormalizeBounds(bounds);
            Width = bounds.Width;
            Height = bounds.Height;
            Left = bounds.Left;
            Top = bounds.Top;
            WindowState = state;
        }

        /// <summary>
        /// Returns true only when all four numbers parse, are finite, and width exceeds 300 and
        /// height exceeds 200. Every failure path, including exceptions, goes through
        /// ResetWindowPlacement, which returns false. The defaults are Rect.Empty and Maximized.
        /// </summary>
        private bool TryReadWindowPlacement(out Rect bounds, out WindowState state)
        {
            bounds = Rect.Empty;
            state = WindowState.Maximized;

            var filePath = GetWindowPositionFilePath();
            if (!System.IO.File.Exists(filePath))
                return false;

            try
            {
                var element = XElement.Load(filePath);
                var topText = element.Element("Top")?.Value;
                var leftText = element.Element("Left")?.Value;
                var widthText = element.Element("Width")?.Value;
                var heightText = element.Element("Height")?.Value;
                var stateText = element.Element("WindowState")?.Value
                    ?? element.Element("Maximazie")?.Value;

                // Parsed with NumberStyles.Float and invariant culture, so "1024.5" succeeds while
                // a comma decimal such as "1024,5" fails and resets the file.
                if (!double.TryParse(widthText, System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture, out var width) || width <= 300)
                {
                    return ResetWindowPlacement(filePath, out bounds, out state);
                }

                if (!double.TryParse(heightText, System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture, out var height) || height <= 200)
                {
                    return ResetWindowPlacement(filePath, out bounds, out state);
                }

                if (!double.TryParse(leftText, System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture, out var left))
                {
                    return ResetWindowPlacement(filePath, out bounds, out state);
                }

                if (!double.TryParse(topText, System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture, out var top))
                {
                    return ResetWindowPlacement(filePath, out bounds, out state);
                }

                // Filtr poprawności zakresu; NaN i Infinity odrzucamy.
                if (double.IsNaN(width) || double.IsInfinity(width) ||
                    double.IsNaN(height) || double.IsInfinity(height) ||
                    double.IsNaN(left) || double.IsInfinity(left) ||
                    double.IsNaN(top) || double.IsInfinity(top))
                {
                    return ResetWindowPlacement(filePath, out bounds, out state);
                }

                bounds = new Rect(left, top, width, height);
                // Compared case-insensitively. A missing value, Normal or Minimized all produce
                // Normal.
                state = string.Equals(stateText, "Maximized", StringComparison.OrdinalIgnoreCase)
                    ? WindowState.Maximized
                    : WindowState.Normal;

                return true;
            }
            catch
            {
                return ResetWindowPlacement(filePath, out bounds, out state);
            }
        }

        /// <summary>
        /// Deletes the file and writes defaults: origin 0,0, size 1024x768, Maximized. It always
        /// returns false, so callers can return its result directly, and the next read loads these
        /// defaults as valid. File errors are swallowed.
        /// </summary>
        private bool ResetWindowPlacement(string filePath, out Rect bounds, out WindowState state)
        {
            bounds = Rect.Empty;
            state = WindowState.Maximized;

            try
            {
                if (System.IO.File.Exists(filePath))
                    System.IO.File.Delete(filePath);

                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(filePath)!);

                using (var writer = XmlWriter.Create(filePath))
                {
                    writer.WriteStartElement("DXWindow");
                    writer.WriteElementString("Top", "0");
                    writer.WriteElementString("Left", "0");
                    writer.WriteElementString("Width", "1024");
                    writer.WriteElementString("Height", "768");
                    writer.WriteElementString("WindowState", WindowState.Maximized.ToString());
                    writer.WriteElementString("Maximazie", WindowState.Maximized.ToString());
                    writer.WriteEndElement();
                }
            }
            catch
            {
                // jeśli pliku nie można usunąć/utworzyć, wywołujący użyje ustawień domyślnych
            }

            return false;
        }

        /// <summary>
        /// Fills invalid values with defaults, caps the size to the virtual screen and, when the
        /// origin is inside the work area, to the work area. It recenters a window that does not
        /// fit, then clamps the origin.
        /// </summary>
        private Rect NormalizeBounds(Rect input)
        {
            double vsLeft = SystemParameters.VirtualScreenLeft;
            double vsTop = SystemParameters.VirtualScreenTop;
            // Math.Max(1, ...) keeps the virtual-screen extent positive even if the reported size
            // is zero.
            double vsWidth = Math.Max(1, SystemParameters.VirtualScreenWidth);
            double vsHeight = Math.Max(1, SystemParameters.VirtualScreenHeight);
            double vsRight = vsLeft + vsWidth;
            double vsBottom = vsTop + vsHeight;
            var workArea = SystemParameters.WorkArea;

            double width = input.Width;
            double height = input.Height;
            double left = input.Left;
            double top = input.Top;

            if (double.IsNaN(width) || double.IsInfinity(width) || width < 300)
                width = Math.Min(1024, vsWidth);
            if (double.IsNaN(height) || double.IsInfinity(height) || height < 200)
                height = Math.Min(768, vsHeight);
            if (double.IsNaN(left) || double.IsInfinity(left))
                left = workArea.Left;
            if (double.IsNaN(top) || double.IsInfinity(top))
                top = workArea.Top;

            width = Math.Min(width, vsWidth);
            height = Math.Min(height, vsHeight);

            // One unit of tolerance on the left and top edges lets a window placed exactly at the
            // work-area edge, after rounding, still count as inside.
            bool locationInWorkArea = left >= workArea.Left - 1 && top >= workArea.Top - 1
                && left < workArea.Right && top < workArea.Bottom;
            if (locationInWorkArea)
            {
                width = Math.Min(width, workArea.Width);
                height = Math.Min(height, workArea.Height);
            }

            // Only the top 40 units need to fit vertically. Example: a screen from 0 to 1920 wide
            // and a window at left 1800 with width 800 gives 2600 > 1920, so it is recentered in a
            // 1920-wide work area at left 560.
            if (left < vsLeft || top < vsTop || left + width > vsRight || top + 40 > vsBottom)
            {
                left = workArea.Left + Math.Max(0, (workArea.Width - width) / 2);
                top = workArea.Top + Math.Max(0, (workArea.Height - height) / 2);
            }

            // The final clamp keeps the left edge so the full width fits when possible, and the
            // top at most 40 above the bottom so the top strip stays reachable.
            double maxLeft = Math.Max(vsLeft, vsRight - width);
            double maxTop = Math.Max(vsTop, vsBottom - 40);

            left = Math.Min(Math.Max(left, vsLeft), maxLeft);
            top = Math.Min(Math.Max(top, vsTop), maxTop);

            return new Rect(left, top, width, height);
        }

        private string GetWindowPositionFilePath()
        {
            // Shared by the diagnostics, the reader, the closing writer and the reset, so all of
            // them use the same file.
            return System.IO.Path.Combine(AppDataPaths.Root, WindowPositionFileName);
        }

    }
}
