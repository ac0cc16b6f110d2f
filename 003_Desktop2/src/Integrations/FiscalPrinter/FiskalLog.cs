using System;
using System.IO;

namespace Desktop2.Integrations.FiscalPrinter
{
    /// <summary>
    /// Log komunikacji z drukarka fiskalna - plik fiskalna.log.
    ///
    /// Wlaczany ustawieniem FiskalLogWlaczony.
    /// Sciezka FiskalLogSciezka (katalog); domyslnie AppDataPaths.Logs.
    /// </summary>
    public static class FiskalLog
    {
        /// <summary>
        /// Serialises appends from threads of this process so that log lines never interleave
        /// within one file.
        /// </summary>
        private static readonly object _zamek = new object();

        /// <summary>Ustawienie logowania; blad odczytu = wylaczone.</summary>
        public static bool Wlaczony
        {
            get
            {
                // A failure to read the setting counts as logging switched off.
                try { return Desktop2.Properties.Settings.Default.FiskalLogWlaczony; }
                catch { return false; }
            }
        }

        public static string SciezkaPliku()
        {
            string katalog = null;
            try { katalog = Desktop2.Properties.Settings.Default.FiskalLogSciezka; } catch { }
            // An empty or whitespace setting falls back to AppDataPaths.Logs. The file name is
            // always fiskalna.log.
            if (string.IsNullOrWhiteSpace(katalog))
                katalog = Desktop2.Helpers.AppDataPaths.Logs;
            return Path.Combine(katalog, "fiskalna.log");
        }

        /// <summary>Zapis wpisu - zrodlo identyfikuje drukarke (np. "novitus").</summary>
        public static void Zapisz(string zrodlo, string komunikat)
        {
            // The setting is checked on every call, so a change takes effect on the next entry.
            if (!Wlaczony) return;
            try
            {
                string sciezka = SciezkaPliku();
                string katalog = Path.GetDirectoryName(sciezka);
                if (!string.IsNullOrEmpty(katalog) && !Directory.Exists(katalog))
                    Directory.CreateDirectory(katalog);

                // Only the append is locked. CreateDirectory does not fail when the directory
                // already exists.
                lock (_zamek)
                {
                    File.AppendAllText(sciezka,
                        string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}",
                            DateTime.Now, zrodlo, komunikat, Environment.NewLine));
                }
            }
            catch { /* logowanie nie moze zrywac dzialania */ }
        }

        /// <summary>Wynik operacji - OK lub BLAD, z komunikatem bledu.</summary>
        public static void Wynik(string zrodlo, string operacja, bool ok, string komunikat = null)
        {
            // For example, Wynik("novitus", "Paragon", false, "timeout") logs "Paragon: BLAD -
            // timeout". A blank message adds no suffix.
            Zapisz(zrodlo, operacja + ": " + (ok ? "OK" : "BLAD") +
                (string.IsNullOrWhiteSpace(komunikat) ? "" : " - " + komunikat));
        }
    }
}
