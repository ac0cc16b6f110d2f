/*
 * Shows a news page in an embedded WebView2 on the dashboard and keeps every other link out of the
 * embedded browser. The constructor starts InitWebView2Async without awaiting it. That method
 * reuses SharedWebView2Env or creates an environment in a per-user data folder, then configures
 * the control, attaches navigation handlers and opens a cached local copy if one exists, otherwise
 * the online page. Links outside the allowed set are cancelled and passed to
 * OpenUrlInDefaultBrowser. If setup fails, the placeholder text reports that the news is
 * unavailable.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;

namespace Desktop2.Views
{
    public partial class DashboardView : UserControl
    {
        /// <summary>
        /// NavigationStarting compares against this value with exact equality, so the same page
        /// with a query string or a different trailing slash is treated as external.
        /// </summary>
        private const string NewsUrl = "https://www.dalnemex.net/panel/news.html";

        // Wspolne srodowisko CoreWebView2. Null => InitWebView2Async tworzy wlasne.
        public static CoreWebView2Environment SharedWebView2Env { get; set; }

        public DashboardView()
        {
            InitializeComponent();
            // The task is not awaited, and its own catch absorbs any setup error, so the
            // constructor returns at once and the placeholder stays visible until navigation
            // completes.
            InitWebView2Async();
        }

        private async Task InitWebView2Async()
        {
            try
            {
                var env = SharedWebView2Env;
                if (env == null)
                {
                    // User data folder user-owned - wymagane na Program Files.
                    var dataDir = Desktop2.Helpers.AppDataPaths.WebView2Data;
                    Directory.CreateDirectory(dataDir);
                    // A null browser folder tells WebView2 to use the installed runtime; if none
                    // is installed, CreateAsync throws and the catch block updates the
                    // placeholder.
                    env = await CoreWebView2Environment.CreateAsync(null, dataDir);
                }
                await newsWebView.EnsureCoreWebView2Async(env);

                // Biale tlo, bez menu kontekstowego, narzedzi deweloperskich i paska stanu;
                // skrypt dodaje marginesy i styl paska przewijania.
                newsWebView.DefaultBackgroundColor = System.Drawing.Color.White;
                newsWebView.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                newsWebView.CoreWebView2.Settings.AreDevToolsEnabled = false;
                newsWebView.CoreWebView2.Settings.IsStatusBarEnabled = false;
                await newsWebView.CoreWebView2.AddScriptToExecuteOnDocumentCreatedAsync(
                    @"document.addEventListener('DOMContentLoaded', function() {
                        var s = document.createElement('style');
                        s.textContent = 'body { padding-left: 10px !important; padding-right: 10px !important; } ' +
                            '::-webkit-scrollbar { width: 8px; height: 8px; background: #FFFFFF; } ' +
                            '::-webkit-scrollbar-thumb { background: #C8C8C8; border-radius: 4px; } ' +
                            '::-webkit-scrollbar-thumb:hover { background: #A0A0A0; } ' +
                            '::-webkit-scrollbar-track { background: #F5F5F5; }';
                        document.head.appendChild(s);
                    });");

                // target="_blank" i wszelkie inne otwarcia okien - w domyslna przegladarke
                newsWebView.CoreWebView2.NewWindowRequested += (s2, e2) =>
                {
                    // Marking the request handled stops WebView2 from opening its own popup window
                    // for the link.
                    e2.Handled = true;
                    OpenUrlInDefaultBrowser(e2.Uri);
                };
                // Nawigacja poza strone aktualnosci, plik lokalny i about:blank -
                // anuluj i otworz w przegladarce.
                newsWebView.CoreWebView2.NavigationStarting += (s2, e2) =>
                {
                    // Four cases are allowed: an empty URI, the exact news page, any file URI
                    // (which covers the cache), and about:blank. Anything else, such as a link
                    // from the news to another site, is cancelled.
                    if (string.IsNullOrEmpty(e2.Uri)) return;
                    if (e2.Uri == NewsUrl) return;
                    if (e2.Uri.StartsWith("file:///", StringComparison.OrdinalIgnoreCase)) return;
                    if (e2.Uri == "about:blank") return;

                    e2.Cancel = true;
                    OpenUrlInDefaultBrowser(e2.Uri);
                };

                newsWebView.NavigationCompleted += (s2, e2) =>
                {
                    // The placeholder is hidden after any completed navigation, because the
                    // handler does not check whether the navigation succeeded.
                    if (newsPlaceholder != null)
                        newsPlaceholder.Visibility = Visibility.Collapsed;
                };

                // Lokalna kopia aktualnosci w katalogu logow ma pierwszenstwo; brak pliku = strona online.
                var cache = Path.Combine(Desktop2.Helpers.AppDataPaths.Logs, "news_cache.html");
                if (File.Exists(cache))
                    newsWebView.CoreWebView2.Navigate(new Uri(cache).AbsoluteUri);
                else
                    newsWebView.CoreWebView2.Navigate(NewsUrl);
            }
            catch
            {
                // The catch covers every exception during setup, not only a missing runtime, and
                // any of them produces the same message.
                if (newsPlaceholder != null)
                    newsPlaceholder.Text = "Aktualności niedostępne (brak WebView2 Runtime)";
            }
        }

        private static void OpenUrlInDefaultBrowser(string url)
        {
            // Only absolute http or https addresses are opened; a relative path or a mailto: link
            // is silently ignored.
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri)) return;
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) return;
            // Errors from launching the browser are swallowed, so a failed launch leaves the click
            // with no visible effect.
            try { Process.Start(new ProcessStartInfo(uri.AbsoluteUri) { UseShellExecute = true }); }
            catch { }
        }
    }
}
