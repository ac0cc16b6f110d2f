/*
 * Used only for its side effect: a multi-binding hands it a file name in values[0] and a
 * RichEditControl in values[1], and it loads that file into the control. It always returns null,
 * and does nothing when the second value is not a RichEditControl.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Markup;


namespace Desktop2.ViewModels
{
    public class FileNameConverter:IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var fileName = values[0] as string;
            var r = values[1] as DevExpress.Xpf.RichEdit.RichEditControl;
            if (r == null)
                return null;
            r.LoadDocument(fileName);
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
