/*
 * Passes each bound value through unchanged in both XAML binding and markup-extension form.
 * ProvideValue returns the instance itself, so XAML can create it inline with no resource, and
 * ConvertBack rejects two-way use.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace Desktop2.ViewModels
{
    public class Conv : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
