/*
 * Maps an integer-like value to true when it equals the converter parameter, and maps true back to
 * that parameter. Both comparisons go through ToString, so value 2 with parameter "2" gives true.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace Desktop2.ViewModels
{
    public class IntToBoolConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || parameter == null)
                return false;

            return value.ToString() == parameter.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a true value with a parameter that parses as an int writes back, e.g. parameter
            // "3" yields 3. False, or a parameter that does not parse, returns Binding.DoNothing,
            // which leaves the source value unchanged.
            if (value is bool bValue && bValue && parameter != null && int.TryParse(parameter.ToString(), out int intValue))
            {
                return intValue;
            }
            return Binding.DoNothing;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
