/*
 * Window that shows a supplied collection of PrzelewUS items through a view model, with its
 * buttons also reachable from the keyboard. The parameterised constructor builds the view model,
 * loads the items into it and makes it the DataContext. The shared constructor marks the shortcut
 * letters, registers Alt shortcuts on Loaded and releases them on Unloaded. Each Alt shortcut runs
 * the Command bound to its button, so the actions themselves stay in the view model.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using FakturaData;
using Desktop2.ViewModels;
using Desktop2.Views.Common;

namespace Desktop2.Views
{
    public partial class DrukSeryjnyPrzelewowView : ThemedWindow
    {
        private readonly AkceleratorRejestr _akc = new AkceleratorRejestr();

        public DrukSeryjnyPrzelewowView()
        {
            InitializeComponent();
            // The underscore sits before the letter of the matching Alt shortcut registered on
            // Loaded, e.g. "D_rukuj" marks R for Alt+R and "Za_mknij" marks M for Alt+M.
            AkceleratorHelper.PodkreslLitere(txtDrukujPodglad, "_Drukuj (podgląd)");
            AkceleratorHelper.PodkreslLitere(txtDrukuj, "D_rukuj");
            AkceleratorHelper.PodkreslLitere(txtZaznacz, "_Zaznacz wszystko");
            AkceleratorHelper.PodkreslLitere(txtOdznacz, "_Odznacz wszystko");
            AkceleratorHelper.PodkreslLitere(txtZamknij, "Za_mknij");

            this.Loaded += (s, e) =>
            {
                // If the button is not a ButtonBase or has no Command bound, the shortcut does
                // nothing; the command runs with a null parameter.
                _akc.Zarejestruj(this, Key.D, ModifierKeys.Alt, () =>
                    (btnDrukujPodglad as System.Windows.Controls.Primitives.ButtonBase)?.Command?.Execute(null));
                _akc.Zarejestruj(this, Key.R, ModifierKeys.Alt, () =>
                    (btnDrukuj as System.Windows.Controls.Primitives.ButtonBase)?.Command?.Execute(null));
                _akc.Zarejestruj(this, Key.Z, ModifierKeys.Alt, () =>
                    (btnZaznacz as System.Windows.Controls.Primitives.ButtonBase)?.Command?.Execute(null));
                _akc.Zarejestruj(this, Key.O, ModifierKeys.Alt, () =>
                    (btnOdznacz as System.Windows.Controls.Primitives.ButtonBase)?.Command?.Execute(null));
                _akc.Zarejestruj(this, Key.M, ModifierKeys.Alt, () => Close());
                // Escape needs no modifier and closes the window, the same as Alt+M.
                _akc.Zarejestruj(this, Key.Escape, ModifierKeys.None, () => Close());
            };
            // Pairs with the Loaded handler, so the shortcuts exist only while the window is
            // loaded.
            this.Unloaded += (s, e) => _akc.Wyczysc();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the markup and shortcut wiring exist
        /// before the DataContext is set. The view model is filled before it is assigned, so
        /// bindings first see the loaded items.
        /// </summary>
        public DrukSeryjnyPrzelewowView(IEnumerable<PrzelewUS> przelewy) : this()
        {
            var viewModel = DrukSeryjnyPrzelewowViewModel.Create();
            viewModel.LoadFromPrzelewy(przelewy);
            DataContext = viewModel;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
