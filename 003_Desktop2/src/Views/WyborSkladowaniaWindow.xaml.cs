/*
 * Modal dialog that asks where documents are stored, with two cards that each check one radio
 * button. PokazWyborSkladowania shows the dialog and acts only when the user confirms with the Fkt
 * option chosen. It then switches the saved settings to Fkt mode and announces the change through
 * the default messenger. Cancelling or choosing Baza leaves the settings unchanged. Alt+W
 * confirms, while Alt+A, Escape or closing the window cancels.
 */
using System.Windows;
using System.Windows.Input;
using Desktop2.Properties;

namespace Desktop2.Views
{
    public partial class WyborSkladowaniaWindow : DevExpress.Xpf.Core.ThemedWindow
    {
        private readonly Desktop2.Views.Common.AkceleratorRejestr _akc =
            new Desktop2.Views.Common.AkceleratorRejestr();

        public WyborSkladowaniaWindow()
        {
            InitializeComponent();

            Loaded += (s, e) =>
            {
                _akc.Zarejestruj(this, Key.W, ModifierKeys.Alt,
                    () => Wybierz_Click(this, null));
                _akc.Zarejestruj(this, Key.A, ModifierKeys.Alt,
                    () => Anuluj_Click(this, null));
            };
            Unloaded += (s, e) => _akc.Wyczysc();
        }

        /// <summary>
        /// True only when radioFkt is checked; an unset (null) state counts as false.
        /// </summary>
        public bool WybranoFkt => radioFkt.IsChecked == true;

        private void KartaBaza_Click(object sender, RoutedEventArgs e)
        {
            radioBaza.IsChecked = true;
        }

        private void KartaFkt_Click(object sender, RoutedEventArgs e)
        {
            radioFkt.IsChecked = true;
        }

        private void Wybierz_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true is what makes ShowDialog return true; Anuluj_Click and
            // Escape leave it unset, so ShowDialog returns false.
            DialogResult = true;
            Close();
        }

        private void Anuluj_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
                e.Handled = true;
            }
            else
            {
                base.OnKeyDown(e);
            }
        }

        public static void PokazWyborSkladowania(string folderZPlikami, Window owner = null)
        {
            var dlg = new WyborSkladowaniaWindow
            {
                Owner = owner ?? Application.Current?.MainWindow
            };

            if (dlg.ShowDialog() == true && dlg.WybranoFkt)
            {
                Settings.Default.DokumentyTrybFkt = true;

                // A null or empty folder keeps the previously saved Fkt folder.
                if (!string.IsNullOrEmpty(folderZPlikami))
                    Settings.Default.DokumentyFolderFkt = folderZPlikami;

                Settings.Default.Save();

                DevExpress.Mvvm.MessengerExtensions.Send(DevExpress.Mvvm.Messenger.Default,
                    "changed", "TrybFktChanged");
            }
        }
    }
}
