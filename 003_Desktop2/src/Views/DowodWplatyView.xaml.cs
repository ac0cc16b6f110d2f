/*
 * Window whose constructor underlines accelerator letters in two captions. When it loads, it
 * registers Alt+D to run the print button's command and Alt+M to close, and it clears these
 * registrations on unload. The view-model constructor chains to it and sets DataContext.
 */
using System.Windows.Input;
using Desktop2.ViewModels;
using Desktop2.Views.Common;
using DevExpress.Xpf.Core;

namespace Desktop2.Views
{
    public partial class DowodWplatyView : ThemedWindow
    {
        private readonly AkceleratorRejestr _akc = new AkceleratorRejestr();

        public DowodWplatyView()
        {
            InitializeComponent();

            AkceleratorHelper.PodkreslLitere(txtDrukuj, "_Drukuj");
            AkceleratorHelper.PodkreslLitere(txtZamknij, "Za_mknij");

            Loaded += (s, e) =>
            {
                // If the button has no bound command, Alt+D does nothing.
                _akc.Zarejestruj(this, Key.D, ModifierKeys.Alt, () => btnDrukuj.Command?.Execute(null));
                _akc.Zarejestruj(this, Key.M, ModifierKeys.Alt, () => Close());
            };
            Unloaded += (s, e) => _akc.Wyczysc();
        }

        public DowodWplatyView(DowodWplatyViewModel viewModel)
            : this()
        {
            DataContext = viewModel;
        }
    }
}
