/*
 * WPF converter that passes the bound value to PodgladTekstuConverter.TytulZSzablonu as a string,
 * or as null when it is not a string; converting back always throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Desktop2.Helpers
{
    public class TytulWezwaniaConverter : IValueConverter
    {
        public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return PodgladTekstuConverter.TytulZSzablonu(value as string);
        }

        public object? ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
