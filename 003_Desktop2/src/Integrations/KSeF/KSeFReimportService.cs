/*
 * Performs a one-time cleanup of received invoices for the given NIP, keyed by the ReimportVersion
 * constant. It reads the version stored in reimport_version.txt in the in folder. When that
 * version differs, it deletes the XML files from the in, archive and error folders, deletes both
 * ksef_sync.dat copies and clears the HWM cursor. The new marker is written last. If anything
 * before that throws, the marker keeps its old value, so the next call repeats the whole cleanup.
 */
using System;
using System.IO;

namespace Desktop2.Integrations.KSeF
{
    /// <summary>
    /// Mantis 9222: jednorazowy re-import. Jesli wersja zapisana w reimport_version.txt rozni sie
    /// od ReimportVersion, usuwa pliki XML z in\, archiwum i error\, usuwa ksef_sync.dat,
    /// zeruje kursor HWM i zapisuje nowa wersje.
    /// </summary>
    public static class KSeFReimportService
    {
        /// <summary>
        /// Any change to this value makes the next CheckAndReimport call run the cleanup again once
        /// per in folder.
        /// </summary>
        public const string ReimportVersion = "20260610_1";

        public static void CheckAndReimport(string effectiveNip)
        {
            try
            {
                var service = new KSeFClientService();
                string inFolder = service.GetInPath(effectiveNip);
                string marker = Path.Combine(inFolder, "reimport_version.txt");

                string applied = "";
                if (File.Exists(marker))
                {
                    // An unreadable marker counts as an empty version, so the cleanup runs.
                    try { applied = File.ReadAllText(marker).Trim(); } catch { }
                }
                if (applied == ReimportVersion)
                    return;

                KSeFLog.Sync("REIMPORT: wersja '" + applied + "' != '" + ReimportVersion + "' - czyszcze in\\ + reset HWM (Mantis 9222)");

                DeleteXmlFiles(inFolder);
                DeleteXmlFiles(service.GetInArchivePath(effectiveNip));
                DeleteXmlFiles(service.GetInErrorPath(effectiveNip));

                TryDelete(Path.Combine(inFolder, "ksef_sync.dat"));
                TryDelete(Path.Combine(KSeFConfig.BasePath, "ksef_sync.dat"));
                // The second argument is true only when a NIP was passed.
                KSeFConfig.ClearHwmCursor(effectiveNip, !string.IsNullOrEmpty(effectiveNip));

                if (!Directory.Exists(inFolder))
                    Directory.CreateDirectory(inFolder);
                File.WriteAllText(marker, ReimportVersion);
            }
            catch (Exception ex)
            {
                // Exceptions are logged to the startup log and not rethrown.
                try { App.LogStartup("KSeFReimport: " + ex.Message); } catch { }
            }
        }

        private static void DeleteXmlFiles(string folder)
        {
            if (!Directory.Exists(folder))
                return;
            try
            {
                // GetFiles without a SearchOption lists only the top-level *.xml files, so
                // subfolders are left untouched.
                foreach (string f in Directory.GetFiles(folder, "*.xml"))
                    TryDelete(f);
            }
            catch { }
        }

        private static void TryDelete(string path)
        {
            try { if (File.Exists(path)) File.Delete(path); } catch { }
        }
    }
}
