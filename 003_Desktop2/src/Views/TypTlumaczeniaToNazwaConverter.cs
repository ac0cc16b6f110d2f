/*
 * One-way binding converter that turns a translation type into a display label. Values it does not
 * recognise pass through unchanged, and ConvertBack always throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Desktop2.Views
{
    public class TypTlumaczeniaToNazwaConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // For an enum value, ToString gives the member name, so Naglowek maps to "Nazwy
            // kolumn". A null value gives a null key and is returned as null.
            var typ = value is FakturaData.TypTlumaczenia t ? t.ToString() : value?.ToString();
            return typ switch
            {
                "Opis" => "Opisy",
                "Naglowek" => "Nazwy kolumn",
                "Dokumenty" => "Nazwy dokumentów",
                _ => value
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
