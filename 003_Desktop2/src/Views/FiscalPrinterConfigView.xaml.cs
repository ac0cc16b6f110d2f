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
            // them again each time it is loaded. If a button has no bound command, its shortcut
            // does nothing.
            Loaded += (s, e) => {
                _akc.Zarejestruj(this, Key.T, ModifierKeys.Alt,
                    () => btnTestConnection.Command?.Execute(null));
                _akc.Zarejestruj(this, Key.Z, ModifierKeys.Alt,
                    () => btnZapisz.Command?.Execute(null));
            };
            Unloaded += (s, e) => _akc.Wyczysc();
        }
    }
}
