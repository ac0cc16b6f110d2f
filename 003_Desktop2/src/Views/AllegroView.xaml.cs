/*
 * Code-behind that binds Alt+P to the btnPobierz command with a null parameter while the view is
 * loaded, and clears the registration through Wyczysc when it unloads.
 */
using Desktop2.Views.Common;
using System.Windows.Controls;
using System.Windows.Input;

namespace Desktop2.Views
{
    public partial class AllegroView : UserControl
    {
        private readonly Common.AkceleratorRejestr _akc = new Common.AkceleratorRejestr();

        public AllegroView()
        {
            InitializeComponent();
            AkceleratorHelper.PodkreslLitere(txtPobierz, "_Pobierz");
            this.Loaded += (s, e) =>
            {
                _akc.Zarejestruj(this, Key.P, ModifierKeys.Alt,
                    () => btnPobierz.Command?.Execute(null));
            };
            this.Unloaded += (s, e) => _akc.Wyczysc();
        }
    }
}
