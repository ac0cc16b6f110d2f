using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Desktop2.Helpers
{
    /// <summary>
    /// Wyświetlanie NIP z kreskami (123-456-78-90). Tylko tekst wyświetlany: wartość, która nie
    /// jest 10 cyframi (np. VAT UE z prefiksem kraju), pokazywana jest bez zmian.
    /// </summary>
    public class NipDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string nip = value as string;
            if (string.IsNullOrWhiteSpace(nip))
                return value;
            string cyfry = new string(nip.Where(char.IsDigit).ToArray());
            if (cyfry.Length != 10 || nip.Any(c => char.IsLetter(c)))
                return nip;
            return cyfry.Substring(0, 3) + "-" + cyfry.Substring(3, 3) + "-" + cyfry.Substring(6, 2) + "-" + cyfry.Substring(8, 2);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
