/*
 * A themed profile-selection window in which pressing Enter closes the window instead of
 * activating the default button.
 */
using Desktop2.Properties;
using DevExpress.Xpf.Core;
using System.Windows;
using System.Windows.Input;


namespace Desktop2
{
    /// <summary>
    /// Interaction logic for WyborProfili.xaml
    /// </summary>
    public partial class WyborProfili : ThemedWindow
    {
        public WyborProfili()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var n = ProfilKlasa.selectedItem;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                Close();
                e.Handled = true;   // zapobiega przetworzeniu Enter jako domyślny przycisk
                return;
            }
            // Keys other than Enter go to the base handler, so the window's usual key handling
            // still applies.
            base.OnKeyDown(e);
        }

    }
}
