using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Properties;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using FakturaData;

namespace Desktop2.Importing
{
    /// <summary>
    /// Tryb pracy na folderze *.fkt.
    ///
    /// Gdy tryb wlaczony (Settings.DokumentyTrybFkt), dokumenty sa trzymane rowniez jako pliki *.fkt:
    ///  - synchronizacja: nowe *.fkt sa importowane, dokumenty z usunietymi plikami znikaja z bazy,
    ///  - ZAPISZ tworzy lub nadpisuje plik dokumentu, DEL usuwa jego plik.
    ///
    /// Folder z ustawienia DokumentyFolderFkt (badz, gdy puste, folder Faktury obok programu).
    /// </summary>
    internal static class FktSyncService
    {
        private static DateTime _ostatniSync = DateTime.MinValue;
        private static readonly TimeSpan MinOdstepSynca = TimeSpan.FromMinutes(3);
        /// <summary>
        /// The progress screen appears when either the file count or the removal count reaches 20.
        /// </summary>
        private const int ProgSplashOd = 20; // od tylu plikow pokazuje ekran postepu

        public static bool TrybFkt => Settings.Default.DokumentyTrybFkt;

        public static string FolderFkt
        {
            get
            {
                string f = Settings.Default.DokumentyFolderFkt;
                if (!string.IsNullOrWhiteSpace(f)) return f;
                // Brak ustawienia - folder Faktury w katalogu programu.
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Faktury");
            }
        }

        /// <summary>
        /// Synchronizuje folder *.fkt z baza danych (takze na zyczenie - przycisk). Throttling:
        /// co najwyzej raz na 3 minuty, chyba ze wymuszone; nic do roboty - nic nie robi.
        /// Plik usuniety z folderu = dokument znika (i kasuje sie), plik dodany = import.
        /// Zwraca liczbe zaimportowanych plikow.
        /// </summary>
        public static int SyncFolderIfFktMode(IFakturaDBContextUnitOfWork unitOfWork, bool wymus = false)
        {
            if (!TrybFkt || unitOfWork == null) return 0;
            string folder = FolderFkt;
            if (string.IsNullOrWhiteSpace(folder) || !Directory.Exists(folder)) return 0;

            if (!wymus && DateTime.Now - _ostatniSync < MinOdstepSynca) return 0;
            // The timestamp is set before any work, so a sync that fails or finds nothing still
            // holds off the next unforced call for three minutes.
            _ostatniSync = DateTime.Now;

            bool splash = false;
            try
            {
                string[] plikiFkt = Directory.GetFiles(folder, "*.fkt", SearchOption.TopDirectoryOnly);
                // The trailing separator stops a sibling folder from matching. With folder
                // "D:\Faktury", a path under "D:\Faktury2\" is not treated as inside it. Documents
                // linked to files outside the current folder are never removed here.
                string folderPrefix = folder.TrimEnd('\\', '/') + Path.DirectorySeparatorChar;

                // 1) Dokumenty, ktorych plik zniknal z folderu (operator skasowal / przeniosl)
                //    - znikaja z bazy.
                List<Dokument> doUsuniecia = unitOfWork.Dokumenty.ToList()
                    .Where(d => !string.IsNullOrWhiteSpace(d.SciezkaPlikuFkt)
                                && d.SciezkaPlikuFkt.StartsWith(folderPrefix, StringComparison.OrdinalIgnoreCase)
                                && !File.Exists(d.SciezkaPlikuFkt))
                    .ToList();

                // When there is nothing to import and nothing to remove, this returns before any
                // splash is shown.
                if (plikiFkt.Length == 0 && doUsuniecia.Count == 0) return 0;

                splash = plikiFkt.Length >= ProgSplashOd || doUsuniecia.Count >= ProgSplashOd;
                if (splash) PokazEkranPostepu();

                if (doUsuniecia.Count > 0)
                {
                    if (splash) DXSplashScreen.SetState(string.Format(Resources.Splash_SynchronizacjaFktUsuwanie, doUsuniecia.Count));
                    foreach (var dok in doUsuniecia)
                    {
                        // Items are removed together with their document, and all removals share
                        // one SaveChanges.
                        foreach (var poz in dok.PozycjeDokumentu.ToList())
                            unitOfWork.PozycjeDokumentu.Remove(poz);
                        unitOfWork.Dokumenty.Remove(dok);
                    }
                    // Removals are committed before the import runs, so they stay even if the
                    // import later throws.
                    unitOfWork.SaveChanges();
                }

                // 2) Import plikow z folderu; postep raportuje importer.
                int importy = Vb6FlatFileImporter.ImportFktFilesFromFolder(folder, unitOfWork,
                    (i, n) =>
                    {
                        // The importer reports progress whether or not a splash is shown.
                        if (!splash) return;
                        DXSplashScreen.Progress(i, n);
                        // i is zero-based, so the first of 25 files shows as 1 of 25.
                        DXSplashScreen.SetState(string.Format(Resources.Splash_SynchronizacjaFktPlik, i + 1, n));
                    });

                if (importy > 0 || doUsuniecia.Count > 0)
                    Messenger.Default.Send(new EntityMessage<Dokument, int>(0, Common.ViewModel.EntityMessageType.Changed));
                return importy;
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the caller sees 0 imports.
                App.LogStartup("FktSyncService.SyncFolder: WYJATEK - " + ex.Message);
                return 0;
            }
            finally
            {
                // Errors from Close are ignored so that the finally block cannot replace the
                // result.
                if (splash) { try { DXSplashScreen.Close(); } catch { } }
            }
        }

        // Osobna metoda: typ okna postepu jest potrzebny dopiero, gdy ekran sie pokazuje.
        private static void PokazEkranPostepu() => DXSplashScreen.Show<ProgressSplash>();

        /// <summary>
        /// ZAPISZ dokumentu w trybie FKT: jesli plik juz powiazany (SciezkaPlikuFkt) - nadpisuje go;
        /// inaczej (lub gdy nadpisanie sie nie udalo) tworzy nowy *.fkt w folderze FKT i utrwala
        /// sciezke w Dokument.SciezkaPlikuFkt.
        /// </summary>
        public static void ZapiszFktJesliTrybFkt(Dokument dok)
        {
            if (dok == null) return;
            if (!string.IsNullOrWhiteSpace(dok.SciezkaPlikuFkt))
            {
                // An already linked file is overwritten even when FKT mode is off. If that fails,
                // a new file is created in the FKT folder and the link is replaced.
                try { Vb6FlatFileExporter.Eksportuj(dok, dok.SciezkaPlikuFkt); return; }
                catch (Exception ex) { App.LogStartup("FktSyncService.ZapiszFkt(sciezka): WYJATEK - " + ex.Message); }
            }

            if (!TrybFkt) return;
            string folder = FolderFkt;
            if (string.IsNullOrWhiteSpace(folder)) return;
            try
            {
                if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
                string sciezka = Path.Combine(folder, Vb6FlatFileExporter.GetFktFileName(dok));
                Vb6FlatFileExporter.Eksportuj(dok, sciezka);
                // The link is set only after the export succeeds. It is set only on the entity, so
                // the caller must save the document for it to persist.
                dok.SciezkaPlikuFkt = sciezka;
            }
            catch (Exception ex) { App.LogStartup("FktSyncService.ZapiszFkt: WYJATEK - " + ex.Message); }
        }

        /// <summary>
        /// Usuniecie dokumentu w trybie FKT: kasuje jego plik (po sciezce powiazania, a gdy jej brak -
        /// po nazwie pliku wyliczonej z dokumentu) - zeby dokument nie wrocil przy nastepnej synchronizacji.
        /// </summary>
        public static void UsunFktJesliTrybFkt(Dokument dok)
        {
            if (!TrybFkt || dok == null) return;
            try
            {
                if (!string.IsNullOrWhiteSpace(dok.SciezkaPlikuFkt) && File.Exists(dok.SciezkaPlikuFkt))
                {
                    File.Delete(dok.SciezkaPlikuFkt);
                    // Once the linked file is deleted, the name-based fallback is not tried.
                    return;
                }
                string folder = FolderFkt;
                if (string.IsNullOrWhiteSpace(folder) || !Directory.Exists(folder)) return;
                // This uses the same GetFktFileName as ZapiszFktJesliTrybFkt, so it finds a file
                // that method created.
                string sciezka = Path.Combine(folder, Vb6FlatFileExporter.GetFktFileName(dok));
                if (File.Exists(sciezka)) File.Delete(sciezka);
            }
            catch (Exception ex) { App.LogStartup("FktSyncService.UsunFkt: WYJATEK - " + ex.Message); }
        }
    }
}
