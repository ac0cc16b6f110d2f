using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Desktop2.Views.Common;

namespace Desktop2.Views
{
    public partial class FiscalPrinterConfigView : UserControl
    {
        private readonly AkceleratorRejestr _akc = new AkceleratorRejestr();

        public FiscalPrinterConfigView()
        {
            InitializeComponent();
            AkceleratorHelper.PodkreslLitere(txtTestConnection, "_Testuj połączenie");
            AkceleratorHelper.PodkreslLitere(txtZapisz, "_Zapisz");

            // Shortcuts are added on every Loaded and removed on Unloaded, so the view registers
            // them again each time it is loaded. They do what the buttons do.
            Loaded += (s, e) => {
                _akc.Zarejestruj(this, Key.T, ModifierKeys.Alt,
                    () => BtnTestConnection_Click(this, null));
                _akc.Zarejestruj(this, Key.Z, ModifierKeys.Alt,
                    () => BtnZapisz_Click(this, null));
            };
            Unloaded += (s, e) => _akc.Wyczysc();
        }

        // The view model is a plain ViewModelBase (no generated commands): the buttons call it.
        private void BtnTestConnection_Click(object sender, RoutedEventArgs e) => (DataContext as Desktop2.ViewModels.FiscalPrinterConfigViewModel)?.TestConnection();
        private void BtnZapisz_Click(object sender, RoutedEventArgs e) => (DataContext as Desktop2.ViewModels.FiscalPrinterConfigViewModel)?.Save();
    }
}
