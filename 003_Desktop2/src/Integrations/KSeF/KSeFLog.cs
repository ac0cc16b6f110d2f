/*
 * Appends timestamped lines to two log files under KSeFConfig.BasePath, creating that folder when
 * missing. Both public methods format the line and pass it to Append, which writes under a shared
 * lock and swallows every error, so a logging failure never reaches the caller.
 */
using System;
using System.IO;

namespace Desktop2.Integrations.KSeF
{
    /// <summary>
    /// Logi synchronizacji i importu w katalogu KSEF2027 (ksef_sync.log,
    /// import_ksef_errors.log), kodowanie KSeFConfig.SignalEncoding. Dopisujemy, a nie nadpisujemy.
    /// </summary>
    public static class KSeFLog
    {
        /// <summary>
        /// Serializes appends from all threads in this process, so lines from concurrent calls are
        /// not interleaved.
        /// </summary>
        private static readonly object _lock = new object();

        public static void Sync(string message)
        {
            Append("ksef_sync.log", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " - " + message);
        }

        public static void Import(string message)
        {
            // The separator here is a single space, while Sync uses " - ".
            Append("import_ksef_errors.log", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message);
        }

        private static void Append(string fileName, string line)
        {
            try
            {
                lock (_lock)
                {
                    if (!Directory.Exists(KSeFConfig.BasePath))
                        Directory.CreateDirectory(KSeFConfig.BasePath);
                    // CRLF is added to each line.
                    File.AppendAllText(Path.Combine(KSeFConfig.BasePath, fileName), line + "\r\n", KSeFConfig.SignalEncoding);
                }
            }
            catch
            {
                // logowanie nie moze wywalac synchronizacji
            }
        }
    }
}
