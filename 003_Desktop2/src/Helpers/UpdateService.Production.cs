/*
 * Checks a remote version.json for a newer build, downloads the installer and starts it once the
 * program closes. SprawdzAsync applies the portable-mode, user-setting, session-refusal and
 * four-hour gates and reads the flat JSON with a simple key scanner. It returns an
 * InfoOAktualizacji only for a strictly newer three-part version that has a download URL.
 * PobierzAsync takes that object, streams the file to a .part name, checks its SHA-256 against the
 * metadata and its Authenticode signer, then renames it; UruchomInstalator launches the result
 * after a delay. Check times and the skipped version live in application settings, while the
 * refusal flag is a static shared by all instances.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Desktop2.Properties;

namespace Desktop2.Helpers
{
    /// <summary>
    /// Mechanizm aktualizacji: sprawdza version.json z serwera,
    /// w tle pobiera instalator FVAT2027_&lt;Edycja&gt;_&lt;wersja&gt;_setup.exe, weryfikuje SHA256 z metadanych,
    /// sprawdza podpis Authenticode (certyfikat DALNEMEX.NET) i uruchamia go po zamknięciu programu.
    /// </summary>
    public sealed class UpdateService
    {
        /// <summary>Produkcyjny adres version.json (gdy ustawienie AktualizacjaUrl jest puste) – nadpisywany zmienną FVAT_UPDATE_URL (testy).</summary>
        private const string UrlWersjiProdukcyjny = "https://www.dalnemex.example/pliki/fvat/version.json";

        /// <summary>Limit czasu pobrania metadanych (version.json jest niewielki).</summary>
        private static readonly TimeSpan LimitCzasuMetadanych = TimeSpan.FromSeconds(10);

        /// <summary>Limit całego pobrania (plik ~30 MB; sieć może być wolna).</summary>
        private static readonly TimeSpan LimitCzasuPobierania = TimeSpan.FromMinutes(30);

        /// <summary>Minimalny odstęp między automatycznymi kontrolami (4 godziny).</summary>
        public static readonly TimeSpan OdstepSprawdzania = TimeSpan.FromHours(4);

        /// <summary>Bieżąca sesja: użytkownik odmówił teraz – nie pytamy ponownie do zamknięcia programu.</summary>
        private static bool _odmowionoWTejSesji;

        /// <summary>
        /// Optional logger; Loguj swallows any exception it throws.
        /// </summary>
        private readonly Action<string>? _log;

        /// <summary>Subject certyfikatu Authenticode używanego przez publikację produkcyjną.</summary>
        private const string PodmiotCertyfikatu = "DALNEMEX.NET";

        /// <summary>
        /// Resolution order: the FVAT_UPDATE_URL environment variable, then the AktualizacjaUrl
        /// setting, then the built-in constant. Values are trimmed, and a failure while reading the
        /// environment is ignored.
        /// </summary>
        private static string UrlWersji
        {
            get
            {
                try
                {
                    string? nadpisanie = Environment.GetEnvironmentVariable("FVAT_UPDATE_URL");
                    if (!string.IsNullOrWhiteSpace(nadpisanie))
                    {
                        return nadpisanie.Trim();
                    }
                }
                catch
                {
                }
                string zUstawien = Settings.Default.AktualizacjaUrl;
                return string.IsNullOrWhiteSpace(zUstawien) ? UrlWersjiProdukcyjny : zUstawien.Trim();
            }
        }

        public UpdateService(Action<string>? log = null)
        {
            _log = log;
        }

        /// <summary>Wywoływane po zamknięciu okna powiadomienia „nie teraz" - do końca sesji.</summary>
        public static void ZapamietajOdmowe()
        {
            // The flag is static and nothing in this class clears it, so it lasts for the rest of
            // the process and affects only non-forced checks.
            _odmowionoWTejSesji = true;
        }

        /// <summary>
        /// Sprawdza, czy na serwerze jest nowsza wersja niż ta zainstalowana.
        /// Zwraca null, gdy nie ma nic do zaproponowania (cichy tryb: wyłącznik użytkownika,
        /// odmowa w bieżącej sesji, pominięta wersja, odstęp w czasie; tryb przenośny nigdy).
        /// </summary>
        public async Task<InfoOAktualizacji?> SprawdzAsync(bool wymuszone, bool pomijajDlawik = false)
        {
            try
            {
                // Portable mode returns null even when the check is forced.
                if (AppDataPaths.TrybPortable)
                {
                    return null;
                }

                if (!wymuszone)
                {
                    if (!Settings.Default.AktualizacjaOnline)
                    {
                        return null;
                    }
                    if (_odmowionoWTejSesji)
                    {
                        return null;
                    }
                    // pomijajDlawik lifts only the time gate; the user switch and the session
                    // refusal still apply.
                    if (!pomijajDlawik && !MinalOdstepSprawdzania())
                    {
                        return null;
                    }
                }

                string json;
                using (HttpClient http = new HttpClient())
                {
                    http.Timeout = LimitCzasuMetadanych;
                    http.DefaultRequestHeaders.Add("User-Agent", "FakturaVAT2027");
                    json = await http.GetStringAsync(UrlWersji).ConfigureAwait(false);
                }

                // The time is recorded as soon as the file arrives, before parsing, so a malformed
                // reply or one with no newer version still counts as a check. A network failure
                // skips this step, which allows an immediate retry.
                ZapiszDateSprawdzenia();

                string? dostepnaTekst = WyciagnijZJson(json, "version");
                if (string.IsNullOrWhiteSpace(dostepnaTekst))
                {
                    return null;
                }
                if (!Version.TryParse(dostepnaTekst.Trim(), out Version? dostepna))
                {
                    return null;
                }

                Version lokalna = WersjaLokalna();
                // Only major.minor.build are compared. A local assembly A.B.C.D against a remote
                // A.B.C is not newer, and a two-part remote A.B counts as A.B.0.
                if (Do3Czlonow(dostepna) <= Do3Czlonow(lokalna))
                {
                    return null; // nie ma nowszej wersji
                }

                // The skipped version is matched as exact ordinal text, so A.B.C and A.B.C.0 are
                // treated as different.
                if (!wymuszone && string.Equals(Settings.Default.AktualizacjaPominietaWersja, dostepnaTekst.Trim(), StringComparison.Ordinal))
                {
                    return null; // użytkownik poprosił, by tej wersji nie sygnalizować
                }

                string edycja = GlobalVar.NazwaEdycji.ToLowerInvariant();
                string architektura = SufiksArchitektury();

                // On an Arm64 process the keys url_<edition>_arm64 and sha256_<edition>_arm64 are
                // tried first, then the keys without the suffix; the edition name is lower-cased
                // for the lookup.
                InfoOAktualizacji info = new InfoOAktualizacji
                {
                    Wersja = dostepnaTekst.Trim(),
                    Data = WyciagnijZJson(json, "data"),
                    Url = WyciagnijZJson(json, "url_" + edycja + architektura) ?? WyciagnijZJson(json, "url_" + edycja),
                    Sha256 = WyciagnijZJson(json, "sha256_" + edycja + architektura) ?? WyciagnijZJson(json, "sha256_" + edycja),
                    UrlChangelog = WyciagnijZJson(json, "changelog"),
                    WersjaLokalna = Do3Czlonow(lokalna).ToString()
                };

                // Without a download URL nothing is offered. A missing hash is accepted here but
                // stops PobierzAsync later.
                if (string.IsNullOrWhiteSpace(info.Url))
                {
                    Loguj("Aktualizacja: version.json nie zawiera url dla " + edycja + architektura);
                    return null;
                }

                Loguj("Aktualizacja: dostepna wersja " + info.Wersja + " (lokalna " + info.WersjaLokalna + ")");
                return info;
            }
            catch (Exception ex)
            {
                // Every failure, including timeouts and HTTP errors, becomes a logged null, so
                // callers never see an exception.
                Loguj("Aktualizacja: sprawdzenie nieudane - " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Pobiera treść historii zmian spod podanego adresu (do podglądu "Co nowego"),
        /// albo null, gdy pliku brak / błąd sieci. Nic nie zapisuje na dysk.
        /// </summary>
        public async Task<string?> PobierzHistorieZmianAsync(string url)
        {
            // Uses the same 10-second limit as the metadata request; a blank url or any error
            // gives null.
            if (string.IsNullOrWhiteSpace(url))
            {
                return null;
            }

            try
            {
                using (HttpClient http = new HttpClient())
                {
                    http.Timeout = LimitCzasuMetadanych;
                    http.DefaultRequestHeaders.Add("User-Agent", "FakturaVAT2027");
                    return await http.GetStringAsync(url).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                Loguj("Aktualizacja: nie pobrano historii zmian - " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Pobiera instalator do katalogu danych użytkownika, weryfikuje SHA256 i podpis Authenticode.
        /// Plik odkładany pod unikalną nazwą, gdy poprzedni wciąż jest zablokowany.
        /// Przy błędzie plik częściowy jest usuwany. Zwraca ścieżkę pliku gotowego do uruchomienia.
        /// </summary>
        public async Task<string> PobierzAsync(InfoOAktualizacji info, Action<int>? postep, Action<string>? status, CancellationToken anulowanie)
        {
            // Both checks run before any file or network work starts.
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }
            if (string.IsNullOrWhiteSpace(info.Sha256))
            {
                throw new InvalidOperationException("Publikacja nie zawiera sumy kontrolnej SHA256 - aktualizacja wstrzymana. Pobierz nowa wersje ze strony producenta.");
            }

            Directory.CreateDirectory(AppDataPaths.Root);

            // The file name uses the edition in its original case and the Wersja value from the
            // metadata.
            string plikDocelowy = Path.Combine(AppDataPaths.Root, "FVAT2027_" + GlobalVar.NazwaEdycji + "_" + info.Wersja + "_setup.exe");
            // A file still held open by a running installer cannot be overwritten, so names with
            // the suffixes (2) to (20) are tried. The first one that is absent or unlocked is
            // used; if all of them are locked, the original name is kept.
            if (File.Exists(plikDocelowy) && CzyZablokowany(plikDocelowy))
            {
                status?.Invoke("Poprzedni instalator jest jeszcze uruchomiony...");
                Loguj("Aktualizacja: " + Path.GetFileName(plikDocelowy) + " zablokowany - uzywam nowej nazwy");
                for (int i = 2; i <= 20; i++)
                {
                    string kandydat = Path.Combine(AppDataPaths.Root, "FVAT2027_" + GlobalVar.NazwaEdycji + "_" + info.Wersja + "_setup(" + i + ").exe");
                    if (!File.Exists(kandydat) || !CzyZablokowany(kandydat))
                    {
                        plikDocelowy = kandydat;
                        break;
                    }
                }
            }
            // All writes go to the .part file. Only a fully verified download is renamed to the
            // final name, and the catch below deletes the partial file.
            string plikTymczasowy = plikDocelowy + ".part";

            try
            {
                status?.Invoke("Łączenie z serwerem...");

                using (HttpClient http = new HttpClient())
                {
                    http.Timeout = LimitCzasuPobierania;
                    http.DefaultRequestHeaders.Add("User-Agent", "FakturaVAT2027");

                    // ResponseHeadersRead returns once the headers arrive, so the body is streamed
                    // in 80 KB chunks instead of being buffered in memory. Both the 30-minute
                    // timeout and the cancellation token apply.
                    using (HttpResponseMessage odpowiedz = await http.GetAsync(info.Url, HttpCompletionOption.ResponseHeadersRead, anulowanie).ConfigureAwait(false))
                    {
                        odpowiedz.EnsureSuccessStatusCode();

                        long? razem = odpowiedz.Content.Headers.ContentLength;

                        using (Stream zrodlo = await odpowiedz.Content.ReadAsStreamAsync(anulowanie).ConfigureAwait(false))
                        using (FileStream cel = new FileStream(plikTymczasowy, FileMode.Create, FileAccess.Write, FileShare.None, 81920, true))
                        {
                            byte[] bufor = new byte[81920];
                            long pobrano = 0;
                            int ostatniProcent = -1;
                            int ile;
                            while ((ile = await zrodlo.ReadAsync(bufor, 0, bufor.Length, anulowanie).ConfigureAwait(false)) > 0)
                            {
                                await cel.WriteAsync(bufor, 0, ile, anulowanie).ConfigureAwait(false);
                                pobrano += ile;

                                // Progress is reported only when Content-Length is positive and
                                // only when the integer percent changes. For example, 15,728,640
                                // of 31,457,280 bytes gives 50% and "15 z 30 MB". Without a
                                // length, only the MB count is shown.
                                if (razem.HasValue && razem.Value > 0)
                                {
                                    int procent = (int)((pobrano * 100) / razem.Value);
                                    if (procent != ostatniProcent)
                                    {
                                        ostatniProcent = procent;
                                        postep?.Invoke(procent);
                                        status?.Invoke("Pobieranie aktualizacji... " + procent + "% (" + (pobrano / (1024 * 1024)) + " z " + (razem.Value / (1024 * 1024)) + " MB)");
                                    }
                                }
                                else
                                {
                                    status?.Invoke("Pobieranie aktualizacji... " + (pobrano / (1024 * 1024)) + " MB");
                                }
                            }
                        }
                    }
                }

                // === Weryfikacja integralności (SHA256 z metadanych) ===
                status?.Invoke("Weryfikacja pobranego pliku...");
                string sumaLokalna = ObliczSha256(plikTymczasowy);
                // The computed hex is lowercase, so the expected value is trimmed and compared
                // ignoring case.
                if (!string.Equals(sumaLokalna, info.Sha256.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    Loguj("Aktualizacja: BLAD SHA256 - oczekiwano " + info.Sha256.Trim() + ", jest " + sumaLokalna);
                    throw new InvalidOperationException("Pobrany plik nie zgadza się z sumą kontrolną. Pobieranie mogło zostać przerwane lub plik został zmodyfikowany. Spróbuj ponownie później.");
                }

                // === Weryfikacja podpisu cyfrowego producenta (Authenticode) ===
                string? podmiot;
                // The signature is checked only after the hash matches; either failure throws, and
                // the .part file is deleted.
                if (!MaPoprawnyPodpis(plikTymczasowy, out podmiot))
                {
                    Loguj("Aktualizacja: BLAD podpisu Authenticode (" + podmiot + ")");
                    throw new InvalidOperationException("Pobrany plik nie ma prawidłowego podpisu cyfrowego producenta. Aktualizacja wstrzymana ze względów bezpieczeństwa.");
                }

                // overwrite: true replaces an older file of the same name, which is why a locked
                // file was avoided above.
                File.Move(plikTymczasowy, plikDocelowy, true);

                status?.Invoke("Plik zweryfikowany. Uruchamianie instalatora...");
                Loguj("Aktualizacja: pobrano i zweryfikowano " + plikDocelowy);
                return plikDocelowy;
            }
            catch
            {
                // Cancellation and every other failure also pass through here, so the partial file
                // is removed before the exception propagates.
                TrySkasuj(plikTymczasowy);
                throw;
            }
        }

        /// <summary>
        /// Uruchamia pobrany instalator z opóźnieniem ~5 s (pomocniczy proces cmd), tak by program
        /// zdążył się zamknąć. /RESTARTAPPLICATIONS przywraca program po instalacji.
        /// </summary>
        public bool UruchomInstalator(string sciezkaInstalatora, out string? blad)
        {
            // ping -n 6 sends six echo requests one second apart, which gives about five seconds
            // before start launches the installer. A true result means only that cmd started, not
            // that the installation succeeded.
            blad = null;
            try
            {
                // ping jako "sleep" w pomocniczym cmd: nie wymaga WSH i nie pokazuje okna.
                ProcessStartInfo start = new ProcessStartInfo("cmd.exe")
                {
                    Arguments = "/c ping -n 6 127.0.0.1 >nul & start \"\" \"" + sciezkaInstalatora + "\" /SILENT /CLOSEAPPLICATIONS /RESTARTAPPLICATIONS /NORESTART",
                    UseShellExecute = true,
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden
                };
                Process.Start(start);
                Loguj("Aktualizacja: instalator wystartuje za ~5 s (po zamknieciu programu): " + sciezkaInstalatora);
                return true;
            }
            catch (Exception ex)
            {
                blad = ex.Message;
                Loguj("Aktualizacja: nie udalo sie uruchomic instalatora - " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Usuwa pobrane instalatory i slady przerwanych pobran starsze niz 7 dni (wg LastWriteTime).
        /// </summary>
        public void PosprzatajStarePobrania()
        {
            try
            {
                if (!Directory.Exists(AppDataPaths.Root))
                {
                    return;
                }
                // Files are compared by their local last-write time. The pattern also matches the
                // numbered copies and leftover .part files.
                DateTime prog = DateTime.Now.AddDays(-7);
                foreach (string plik in Directory.GetFiles(AppDataPaths.Root, "FVAT2027_*_setup*.exe*"))
                {
                    try
                    {
                        if (File.GetLastWriteTime(plik) < prog)
                        {
                            File.Delete(plik);
                            Loguj("Aktualizacja: skasowano stary plik " + Path.GetFileName(plik));
                        }
                    }
                    catch
                    {
                        // plik może być chwilowo zablokowany - posprzątane kolejnym razem
                    }
                }
            }
            catch
            {
                // sprzątanie nigdy nie rzuca wyjątku do wywołującego
            }
        }

        private static string SufiksArchitektury()
        {
            try
            {
                // Any process that is not Arm64 uses the keys without the suffix.
                return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture == System.Runtime.InteropServices.Architecture.Arm64 ? "_arm64" : string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        private static Version WersjaLokalna()
        {
            Version? v = Assembly.GetExecutingAssembly().GetName().Version;
            return v ?? new Version(0, 0, 0, 0);
        }

        private static Version Do3Czlonow(Version v)
        {
            // Version.Build is -1 when only two components were given; it is mapped to 0 so that
            // A.B and A.B.0 compare equal.
            return new Version(v.Major, v.Minor, v.Build < 0 ? 0 : v.Build);
        }

        private static bool MinalOdstepSprawdzania()
        {
            string ostatnie = Settings.Default.AktualizacjaOstatnieSprawdzenie;
            if (string.IsNullOrWhiteSpace(ostatnie))
            {
                return true;
            }
            DateTime dt;
            if (!DateTime.TryParse(ostatnie, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out dt))
            {
                return true;
            }
            // A missing or unreadable stored time allows the check. A stored time in the future
            // blocks checks until four hours after that time.
            return DateTime.Now - dt >= OdstepSprawdzania;
        }

        private static void ZapiszDateSprawdzenia()
        {
            try
            {
                // The "o" format matches the RoundtripKind parsing in MinalOdstepSprawdzania.
                Settings.Default.AktualizacjaOstatnieSprawdzenie = DateTime.Now.ToString("o", CultureInfo.InvariantCulture);
                Settings.Default.Save();
            }
            catch
            {
                // brak uprawnien do zapisu ustawien - nie blokuje kontroli
            }
        }

        /// <summary>version.json jest prostym plaskim obiektem - wyciagnij wartosc klucza pierwszego wystapienia.</summary>
        private static string? WyciagnijZJson(string? json, string klucz)
        {
            if (string.IsNullOrEmpty(json) || string.IsNullOrEmpty(klucz))
            {
                return null;
            }
            // Example: the key version builds the marker "version", quotes included, matched
            // ignoring case. The value is the text between the first pair of quotes after the next
            // colon, so "version": "A.B.C" yields A.B.C. Because the marker includes the closing
            // quote, a lookup of url_x does not match url_x_arm64.
            string znacznik = "\"" + klucz + "\"";
            int poz = json.IndexOf(znacznik, StringComparison.OrdinalIgnoreCase);
            if (poz < 0)
            {
                return null;
            }
            poz = json.IndexOf(':', poz + znacznik.Length);
            if (poz < 0)
            {
                return null;
            }
            int start = json.IndexOf('"', poz + 1);
            if (start < 0)
            {
                return null;
            }
            int koniec = json.IndexOf('"', start + 1);
            if (koniec < 0)
            {
                return null;
            }
            return json.Substring(start + 1, koniec - start - 1);
        }

        private static string ObliczSha256(string sciezka)
        {
            using (SHA256 sha = SHA256.Create())
            using (FileStream fs = new FileStream(sciezka, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // Produces 64 lowercase hex characters with no separators.
                return BitConverter.ToString(sha.ComputeHash(fs)).Replace("-", string.Empty).ToLowerInvariant();
            }
        }

        /// <summary>Podpis Authenticode z oczekiwanym podmiotem certyfikatu.</summary>
        private static bool MaPoprawnyPodpis(string sciezka, out string? podmiot)
        {
            podmiot = null;
            try
            {
                // CreateFromSignedFile throws when the file carries no signature. The catch turns
                // that into false and puts the reason in podmiot for the log.
                using (X509Certificate signer = X509Certificate.CreateFromSignedFile(sciezka))
                using (X509Certificate2 cert = new X509Certificate2(signer))
                using (X509Chain lancuch = new X509Chain())
                {
                    // Bez list odwolan: niedostepny serwer CRL nie blokuje poprawnej aktualizacji.
                    lancuch.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                    podmiot = cert.Subject;
                    // The subject must contain the expected name, ignoring case. Only then is the
                    // chain built, with revocation checks turned off.
                    return podmiot != null && podmiot.IndexOf(PodmiotCertyfikatu, StringComparison.OrdinalIgnoreCase) >= 0 && lancuch.Build(cert);
                }
            }
            catch (Exception ex)
            {
                podmiot = "brak podpisu: " + ex.Message;
                return false;
            }
        }

        private static void TrySkasuj(string sciezka)
        {
            try
            {
                if (File.Exists(sciezka))
                {
                    File.Delete(sciezka);
                }
            }
            catch
            {
            }
        }

        /// <summary>Czy plik jest zablokowany przez uruchomiony instalator.</summary>
        private static bool CzyZablokowany(string sciezka)
        {
            try
            {
                // Opening with FileShare.None fails while any other handle is open. Any exception,
                // access denied included, is reported as locked.
                using (new FileStream(sciezka, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    return false;
                }
            }
            catch
            {
                return true;
            }
        }

        private void Loguj(string tekst)
        {
            try
            {
                // Logger exceptions are swallowed so that logging cannot break a check or a
                // download.
                _log?.Invoke(tekst);
            }
            catch
            {
            }
        }
    }
}
