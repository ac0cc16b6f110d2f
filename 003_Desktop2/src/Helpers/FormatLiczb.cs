using System;
using System.Globalization;
using System.Windows;

namespace Desktop2.Helpers
{
    /// <summary>
    /// Format liczb wg ustawień użytkownika: miejsca po przecinku ilości
    /// (MiejscaPoPrzecinkuIlosc) i cen (MiejscaPoPrzecinkuCeny / MiejscaPoPrzecinkuCenyZakup),
    /// symbol waluty w polach (PokazujSymbolWalutyWPolach). Maski edytorów DevExpress,
    /// kultury wydruków i teksty przykładów w Konfiguracji.
    /// </summary>
    public static class FormatLiczb
    {
        public const int MaksMiejscIlosci = 4;
        private const decimal Przyklad = 1234.5678m;

        /// <summary>Po zmianie ustawień formatu (Zastosuj) — kolumny ilości odświeżają maskę.</summary>
        public static event Action MaskiZmienione;

        /// <summary>Miejsca po przecinku ilości ograniczone do 0..4.</summary>
        public static int Ogranicz(int miejsca)
        {
            if (miejsca < 0) return 0;
            if (miejsca > MaksMiejscIlosci) return MaksMiejscIlosci;
            return miejsca;
        }

        private static int MiejscaIlosci => Ogranicz(Properties.Settings.Default.MiejscaPoPrzecinkuIlosc);

        private static int MiejscaCeny(bool czyZakup)
        {
            int miejsca = czyZakup ? Properties.Settings.Default.MiejscaPoPrzecinkuCenyZakup : Properties.Settings.Default.MiejscaPoPrzecinkuCeny;
            if (miejsca < 2) return 2;
            if (miejsca > 4) return 4;
            return miejsca;
        }

        /// <summary>
        /// Ponowne zastosowanie ustawień: zasób aplikacji „MaskaIlosc” dla kolumn ilości i
        /// powiadomienie MaskiZmienione.
        /// </summary>
        public static void Zastosuj()
        {
            if (Application.Current != null)
                Application.Current.Resources["MaskaIlosc"] = MaskaIlosci(0);
            MaskiZmienione?.Invoke();
        }

        /// <summary>
        /// Maska numeryczna ilości: co najmniej <paramref name="minimumMiejsc"/> miejsc po
        /// przecinku, dalsze (do ustawienia) tylko gdy niezerowe.
        /// </summary>
        public static string MaskaIlosci(int minimumMiejsc)
        {
            int maks = MiejscaIlosci;
            int min = Math.Min(Ogranicz(minimumMiejsc), maks);
            if (maks == 0)
                return "#,##0";
            return "#,##0." + new string('0', min) + new string('#', maks - min);
        }

        public static string MaskaCenyGridu(bool czyZakup)
        {
            return "n" + MiejscaCeny(czyZakup);
        }

        /// <summary>Maska ceny w oknie dokumentu; z symbolem waluty, gdy tak ustawiono.</summary>
        public static string MaskaCenyDokumentu(bool czyZakup)
        {
            return (Properties.Settings.Default.PokazujSymbolWalutyWPolach ? "c" : "n") + MiejscaCeny(czyZakup);
        }

        /// <summary>
        /// Kultura waluty (np. „de-DE”) dla pól kwot; pusta lub nieznana nazwa daje bieżącą kulturę.
        /// </summary>
        public static CultureInfo KulturaWaluty(string nazwaKultury)
        {
            if (string.IsNullOrWhiteSpace(nazwaKultury))
                return CultureInfo.CurrentCulture;
            try
            {
                return new CultureInfo(nazwaKultury);
            }
            catch (CultureNotFoundException)
            {
                return CultureInfo.CurrentCulture;
            }
        }

        /// <summary>Kopia kultury z liczbą miejsc po przecinku cen (sprzedaży albo zakupu).</summary>
        public static CultureInfo KulturaCeny(CultureInfo kultura, bool czyZakup)
        {
            CultureInfo wynik = (CultureInfo)(kultura ?? CultureInfo.CurrentCulture).Clone();
            int miejsca = MiejscaCeny(czyZakup);
            wynik.NumberFormat.NumberDecimalDigits = miejsca;
            wynik.NumberFormat.CurrencyDecimalDigits = miejsca;
            return wynik;
        }

        /// <summary>Kopia kultury z wymuszonym grupowaniem cyfr (co 3), np. „1 234,56”.</summary>
        public static CultureInfo ZastosujGrupowanie(CultureInfo kultura)
        {
            CultureInfo wynik = (CultureInfo)(kultura ?? CultureInfo.CurrentCulture).Clone();
            wynik.NumberFormat.NumberGroupSizes = new[] { 3 };
            wynik.NumberFormat.CurrencyGroupSizes = new[] { 3 };
            return wynik;
        }

        /// <summary>Cena z ustawioną liczbą miejsc po przecinku (zakupu dla dokumentów zakupowych).</summary>
        public static string Cena(decimal cena, CultureInfo kultura, bool czyZakup)
        {
            return cena.ToString("N" + MiejscaCeny(czyZakup), kultura ?? CultureInfo.CurrentCulture);
        }

        /// <summary>Ilość do ustawionej liczby miejsc po przecinku, bez zer końcowych.</summary>
        public static string Ilosc(decimal ilosc, CultureInfo kultura = null)
        {
            return ilosc.ToString(MaskaIlosci(0), kultura ?? CultureInfo.CurrentCulture);
        }

        public static string PrzykladIlosci(int miejsca)
        {
            return Przyklad.ToString("N" + Ogranicz(miejsca), CultureInfo.CurrentCulture);
        }

        public static string PrzykladCeny(int miejsca)
        {
            return Przyklad.ToString("N" + miejsca, CultureInfo.CurrentCulture);
        }
    }
}
