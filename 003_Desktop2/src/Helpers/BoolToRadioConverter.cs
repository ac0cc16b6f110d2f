/*
 * Binds a radio button to a bool? source: each button has "True" or "False" as its parameter and
 * is checked only when the value equals it, so a null value checks neither button.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Desktop2.Helpers
{
    /// <summary>
    /// Konwerter dla RadioButton, zamieniający bool? na boolean wg parametru.
    /// Pozwala używać TwoWay z zachowaniem trzech stanów bool?.
    /// </summary>
    public class BoolToRadioConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
                return false;
            if (!bool.TryParse(parameter.ToString(), out var expected))
                return false;
            return System.Convert.ToBoolean(value) == expected;
        }

        /// <summary>
        /// Only a button turning checked writes back its parameter; the other one, turning
        /// unchecked, returns Binding.DoNothing so it leaves the source alone.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool b && b && parameter != null && bool.TryParse(parameter.ToString(), out var result))
                return result;
            return Binding.DoNothing;
        }

        public override object ProvideValue(IServiceProvider serviceProvider) => this;
    }
}
