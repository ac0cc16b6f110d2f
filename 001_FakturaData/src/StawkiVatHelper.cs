using System;
using System.Globalization;

namespace FakturaData
{
    /// <summary>
    /// Rozpoznawanie stawek VAT podanych tekstem oraz ich wartości procentowej.
    /// </summary>
    public static class StawkiVatHelper
    {
        /// <summary>
        /// True, gdy tekst jest liczbą z zakresu 0..100 (opcjonalnie z %) albo
        /// znanym symbolem stawki (zw, np, oo itp.).
        /// </summary>
        public static bool WygladaNaStawke(string tekst)
        {
            // Input is normalized to lowercase first, so the symbols below match in any case; text
            // longer than 8 characters is never a rate.
            string t = (tekst ?? "").Trim().ToLowerInvariant();
            if (t.Length == 0 || t.Length > 8) return false;
            // A '%' and trailing dots are removed before matching, so "zw." and "np." match "zw"
            // and "np".
            switch (t.Replace("%", "").TrimEnd('.'))
            {
                case "zw": case "np": case "oo": case "np i": case "odb*": case "0wdt":
                case "np ii": case "o.o": case "0kr": case "0ex": case "odwrotne":
                    return true;
            }
            // Commas become dots, so "8,5%" is read as 8.5.
            if (!decimal.TryParse(t.Replace("%", "").Replace(",", ".").Trim(),
                NumberStyles.Any, CultureInfo.InvariantCulture, out decimal _)) return false;
            // Parsed numbers must lie in 0..100; "150" and "-5" are rejected.
            return decimal.TryParse(t.Replace("%", "").Replace(",", ".").Trim(),
                NumberStyles.Any, CultureInfo.InvariantCulture, out decimal v) && v >= 0m && v <= 100m;
        }


        /// <summary>
        /// Wartość procentowa (0..100) stawki; dla symboli specjalnych i tekstu,
        /// który nie wygląda na stawkę, zwraca 0.
        /// </summary>
        public static double WartoscProcentowa(string tekst)
        {
            if (!WygladaNaStawke(tekst)) return 0.0;
            // Special symbols pass the check but fail to parse, which leaves v at 0.
            double.TryParse(
                (tekst ?? "").Trim().ToLowerInvariant().Replace("%", "").Replace(",", ".").Trim(),
                NumberStyles.Any, CultureInfo.InvariantCulture, out double v);
            return v;
        }

        /// <summary>
        /// Przycięty tekst, gdy wygląda na stawkę; w przeciwnym razie wartość zastępcza.
        /// </summary>
        public static string NazwaLubFallback(string tekst, string fallback = "23%")
            => WygladaNaStawke(tekst) ? (tekst ?? "").Trim() : fallback;

    }
}
