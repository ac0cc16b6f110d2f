/*
 * Appends timestamped lines to a per-user log file and creates its folder on first use. A lock
 * stops writes from concurrent threads in this process from interleaving.
 */
using System;
using System.IO;

namespace Desktop2.Integrations.Mobilna
{
    /// <summary>
    /// Prosty dziennik synchronizacji - do pomocy pracownikom obslugi technicznej.
    /// Zapisywany w %LocalAppData%\FVAT-NET\mobilna_sync.log
    /// </summary>
    public static class MobilnaLog
    {
        private static readonly object _lock = new object();

        private static string LogPath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "FVAT-NET", "mobilna_sync.log");

        public static void Zapisz(string message)
        {
            try
            {
                lock (_lock)
                {
                    var dir = Path.GetDirectoryName(LogPath);
                    if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir)) Directory.CreateDirectory(dir);
                    // Timestamps use local time. Any exception from the directory check or the
                    // append is swallowed, and the line is then lost.
                    File.AppendAllText(LogPath, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} [SYNCH] {message}\r\n");
                }
            }
            catch { /* logowanie nie moze blokowac programu */ }
        }
    }
}
