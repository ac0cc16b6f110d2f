/*
 * Holds small WPF helpers for XAML bindings. An event-args converter pulls the data row out of
 * grid event arguments. A progress converter maps a 0–9 value to a percent string, and a
 * splash-text converter replaces loading messages with one fixed text.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using DevExpress.Mvvm.UI;

namespace Desktop2
{
    /// <summary>
    /// It returns itself from ProvideValue, so it can be used directly as a markup extension in
    /// XAML.
    /// </summary>
    public class Converter : MarkupExtension, IEventArgsConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        /// <summary>
        /// Tries the Row, Item and DataRow properties found by reflection, in that order, and
        /// returns the first non-null one. When none is present or all are null, the event args
        /// object itself is returned.
        /// </summary>
        public object Convert(object sender, object e)
        {
            if (e == null)
                return null;

            var row = GetPropertyValue(e, "Row");
            if (row != null) return row;

            var item = GetPropertyValue(e, "Item");
            if (item != null) return item;

            var dataRow = GetPropertyValue(e, "DataRow");
            if (dataRow != null) return dataRow;

            return e;
        }

        private static object GetPropertyValue(object target, string propertyName)
        {
            return target.GetType().GetProperty(propertyName)?.GetValue(target);
        }
    }

    /// Konwerter 0..9 na 0%..100%
    public class ProgressToPercentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double progress)
            {
                // Divides by 9 and truncates toward zero: 4.5 gives "50%" and 1.0 gives 11.11,
                // shown as "11%". Values above 9 exceed 100%. Only a boxed double is converted, so
                // an int, null or anything else gives "0%".
                var percent = (int)((progress / 9.0) * 100);
                return $"{percent}%";
            }
            return "0%";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both converters are one-way. Returning UnsetValue means no value is written back to
            // the source.
            return DependencyProperty.UnsetValue;
        }
    }

    /// <summary>
    /// Konwerter tekstu statusu: pusty status oraz każdy status zawierający „loading”
    /// spłaszcza do neutralnego „Ładowanie...”, a pozostałe statusy zostawia bez zmian.
    /// </summary>
    public class SplashStateTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var status = value as string;

            if (string.IsNullOrWhiteSpace(status))
                return "Ładowanie...";

            if (status.IndexOf("loading", StringComparison.OrdinalIgnoreCase) >= 0)
                return "Ładowanie...";

            return status;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
