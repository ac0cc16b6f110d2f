using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace Desktop2.Integrations.KSeF
{
    /// <summary>
    /// Centrally stores all KSeF configuration used by FVAT2027PRO.
    /// All KSeF operations now read/write configuration in C:\DALNEMEX\KSEF2027.
    /// </summary>
    public static class KSeFConfig
    {
        /// <summary>
        /// Base path used by KSeF_Client.exe for KSeF 2.0 (setting KSeFKatalog, default
        /// C:\DALNEMEX\KSEF2027).
        /// </summary>
        public static string BasePath => Desktop2.Properties.Settings.Default.KSeFKatalog;

        /// <summary>
        /// INI file with KSeF client settings.
        /// </summary>
        public static string ConfigIniPath => Path.Combine(BasePath, "ksef_config.ini");

        /// <summary>
        /// On Windows the client settings live under this key. Elsewhere the same subkey names are
        /// read as sections of ksef_config.ini.
        /// </summary>
        private const string RegistryRoot = @"Software\VB and VBA Program Settings\DALNEMEX_KSEF2027";

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int GetPrivateProfileString(
            string section, string key, string defaultValue,
            StringBuilder result, int size, string filePath);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool WritePrivateProfileString(
            string section, string key, string value, string filePath);

        /// <summary>
        /// Normalizes NIP according to KSeF_Client rules:
        /// removes hyphens, spaces and the PL prefix.
        /// </summary>
        public static string NormalizeNip(string? nip)
        {
            // null becomes "", which callers treat as "no NIP". Example: "526-000-12-46" gives
            // "5260001246".
            return (nip ?? "")
                .Replace("-", "")
                .Replace(" ", "")
                .Replace("PL", "")
                .Trim();
        }

        /// <summary>
        /// Returns true if KSeF mode is enabled (TrybKSeF=1).
        /// </summary>
        public static bool IsKSeFModeEnabled()
        {
            if (!OperatingSystem.IsWindows()) return ReadIni("Konfiguracja", "TrybKSeF", "0") == "1";
            try
            {
                using var key = Registry.CurrentUser.OpenSubKey(RegistryRoot + @"\Konfiguracja");
                // Only a string value "1" enables the mode. A missing key or a non-string value
                // gives false, and so does any registry error.
                return key?.GetValue("TrybKSeF") as string == "1";
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true if KSeF status messages should be hidden.
        /// </summary>
        public static bool CzyWyciszKomunikaty()
        {
            if (!OperatingSystem.IsWindows()) return ReadIni("Konfiguracja", "WyciszKomunikaty", "1") == "1";
            try
            {
                using var key = Registry.CurrentUser.OpenSubKey(RegistryRoot + @"\Konfiguracja");
                // A missing key, a missing value, a non-string value or a registry error all mean
                // messages are muted.
                return (key?.GetValue("WyciszKomunikaty") as string ?? "1") == "1";
            }
            catch
            {
                return true;
            }
        }

        public static bool CzyPominWysylke()
        {
            return ReadFiltrowanie("PominWysylke", defaultValue: "0") == "1";
        }

        public static bool CzyWysylajPrywatne()
        {
            return ReadFiltrowanie("WysylajPrywatne", defaultValue: "1") == "1";
        }

        private static string ReadFiltrowanie(string name, string defaultValue)
        {
            if (!OperatingSystem.IsWindows()) return ReadIni("Filtrowanie", name, defaultValue);
            try
            {
                using var key = Registry.CurrentUser.OpenSubKey(RegistryRoot + @"\Filtrowanie");
                // A missing subkey, a missing value or a non-string value returns defaultValue.
                return key?.GetValue(name) as string ?? defaultValue;
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Returns KSeF_Client INI section for a given NIP.
        /// </summary>
        public static string GetConfigSection(string nip)
        {
            // Per-NIP section name, e.g. "KSeF_1234567890". An empty NIP uses the shared "KSeF"
            // section.
            var normalizedNip = NormalizeNip(nip);
            if (!string.IsNullOrEmpty(normalizedNip))
                return $"KSeF_{normalizedNip}";
            return "KSeF";
        }

        /// <summary>
        /// Reads a value from KSeF INI config.
        /// </summary>
        public static string ReadIni(string section, string key, string defaultValue = "")
        {
            try
            {
                if (!OperatingSystem.IsWindows()) return IniBezWindows.Czytaj(ConfigIniPath, section, key, defaultValue);
                // Values longer than 511 characters come back truncated. A missing key or file
                // yields defaultValue through the API itself.
                var sb = new StringBuilder(512);
                GetPrivateProfileString(section, key, defaultValue, sb, sb.Capacity, ConfigIniPath);
                return sb.ToString();
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// KSeF environment code: TEST, DEMO, PROD.
        /// </summary>
        public static string GetEnvironment()
        {
            var env = ReadIni("KSeF", "Environment", "TEST").Trim().ToUpperInvariant();
            // Anything other than the three known codes, including an empty value, falls back to
            // TEST.
            if (env != "TEST" && env != "DEMO" && env != "PROD") env = "TEST";
            return env;
        }

        /// <summary>
        /// Display name of KSeF environment.
        /// </summary>
        public static string GetEnvironmentDisplayName()
        {
            switch (GetEnvironment())
            {
                case "PROD": return "produkcyjnym";
                case "DEMO": return "demo";
                default: return "testowym";
            }
        }

        /// <summary>
        /// Reads SyncDays setting. Supported formats: "30", "Od 01.04.2026".
        /// Returns start date for sync.
        /// </summary>
        public static DateTime GetSyncDateFrom(string? nip, bool profiles)
        {
            // Returned when SyncDays is absent, unparsable, zero or negative.
            var defaultDate = new DateTime(2026, 4, 1);
            try
            {
                var section = profiles ? GetConfigSection(nip!) : "KSeF";
                var val = ReadIni(section, "SyncDays", "");
                // A blank per-NIP value falls back to the shared KSeF section.
                if (string.IsNullOrWhiteSpace(val) && section != "KSeF")
                    val = ReadIni("KSeF", "SyncDays", "");
                val = val.Trim();
                if (string.IsNullOrEmpty(val)) return defaultDate;

                if (val.StartsWith("Od ", StringComparison.OrdinalIgnoreCase))
                {
                    var datePart = val.Substring(3).Trim();
                    // Day and month need two digits each, so "Od 1.04.2026" fails and gives the
                    // default date.
                    if (DateTime.TryParseExact(datePart, "dd.MM.yyyy", null,
                        System.Globalization.DateTimeStyles.None, out var parsed))
                        return parsed;
                    return defaultDate;
                }

                // Example: "30" read on 15.05.2026 gives 15.04.2026 at midnight.
                if (int.TryParse(val, out int days) && days > 0)
                    return DateTime.Now.AddDays(-days).Date;

                return defaultDate;
            }
            catch
            {
                return defaultDate;
            }
        }

        /// <summary>
        /// Clears LastHwmDate_Subject2 in INI to force re-download
        /// after user pressed Zaimportuj.
        /// </summary>
        public static void ClearHwmCursor(string nip, bool profiles)
        {
            try
            {
                var section = profiles ? GetConfigSection(nip) : "KSeF";
                // The key is written as an empty value, not removed.
                if (!OperatingSystem.IsWindows()) { IniBezWindows.Zapisz(ConfigIniPath, section, "LastHwmDate_Subject2", ""); return; }
                WritePrivateProfileString(section, "LastHwmDate_Subject2", "", ConfigIniPath);
            }
            catch
            {
                // Best effort
            }
        }

        /// <summary>
        /// CP1250 encoding for all signal-protocol files (ksef.cmd, done.cmd, error.cmd,
        /// show.cmd, close.cmd, progress.txt).
        /// </summary>
        public static readonly Encoding SignalEncoding = Encoding.GetEncoding(1250);

        /// <summary>
        /// Writes a signal file with CRLF line endings and CP1250 encoding.
        /// Line endings are normalized to CRLF when the content contains line breaks.
        /// </summary>
        public static void WriteSignalFile(string path, string content)
        {
            var dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            // CRLF is collapsed to LF first so it is not doubled. Example: "A\nB\r\n" becomes
            // "A\r\nB\r\n". A lone CR stays as it is.
            if (content.IndexOf('\n') >= 0)
                content = content.Replace("\r\n", "\n").Replace("\n", "\r\n");
            File.WriteAllText(path, content, SignalEncoding);
        }

        /// <summary>
        /// Odczyt i zapis pliku INI tam, gdzie nie ma kernel32 ani rejestru (poza Windows):
        /// klucze rejestru klienta (Konfiguracja, Filtrowanie) są wtedy sekcjami ksef_config.ini.
        /// </summary>
        private static class IniBezWindows
        {
            public static string Czytaj(string plik, string sekcja, string klucz, string domyslna)
            {
                if (!File.Exists(plik)) return domyslna;
                // The section stays null until the first header, so keys before any [section]
                // never match. The first matching key wins, and comparisons ignore case.
                string biezaca = null;
                foreach (var linia in File.ReadAllLines(plik, SignalEncoding))
                {
                    var l = linia.Trim();
                    if (l.StartsWith("[") && l.EndsWith("]")) { biezaca = l.Substring(1, l.Length - 2); continue; }
                    int rowna = l.IndexOf('=');
                    if (rowna > 0 && string.Equals(biezaca, sekcja, StringComparison.OrdinalIgnoreCase)
                        && string.Equals(l.Substring(0, rowna).Trim(), klucz, StringComparison.OrdinalIgnoreCase))
                        return l.Substring(rowna + 1).Trim();
                }
                return domyslna;
            }

            public static void Zapisz(string plik, string sekcja, string klucz, string wartosc)
            {
                var linie = File.Exists(plik) ? new System.Collections.Generic.List<string>(File.ReadAllLines(plik, SignalEncoding)) : new System.Collections.Generic.List<string>();
                // A header is matched after trimming the line, ignoring case. If none matches, a
                // new section is appended at the end of the file.
                int poczatek = linie.FindIndex(l => string.Equals(l.Trim(), "[" + sekcja + "]", StringComparison.OrdinalIgnoreCase));
                if (poczatek < 0)
                {
                    linie.Add("[" + sekcja + "]");
                    linie.Add(klucz + "=" + wartosc);
                }
                else
                {
                    // Scans up to the next line that starts with "[" and replaces the first
                    // matching key in place.
                    int i = poczatek + 1;
                    for (; i < linie.Count && !linie[i].TrimStart().StartsWith("["); i++)
                    {
                        int rowna = linie[i].IndexOf('=');
                        if (rowna > 0 && string.Equals(linie[i].Substring(0, rowna).Trim(), klucz, StringComparison.OrdinalIgnoreCase))
                        {
                            linie[i] = klucz + "=" + wartosc;
                            // -1 marks "replaced" so the insert below is skipped. Otherwise i
                            // points at the next header or the end of the file, so the new key
                            // goes at the end of this section.
                            i = -1;
                            break;
                        }
                    }
                    if (i >= 0) linie.Insert(i, klucz + "=" + wartosc);
                }
                File.WriteAllLines(plik, linie, SignalEncoding);
            }
        }
    }
}
