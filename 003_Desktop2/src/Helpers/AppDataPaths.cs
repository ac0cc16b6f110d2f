using System;
using System.IO;

namespace Desktop2.Helpers
{
    public static class AppDataPaths
    {
        /// <summary>
        /// The current folder names. The Legacy* names below are the ones migration moves data
        /// from.
        /// </summary>
        public const string FolderName = "FVAT2027";
        public const string LicenseFolderName = "FakturaVAT2027";

        public const string LegacyFolderName = "FVAT2026";
        public const string LegacyLicenseFolderName = "FakturaVAT2026";
        /// <summary>
        /// Used as the folder-name prefix when searching for an older user.config.
        /// </summary>
        private const string LegacyAssemblyName = "Desktop2";

        // Gdy istnieje plik portable.flag obok EXE - wszystkie dane wędrują do podkatalogu
        // Dane/ obok EXE (tryb portable).
        public static readonly bool TrybPortable = File.Exists(Path.Combine(AppContext.BaseDirectory, "portable.flag"));
        public static bool NieJestPortable => !TrybPortable;

        /// <summary>
        /// TrybPortable is read once, when the type is first used, so adding or removing the flag
        /// takes effect only at the next start.
        /// </summary>
        private static string LocalAppData =>
            KatalogBazowy ?? (TrybPortable
                ? Path.Combine(AppContext.BaseDirectory, "Dane")
                : Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));

        /// <summary>
        /// Katalog bazowy danych wskazany z zewnątrz (np. folder tymczasowy testu); null = jak wyżej.
        /// </summary>
        internal static string? KatalogBazowy { get; set; }

        /// <summary>
        /// Every path is built again on each read from the same base, so the portable switch
        /// applies to all of them.
        /// </summary>
        public static string Root => Path.Combine(LocalAppData, "DalneMex", FolderName);
        public static string Logs => Path.Combine(Root, "Logs");
        // Profil WebView2.
        public static string WebView2Data => Path.Combine(Root, "WebView2");
        public static string Attachments => Path.Combine(Root, "Attachments");
        /// <summary>
        /// The license folder sits directly under the base, not under DalneMex.
        /// </summary>
        public static string LicenseFolder => Path.Combine(LocalAppData, LicenseFolderName);
        /// <summary>
        /// Outside portable mode the templates live in roaming AppData under their own names,
        /// outside Root, so migration never touches them.
        /// </summary>
        public static string Szablony => TrybPortable
            ? Path.Combine(LocalAppData, "DalneMex", FolderName, "Szablony")
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DALNEMEX", "FakturaVAT");

        // Sciezki danych poprzedniej edycji - uzywane do migracji.
        internal static string LegacyRoot => Path.Combine(LocalAppData, "DalneMex", LegacyFolderName);
        internal static string LegacyLicenseFolder => Path.Combine(LocalAppData, LegacyLicenseFolderName);

        // Migracja danych z poprzedniej wersji (dane + licencja).
        // Przenosi lub dolacza brakujace pliki 2026 do danych wersji 2027.
        public static void MigrateFromPreviousVersion(Action<string> log)
        {
            try
            {
                // In portable mode the base is the Dane folder next to the EXE, so there is no
                // previous edition to look for.
                if (TrybPortable)
                {
                    log?.Invoke("Tryb portable - migracja z poprzedniej edycji pominieta.");
                    return;
                }

                if (Directory.Exists(LegacyRoot))
                {
                    // Directory.Move needs a target that does not exist yet; this is why a full
                    // move is tried only here.
                    if (!Directory.Exists(Root))
                    {
                        // Pelny Move dla pustego celu.
                        try
                        {
                            // An IOException, e.g. from a file that is still open, falls back to
                            // copying. Other exceptions go to the outer catch.
                            Directory.Move(LegacyRoot, Root);
                            log?.Invoke($"Przeniesiono {LegacyRoot} -> {Root}");
                        }
                        catch (IOException)
                        {
                            // Move nieudany - skopiuj strukture bez WebView2 i usun zrodlo.
                            bool skopiowano = CopyMerge(LegacyRoot, Root, skipTopLevelDir: "WebView2");
                            // If the delete fails, the old root remains and the next start merges
                            // it again, because Root exists by then.
                            if (skopiowano)
                                TryDeleteLegacyRoot();
                            log?.Invoke($"Skopiowano (Move nieudany, WebView2 pominiety).");
                        }
                    }
                    else
                    {
                        // Wersja 2027 juz zainstalowana - merge brakujacych plikow z 2026 (pomijamy WebView2 - stare cache).
                        if (CopyMerge(LegacyRoot, Root, skipTopLevelDir: "WebView2"))
                            TryDeleteLegacyRoot();
                        log?.Invoke($"Merge brakujacych plikow do istniejacego {Root}");
                    }
                }

                // Pliki licencji (*.dat) - kopiowane tylko brakujace
                if (Directory.Exists(LegacyLicenseFolder))
                {
                    // License files are copied and the originals kept, so this runs on every start
                    // and copies only files not yet present.
                    Directory.CreateDirectory(LicenseFolder);
                    foreach (var source in Directory.GetFiles(LegacyLicenseFolder, "*.dat"))
                    {
                        var target = Path.Combine(LicenseFolder, Path.GetFileName(source));
                        if (!File.Exists(target))
                        {
                            File.Copy(source, target);
                        }
                    }
                    log?.Invoke($"Pliki licencji skopiowane do {LicenseFolder}");
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, never rethrown, so startup goes on even when migration
                // stops partway.
                log?.Invoke($"BLAD migracji: {ex.Message}");
            }
        }

        // Migracja user.config ze starej nazwy aplikacji (najnowsza wersja) pod biezaca sciezke.
        public static void MigrujUserConfigZeStarejNazwy(Action<string> log)
        {
            try
            {
                if (TrybPortable)
                {
                    return;
                }
                var docelowa = ZgloszenieService.SciezkaUserConfig();
                if (string.IsNullOrEmpty(docelowa))
                {
                    return;
                }
                // An existing file is never overwritten, so in effect this copy happens once.
                if (File.Exists(docelowa))
                {
                    return; // juz istnieje pod nowa nazwa - nic nie robimy
                }
                var folderDocelowy = Path.GetDirectoryName(docelowa);
                if (string.IsNullOrEmpty(folderDocelowy))
                {
                    return;
                }
                var folderWersji = Path.GetDirectoryName(folderDocelowy);
                if (string.IsNullOrEmpty(folderWersji))
                {
                    return;
                }
                // Three levels above the file is the folder that holds the per-assembly *_Url_*
                // folders.
                var folderProduktu = Path.GetDirectoryName(folderWersji);
                if (string.IsNullOrEmpty(folderProduktu) || !Directory.Exists(folderProduktu))
                {
                    return;
                }
                // Szukamy user.config w foldery Desktop2_Url_<hash> (najnowsza wersja)
                string? znaleziony = null;
                Version? znalezionaWersja = null;
                // Takes the highest version across all matching folders. Folder names that are not
                // versions are skipped. Comparison is numeric, so 1.10 beats 1.9.
                foreach (var folderUrl in Directory.GetDirectories(folderProduktu, $"{LegacyAssemblyName}_Url_*"))
                {
                    foreach (var folderWer in Directory.GetDirectories(folderUrl))
                    {
                        var file = Path.Combine(folderWer, "user.config");
                        if (!File.Exists(file))
                        {
                            continue;
                        }
                        if (Version.TryParse(Path.GetFileName(folderWer), out var v))
                        {
                            if (znalezionaWersja is null || v > znalezionaWersja)
                            {
                                znalezionaWersja = v;
                                znaleziony = file;
                            }
                        }
                    }
                }
                if (znaleziony is null)
                {
                    return;
                }
                Directory.CreateDirectory(folderDocelowy);
                // The file is copied; the old one stays where it was.
                File.Copy(znaleziony, docelowa);
                log?.Invoke($"user.config przeniesiony z {znaleziony} -> {docelowa}");
            }
            catch (Exception ex)
            {
                log?.Invoke($"BLAD migracji user.config: {ex.Message}");
            }
        }

        // Kopiuje drzewo source -> target, pomijajac katalog skipTopLevelDir na pierwszym poziomie.
        // Istniejace pliki w target NIE sa nadpisywane. Zwraca false, gdy jakis plik pominieto.
        private static bool CopyMerge(string source, string target, string? skipTopLevelDir)
        {
            if (!Directory.Exists(source))
            {
                return true;
            }
            bool kompletny = true;
            Directory.CreateDirectory(target);
            foreach (var subDir in Directory.GetDirectories(source))
            {
                var name = Path.GetFileName(subDir);
                // The name is compared case-insensitively. With a null skip name nothing matches,
                // so deeper folders named WebView2 are copied.
                if (!string.Equals(name, skipTopLevelDir, StringComparison.OrdinalIgnoreCase))
                {
                    kompletny &= CopyMerge(subDir, Path.Combine(target, name), skipTopLevelDir: null);
                }
            }
            foreach (var file in Directory.GetFiles(source))
            {
                var targetFile = Path.Combine(target, Path.GetFileName(file));
                try
                {
                    if (!File.Exists(targetFile))
                    {
                        File.Copy(file, targetFile);
                    }
                }
                catch (IOException)
                {
                    // Plik niedostepny - pomin, zrodlo nie zostanie usuniete.
                    kompletny = false;
                }
            }
            return kompletny;
        }

        private static void TryDeleteLegacyRoot()
        {
            try
            {
                // Deletes the whole tree; called only after a merge that skipped no file.
                Directory.Delete(LegacyRoot, true);
            }
            catch
            {
                // ignoruj - plik moze byc zablokowany, nie wplywa na dalsze dzialanie
            }
        }
    }
}
