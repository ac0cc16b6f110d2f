/*
 * Sends a problem report as a multipart HTTP POST to the address in the ZgloszenieUrl setting:
 * text fields describing the user, system and build, plus the tails of diagnostic log and
 * configuration files when logs are included. Attachments come from a fixed list of candidate
 * paths; missing, empty or unreadable files are skipped, and the user configuration has its mail
 * password value masked before upload. An optional wrapper reports upload progress per 16 KB
 * chunk, and success requires both a success status and a body of "oks". Failures, including
 * exceptions, are returned as (false, message) rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using Desktop2.Properties;

namespace Desktop2.Helpers;

public static class ZgloszenieService
{
    // Adres formularza zgłoszeń z ustawienia ZgloszenieUrl (domyślnie serwer producenta).
    private static string ChangesUrl => Settings.Default.ZgloszenieUrl;
    /// <summary>
    /// Compared case-insensitively with the trimmed response body; any other body counts as a
    /// rejection.
    /// </summary>
    private const string OdpowiedzOk = "oks";
    /// <summary>
    /// Per-file limit: from a 2,000,000-byte log only the last 500,000 bytes are sent.
    /// </summary>
    private const int MaxCzescBajtow = 500_000; // ogon kazdego logu

    // Limit czasu calego wysylania.
    private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);

    /// <summary>Synchroniczny wariant (blokuje wątek) — preferuj WyslijAsync.</summary>
    public static (bool Ok, string? Blad) Wyslij(string name, string mail, string info, string typZgloszenia)
    {
        try
        {
            // Blocks the calling thread until the asynchronous send finishes; the catch covers
            // anything GetResult rethrows.
            return WyslijAsync(name, mail, info, typZgloszenia).GetAwaiter().GetResult();
        }
        catch (Exception ex)
        {
            return (false, ex.Message);
        }
    }

    /// <summary>Wysyla zgłoszenie na changes.php. postep: (wyslaneBajty, lacznieBajty). dolaczLogi=false: wysyla samo info bez logow.</summary>
    public static async Task<(bool Ok, string? Blad)> WyslijAsync(string name, string mail, string info,
        string typZgloszenia, Action<long, long>? postep = null, Action<string>? krok = null, bool dolaczLogi = true)
    {
        try
        {
            if (dolaczLogi) krok?.Invoke("Zbieranie zalacznikow diagnostycznych...");
            using MultipartFormDataContent tresc = new();
            DodajPole(tresc, "name", name);
            DodajPole(tresc, "mail", mail);
            DodajPole(tresc, "info", info);
            DodajPole(tresc, "platform", Environment.OSVersion.VersionString);
            DodajPole(tresc, "sp", Environment.Is64BitOperatingSystem ? "x64" : "x86");
            DodajPole(tresc, "version", OpisWersji());
            DodajPole(tresc, "typ", typZgloszenia);
            // Counts only files actually attached; the number appears in the progress message.
            int dodane = 0;
            if (dolaczLogi)
                foreach ((string pole, string? sciezka) in ZbierzZalaczniki())
                    if (DodajPlik(tresc, pole, sciezka))
                        dodane++;
            // The length covers the parts added so far; 0 is used when it is unknown, and the
            // value only feeds the KB figure in the message.
            long rozmiar = tresc.Headers.ContentLength ?? 0;
            krok?.Invoke(dolaczLogi ? $"Laczenie z serwerem... (zalacznikow: {dodane}, rozmiar: {rozmiar / 1024} KB)" : "Laczenie z serwerem... (bez logow)");

            using HttpClient http = new() { Timeout = Timeout };
            // Without a progress callback the multipart content is sent directly; otherwise the
            // wrapper streams it and reports each chunk.
            HttpContent zawartosc = postep != null ? new TrescZPostepem(tresc, postep) : (HttpContent)tresc;
            // The URL is read from settings on each call, so a changed setting applies to the next
            // report.
            HttpRequestMessage zadanie = new(HttpMethod.Post, ChangesUrl) { Content = zawartosc };

            // ResponseHeadersRead: cialo odpowiedzi czytane osobno.
            // ConfigureAwait(false) by nie wracać na UI thread.
            using HttpResponseMessage odpowiedz = await http.SendAsync(zadanie, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false);
            // Reached once the response headers arrive; the body is read next.
            krok?.Invoke("Oczekiwanie na odpowiedz serwera...");
            string cialo = await odpowiedz.Content.ReadAsStringAsync().ConfigureAwait(false);
            
            if (!odpowiedz.IsSuccessStatusCode)
            {
                // The error text carries only the numeric status code, not the body.
                return (false, $"HTTP {(int)odpowiedz.StatusCode}");
            }
            
            // A null body is tolerated by the null-conditional Trim and counts as a rejection.
            if (!string.Equals(cialo?.Trim(), OdpowiedzOk, StringComparison.OrdinalIgnoreCase))
            {
                return (false, $"Serwer odrzucil zgloszenie (odpowiedz: {Skroc(cialo)})");
            }

            // Sukces tylko na wyraźne 'oks' — sam status HTTP się nie liczy.
            return (true, null);
        }
        catch (Exception ex)
        {
            return (false, ex.Message);
        }
    }

    private static void DodajPole(MultipartFormDataContent tresc, string nazwa, string? wartosc)
    {
        // A null value becomes an empty field, so each field name is always present in the form.
        tresc.Add(new StringContent(wartosc ?? string.Empty, Encoding.UTF8), nazwa);
    }

    private static bool DodajPlik(MultipartFormDataContent tresc, string nazwaPola, string? sciezka)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(sciezka) || !File.Exists(sciezka)) return false;
            byte[]? dane = CzytajOgon(sciezka);
            if (dane == null || dane.Length == 0) return false;
            // Only the part named user_config is masked; other files are sent as read.
            if (string.Equals(nazwaPola, "user_config", StringComparison.OrdinalIgnoreCase))
                dane = UsunHaslo(dane);                  // hasło do konta pocztowego nie wychodzi
            // If masking failed and returned null, the file is dropped instead of being sent
            // unmasked.
            if (dane == null || dane.Length == 0) return false;
            ByteArrayContent czesc = new(dane);
            czesc.Headers.ContentType = new MediaTypeHeaderValue("text/plain");
            // Only the file name, not the full path, is sent as the part's file name.
            tresc.Add(czesc, nazwaPola, Path.GetFileName(sciezka));
            return true;
        }
        catch
        {
            return false;  // plik niedostępny — pomiń, nie blokuj
        }
    }

    private static byte[]? CzytajOgon(string sciezka)
    {
        // Czytamy tylko koniec pliku (najnowsze wpisy), maksymalnie MaxCzescBajtow.
        using FileStream fs = new(sciezka, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        // FileShare.ReadWrite lets the file be opened while another handle is still writing to it.
        long dlugosc = fs.Length;
        if (dlugosc == 0) return null;
        // Example: a 1,200,000-byte file gives 500,000 bytes to read, starting at offset 700,000.
        int doCzytania = (int)Math.Min(dlugosc, MaxCzescBajtow);
        if (dlugosc > doCzytania)
            fs.Seek(dlugosc - doCzytania, SeekOrigin.Begin);
        byte[] bufor = new byte[doCzytania];
        int czytane = 0;
        // Read may return fewer bytes than requested, so it loops until the buffer is full or the
        // stream ends early.
        while (czytane < doCzytania)
        {
            int n = fs.Read(bufor, czytane, doCzytania - czytane);
            if (n <= 0) break;
            czytane += n;
        }
        if (czytane == doCzytania) return bufor;
        // If the stream ended early, only the bytes actually read are returned.
        byte[] przyciete = new byte[czytane];
        Array.Copy(bufor, przyciete, czytane);
        return przyciete;
    }

    // Wycina wartość ustawienia MailPassword (hasło do konta pocztowego) z wysyłanej kopii konfiguracji.
    private static byte[]? UsunHaslo(byte[] dane)
    {
        try
        {
            string tekst = Encoding.UTF8.GetString(dane);
            // Replaces only the text between <value> and </value> of the MailPassword setting;
            // Singleline lets the lazy match span line breaks and stop at the first closing tag.
            string wyczyszczony = Regex.Replace(tekst,
                @"(<setting\s+name=""MailPassword""[^>]*>\s*<value>)(.*?)(</value>)",
                "$1[USUNIETO]$3", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            return Encoding.UTF8.GetBytes(wyczyszczony);
        }
        catch
        {
            return null; // nie jesteśmy w stanie zagwarantować wyczyszczenia — zamiast wysłać potencjalne hasło, pomijamy
        }
    }

    /// <summary>
    /// Lazily yields pairs of form field and path without checking the files; DodajPlik skips paths
    /// that do not exist. Each folder lookup is guarded, so a failure there only drops that group.
    /// </summary>
    private static IEnumerable<(string pole, string? sciezka)> ZbierzZalaczniki()
    {
        string? logi = null;
        try { logi = App.LogDirectoryPath; } catch { }
        string? exeDir = null;
        try { exeDir = AppDomain.CurrentDomain.BaseDirectory; } catch { }

        // Logi aplikacji
        if (!string.IsNullOrEmpty(logi))
        {
            yield return ("log_startup", Path.Combine(logi, "fvat_startup.log"));
            yield return ("log_crash", Path.Combine(logi, "fvat_crash.log"));
            yield return ("log_import_legacy", Path.Combine(logi, "import_legacy.log"));
            yield return ("log_bledy_fiskal", Path.Combine(logi, "fiskalna.log"));
            yield return ("log_fiskal_ptu", Path.Combine(logi, "fiscal_ptu.log"));
        }

        // Log awarii również na Pulpicie
        string? pulpit = null;
        try { pulpit = Environment.GetFolderPath(Environment.SpecialFolder.Desktop); } catch { }
        if (!string.IsNullOrEmpty(pulpit))
            yield return ("log_crash_desktop", Path.Combine(pulpit, "fvat_crash.log"));

        // Logi i diagnostyka obok exe
        if (!string.IsNullOrEmpty(exeDir))
        {
            yield return ("log_import_dokumentow", Path.Combine(exeDir, "import_dokumentow_errors.log"));
            yield return ("ksef_client_version", Path.Combine(exeDir, "KSeF_Client.version"));
            yield return ("app_config", Path.Combine(exeDir, "Desktop2.exe.config"));
        }

        // Moduły KSeF
        const string ksefDir = @"C:\DALNEMEX\KSEF2027";
        // These absolute paths are yielded even if the folder is absent; the existence check in
        // DodajPlik filters them.
        yield return ("log_ksef_sync", Path.Combine(ksefDir, "ksef_sync.log"));
        yield return ("log_import_ksef_errors", Path.Combine(ksefDir, "import_ksef_errors.log"));
        yield return ("log_ksef_startup", Path.Combine(ksefDir, "ksef_startup.log"));
        yield return ("log_faktura_fkt_save", Path.Combine(ksefDir, "faktura_fkt_save.log"));
        yield return ("ksef_config", Path.Combine(ksefDir, "ksef_config.ini"));

        // Starsze moduły KSeF
        yield return ("log_ksef_startup_legacy", @"C:\DALNEMEX\KSEF\ksef_startup.log");
        yield return ("log_ksef_sync_legacy", @"C:\DALNEMEX\KSEF\ksef_sync.log");

        // Ustawienia użytkownika — do diagnostyki problemów konfiguracji
        yield return ("user_config", SciezkaUserConfig());
    }

    public static string? SciezkaUserConfig()
    {
        try
        {
            // Returns the per-user configuration path, which may not exist yet; any failure gives
            // null.
            return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;
        }
        catch
        {
            return null;
        }
    }

    private static string OpisWersji()
    {
        // PRO is checked first, then STANDARD; if neither is set the edition is START.
        string edycja = GlobalVar.PRO ? "PRO" : GlobalVar.STANDARD ? "STANDARD" : "START";
        string wersja = "?";
        // Falls back to "?" when the assembly version is missing or cannot be read.
        try { wersja = Assembly.GetExecutingAssembly().GetName().Version?.ToString() ?? "?"; }
        catch { }
        return $"FVAT-NET {edycja} {wersja}";
    }

    private static string Skroc(string? tekst)
    {
        if (string.IsNullOrEmpty(tekst)) return "(pusta)";
        tekst = tekst.Trim();
        // Example: a 250-character body becomes its first 200 characters followed by "...".
        return tekst.Length > 200 ? tekst.Substring(0, 200) + "..." : tekst;
    }

    /// <summary>Zawartość HTTP z hookiem postępu podczas wysyłania.</summary>
    private sealed class TrescZPostepem : HttpContent
    {
        private const int RozmiarBufora = 16 * 1024;

        private readonly HttpContent _zrodlo;
        private readonly Action<long, long> _postep;

        public TrescZPostepem(HttpContent zrodlo, Action<long, long> postep)
        {
            _zrodlo = zrodlo;
            _postep = postep;
            // Copies the source headers, including the multipart content type with its boundary,
            // so the server can parse the parts.
            foreach (KeyValuePair<string, IEnumerable<string>> naglowek in zrodlo.Headers)
            {
                Headers.TryAddWithoutValidation(naglowek.Key, naglowek.Value);
            }
        }

        protected override async Task SerializeToStreamAsync(Stream stream, TransportContext? context)
        {
            byte[] bufor = new byte[RozmiarBufora];
            long wyslane = 0;
            using Stream zrodlowy = await _zrodlo.ReadAsStreamAsync().ConfigureAwait(false);
            // A non-seekable source gives -1 as the total passed to the callback.
            long wszystkie = zrodlowy.CanSeek ? zrodlowy.Length : -1;
            int n;
            while ((n = await zrodlowy.ReadAsync(bufor, 0, bufor.Length).ConfigureAwait(false)) > 0)
            {
                await stream.WriteAsync(bufor, 0, n).ConfigureAwait(false);
                wyslane += n;
                // Exceptions from the callback are swallowed so progress reporting cannot break
                // the upload.
                try { _postep(wyslane, wszystkie); } catch { }
            }
        }

        protected override bool TryComputeLength(out long length)
        {
            // Reports the source's length when it is known, so the request can state it; returns
            // false otherwise.
            long? d = _zrodlo.Headers.ContentLength;
            length = d ?? 0;
            return d.HasValue;
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing the wrapper also disposes the wrapped multipart content.
            if (disposing) _zrodlo.Dispose();
            base.Dispose(disposing);
        }
    }
}
