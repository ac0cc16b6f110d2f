/*
 * Shows a blank or missing string as the placeholder "<brak>" and maps that placeholder back to
 * null, so the placeholder text never reaches the source.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DevExpress.Xpf.Grid;

namespace Desktop2.ViewModels
{
    public class GtuBrakConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null, non-string and whitespace-only values all take the else branch; for example "
            // " displays as "<brak>".
            string? val = value as string;
            if (!string.IsNullOrWhiteSpace(val))
            {
                return val;
            }
            else
            {
                return "<brak>";
            }
        }

        public object? ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string? val = value as string;
            // Blank input becomes null as well, just like the placeholder.
            if (!string.IsNullOrWhiteSpace(val) && val != "<brak>")
            {
                return val;
            }
            else
            {
                return null;
            }
        }
    }
}
