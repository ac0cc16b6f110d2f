/*
 * A one-way WPF converter that turns true into a new light-blue brush and anything else, including
 * null or a non-bool value, into a transparent brush; converting back throws.
 */
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Desktop2.Helpers
{
    public class BoolToBackgroundConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            return (value is bool b && b)
                ? new SolidColorBrush(Color.FromRgb(200, 220, 255))
                : System.Windows.Media.Brushes.Transparent;
        }
        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture) => throw new System.NotSupportedException();
    }
}
