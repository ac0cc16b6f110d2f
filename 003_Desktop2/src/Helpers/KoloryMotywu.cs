/*
 * Publishes a light or dark colour set as application-wide resources. Zastosuj first decides
 * whether the active DevExpress theme is dark by measuring the brightness of that theme's
 * WindowBackground brush and stores the answer in CzyCiemny. It then writes one frozen brush under
 * each Klucz* key into Application.Current.Resources, plus a Visibility value for the decorative
 * JPG key, and finally raises MotywZmieniony with the same flag. The two alternating-row methods
 * read CzyCiemny, so they follow the most recent Zastosuj call and return the light variants until
 * dark detection has succeeded once. Call Zastosuj again after the theme changes to refresh every
 * key.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Utils.Themes;
using System;
using System.Windows;
using System.Windows.Media;

namespace Desktop2.Helpers
{
    public static class KoloryMotywu
    {
        /// <summary>
        /// Each Klucz* constant is a resource key written by Zastosuj. Both branches set every one
        /// of these keys, so code that looks one up after a completed call gets the value for the
        /// current mode.
        /// </summary>
        public const string KluczGrupaTlo = "GrupaTlo";
        public const string KluczGrupaNaglowekTlo = "GrupaNaglowekTlo";
        public const string KluczGrupaNaglowekKolor = "GrupaNaglowekKolor";
        public const string KluczGrupaNaglowekKreska = "GrupaNaglowekKreska";
        public const string KluczGrupaRamka = "GrupaRamka";
        public const string KluczTloPodGrupami = "TloPodGrupami";
        public const string KluczPanelTlo = "PanelTlo";
        public const string KluczPanelTloSzare = "PanelTloSzare";
        public const string KluczPanelRamka = "PanelRamka";
        public const string KluczDymekTlo = "DymekTlo";
        public const string KluczGlifKolor = "GlifKolor";
        public const string KluczZakladkaTlo = "ZakladkaTlo";
        public const string KluczZakladkaRamka = "ZakladkaRamka";
        public const string KluczZakladkaTloAktywna = "ZakladkaTloAktywna";
        public const string KluczZakladkaRamkaAktywna = "ZakladkaRamkaAktywna";
        public const string KluczZakladkaTloHover = "ZakladkaTloHover";
        public const string KluczZakladkaRamkaHover = "ZakladkaRamkaHover";
        public const string KluczZakladkaObwodkaTresci = "ZakladkaObwodkaTresci";
        public const string KluczKafelekNeutralnyTlo = "KafelekNeutralnyTlo";
        public const string KluczKafelekNeutralnyRamka = "KafelekNeutralnyRamka";
        public const string KluczKafelekNeutralnyTekst = "KafelekNeutralnyTekst";
        public const string KluczKafelekNeutralnyTekstSlaby = "KafelekNeutralnyTekstSlaby";
        public const string KluczKafelekNeutralnyEtykieta = "KafelekNeutralnyEtykieta";
        public const string KluczKafelekWyboruZaznaczenie = "KafelekWyboruZaznaczenie";
        public const string KluczKafelekWyboruZaznaczenieRamka = "KafelekWyboruZaznaczenieRamka";
        public const string KluczKafelekWyboruHover = "KafelekWyboruHover";
        /// <summary>
        /// This key holds a Visibility rather than a Brush, so Zastosuj writes it straight into
        /// app.Resources instead of going through Ustaw.
        /// </summary>
        public const string KluczGrafikaJpgWidocznosc = "GrafikaDekoracyjnaJpgWidocznosc";

        /// <summary>
        /// Only Zastosuj assigns this. It keeps its default of false until detection reports a dark
        /// background.
        /// </summary>
        public static bool CzyCiemny { get; private set; }

        /// <summary>
        /// Raised at the end of Zastosuj, after every key has been replaced, so handlers that read
        /// the resources already see the new colours.
        /// </summary>
        public static event Action<bool>? MotywZmieniony;

        public static void Zastosuj()
        {
            // Without a WPF Application nothing is written, CzyCiemny keeps its previous value,
            // and the event is not raised.
            var app = Application.Current;
            if (app == null) return;
            try
            {
                // Detection runs before any resource is written, so CzyCiemny and the event
                // argument always match the branch taken.
                bool ciemny = WykryjCiemny();
                CzyCiemny = ciemny;

                if (ciemny)
                {
                    Ustaw(KluczGrupaTlo, Pedzel(43, 43, 43));
                    Ustaw(KluczGrupaNaglowekTlo, Pedzel(43, 43, 43));
                    Ustaw(KluczGrupaNaglowekKolor, Pedzel(232, 232, 232));
                    Ustaw(KluczGrupaNaglowekKreska, Pedzel(60, 60, 60));
                    Ustaw(KluczGrupaRamka, Pedzel(60, 60, 60));
                    Ustaw(KluczTloPodGrupami, Pedzel(30, 30, 30));
                    Ustaw(KluczPanelTlo, Pedzel(43, 43, 43));
                    Ustaw(KluczPanelTloSzare, Pedzel(30, 30, 30));
                    Ustaw(KluczPanelRamka, Pedzel(60, 60, 60));
                    Ustaw(KluczDymekTlo, Pedzel(36, 52, 71));
                    Ustaw(KluczGlifKolor, Pedzel(208, 208, 208));
                    // PedzelGradient takes the top colour's red, green and blue first and the
                    // bottom colour's three components second.
                    Ustaw(KluczZakladkaTlo, PedzelGradient(42, 60, 81, 28, 42, 58));
                    Ustaw(KluczZakladkaRamka, Pedzel(63, 93, 128));
                    Ustaw(KluczZakladkaTloAktywna, PedzelGradient(102, 85, 36, 76, 62, 24));
                    Ustaw(KluczZakladkaRamkaAktywna, Pedzel(184, 149, 47));
                    Ustaw(KluczZakladkaTloHover, PedzelGradient(53, 75, 99, 37, 54, 73));
                    Ustaw(KluczZakladkaRamkaHover, Pedzel(78, 113, 153));
                    Ustaw(KluczZakladkaObwodkaTresci, Pedzel(60, 60, 60));
                    Ustaw(KluczKafelekNeutralnyTlo, Pedzel(43, 58, 66));
                    Ustaw(KluczKafelekNeutralnyRamka, Pedzel(62, 81, 91));
                    Ustaw(KluczKafelekNeutralnyTekst, Pedzel(236, 239, 241));
                    Ustaw(KluczKafelekNeutralnyTekstSlaby, Pedzel(176, 190, 197));
                    Ustaw(KluczKafelekNeutralnyEtykieta, Pedzel(207, 216, 220));
                    Ustaw(KluczKafelekWyboruZaznaczenie, Pedzel(47, 74, 111));
                    Ustaw(KluczKafelekWyboruZaznaczenieRamka, Pedzel(91, 142, 200));
                    Ustaw(KluczKafelekWyboruHover, Pedzel(40, 59, 82));
                    // The decorative JPG is collapsed in dark mode and shown again by the light
                    // branch.
                    app.Resources[KluczGrafikaJpgWidocznosc] = Visibility.Collapsed;
                }
                else
                {
                    Ustaw(KluczGrupaTlo, Brushes.White);
                    Ustaw(KluczGrupaNaglowekTlo, Brushes.White);
                    Ustaw(KluczGrupaNaglowekKolor, Pedzel(31, 41, 51));
                    Ustaw(KluczGrupaNaglowekKreska, Pedzel(237, 237, 237));
                    Ustaw(KluczGrupaRamka, Pedzel(224, 224, 224));
                    Ustaw(KluczTloPodGrupami, Pedzel(243, 243, 243));
                    Ustaw(KluczPanelTlo, Brushes.White);
                    Ustaw(KluczPanelTloSzare, Pedzel(243, 243, 243));
                    Ustaw(KluczPanelRamka, Pedzel(224, 224, 224));
                    Ustaw(KluczDymekTlo, Pedzel(239, 245, 252));
                    Ustaw(KluczGlifKolor, Pedzel(64, 64, 64));
                    Ustaw(KluczZakladkaTlo, PedzelGradient(220, 233, 247, 191, 213, 238));
                    Ustaw(KluczZakladkaRamka, Pedzel(168, 195, 224));
                    Ustaw(KluczZakladkaTloAktywna, PedzelGradient(255, 251, 234, 255, 240, 200));
                    Ustaw(KluczZakladkaRamkaAktywna, Pedzel(230, 195, 77));
                    Ustaw(KluczZakladkaTloHover, PedzelGradient(205, 224, 244, 174, 201, 233));
                    Ustaw(KluczZakladkaRamkaHover, Pedzel(143, 178, 217));
                    Ustaw(KluczZakladkaObwodkaTresci, Pedzel(160, 160, 160));
                    Ustaw(KluczKafelekNeutralnyTlo, Pedzel(236, 239, 241));
                    Ustaw(KluczKafelekNeutralnyRamka, Pedzel(207, 216, 220));
                    Ustaw(KluczKafelekNeutralnyTekst, Pedzel(38, 50, 56));
                    Ustaw(KluczKafelekNeutralnyTekstSlaby, Pedzel(84, 110, 122));
                    Ustaw(KluczKafelekNeutralnyEtykieta, Pedzel(55, 71, 79));
                    Ustaw(KluczKafelekWyboruZaznaczenie, Pedzel(200, 216, 240));
                    Ustaw(KluczKafelekWyboruZaznaczenieRamka, Pedzel(123, 174, 232));
                    Ustaw(KluczKafelekWyboruHover, Pedzel(224, 238, 250));
                    app.Resources[KluczGrafikaJpgWidocznosc] = Visibility.Visible;
                }

                // This is reached only after one branch has finished. An exception earlier in the
                // try is caught below, which skips the event and leaves any keys already written
                // in place.
                MotywZmieniony?.Invoke(ciemny);
            }
            catch { }
        }

        /// <summary>
        /// Each call builds a new frozen brush, choosing between two fixed colours according to
        /// CzyCiemny.
        /// </summary>
        public static Brush TloNaprzemienneListy()
        {
            return CzyCiemny ? Pedzel(51, 51, 51) : Pedzel(245, 247, 250);
        }

        public static Brush TloNaprzemienneListyKlasyczne()
        {
            return CzyCiemny ? Pedzel(58, 58, 58) : Pedzel(240, 240, 240);
        }

        private static bool WykryjCiemny()
        {
            try
            {
                var app = Application.Current;
                if (app == null) return false;
                // Looks up the WindowBackground palette brush of the theme that is currently
                // applied, rather than a fixed theme.
                var klucz = new PaletteBrushThemeKeyExtension
                {
                    ThemeName = ThemeManager.ActualApplicationThemeName,
                    ResourceKey = "WindowBackground",
                };
                // A missing brush or a brush that is not a SolidColorBrush has no single colour to
                // measure, so it counts as light.
                var tlo = app.TryFindResource(klucz) as SolidColorBrush;
                if (tlo == null) return false;
                var c = tlo.Color;
                // This is a weighted brightness on the 0–255 scale. For example, a background of
                // (43, 43, 43) gives 43, and white (255, 255, 255) gives 255.
                double luminancja = 0.299 * c.R + 0.587 * c.G + 0.114 * c.B;
                // Anything darker than the middle of the scale counts as dark, so 43 gives dark
                // and 255 gives light.
                return luminancja < 128;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Does nothing when there is no Application. Otherwise it replaces any earlier value under
        /// the key.
        /// </summary>
        private static void Ustaw(string klucz, Brush wartosc)
        {
            var app = Application.Current;
            if (app == null) return;
            app.Resources[klucz] = wartosc;
        }

        private static Brush Pedzel(byte r, byte g, byte b)
        {
            var p = new SolidColorBrush(Color.FromRgb(r, g, b));
            // Freezing makes the brush immutable and usable from any thread, and it lets the same
            // instance sit in resources without change tracking.
            p.Freeze();
            return p;
        }

        private static Brush PedzelGradient(byte rGora, byte gGora, byte bGora, byte rDol, byte gDol, byte bDol)
        {
            // Relative points (0,0) to (0,1) make the gradient run straight down, from the top
            // colour to the bottom colour.
            var g = new LinearGradientBrush(
                Color.FromRgb(rGora, gGora, bGora),
                Color.FromRgb(rDol, gDol, bDol),
                new System.Windows.Point(0, 0),
                new System.Windows.Point(0, 1));
            g.Freeze();
            return g;
        }
    }
}
