/*
 * Underlines access letters in three button labels. While the view is loaded, it binds Alt+W and
 * Alt+D to the buttons' commands and Alt+O to closing the host window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Desktop2.Views.Common;

namespace Desktop2.Views
{
    public partial class StawkiPTUView : UserControl
    {
        private readonly AkceleratorRejestr _akc = new AkceleratorRejestr();

        public StawkiPTUView()
        {
            InitializeComponent();
            AkceleratorHelper.PodkreslLitere(txtWczytaj, "_Wczytaj stawki VAT z drukarki fiskalnej");
            AkceleratorHelper.PodkreslLitere(txtZaprogramuj, "Zaprogramuj stawki w _drukarce");
            AkceleratorHelper.PodkreslLitere(txtOk, "_OK");

            Loaded += (s, e) => {
                _akc.Zarejestruj(this, Key.W, ModifierKeys.Alt,
                    () => btnWczytaj.Command?.Execute(null));
                _akc.Zarejestruj(this, Key.D, ModifierKeys.Alt,
                    () => btnZaprogramuj.Command?.Execute(null));
                // Visibility is read when Loaded fires, so Alt+O is registered only if the OK
                // button is shown at that moment.
                if (btnOk.Visibility == Visibility.Visible)
                    _akc.Zarejestruj(this, Key.O, ModifierKeys.Alt,
                        () => Ok_Click(this, null));
            };
            Unloaded += (s, e) => _akc.Wyczysc();
        }

        /// <summary>
        /// True hides the OK button by collapsing it, so the button also takes no layout space.
        /// </summary>
        public bool UkryjPrzyciskOk
        {
            get => btnOk.Visibility != Visibility.Visible;
            set => btnOk.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // GetWindow returns null when the view is not inside a Window, and in that case Close
            // is skipped.
            var window = Window.GetWindow(this);
            window?.Close();
        }
    }
}
