/*
 * Decides which application features are enabled for the running edition. The static field
 * initializer builds a feature map once: it decrypts the edition config through
 * BezpiecznyWczytywacz, reads its "funkcje" section, and resolves each entry to true or false for
 * the current edition. An entry is resolved either by a minimum-edition rank or by an explicit
 * list of editions. Each flag property reads that map through Ma, which falls back to
 * GlobalVar.PRO for absent keys. The Visibility properties turn flags into WPF Visibility values
 * for XAML binding.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Desktop2.Helpers
{
    public static class FeatureGate
    {
        /// <summary>
        /// Any edition other than START passes, so STANDARD and PRO both count; only the START flag
        /// is read.
        /// </summary>
        public static bool IsStandardOrHigher => !GlobalVar.START;
        public static bool IsProOnly => GlobalVar.PRO;

        /// <summary>
        /// PRO wins over STANDARD, and with neither flag set the edition is START; the result picks
        /// the title-bar image and is matched against config entries.
        /// </summary>
        private static string BiezacaEdycja =>
            GlobalVar.PRO ? "PRO" : (GlobalVar.STANDARD ? "STANDARD" : "START");

        /// <summary>Logo w pasku tytułu okna głównego — osobna grafika dla każdej edycji.</summary>
        public static ImageSource LogoPaskaTytulu
        {
            get
            {
                // The file name embeds the edition, e.g. titlebar_calc_PRO.png; each get creates a
                // new bitmap.
                var bmp = new BitmapImage(new Uri($"pack://application:,,,/images/titlebar_calc_{BiezacaEdycja}.png", UriKind.Absolute));
                // Freezing makes the bitmap immutable, so it can be shared across threads.
                bmp.Freeze();
                return bmp;
            }
        }

        private static int RangaEdycji(string edycja)
        {
            // Ranks order START < STANDARD < PRO; any other string, including null, ranks 0 like
            // START.
            switch (edycja) { case "PRO": return 2; case "STANDARD": return 1; default: return 0; }
        }

        /// <summary>
        /// Wczytuje mapę funkcji → włączona?/wyłączona extern/{wersja}/config/edycje.zip (zaszyfrowana).
        /// Każda gałąź (START/STANDARD/PRO…) ma własny edycje.zip — zawiera on wyłącznie
        /// sekcję "funkcje" wyliczoną względem {minEdycja} poziomu tej gałęzi (narzędzie
        /// extern/edycje.importuj), więc kod nie powtarza tej logiki sam.
        /// Odporne na błędy — gdy plik nie da się otworzyć/odszyfrować, wszystko domyślnie wyłączone.
        /// </summary>
        private static Dictionary<string, bool> WczytajEdycje()
        {
            // Case-insensitive keys let Ma find a feature regardless of letter case in the config.
            var wynik = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
            try
            {
                var json = BezpiecznyWczytywacz.OdszyfrujStringZExterna("config/edycje.zip");
                // Returning an empty map means Ma falls back to GlobalVar.PRO for every key.
                if (json == null)
                {
                    App.LogStartup($"FeatureGate: brak/uszkodzony config/edycje.zip dla edycji {BiezacaEdycja} — wszystko wyłączone");
                    return wynik;
                }
                using var doc = JsonDocument.Parse(json);
                int ranga = RangaEdycji(BiezacaEdycja);
                // Malformed JSON or a missing "funkcje" section throws; the catch below keeps
                // whatever entries were already added.
                foreach (var funkcja in doc.RootElement.GetProperty("funkcje").EnumerateObject())
                {
                    bool wlaczona = false;
                    // minEdycja takes precedence over edycje; an entry with neither is stored as
                    // false, which Ma returns without fallback.
                    if (funkcja.Value.TryGetProperty("minEdycja", out var minEd))
                    {
                        // Example: in STANDARD (rank 1), minEdycja "STANDARD" gives 1 >= 1, so
                        // enabled; "PRO" gives 1 >= 2, so disabled.
                        wlaczona = ranga >= RangaEdycji(minEd.GetString());
                    }
                    else if (funkcja.Value.TryGetProperty("edycje", out var tablica))
                    {
                        // A non-string array element makes GetString throw, which ends loading
                        // through the catch below.
                        foreach (var e in tablica.EnumerateArray())
                            if (string.Equals(e.GetString(), BiezacaEdycja, StringComparison.OrdinalIgnoreCase)) { wlaczona = true; break; }
                    }
                    // A duplicate feature name keeps the value of its last occurrence.
                    wynik[funkcja.Name] = wlaczona;
                }
            }
            catch (Exception ex)
            {
                // The inner try stops a logging failure from escaping the static initializer,
                // which would break type initialization.
                try { App.LogStartup($"FeatureGate: blad ladowania config/edycje.zip: {ex.Message}"); } catch { }
            }
            return wynik;
        }

        /// <summary>
        /// Resolved once, so later changes to GlobalVar flags do not reach the map, while
        /// BiezacaEdycja and IsProOnly read GlobalVar live.
        /// </summary>
        private static readonly Dictionary<string, bool> _funkcje = WczytajEdycje();

        private static bool Ma(string klucz)
        {
            // An explicit false entry returns false here; only absent keys reach the fallback.
            if (_funkcje.TryGetValue(klucz, out var w)) return w;
            // Klucz nieobecny w edycje.json — fallback: funkcja dostępna tylko w edycji PRO.
            try { App.LogStartup($"FeatureGate: brak klucza '{klucz}' w edycje.json — fallback tylko PRO"); } catch { }
            // The absence is logged on every call, not once per key.
            return GlobalVar.PRO;
        }

        // --- Visibility ---
        public static Visibility MagazynVisibility => Magazyn ? Visibility.Visible : Visibility.Collapsed;
        /// <summary>
        /// Uses the PRO flag directly rather than the config map.
        /// </summary>
        public static Visibility ProOnlyVisibility => IsProOnly ? Visibility.Visible : Visibility.Collapsed;

        // --- Feature flags ---
        public static bool DrukSeryjny => Ma("DrukSeryjny");
        /// <summary>
        /// Every flag property calls Ma on each read, so lookups and fallback logging repeat per
        /// access.
        /// </summary>
        public static bool FakturyCykliczne => Ma("FakturyCykliczne");
        public static bool SzybkaSprzedaz => Ma("SzybkaSprzedaz");
        public static bool Etykiety => Ma("Etykiety");
        public static bool KalkulatorOdsetkowy => Ma("KalkulatorOdsetkowy");
        public static bool Statystyki => Ma("Statystyki");
        public static bool DokumentyMagazynowe => Ma("DokumentyMagazynowe");
        public static bool PocztaDruki => Ma("PocztaDruki");
        public static bool KsiegowoscTab => Ma("KsiegowoscTab");
        public static bool Kilometrowka => Ma("Kilometrowka");
        public static bool Sklepy => Ma("Sklepy");
        public static bool Organizator => Ma("Organizator");
        public static bool WystawDokDoFaktury => Ma("WystawDokDoFaktury");
        public static bool Adresowanie => Ma("Adresowanie");
        public static bool ZarzadzanieCechami => Ma("ZarzadzanieCechami");
        public static bool CRM => Ma("CRM");
        public static bool Magazyn => Ma("Magazyn");
        public static bool Cennik => Ma("Cennik");
        public static bool PZWZMMRW => Ma("");
        public static bool JPKMAG => Ma("JPKMAG");
        public static bool Allegro => Ma("Allegro");
        public static bool VAT7 => Ma("VAT7");
        public static bool ZUS => Ma("ZUS");
        public static bool KPiR => Ma("KPiR");
        public static bool AnalizaZysku => Ma("AnalizaZysku");
        public static bool ProfileFirm => Ma("ProfileFirm");
        public static Visibility ProfileFirmVisibility => ProfileFirm ? Visibility.Visible : Visibility.Collapsed;
        public static bool DanePodatnikaVAT => Ma("DanePodatnikaVAT");
        public static Visibility DanePodatnikaVATVisibility => DanePodatnikaVAT ? Visibility.Visible : Visibility.Collapsed;
    }
}
