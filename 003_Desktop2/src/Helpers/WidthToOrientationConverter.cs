using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace Desktop2.Helpers
{
    public class WidthToOrientationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Prog przejscia do Vertical (szerokość uznawana za wąską)
            double threshold = 360;
            // If the parameter does not parse, TryParse leaves the threshold at 0, and every
            // positive width then gives Horizontal.
            if (parameter != null)
                double.TryParse(System.Convert.ToString(parameter, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out threshold);

            double width = 0;
            if (value != null)
                double.TryParse(System.Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out width);

            // Během layoutu může přijít 0 — nepřepínat (zůstat Horizontal)
            if (width <= 0) return Orientation.Horizontal;

            // Horizontal když je prostoru dost, Vertical když je úzko
            return width >= threshold ? Orientation.Horizontal : Orientation.Vertical;
        }

        /// <summary>
        /// The converter is one-way; binding back from Orientation is not supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
