using DevExpress.Xpf.Bars;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Desktop2.Helpers;

// Ribbon "Wewnątrz formularza": przy włączonej opcji (true) BarManager dostaje
// MDIMergeStyle=Never, w pozostałych przypadkach MDIMergeStyle=Always.
public class RibbonWewnatrzNaMergeStyleConverter : IValueConverter
{
    /// <summary>
    /// Only a boxed true gives Never. False, null or any other value gives Always.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        => value is true ? MDIMergeStyle.Never : MDIMergeStyle.Always;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
