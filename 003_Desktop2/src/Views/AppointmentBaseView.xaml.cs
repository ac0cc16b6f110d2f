/*
 * Code-behind for AppointmentBaseView, plus a Converter subclass whose ProvideValue returns the
 * instance itself, so markup-extension use in XAML yields that converter object.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DevExpress.Mvvm.UI;

namespace Desktop2.Views
{
    public partial class AppointmentBaseView : UserControl
    {
		public AppointmentBaseView()
        {
            this.InitializeComponent();
        }
    }
    public class Converter : Desktop2.Converter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
