using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DevExpress.Mvvm;

namespace Desktop2.Helpers
{
    /// <summary>
    /// Ujednolicony krój i rozmiar liter w całej aplikacji.
    /// Wartość to dynamiczny zasób aplikacyjny (FontAplikacjiRodzina / FontAplikacjiRozmiar)
    /// przypięty w XAML do FontFamily/FontSize kontrolek bazowych. Zmiana: podmiana zasobu
    /// + zdarzenie RozmiarZmieniony.
    /// </summary>
    public static class FontAplikacji
    {
        public const string KluczRodzina = "FontAplikacjiRodzina";
        public const string KluczRozmiar = "FontAplikacjiRozmiar";
        public const string RodzinaDomyslna = "Tahoma";
        public const double RozmiarDomyslny = 14d;
        public const double RozmiarMin = 8d;
        public const double RozmiarMax = 24d;

        /// <summary>Zgłaszany, gdy rozmiar zmienia się w czasie działania — wyskalowane ikony (SvgRodzajeDokumentow) przeliczają bitmapę na żywo.</summary>
        public static event Action<double> RozmiarZmieniony;

        /// <summary>Zastosuj zapisane w Settings ustawienia (start + po zapisie w Ustawieniach).</summary>
        public static void Zastosuj()
        {
            try { Zastosuj(Properties.Settings.Default.FontAplikacjiRodzina,
                           Properties.Settings.Default.FontAplikacjiRozmiar); }
            catch { /* bezpiecznik startowy */ }
        }

        public static void Zastosuj(string rodzina, double rozmiar)
        {
            var app = Application.Current;
            if (app == null) return;
            try
            {
                if (string.IsNullOrWhiteSpace(rodzina)) rodzina = RodzinaDomyslna;
                if (double.IsNaN(rozmiar) || rozmiar < RozmiarMin || rozmiar > RozmiarMax)
                    rozmiar = RozmiarDomyslny;

                app.Resources[KluczRodzina] = new FontFamily(rodzina);
                app.Resources[KluczRozmiar] = rozmiar;
                RozmiarZmieniony?.Invoke(rozmiar);
            }
            catch { /* nieistniejąca rodzina na tej maszynie — zostaje poprzednia */ }
        }

        /// <summary>Nazwy rodzin fontów systemowych, alfabetycznie (bez rozróżniania wielkości liter).</summary>
        public static string[] FontySystemowe()
        {
            try
            {
                return Fonts.SystemFontFamilies
                    .Select(f => f.Source)
                    .Where(s => !string.IsNullOrWhiteSpace(s))
                    .OrderBy(s => s, StringComparer.CurrentCultureIgnoreCase)
                    .ToArray();
            }
            catch
            {
                return new[] { RodzinaDomyslna, "Segoe UI", RodzinaDomyslna, "Arial" };
            }
        }
    }

    /// <summary>
    /// Auto-format kolumn DevExpress Grid (ilości, NIP, ceny) przez dołączoną właściwość Typ.
    /// </summary>
    public static class FormatKolumny
    {
        public enum TypFormatu { Brak, Ilosc, Nip, CenaSprzedazy, CenaZakupu }
        private static readonly NipDisplayConverter _konwerterNip = new NipDisplayConverter();

        public static readonly DependencyProperty TypProperty =
            DependencyProperty.RegisterAttached(
                "Typ",
                typeof(TypFormatu),
                typeof(FormatKolumny),
                new PropertyMetadata(TypFormatu.Brak, OnTypChanged));

        public static TypFormatu GetTyp(DependencyObject obj) => (TypFormatu)obj.GetValue(TypProperty);
        public static void SetTyp(DependencyObject obj, TypFormatu value) => obj.SetValue(TypProperty, value);

        private static void OnTypChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is DevExpress.Xpf.Grid.GridColumn kolumna)) return;

            var typ = (TypFormatu)e.NewValue;
            if (typ == TypFormatu.Nip) { ZastosujNip(kolumna); return; }
            if (typ == TypFormatu.CenaSprzedazy || typ == TypFormatu.CenaZakupu)
            {
                // Zapisujemy pełną liczbę; GRID pokazuje maską z ustawioną precyzją ceny.
                ZastosujCene(kolumna, typ == TypFormatu.CenaZakupu);
                return;
            }
            if (typ != TypFormatu.Ilosc) return;

            Zastosuj(kolumna);

            // Ponowne zastosowanie maski po zmianie ustawień; słaba referencja, by nie trzymać
            // kolumny — handler odpina się, gdy kolumny już nie ma.
            var slaba = new WeakReference(kolumna);
            Action handler = null;
            handler = () =>
            {
                if (!(slaba.Target is DevExpress.Xpf.Grid.GridColumn k)) { FormatLiczb.MaskiZmienione -= handler; return; }
                Zastosuj(k);
            };
            FormatLiczb.MaskiZmienione += handler;
        }

        private static void ZastosujCene(DevExpress.Xpf.Grid.GridColumn kolumna, bool czyZakup)
        {
            try
            {
                if (!(kolumna.EditSettings is DevExpress.Xpf.Editors.Settings.TextEditSettings edit))
                {
                    edit = new DevExpress.Xpf.Editors.Settings.TextEditSettings();
                    kolumna.EditSettings = edit;
                }
                edit.MaskType = DevExpress.Xpf.Editors.MaskType.Numeric;
                edit.Mask = FormatLiczb.MaskaCenyGridu(czyZakup);
                edit.MaskUseAsDisplayFormat = true;
            }
            catch { /* kolumna tylko wyświetlana */ }
        }

        private static void ZastosujNip(DevExpress.Xpf.Grid.GridColumn kolumna)
        {
            try
            {
                // Samo wyświetlanie; wartość edycji i zapisu zostaje surowa.
                if (!(kolumna.EditSettings is DevExpress.Xpf.Editors.Settings.TextEditSettings edit))
                {
                    edit = new DevExpress.Xpf.Editors.Settings.TextEditSettings();
                    kolumna.EditSettings = edit;
                }
                edit.DisplayTextConverter = _konwerterNip;
            }
            catch { /* kolumna tylko wyświetlana */ }
        }

        private static void Zastosuj(DevExpress.Xpf.Grid.GridColumn kolumna)
        {
            try
            {
                var maska = Convert.ToString(Application.Current?.Resources["MaskaIlosc"]);
                if (string.IsNullOrWhiteSpace(maska)) maska = FormatLiczb.MaskaIlosci(0);

                if (!(kolumna.EditSettings is DevExpress.Xpf.Editors.Settings.TextEditSettings edit))
                {
                    edit = new DevExpress.Xpf.Editors.Settings.TextEditSettings();
                    kolumna.EditSettings = edit;
                }

                edit.MaskType = DevExpress.Xpf.Editors.MaskType.Numeric;
                edit.Mask = maska;
                edit.MaskUseAsDisplayFormat = true;
                // Bez końcowego separatora dziesiętnego.
                DevExpress.Xpf.Editors.NumericMaskOptions.SetAlwaysShowDecimalSeparator(edit, false);
            }
            catch { /* kolumna tylko wyświetlana — brak doklejania nie psuje danych */ }
        }
    }
}
