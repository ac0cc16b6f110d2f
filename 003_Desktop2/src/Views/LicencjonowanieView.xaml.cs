/*
 * Code-behind for LicencjonowanieView: it adds Alt shortcuts for Demo, Kup teraz, Wstecz and
 * Dalej, and lets Enter in a text box move on through the view model. It also moves focus to
 * txtEmail when that box becomes visible. Shortcuts live in _akc from Loaded until Unloaded.
 */
using Desktop2.ViewModels;
using Desktop2.Helpers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Desktop2.Views
{
    public partial class LicencjonowanieView : UserControl
    {
        private readonly Desktop2.Views.Common.AkceleratorRejestr _akc = new Desktop2.Views.Common.AkceleratorRejestr();

        public LicencjonowanieView()
        {
            InitializeComponent();
            Desktop2.Views.Common.AkceleratorHelper.PodkreslLitere(txtDemo, "_Demo");
            Desktop2.Views.Common.AkceleratorHelper.PodkreslLitere(txtKupTeraz, "_Kup teraz");
            Desktop2.Views.Common.AkceleratorHelper.PodkreslLitere(txtWstecz, "_Wstecz");
            Loaded += (s, e) =>
            {
                // Alt+D calls the click handler directly, which only shows an information message.
                // The other three shortcuts run their buttons' commands with a null parameter.
                _akc.Zarejestruj(this, Key.D, ModifierKeys.Alt,
                    () => BtnDemo_Click(this, null));
                _akc.Zarejestruj(this, Key.K, ModifierKeys.Alt,
                    () => btnKupTeraz.Command?.Execute(null));
                _akc.Zarejestruj(this, Key.W, ModifierKeys.Alt,
                    () => btnWstecz.Command?.Execute(null));
                // Alt+L targets btnDalej, whose caption gets no underlined letter here.
                _akc.Zarejestruj(this, Key.L, ModifierKeys.Alt,
                    () => btnDalej.Command?.Execute(null));
            };
            Unloaded += (s, e) => _akc.Wyczysc();
        }


        private void BtnDemo_Click(object sender, RoutedEventArgs e)
        {
            Komunikaty.Informacja("W celu aktywacji bezpłatnej pełnej wersji demonstracyjnej, prosimy o wprowadzenie numeru NIP.", "Wersja demonstracyjna", null);
        }

        private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                var vm = DataContext as LicencjonowanieViewModel;
                // Enter is ignored when DataContext is not a LicencjonowanieViewModel or when
                // IsDalejEnabled is false.
                if (vm != null && vm.IsDalejEnabled)
                {
                    vm.Dalej();
                }
            }
        }

        private void OnEmailVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                // Focus is queued at Input priority instead of being set at once, so it runs after
                // the current visibility change has been handled.
                Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    txtEmail.Focus();
                }), System.Windows.Threading.DispatcherPriority.Input);
            }
        }
    }
}
