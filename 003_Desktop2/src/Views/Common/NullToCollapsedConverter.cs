/*
 * Maps a bound value to Collapsed when it is null and Visible otherwise, so XAML can hide elements
 * that have no data.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Desktop2.Views.Common
{
    /// <summary>
    /// null → <see cref="System.Windows.Visibility.Collapsed"/>; <br/>
    /// inaczej → <see cref="System.Windows.Visibility.Visible"/>.
    /// </summary>
    public sealed class NullToCollapsedConverter : IValueConverter
    {
        /// <summary>
        /// Only a real null collapses the element; an empty string or zero still shows it.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is null ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;

        /// <summary>
        /// Binding.DoNothing leaves the source unchanged in two-way bindings.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
    }
}
