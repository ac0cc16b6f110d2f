/*
 * Hosts an invoice print preview that switches between two renderers: styles 1-8 build an
 * XtraReport through DokumentReportFactory and show it in the podgladXtra viewer, while style 9
 * builds KSeF HTML and loads it into the podgladKsef WebView2. Changes to Dokument or StylId go
 * through Odswiez, which checks the document, picks the path and may save the style setting. On a
 * build failure it falls back to style 1 through UstawStylBezOdswiezenia, so the change callback
 * does not re-render. The WebView2 path is asynchronous: it waits for the control to be visible,
 * initialises the runtime once through a cached task, and skips reloading HTML identical to
 * _ostatniHtml. The host supplies the commands and ZamknijHosta, calls DopasujZoom on resize and
 * PodepnijMenuPodgladu to extend the context menu, and calls Posprzataj on close to release the
 * report and WebView2.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DevExpress.Mvvm;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.DocumentViewer;
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;
using FakturaData;
using Desktop2.Helpers;
using Desktop2.Integrations.KSeF;
using Desktop2.Reports;
using Desktop2.Views;
using Microsoft.Web.WebView2.Core;

namespace Desktop2.Views.Printing
{
    /// <summary>
    /// Wbudowany podgląd wydruku faktury. Style 1-8 są budowane przez
    /// <see cref="DokumentReportFactory"/> i pokazywane w DocumentPreviewControl,
    /// styl 9 — wizualizacja KSeF (HTML) w WebView2.
    /// </summary>
    public partial class FakturaPreviewControl : UserControl
    {
        /// <summary>
        /// Any change re-renders through Odswiez(false), so assigning a new document never saves
        /// the style preference.
        /// </summary>
        public static readonly DependencyProperty DokumentProperty =
            DependencyProperty.Register(nameof(Dokument), typeof(Dokument), typeof(FakturaPreviewControl),
                new PropertyMetadata(null, OnDokumentChanged));

        /// <summary>
        /// Defaults to 1 and binds two-way, so when the control resets the style to 1 after a
        /// failure, the host's bound source receives 1 as well.
        /// </summary>
        public static readonly DependencyProperty StylIdProperty =
            DependencyProperty.Register(nameof(StylId), typeof(int), typeof(FakturaPreviewControl),
                new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnStylIdChanged));

        /// <summary>
        /// No change callback: assigning a new list does not re-render the preview.
        /// </summary>
        public static readonly DependencyProperty StyleProperty =
            DependencyProperty.Register(nameof(Style), typeof(System.Collections.IEnumerable), typeof(FakturaPreviewControl),
                new PropertyMetadata(null));

        /// <summary>
        /// The callback maps true to CommandBarStyle.Bars and false to CommandBarStyle.None on
        /// podgladXtra; the default false keeps the bar hidden.
        /// </summary>
        public static readonly DependencyProperty PokazPasekNatywnyProperty =
            DependencyProperty.Register(nameof(PokazPasekNatywny), typeof(bool), typeof(FakturaPreviewControl),
                new PropertyMetadata(false, OnPokazPasekNatywnyChanged));

        /// <summary>
        /// No callback; this control sets it when entering or leaving the HTML path, and Odswiez
        /// and OdswiezJesliPusty read it to tell which renderer is current.
        /// </summary>
        public static readonly DependencyProperty TrybKSeFProperty =
            DependencyProperty.Register(nameof(TrybKSeF), typeof(bool), typeof(FakturaPreviewControl),
                new PropertyMetadata(false));

        /// <summary>
        /// Only DopasujZoom reads this flag, so turning it on does not change the zoom until the
        /// host calls DopasujZoom again.
        /// </summary>
        public static readonly DependencyProperty AutoZoomProperty =
            DependencyProperty.Register(nameof(AutoZoom), typeof(bool), typeof(FakturaPreviewControl),
                new PropertyMetadata(false));

        /// <summary>
        /// This and the three command properties below have no callback and default to null; they
        /// only store what the host assigns.
        /// </summary>
        public static readonly DependencyProperty KomendaDrukujProperty =
            DependencyProperty.Register(nameof(KomendaDrukuj), typeof(System.Windows.Input.ICommand), typeof(FakturaPreviewControl),
                new PropertyMetadata(null));

        public static readonly DependencyProperty KomendaPdfProperty =
            DependencyProperty.Register(nameof(KomendaPdf), typeof(System.Windows.Input.ICommand), typeof(FakturaPreviewControl),
                new PropertyMetadata(null));

        public static readonly DependencyProperty KomendaMailProperty =
            DependencyProperty.Register(nameof(KomendaMail), typeof(System.Windows.Input.ICommand), typeof(FakturaPreviewControl),
                new PropertyMetadata(null));

        public static readonly DependencyProperty KomendaUstawieniaProperty =
            DependencyProperty.Register(nameof(KomendaUstawienia), typeof(System.Windows.Input.ICommand), typeof(FakturaPreviewControl),
                new PropertyMetadata(null));

        /// <summary>Styl 9 — podgląd wizualizacji KSeF (HTML w WebView2).</summary>
        public const int StylKSeF = 9;

        /// <summary>
        /// Report currently assigned to podgladXtra.DocumentSource; this control owns it and
        /// disposes it when UstawZrodlo replaces it or when Posprzataj runs.
        /// </summary>
        private XtraReport _raport;
        /// <summary>
        /// Cached initialisation task, so repeated HTML loads share one WebView2 initialisation;
        /// InitWebViewAsync sets it back to null on failure so a later load tries again.
        /// </summary>
        private Task<bool> _initWebView;
        /// <summary>
        /// HTML last sent to WebView2; it suppresses identical reloads and marks the HTML view as
        /// rendered for OdswiezJesliPusty. It is cleared on a navigation error and in Posprzataj.
        /// </summary>
        private string _ostatniHtml;
        /// <summary>
        /// Set on the first Posprzataj call, so later calls return immediately.
        /// </summary>
        private bool _posprzatane;

        /// <summary>
        /// Blokada powrotnej reakcji na zmianę StylId (ustawienie wewnętrzne
        /// przy błędzie bez zapętlenia — <see cref="UstawStylBezOdswiezenia"/>).
        /// </summary>
        private bool _blokadaStylu;

        /// <summary>
        /// [PERF-DIAG] Licznik wywołań <see cref="Odswiez"/> — korelacja etapów
        /// z logu startowego (PERF:). Diagnostyka czasowa.
        /// </summary>
        private static int _perfLicznikOdswiez;

        // Etykiety dodatkowych pozycji menu kontekstowego podglądu.
        private const string MenuLogo = "Zmień logo firmy...";
        private const string MenuPieczatka = "Pieczątka i podpis...";
        private const string MenuStylWlasny = "Edycja stylu własnego...";

        public FakturaPreviewControl()
        {
            InitializeComponent();
        }

        /// <summary>Faktura podglądu (1 dokument na sesję).</summary>
        public Dokument Dokument
        {
            get { return (Dokument)GetValue(DokumentProperty); }
            set { SetValue(DokumentProperty, value); }
        }

        /// <summary>
        /// Both dependency properties end in Odswiez; only a StylId change passes true and so can
        /// persist the style.
        /// </summary>
        private static void OnDokumentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FakturaPreviewControl)d).Odswiez(false);
        }

        /// <summary>
        /// Wybrany styl wydruku (TwoWay). 1-8 → podgląd natywny
        /// (<see cref="DokumentReportFactory"/>), 9 → podgląd KSeF (HTML).
        /// Zmiana stylu 1-8 zapisuje preferencję (<see cref="Odswiez"/>).
        /// </summary>
        public int StylId
        {
            get { return (int)GetValue(StylIdProperty); }
            set { SetValue(StylIdProperty, value); }
        }

        private static void OnStylIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var podglad = (FakturaPreviewControl)d;
            // Set only while UstawStylBezOdswiezenia writes StylId, which stops a fallback reset
            // from calling Odswiez again while a failure is already being handled.
            if (podglad._blokadaStylu)
            {
                return;
            }
            podglad.Odswiez(true);
        }

        /// <summary>
        /// Lista stylów dostępnych w podglądzie.
        /// </summary>
        public System.Collections.IEnumerable Style
        {
            get { return (System.Collections.IEnumerable)GetValue(StyleProperty); }
            set { SetValue(StyleProperty, value); }
        }

        /// <summary>
        /// Widoczność natywnego paska narzędzi DocumentViewer (domyślnie ukryty).
        /// </summary>
        public bool PokazPasekNatywny
        {
            get { return (bool)GetValue(PokazPasekNatywnyProperty); }
            set { SetValue(PokazPasekNatywnyProperty, value); }
        }

        private static void OnPokazPasekNatywnyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var podglad = (FakturaPreviewControl)d;
            podglad.podgladXtra.CommandBarStyle = (bool)e.NewValue
                ? CommandBarStyle.Bars
                : CommandBarStyle.None;
        }

        /// <summary>
        /// true → widoczny WebView2 z wizualizacją KSeF (styl 9),
        /// false → DocumentPreviewControl ze zbudowanym raportem.
        /// </summary>
        public bool TrybKSeF
        {
            get { return (bool)GetValue(TrybKSeFProperty); }
            set { SetValue(TrybKSeFProperty, value); }
        }

        /// <summary>
        /// Zoom dopasowany do szerokości hosta. Host wywołuje
        /// <see cref="DopasujZoom"/> przy zmianie rozmiaru.
        /// </summary>
        public bool AutoZoom
        {
            get { return (bool)GetValue(AutoZoomProperty); }
            set { SetValue(AutoZoomProperty, value); }
        }

        /// <summary>Zamyka host (okno/kontener) — przed przejściem do ustawień wyglądu.</summary>
        public Action ZamknijHosta { get; set; }

        /// <summary>Komenda drukowania ustawiana przez host.</summary>
        public System.Windows.Input.ICommand KomendaDrukuj
        {
            get { return (System.Windows.Input.ICommand)GetValue(KomendaDrukujProperty); }
            set { SetValue(KomendaDrukujProperty, value); }
        }

        /// <summary>Komenda zapisu do PDF ustawiana przez host.</summary>
        public System.Windows.Input.ICommand KomendaPdf
        {
            get { return (System.Windows.Input.ICommand)GetValue(KomendaPdfProperty); }
            set { SetValue(KomendaPdfProperty, value); }
        }

        /// <summary>Komenda wysyłki e-mail ustawiana przez host.</summary>
        public System.Windows.Input.ICommand KomendaMail
        {
            get { return (System.Windows.Input.ICommand)GetValue(KomendaMailProperty); }
            set { SetValue(KomendaMailProperty, value); }
        }

        /// <summary>
        /// Komenda przejścia do ustawień, wstrzyknięta przez host.
        /// </summary>
        public System.Windows.Input.ICommand KomendaUstawienia
        {
            get { return (System.Windows.Input.ICommand)GetValue(KomendaUstawieniaProperty); }
            set { SetValue(KomendaUstawieniaProperty, value); }
        }

        /// <summary>
        /// Renderuje podgląd dla bieżącego <see cref="Dokument"/> i <see cref="StylId"/>.
        /// <paramref name="zapiszStyl"/> — true zapisze wybrany styl (zakres 1-8) do
        /// <c>Properties.Settings.Default.StylWydruku</c>.
        /// </summary>
        public void Odswiez(bool zapiszStyl)
        {
            // The stopwatch and the static counter only feed log lines; Interlocked keeps the
            // numbers unique across all instances of the control.
            var perf = Stopwatch.StartNew();
            int perfNr = Interlocked.Increment(ref _perfLicznikOdswiez);
            App.LogStartup($"PERF: FakturaPreviewControl.Odswiez #{perfNr} ENTER (zapiszStyl={zapiszStyl}, StylId={StylId}, DokumentID={(Dokument == null ? "null" : Dokument.DokumentID.ToString())}).");

            if (Dokument == null)
            {
                App.LogStartup("FakturaPreviewControl.Odswiez: Dokument == null - skip.");
                return;
            }

            // Rendering needs both navigation properties; if either is null the current preview is
            // left unchanged and nothing is saved.
            if (Dokument.Waluta == null || Dokument.TypDokumentu == null)
            {
                App.LogStartup($"FakturaPreviewControl.Odswiez: brak nav props (Waluta={(Dokument.Waluta == null ? "NULL" : "ok")}, TypDokumentu={(Dokument.TypDokumentu == null ? "NULL" : "ok")}) - skip.");
                return;
            }

            int styl = StylId;

            // Example: StylId 9 with BuildHtml throwing makes PokazKSeF reset StylId to 1 without
            // a callback and return false, so this same call goes on to build the native style 1
            // report.
            if (styl == StylKSeF)
            {
                if (PokazKSeF())
                {
                    return;
                }
                // Buduj błąd → podgląd wraca na Styl 1 (komunikat w PokazKSeF).
                styl = 1;
            }
            else if (TrybKSeF)
            {
                // Ponowna zmiana stylu (1-8) po podglądzie KSeF → powrót
                // do trybu natywnego.
                TrybKSeF = false;
            }

            // Only 1-8 are saved. After a style 9 failure, styl is already 1, so a StylId change
            // saves 1.
            if (zapiszStyl && styl >= 1 && styl <= 8)
            {
                Properties.Settings.Default.StylWydruku = styl;
                Properties.Settings.Default.Save();
            }

            try
            {
                App.LogStartup($"FakturaPreviewControl.Odswiez: przed DokumentReportFactory.Create (styl={styl}, DokumentID={Dokument.DokumentID}).");
                // Example: StylId 3 gives Create(Dokument, 3); the report is handed to the viewer
                // only after page generation succeeds.
                XtraReport raport = DokumentReportFactory.Create(Dokument, styl);
                App.LogStartup($"PERF: Odswiez #{perfNr} - po DokumentReportFactory.Create: {perf.ElapsedMilliseconds} ms.");
                // Pages are generated here, before the viewer gets the report, so exceptions from
                // page generation are caught by this method's catch block.
                raport.CreateDocument();
                App.LogStartup($"PERF: Odswiez #{perfNr} - po CreateDocument (XtraReports): {perf.ElapsedMilliseconds} ms.");
                UstawZrodlo(raport);
                App.LogStartup($"FakturaPreviewControl.Odswiez: DocumentSource ustawiony (styl={styl}) - sukces.");
            }
            catch (Exception ex)
            {
                // Błąd stylu — powrót na Styl 1, aby podgląd nie został pusty.
                App.LogStartup($"FakturaPreviewControl.Odswiez: WYJATEK (styl={styl}) - {ex.GetType().FullName}: {ex.Message}\r\n{ex.StackTrace}");
                Komunikat("Nie można załadować wybranego stylu wydruku. Przywracam Styl 1." + Environment.NewLine + Environment.NewLine + ex.Message,
                    "Błąd stylu wydruku", MessageBoxImage.Warning);
                // StylId is reset under the guard first, so the bound host sees 1 without another
                // Odswiez. The setting is then overwritten with 1 whatever zapiszStyl was.
                UstawStylBezOdswiezenia(1);
                Properties.Settings.Default.StylWydruku = 1;
                Properties.Settings.Default.Save();
                try
                {
                    // If Create or CreateDocument fails here too, UstawZrodlo is not reached and
                    // the viewer keeps the source it already had.
                    XtraReport fallback = DokumentReportFactory.Create(Dokument, 1);
                    fallback.CreateDocument();
                    UstawZrodlo(fallback);
                    App.LogStartup("FakturaPreviewControl.Odswiez: fallback Styl 1 OK.");
                }
                catch (Exception ex2)
                {
                    App.LogStartup($"FakturaPreviewControl.Odswiez: fallback Styl 1 TEZ padl - {ex2.GetType().FullName}: {ex2.Message}");
                    Komunikat("Nie można załadować także Stylu 1 (domyślnego)." + Environment.NewLine + Environment.NewLine + ex2.Message,
                        "Błąd stylu wydruku", MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Renderuje podgląd, jeśli jeszcze nie został wyrenderowany.
        /// </summary>
        public void OdswiezJesliPusty()
        {
            // In HTML mode the rendered marker is _ostatniHtml, not DocumentSource, because
            // podgladXtra may still hold an earlier report.
            if (TrybKSeF)
            {
                if (_ostatniHtml == null)
                {
                    Odswiez(false);
                }
                return;
            }
            if (podgladXtra.DocumentSource == null)
            {
                Odswiez(false);
            }
        }

        /// <summary>
        /// The viewer is detached before the old report is disposed, so it never points at a
        /// disposed report; the new report then becomes owned through _raport.
        /// </summary>
        private void UstawZrodlo(XtraReport raport)
        {
            podgladXtra.DocumentSource = null;
            _raport?.Dispose();
            _raport = raport;
            podgladXtra.DocumentSource = _raport;
        }

        /// <summary>
        /// The finally block releases the guard even if setting StylId throws, so later style
        /// changes still re-render.
        /// </summary>
        private void UstawStylBezOdswiezenia(int styl)
        {
            _blokadaStylu = true;
            try
            {
                StylId = styl;
            }
            finally
            {
                _blokadaStylu = false;
            }
        }

        /// <summary>
        /// Styl 9 — buduje wizualizację KSeF i ładuje do WebView2.
        /// false → błąd budowania (styl wraca na 1).
        /// </summary>
        private bool PokazKSeF()
        {
            try
            {
                App.LogStartup($"FakturaPreviewControl.PokazKSeF: budowanie HTML (DokumentID={Dokument.DokumentID}).");
                // The HTML is built synchronously so build errors reach this catch block. Loading
                // is fire-and-forget and handles its own errors, so true means the HTML was built,
                // not that it was displayed.
                string html = KSeFVisualizationService.BuildHtml(Dokument, Dokument.Podatnik);
                TrybKSeF = true;
                _ = ZaladujHtmlAsync(html);
                return true;
            }
            catch (Exception ex)
            {
                App.LogStartup($"FakturaPreviewControl.PokazKSeF: WYJATEK - {ex.GetType().FullName}: {ex.Message}\r\n{ex.StackTrace}");
                TrybKSeF = false;
                UstawStylBezOdswiezenia(1);
                Komunikat("Nie można zbudować wizualizacji KSeF — przywrócono Styl 1." + Environment.NewLine + Environment.NewLine + ex.Message,
                    "Podgląd KSeF", MessageBoxImage.Warning);
                return false;
            }
        }

        private async Task ZaladujHtmlAsync(string html)
        {
            // A null WebView2 or empty HTML ends the load with nothing shown and _ostatniHtml
            // unchanged.
            if (podgladKsef == null || string.IsNullOrEmpty(html))
            {
                return;
            }
            // Ordinal comparison: re-rendering the same document in style 9 causes no navigation
            // at all.
            if (string.Equals(_ostatniHtml, html, StringComparison.Ordinal))
            {
                return;
            }

            // Render WebView2 bywa nieskuteczny przy kontroli niewidocznej —
            // czekaj na widoczność hosta.
            if (!await CzekajNaWidocznoscAsync())
            {
                App.LogStartup("FakturaPreviewControl.ZaladujHtmlAsync: WebView2 nie stal sie widoczny - odklad.");
                return;
            }

            // Without a WebView2 runtime, the control leaves HTML mode, resets the style to 1
            // without the callback and renders natively by calling Odswiez(false) directly.
            if (!await EnsureWebViewAsync())
            {
                Komunikat("Podgląd KSeF wymaga środowiska WebView2 (Microsoft Edge WebView2 Runtime),"
                    + Environment.NewLine + "które nie jest dostępne. Użyj stylów 1-8.",
                    "Podgląd KSeF", MessageBoxImage.Warning);
                TrybKSeF = false;
                UstawStylBezOdswiezenia(1);
                Odswiez(false);
                return;
            }

            // Recorded before navigating; the catch below clears it, so HTML that failed to load
            // is not treated as already shown.
            _ostatniHtml = html;
            try
            {
                // Above 1,500,000 characters the HTML is written as UTF-8 to a fixed temp file
                // name, overwritten on each such load, and opened by its file URI; smaller HTML is
                // passed in memory.
                if (html.Length > 1500000)
                {
                    // Bardzo duże HTML — NavigateToString ma limit (~2 MB).
                    string tempPath = Path.Combine(Path.GetTempPath(), "fvat_ksef_podglad.html");
                    File.WriteAllText(tempPath, html, Encoding.UTF8);
                    podgladKsef.CoreWebView2.Navigate(new Uri(tempPath).AbsoluteUri);
                    App.LogStartup($"FakturaPreviewControl.ZaladujHtmlAsync: Navigate przez plik tymczasowy OK ({html.Length} zn.).");
                }
                else
                {
                    podgladKsef.CoreWebView2.NavigateToString(html);
                    App.LogStartup($"FakturaPreviewControl.ZaladujHtmlAsync: NavigateToString OK ({html.Length} zn.).");
                }
            }
            catch (Exception ex)
            {
                App.LogStartup($"FakturaPreviewControl.ZaladujHtmlAsync: WYJATEK - {ex.GetType().FullName}: {ex.Message}");
                _ostatniHtml = null;
            }
        }

        private async Task<bool> CzekajNaWidocznoscAsync()
        {
            // Waits up to 40 passes, each yielding to the dispatcher at Render priority; it counts
            // passes, not time, so the real wait depends on UI load.
            for (int proba = 0; proba < 40; proba++)
            {
                // The control counts as ready only when it is visible and has both a non-zero
                // width and a non-zero height.
                if (podgladKsef.IsVisible && podgladKsef.ActualWidth > 0 && podgladKsef.ActualHeight > 0)
                {
                    return true;
                }
                await Dispatcher.Yield(DispatcherPriority.Render);
            }
            App.LogStartup($"FakturaPreviewControl.CzekajNaWidocznoscAsync: timeout (IsVisible={podgladKsef.IsVisible}, W={podgladKsef.ActualWidth}, H={podgladKsef.ActualHeight}).");
            return false;
        }

        /// <summary>
        /// Jednorazowa inicjalizacja WebView2. Runtime niedostępny →
        /// false (czytelny stan zamiast pustego kontrolera).
        /// </summary>
        private Task<bool> EnsureWebViewAsync()
        {
            // The first call starts InitWebViewAsync and later calls get the same task. After a
            // failure the field is null again, so the next call starts a new attempt.
            if (_initWebView == null)
            {
                _initWebView = InitWebViewAsync();
            }
            return _initWebView;
        }

        private async Task<bool> InitWebViewAsync()
        {
            try
            {
                // Współdzielone środowisko WebView2 (DashboardView.SharedWebView2Env);
                // gdy go brak — własne, we wspólnym folderze danych.
                CoreWebView2Environment env = DashboardView.SharedWebView2Env;
                // When no shared environment exists, a private one is created in
                // AppDataPaths.WebView2Data, and that folder is created first.
                if (env == null)
                {
                    string userDataFolder = AppDataPaths.WebView2Data;
                    Directory.CreateDirectory(userDataFolder);
                    env = await CoreWebView2Environment.CreateAsync(null, userDataFolder);
                }
                await podgladKsef.EnsureCoreWebView2Async(env);
                // Settings are applied only after EnsureCoreWebView2Async, because CoreWebView2 is
                // not available before it completes.
                podgladKsef.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                podgladKsef.CoreWebView2.Settings.AreDevToolsEnabled = false;
                // New-window requests are marked handled, so WebView2 opens no window of its own,
                // and the URI is passed to the system browser instead.
                podgladKsef.CoreWebView2.NewWindowRequested += (s, e) =>
                {
                    e.Handled = true;
                    OtworzWPrzegladarce(e.Uri);
                };
                return true;
            }
            catch (Exception ex)
            {
                App.LogStartup($"FakturaPreviewControl.InitWebViewAsync: WYJATEK - {ex.GetType().FullName}: {ex.Message}");
                _initWebView = null;
                return false;
            }
        }

        private static void OtworzWPrzegladarce(string url)
        {
            try
            {
                // UseShellExecute = true lets the operating system open the URL with its default
                // handler.
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch
            {
                // Brak domyślnej przeglądarki — link pozostaje bez reakcji.
            }
        }

        /// <summary>
        /// AutoZoom — skala podglądu do szerokości hosta. Host wywołuje przy
        /// zmianie rozmiaru.
        /// </summary>
        public void DopasujZoom(double szerokoscHosta)
        {
            // With AutoZoom off, no viewer, or a non-positive width, the current zoom is left as
            // it is.
            if (!AutoZoom || podgladXtra == null || szerokoscHosta <= 0)
            {
                return;
            }
            // 827 px ≈ szerokość A4 w DPI podglądu
            const double szacowanaSzerokoscStrony = 827.0;
            // Examples: host 867 gives (867-40)/827 = 1.0; host 500 gives about 0.556, clamped to
            // 0.6; host 1200 gives about 1.40, clamped to 1.0.
            double zoom = (szerokoscHosta - 40.0) / szacowanaSzerokoscStrony;
            if (zoom < 0.6)
            {
                zoom = 0.6;
            }
            if (zoom > 1.0)
            {
                zoom = 1.0;
            }
            podgladXtra.ZoomFactor = zoom;
        }

        /// <summary>
        /// Zwalnia raport, WebView2 i DocumentSource (zamknięcie hosta).
        /// </summary>
        public void Posprzataj()
        {
            // Makes the method idempotent, so a host may call it more than once on close.
            if (_posprzatane)
            {
                return;
            }
            _posprzatane = true;
            try
            {
                // Each release has its own try block, so a failure in one step does not skip the
                // rest.
                podgladXtra.DocumentSource = null;
            }
            catch
            {
                // DevExpress podczas Dispose — najlepszy wysiłek
            }
            try
            {
                podgladKsef?.Dispose();
            }
            catch
            {
                // jw.
            }
            try
            {
                _raport?.Dispose();
                _raport = null;
            }
            catch
            {
                // jw.
            }
            // Clearing the marker means that, in HTML mode, OdswiezJesliPusty treats the preview
            // as empty.
            _ostatniHtml = null;
        }

        /// <summary>
        /// Dokłada dodatkowe pozycje do natywnego DXContextMenu podglądu XtraReports,
        /// wyszukanego w drzewie wizualnym. Gdy menu nie jest jeszcze dostępne,
        /// próba jest ponawiana po załadowaniu.
        /// </summary>
        public void PodepnijMenuPodgladu()
        {
            if (podgladXtra == null)
            {
                return;
            }
            try
            {
                PopupMenu menu = ZnajdzMenuKontekstowe(podgladXtra);
                // The retry is scheduled once at Loaded priority; if the menu is still not found
                // then, no items are added and no further retry happens.
                if (menu == null)
                {
                    // Menu jeszcze niedostępne w drzewie wizualnym — ponów po renderze.
                    base.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        PopupMenu opoznione = ZnajdzMenuKontekstowe(podgladXtra);
                        if (opoznione != null)
                        {
                            DodajPozycjeMenu(opoznione);
                        }
                    }), DispatcherPriority.Loaded);
                    return;
                }
                DodajPozycjeMenu(menu);
            }
            catch (Exception ex)
            {
                App.LogStartup($"FakturaPreviewControl.PodepnijMenuPodgladu: WYJATEK - {ex.Message}");
            }
        }

        /// <summary>
        /// Depth-first search that checks each node's DXContextMenu before its children and returns
        /// the first PopupMenu it finds, or null.
        /// </summary>
        private static PopupMenu ZnajdzMenuKontekstowe(DependencyObject korzen)
        {
            if (korzen == null)
            {
                return null;
            }

            if (korzen is UIElement korzenElementu)
            {
                var dxc = BarManager.GetDXContextMenu(korzenElementu) as PopupMenu;
                if (dxc != null)
                {
                    return dxc;
                }
            }

            int liczba = System.Windows.Media.VisualTreeHelper.GetChildrenCount(korzen);
            for (int i = 0; i < liczba; i++)
            {
                PopupMenu wDziecku = ZnajdzMenuKontekstowe(System.Windows.Media.VisualTreeHelper.GetChild(korzen, i));
                if (wDziecku != null)
                {
                    return wDziecku;
                }
            }
            return null;
        }

        private void DodajPozycjeMenu(PopupMenu menu)
        {
            // Finding an existing MenuLogo button makes the method idempotent, so repeated calls
            // to PodepnijMenuPodgladu never duplicate the extra items.
            foreach (IBarItem element in menu.Items)
            {
                if (element is BarButtonItem przycisk && MenuLogo.Equals(przycisk.Content as string))
                {
                    return;
                }
            }

            // A separator comes first, then the three items in a fixed order, each wired to its
            // own click handler.
            menu.Items.Add(new BarItemSeparator());
            menu.Items.Add(NowaPozycja(MenuLogo, "Picture_16x16.png", Logo_Klik));
            menu.Items.Add(NowaPozycja(MenuPieczatka, "Properties_16x16.png", Pieczatka_Klik));
            menu.Items.Add(NowaPozycja(MenuStylWlasny, "EditName_16x16.png", StylWlasny_Klik));
        }

        private static BarButtonItem NowaPozycja(string nazwa, string ikona, ItemClickEventHandler klik)
        {
            var pozycja = new BarButtonItem();
            pozycja.Content = nazwa;
            // The icon is looked up by file name through DXImageHelper.
            pozycja.Glyph = DevExpress.Xpf.Core.DXImageHelper.GetImageSource(ikona);
            pozycja.ItemClick += klik;
            return pozycja;
        }

        /// <summary>
        /// Logo firmy — zamyka podgląd i przechodzi do ustawień wyglądu (zakładka logo)
        /// komunikatem Messenger "PokazKonfiguracjeWygladu".
        /// </summary>
        private void Logo_Klik(object sender, ItemClickEventArgs e)
        {
            // ZamknijHosta may be null; in that case only the Messenger message is sent and the
            // preview stays open.
            ZamknijHosta?.Invoke();
            Messenger.Default.Send(Desktop2.Properties.Resources.WygladTab_LogoITlo, "PokazKonfiguracjeWygladu");
        }

        /// <summary>
        /// Pieczątka i podpis — zamyka podgląd i przechodzi do ustawień wyglądu
        /// (zakładka pieczątki) komunikatem Messenger "PokazKonfiguracjeWygladu".
        /// </summary>
        private void Pieczatka_Klik(object sender, ItemClickEventArgs e)
        {
            ZamknijHosta?.Invoke();
            Messenger.Default.Send(Desktop2.Properties.Resources.WygladTab_Pieczatka, "PokazKonfiguracjeWygladu");
        }

        /// <summary>
        /// Edycja stylu własnego (styl 8) — po zapisie w edytorze przerysowuje podgląd,
        /// jeśli wybrany jest styl 8.
        /// </summary>
        private void StylWlasny_Klik(object sender, ItemClickEventArgs e)
        {
            // The preview is re-rendered only when the editor reports a save and style 8 is
            // current; otherwise nothing is refreshed.
            bool zapisano = CustomTemplateDesigner.Edytuj(this);
            if (zapisano && StylId == 8)
            {
                Odswiez(false);
            }
        }

        private void Komunikat(string tresc, string tytul, MessageBoxImage ikona)
        {
            // The dialog is owned by the window that contains this control, found through
            // Window.GetWindow.
            Komunikaty.Pokaz(tresc, tytul, MessageBoxButton.OK, ikona, Window.GetWindow(this));
        }
    }
}
