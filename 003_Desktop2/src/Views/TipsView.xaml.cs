/*
 * Code-behind for a tips control that saves the application's user settings each time the tip
 * option changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace Desktop2.Views
{
    public partial class TipsView : UserControl
    {
        public TipsView()
        {
            InitializeComponent();
        }

        private void PokazPoradeDnia_Changed(object sender, RoutedEventArgs e)
        {
            Desktop2.Properties.Settings.Default.Save();
        }
    }
}
