/*
 * Window bound to a PrzelewZwyklyViewModel passed to its constructor, whose button commands can
 * also be run from Alt shortcuts. The shared constructor marks the shortcut letters and registers
 * the shortcuts on Loaded, then clears them on Unloaded. Escape is handled separately in
 * OnKeyDown, not through the shortcut registry.
 */
using FakturaData;
using Desktop2.ViewModels;
using Desktop2.Views.Common;
using DevExpress.Xpf.Core;
using Microsoft.EntityFrameworkCore;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Desktop2.Views
{
    public partial class PrzelewZwyklyView : ThemedWindow
    {
        private readonly AkceleratorRejestr _akc = new AkceleratorRejestr();

        public PrzelewZwyklyView()
        {
            InitializeComponent();
            // Each underscore marks the letter of the Alt shortcut below, e.g. "Zam_knij" gives
            // Alt+K and "Zapisz _i drukuj" gives Alt+I.
            AkceleratorHelper.PodkreslLitere(txtZapisz, "_Zapisz");
            AkceleratorHelper.PodkreslLitere(txtZamknij, "Zam_knij");
            AkceleratorHelper.PodkreslLitere(txtDrukuj, "_Drukuj");
            AkceleratorHelper.PodkreslLitere(txtZapiszIDrukuj, "Zapisz _i drukuj");
            AkceleratorHelper.PodkreslLitere(txtZapiszIZamknij, "Zapisz i za_mknij");

            this.Loaded += (s, e) =>
            {
                _akc.Zarejestruj(this, Key.Z, ModifierKeys.Alt, () =>
                    (btnZapisz as System.Windows.Controls.Primitives.ButtonBase)?.Command?.Execute(null));
                // Alt+K calls the close handler directly with null event args, which it does not
                // read. The other shortcuts run their button's Command and do nothing when none is
                // bound.
                _akc.Zarejestruj(this, Key.K, ModifierKeys.Alt, () => Zamknij_Click(this, null));
                _akc.Zarejestruj(this, Key.D, ModifierKeys.Alt, () =>
                    (btnDrukuj as System.Windows.Controls.Primitives.ButtonBase)?.Command?.Execute(null));
                _akc.Zarejestruj(this, Key.I, ModifierKeys.Alt, () =>
                    (btnZapiszIDrukuj as System.Windows.Controls.Primitives.ButtonBase)?.Command?.Execute(null));
                _akc.Zarejestruj(this, Key.M, ModifierKeys.Alt, () =>
                    (btnZapiszIZamknij as System.Windows.Controls.Primitives.ButtonBase)?.Command?.Execute(null));
            };
            // Pairs with the Loaded handler, so the shortcuts exist only while the window is
            // loaded.
            this.Unloaded += (s, e) => _akc.Wyczysc();
        }

        private void Zamknij_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the markup and shortcuts are set up before
        /// the view model becomes the DataContext.
        /// </summary>
        public PrzelewZwyklyView(PrzelewZwyklyViewModel viewModel) : this()
        {
            this.DataContext = viewModel;
        }

        /// <summary>
        /// Marking Escape as handled stops further processing of that key. Other keys go to the
        /// base method, so normal key handling keeps working.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
                e.Handled = true;
            }
            else
            {
                base.OnKeyDown(e);
            }
        }
    }
}
