/*
 * One-way WPF converter that returns a bound value's string form in upper case, using the
 * binding's culture; null stays null, and converting back throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Desktop2.Views;

public class ToUpperConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value?.ToString()?.ToUpper(culture);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
