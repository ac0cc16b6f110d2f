using System;
using System.Globalization;
using System.Windows.Data;

namespace Desktop2.Views
{
    // Konwersja wartości dziesiętnych (0,10,20...) => int (0,10,20...) – pole combo steruje tym bind-em
    public class ObjectToIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value; // do modelu idzie także VM -> View (nieistotne)

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null from the combo becomes 0, not null.
            if (value == null) return 0;
            // Decimals round to even, so 10.5 gives 10. Unconvertible input such as "abc" gives 0.
            try { return System.Convert.ToInt32(value, CultureInfo.InvariantCulture); }
            catch { return 0; }
        }
    }
}
