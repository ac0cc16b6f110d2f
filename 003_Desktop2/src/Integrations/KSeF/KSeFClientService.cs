using System;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Desktop2.Integrations.KSeF
{
    /// <summary>
    /// Service for communicating with the external KSeF Client application
    /// via file-based signal exchange.
    /// 
    /// Protocol:
    /// 1. WriteSyncCommand() creates C:\DALNEMEX\KSEF2027\signal\ksef.cmd
    /// 2. Client reads command, deletes file, runs sync
    /// 3. Client writes C:\DALNEMEX\KSEF2027\signal\done.cmd (success) or error.cmd (error)
    /// 4. FVAT2027 polls these signals.
    /// </summary>
    public class KSeFClientService
    {
        /// <summary>
        /// Read from settings on every access, but an instance keeps the value it was constructed
        /// with in _basePath.
        /// </summary>
        private static string KSeFBasePath => KSeFConfig.BasePath;
        // Adres aktualizacji klienta z ustawienia KSeFKlientUrl.
        private static string VersionUrl => Desktop2.Properties.Settings.Default.KSeFKlientUrl + "version.json";
        private static string ClientExeUrl => Desktop2.Properties.Settings.Default.KSeFKlientUrl + "KSeF_Client.exe";
        /// <summary>
        /// The Global\ prefix puts the mutex in the machine-wide namespace, so a client running in
        /// another session is still detected. It must match the name the client process creates.
        /// </summary>
        private const string ClientMutexName = @"Global\KSeF_Client_2027_SingleInstance";
        /// <summary>
        /// A busy.lock whose last write time is older than this is treated as left behind by a
        /// client that crashed. IsBusy then deletes it.
        /// </summary>
        private const double BusyLockStaleMinutes = 5.0; // jak dlugo uznajemy busy.lock za "stary" (proces padl)

        private readonly string _basePath;

        private string SignalPath => Path.Combine(_basePath, "signal");

        public KSeFClientService() : this(KSeFBasePath)
        {
        }

        /// <summary>
        /// basePath is stored as given. The signal folder and the per-NIP folders are built under
        /// it, and nothing is created until a write or an EnsureDirectories call.
        /// </summary>
        public KSeFClientService(string basePath)
        {
            _basePath = basePath;
        }

        /// <summary>
        /// Launches KSeF_Client.exe in minimized mode if it exists.
        /// Checks local Dane folder first, then falls back to next to FVAT2027.
        /// </summary>
        public bool LaunchClient()
        {
            // Lookup order is Dane\KSeF_Client.exe under the application folder first, then the
            // application folder itself. CheckAndUpdateClientAsync uses the same order, so it
            // updates the copy that gets launched.
            var exeDir = AppDomain.CurrentDomain.BaseDirectory;
            var exePath = Path.Combine(exeDir, "Dane", "KSeF_Client.exe");
            if (!File.Exists(exePath))
                exePath = Path.Combine(exeDir, "KSeF_Client.exe");
            if (!File.Exists(exePath))
            {
                App.LogStartup("KSeF launch: brak KSeF_Client.exe w " + exeDir + " (ani w Dane\\).");
                return false;
            }

            try
            {
                // UseShellExecute lets the shell apply WindowStyle. A Process.Start failure is
                // logged and returned as false instead of being thrown.
                Process.Start(new ProcessStartInfo
                {
                    FileName = exePath,
                    WindowStyle = ProcessWindowStyle.Minimized,
                    UseShellExecute = true
                });
                return true;
            }
            catch (Exception ex)
            {
                App.LogStartup("KSeF launch: Process.Start nieudany: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Launches KSeF_Client.exe with /show in NORMAL window (for debugging / modal mode).
        /// </summary>
        public bool LaunchClientWithShow()
        {
            var exeDir = AppDomain.CurrentDomain.BaseDirectory;
            var exePath = Path.Combine(exeDir, "Dane", "KSeF_Client.exe");
            if (!File.Exists(exePath))
                exePath = Path.Combine(exeDir, "KSeF_Client.exe");
            if (!File.Exists(exePath))
                return false;

            try
            {
                // Same lookup and launch as LaunchClient, but failures are not logged.
                Process.Start(new ProcessStartInfo
                {
                    FileName = exePath,
                    Arguments = "/show",
                    WindowStyle = ProcessWindowStyle.Normal,
                    UseShellExecute = true
                });
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Sprawdza, czy KSeF_Client.exe dziala, przez nazwany mutex,
        /// ktory proces klienta trzyma przez caly czas dzialania.
        /// </summary>
        public bool IsClientRunning()
        {
            try
            {
                // This only probes for the mutex. The handle is released at once, and the mutex is
                // never waited on or owned.
                if (Mutex.TryOpenExisting(ClientMutexName, out var existing))
                {
                    existing.Dispose();
                    return true;
                }
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                // Mutex istnieje ale w sesji/uprawnieniach spoza zasięgu — bezpiecznie: jest instancja
                return true;
            }
            catch
            {
                // Any other failure to open the mutex reads as "not running".
                return false;
            }
        }

        /// <summary>
        /// Writes the sync command signal file.
        /// KSeF_Client reads ksef.cmd, processes it, and writes done.cmd/error.cmd.
        /// </summary>
        public void WriteSyncCommand(string? nip, string? qrRegenFile = null)
        {
            EnsureSignalDirectory();
            var sb = new StringBuilder();
            // The first line is always SYNC. NIP and QR_REGEN_FILE lines are added only when their
            // values are non-blank, and each line ends in CRLF. Example: nip "PL 123-456-78-90"
            // gives "NIP=1234567890".
            sb.Append("SYNC\r\n");
            if (!string.IsNullOrWhiteSpace(nip))
                sb.Append("NIP=" + KSeFConfig.NormalizeNip(nip) + "\r\n");
            if (!string.IsNullOrWhiteSpace(qrRegenFile))
                sb.Append("QR_REGEN_FILE=" + qrRegenFile + "\r\n");
            // This overwrites any earlier ksef.cmd, so a command the client has not picked up yet
            // is replaced.
            KSeFConfig.WriteSignalFile(Path.Combine(SignalPath, "ksef.cmd"), sb.ToString());
        }

        /// <summary>
        /// Writes the show command signal file.
        /// KSeF_Client opens its main window on state change (runtime mode).
        /// </summary>
        public void WriteShowCommand()
        {
            EnsureSignalDirectory();
            KSeFConfig.WriteSignalFile(Path.Combine(SignalPath, "show.cmd"), "SHOW\r\n");
        }

        /// <summary>
        /// Writes the close command signal file.
        /// KSeF_Client closes its window and checks if anything is running.
        /// </summary>
        public void WriteCloseCommand()
        {
            EnsureSignalDirectory();
            KSeFConfig.WriteSignalFile(Path.Combine(SignalPath, "close.cmd"), "CLOSE\r\n");
        }

        /// <summary>
        /// Checks if refresh.cmd exists (PDF ready to display).
        /// </summary>
        public bool HasRefreshSignal()
        {
            return File.Exists(Path.Combine(SignalPath, "refresh.cmd"));
        }

        /// <summary>
        /// Deletes refresh.cmd signal file.
        /// </summary>
        public void DeleteRefreshSignal()
        {
            TryDeleteFile(Path.Combine(SignalPath, "refresh.cmd"));
        }

        /// <summary>
        /// Checks if import.cmd exists (KSeF_Client ready to import purchase invoices).
        /// </summary>
        public bool HasImportSignal()
        {
            return File.Exists(Path.Combine(SignalPath, "import.cmd"));
        }

        /// <summary>
        /// Deletes import.cmd signal file (FVAT2027 finished importing).
        /// </summary>
        public void DeleteImportSignal()
        {
            TryDeleteFile(Path.Combine(SignalPath, "import.cmd"));
        }

        /// <summary>
        /// Checks if done.cmd exists (KSeF_Client completed successfully).
        /// </summary>
        public bool HasDoneSignal()
        {
            return File.Exists(Path.Combine(SignalPath, "done.cmd"));
        }

        /// <summary>
        /// Checks if error.cmd exists (KSeF_Client encountered an error).
        /// </summary>
        public bool HasErrorSignal()
        {
            return File.Exists(Path.Combine(SignalPath, "error.cmd"));
        }

        /// <summary>
        /// Checks if busy.lock exists and is recent (KSeF_Client is busy).
        /// </summary>
        public bool IsBusy()
        {
            var busyLock = Path.Combine(SignalPath, "busy.lock");
            if (!File.Exists(busyLock))
                return false;

            try
            {
                var fi = new FileInfo(busyLock);
                // Both sides of the age check use local time. Example: a lock last written 6
                // minutes ago exceeds 5.0, so it is deleted and the method returns false.
                if ((DateTime.Now - fi.LastWriteTime).TotalMinutes > BusyLockStaleMinutes)
                {
                    fi.Delete();
                    return false;
                }
                return true;
            }
            catch
            {
                // Any I/O failure, such as the lock vanishing after the existence check or the
                // delete being refused, reports "not busy".
                return false;
            }
        }

        /// <summary>
        /// Reads the current progress from progress.txt.
        /// Returns null if file doesn't exist.
        /// </summary>
        public string? ReadProgress()
        {
            var progressPath = Path.Combine(SignalPath, "progress.txt");
            if (!File.Exists(progressPath))
                return null;

            try
            {
                // Trimmed, so a trailing newline from the client is dropped. A read failure, for
                // example while the client is still writing the file, gives null.
                return File.ReadAllText(progressPath).Trim();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Reads error code from the first line of error.cmd signal file.
        /// Returns 0 if unable to read.
        /// </summary>
        public int ReadErrorCode()
        {
            var path = Path.Combine(SignalPath, "error.cmd");
            if (!File.Exists(path)) return 0;

            try
            {
                var text = File.ReadAllText(path).Trim();
                // An empty or whitespace-only file leaves no entries, so [0] throws and the catch
                // returns 0. Example: "4\r\nNIP mismatch" gives 4.
                var firstLine = text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)[0].Trim();
                if (int.TryParse(firstLine, out int code)) return code;
                // Non-numeric content also yields 0, which GetErrorMessage maps to the generic
                // message.
                return 0;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns a user-friendly error message for the given error code.
        /// </summary>
        public string GetErrorMessage(int code)
        {
            // Codes come from the first line of error.cmd. Codes 11 to 13 share one message.
            switch (code)
            {
                case 1: return "Brak konfiguracji KSeF. Czy chcesz teraz otworzyc ustawienia?";
                case 2: return "Brak autoryzacji KSeF. Czy chcesz otworzyc KSeF Client zeby sie zalogowac?";
                case 3: return "Brak polaczenia z serwerem KSeF. Sprawdz polaczenie internetowe.";
                case 4: return "NIP w KSeF Client nie zgadza sie z NIP aktualnej firmy.\r\n\r\nSkonfiguruj KSeF Client dla wlasciwego NIP lub zmien NIP w Dane podatnika.";
                case 5: return "Synchronizacja czesciowa - importuje pobrane faktury...";
                case 6: return "Faktury sprzedazowe zostaly wyslane do KSeF.\r\n\r\nPobieranie faktur zakupowych nie powiodlo sie.\r\nMozliwe przyczyny: wygasly token sesyjny, limit zapytan API (429),\r\nbrak polaczenia z serwerem KSeF.\r\n\r\nNumery KSeF wyslanych faktur zostaly zaktualizowane.\r\nSzczegoly: ksef_startup.log";
                case 7: return "Brak wymaganych uprawnien do wysylki faktur do KSeF.\r\n\r\nNadaj uprawnienie InvoiceWrite dla biezacego tokena/kontekstu i sprobuj ponownie.";
                case 8: return "Brak wymaganych uprawnien do pobierania lub listowania faktur w KSeF.\r\n\r\nNadaj uprawnienie InvoiceRead dla biezacego tokena/kontekstu i sprobuj ponownie.";
                case 9: return "KSeF zwrocil limit zapytan API (HTTP 429).\r\n\r\nOdczekaj chwile i sprobuj ponownie.";
                case 10: return "Faktura zostala wyslana do KSeF (sesja zamknieta poprawnie),\r\nale lokalne przetwarzanie wynikow nie powiodlo sie.\r\n\r\nSprawdz status faktury w KSeF Client za chwile (Auto-sync dociagnie numer).\r\nSzczegoly bledu w logu: C:\\DALNEMEX\\KSEF2027\\ksef_startup.log";
                case 11:
                case 12:
                case 13: return "KSeF: paczka wyslana z bledami.\r\n\r\nSzczegoly kazdej faktury sprawdz w liscie dokumentow (kolumna Status KSeF)\r\nlub w logach KSeF Client (C:\\DALNEMEX\\KSEF2027\\ksef_startup.log).";
                default: return $"Wystapil nieznany blad podczas synchronizacji KSeF.";
            }
        }

        public KSeFErrorAction GetErrorAction(int code)
        {
            // Flags per code: 1 and 2 offer settings, 4 forces settings open, 5 also imports
            // downloaded purchase invoices. Code 7 and unknown codes set no flag.
            return new KSeFErrorAction
            {
                OfferSettings = (code == 1 || code == 2),
                UpdateStatuses = (code == 3 || code == 5 || code == 6 || code == 8 || code == 9 || code == 10 || code == 11 || code == 12 || code == 13),
                ForceOpenSettings = (code == 4),
                ImportPurchases = (code == 5)
            };
        }

        /// <summary>
        /// Removes only the previous result and progress. ksef.cmd, show.cmd, close.cmd,
        /// refresh.cmd, import.cmd and busy.lock are left in place.
        /// </summary>
        public void ClearSignals()
        {
            TryDeleteFile(Path.Combine(SignalPath, "done.cmd"));
            TryDeleteFile(Path.Combine(SignalPath, "error.cmd"));
            TryDeleteFile(Path.Combine(SignalPath, "progress.txt"));
        }

        public void DeleteDoneSignal()
        {
            TryDeleteFile(Path.Combine(SignalPath, "done.cmd"));
        }

        public void DeleteErrorSignal()
        {
            TryDeleteFile(Path.Combine(SignalPath, "error.cmd"));
        }

        public bool ShowCommandStillExists()
        {
            return File.Exists(Path.Combine(SignalPath, "show.cmd"));
        }

        /// <summary>
        /// Checks for a new version of KSeF_Client.exe and downloads it if available.
        /// 
        /// Process:
        /// 1. Download version.json from the update server
        /// 2. Compare version with local .version file
        /// 3. If new version available:
        ///    a. If the exe is locked, send close.cmd
        ///    b. Wait up to 5s for exe to be released (check every 500ms)
        ///    c. Download new exe, verify SHA256 if the server provides it
        ///    d. Update .version file
        /// 
        /// If the exe is still locked after close.cmd, the update is skipped
        /// until the next start.
        /// </summary>
        public async Task CheckAndUpdateClientAsync()
        {
            // Sciezka do KSeF_Client.exe - ta sama ktora jest uzywana przy uruchamianiu
            var exeDir = AppDomain.CurrentDomain.BaseDirectory;
            var exePath = Path.Combine(exeDir, "Dane", "KSeF_Client.exe");
            if (!File.Exists(exePath))
                exePath = Path.Combine(exeDir, "KSeF_Client.exe");
            // These files sit next to the exe. The .version file holds the installed version, and
            // while the .lock file exists updating is skipped.
            var verFile = exePath.Replace(".exe", ".version");
            var lockFile = exePath.Replace(".exe", ".lock");

            // Nie aktualizuj jezeli istnieje plik blokady
            if (File.Exists(lockFile))
            {
                App.LogStartup($"KSeF update: pominiety - istnieje {lockFile}");
                return;
            }

            // 1. Download version.json
            string? serverSha256 = null;
            string serverVersion;
            try
            {
                using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                var json = await http.GetStringAsync(VersionUrl).ConfigureAwait(false);
                using var doc = JsonDocument.Parse(json);
                // "version" is required. A missing property throws KeyNotFoundException and a null
                // value throws on Trim; both are caught below and the update is abandoned.
                // "sha256" is optional.
                serverVersion = doc.RootElement.GetProperty("version").GetString()!.Trim();
                if (doc.RootElement.TryGetProperty("sha256", out var shaEl))
                    serverSha256 = shaEl.GetString();
            }
            catch (Exception ex)
            {
                App.LogStartup($"KSeF update: pobranie version.json nieudane: {ex.Message}");
                return; // Serwer niedostepny - sprawdzimy nastepnym razem
            }

            // 2. Read local version
            string localVersion = "0";
            // The version file counts only when the exe exists. Otherwise local stays "0", so any
            // server version above 0.0.0 triggers a download.
            if (File.Exists(exePath) && File.Exists(verFile))
            {
                try { localVersion = File.ReadAllText(verFile).Trim(); }
                catch { /* ignoruj */ }
            }

            // 3. Compare
            if (CompareVersions(serverVersion, localVersion) <= 0)
                return; // Brak aktualizacji

            // 4. Jest nowa wersja - jezeli exe jest zablokowany, popros Client o zamkniecie.
            if (File.Exists(exePath) && IsFileLocked(exePath))
            {
                EnsureSignalDirectory();
                WriteCloseCommand(); // sygnal = graceful shutdown

                // close.cmd takze w starej sciezce sygnalow
                try
                {
                    // close.cmd is also written to the older signal folder. Failures there are
                    // ignored.
                    var fallback = @"C:\DALNEMEX\KSEF\signal";
                    Directory.CreateDirectory(fallback);
                    File.WriteAllText(Path.Combine(fallback, "close.cmd"),
                        "CLOSE\r\n");
                }
                catch { /* best effort */ }

                // Czekaj do 5s na graceful exit Clienta i zwolnienie pliku
                for (int i = 0; i < 10; i++)
                {
                    await Task.Delay(500).ConfigureAwait(false);
                    if (!IsFileLocked(exePath)) break;
                }

                // Both close.cmd files are removed whether or not the client exited, so no close
                // request stays behind for a client started later.
                TryDeleteFile(Path.Combine(SignalPath, "close.cmd"));
                TryDeleteFile(@"C:\DALNEMEX\KSEF\signal\close.cmd");

                // Jezeli nadal zablokowany - nie aktualizujemy teraz, sprobujemy przy nastepnym uruchomieniu
                if (IsFileLocked(exePath))
                {
                    App.LogStartup("KSeF update: exe nadal zablokowany po close.cmd - update pominiety.");
                    return;
                }
            }

            // 5. Pobierz nowy exe
            try
            {
                // Upewnij sie ze katalog docelowy istnieje
                var exeTargetDir = Path.GetDirectoryName(exePath);
                if (!string.IsNullOrEmpty(exeTargetDir) && !Directory.Exists(exeTargetDir))
                    Directory.CreateDirectory(exeTargetDir);

                // 60 s timeout for the executable. The whole body is held in memory before
                // anything is written.
                using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
                var bytes = await http.GetByteArrayAsync(ClientExeUrl).ConfigureAwait(false);

                // Weryfikacja sha256 z version.json - jezeli serwer go nie poda, weryfikacja jest pomijana.
                if (!string.IsNullOrEmpty(serverSha256))
                {
                    using var sha = SHA256.Create();
                    var actualSha = Convert.ToHexString(sha.ComputeHash(bytes));
                    if (!actualSha.Equals(serverSha256, StringComparison.OrdinalIgnoreCase))
                    {
                        App.LogStartup($"KSeF update: sha256 pobranego exe niezgodny z version.json - zapis odrzucony.");
                        return;
                    }
                }

                // The exe is written before .version. If writing .version fails, the old version
                // number remains and the next check downloads again.
                File.WriteAllBytes(exePath, bytes);

                // 6. Aktualizuj .version
                File.WriteAllText(verFile, serverVersion);

                App.LogStartup($"KSeF update: pobrano KSeF_Client.exe {serverVersion} (poprzednio {localVersion}).");
            }
            catch (Exception ex)
            {
                App.LogStartup($"KSeF update: pobranie exe nieudane: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns NIP-based path (e.g., C:\DALNEMEX\KSEF2027\1234567890).
        /// </summary>
        public string GetNipBasedPath(string nip)
        {
            var normalizedNip = KSeFConfig.NormalizeNip(nip);
            // An empty normalized NIP (null, blank, or only separators) falls back to the base
            // path itself.
            if (string.IsNullOrEmpty(normalizedNip))
                return _basePath;
            return Path.Combine(_basePath, normalizedNip);
        }

        /// <summary>
        /// Returns the out path for a specific NIP.
        /// </summary>
        public string GetOutPath(string? nip)
        {
            // NormalizeNip turns null into "", so a null NIP resolves to <base>\out.
            return Path.Combine(GetNipBasedPath(nip!), "out");
        }

        /// <summary>
        /// Returns the in path for a specific NIP.
        /// </summary>
        public string GetInPath(string? nip)
        {
            return Path.Combine(GetNipBasedPath(nip!), "in");
        }

        /// <summary>
        /// Returns the out/info path.
        /// </summary>
        public string GetOutInfoPath(string? nip)
        {
            return Path.Combine(GetOutPath(nip), "info");
        }

        /// <summary>
        /// Returns the out/error path.
        /// </summary>
        public string GetOutErrorPath(string? nip)
        {
            return Path.Combine(GetOutPath(nip), "error");
        }

        /// <summary>
        /// Returns the out/archive path.
        /// </summary>
        public string GetOutArchivePath(string? nip)
        {
            return Path.Combine(GetOutPath(nip), "archive");
        }

        /// <summary>
        /// Returns the in/archive path (for imported purchase XMLs).
        /// </summary>
        public string GetInArchivePath(string? nip)
        {
            return Path.Combine(GetInPath(nip), "archive");
        }

        /// <summary>
        /// Returns the in/error path.
        /// </summary>
        public string GetInErrorPath(string? nip)
        {
            return Path.Combine(GetInPath(nip), "error");
        }

        /// <summary>
        /// Ensures all required directories exist for a given NIP.
        /// </summary>
        public void EnsureDirectories(string nip)
        {
            // Also creates the signal folder. Folders that already exist are left as they are.
            EnsureSignalDirectory();
            var outPath = GetOutPath(nip);
            var inPath = GetInPath(nip);
            EnsureDir(outPath);
            EnsureDir(Path.Combine(outPath, "info"));
            EnsureDir(Path.Combine(outPath, "error"));
            EnsureDir(Path.Combine(outPath, "archive"));
            EnsureDir(inPath);
            EnsureDir(Path.Combine(inPath, "archive"));
            EnsureDir(Path.Combine(inPath, "error"));
        }

        private void EnsureSignalDirectory()
        {
            EnsureDir(_basePath);
            EnsureDir(SignalPath);
        }

        private static void EnsureDir(string path)
        {
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
        }

        private static void TryDeleteFile(string path)
        {
            try
            {
                if (File.Exists(path))
                    File.Delete(path);
            }
            catch
            {
                // Best effort.
            }
        }

        /// <summary>
        /// Sprawdza czy plik jest otwarty/zablokowany przez inny proces.
        /// Probuje otworzyc plik na wylacznosc - niepowodzenie = plik zablokowany.
        /// </summary>
        private static bool IsFileLocked(string filePath)
        {
            try
            {
                // FileShare.None with ReadWrite fails if any other handle is open, even a
                // read-only one. Any exception, including access denied, counts as locked.
                using var fs = new FileStream(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                return false;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Porownanie wersji (major.minor.patch).
        /// Zwraca: 1 jezeli v1 &gt; v2, -1 jezeli v1 &lt; v2, 0 jezeli rowne.
        /// </summary>
        private static int CompareVersions(string v1, string v2)
        {
            var p1 = v1.Split('.');
            var p2 = v2.Split('.');
            for (int i = 0; i < 3; i++)
            {
                int a = i < p1.Length && int.TryParse(p1[i], out var x) ? x : 0;
                int b = i < p2.Length && int.TryParse(p2[i], out var y) ? y : 0;
                if (a > b) return 1;
                if (a < b) return -1;
            }
            return 0;
        }
    }
}
