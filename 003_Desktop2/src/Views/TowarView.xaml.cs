/*
 * Code-behind that underlines the access letter in txtPrzelicz's label and, while the view is
 * loaded, maps Alt+P to btnPrzelicz's command.
 */
using Desktop2.Views.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Desktop2.Views
{
    public partial class TowarView : UserControl
    {
        private readonly AkceleratorRejestr _akc = new();

        public TowarView()
        {
            InitializeComponent();
            AkceleratorHelper.PodkreslLitere(txtPrzelicz, "_" + Properties.Resources.TowarView_Przelicz);

            // The shortcut is registered on Loaded and cleared on Unloaded, so it exists only
            // while the control is in the tree. The null-conditional skips the call when no
            // command is bound.
            Loaded += (s, e) => _akc.Zarejestruj(this, Key.P, ModifierKeys.Alt, () =>
                btnPrzelicz.Command?.Execute(btnPrzelicz.CommandParameter));
            Unloaded += (s, e) => _akc.Wyczysc();
        }

        private void LookUpEdit_ProcessNewValue(DependencyObject sender, DevExpress.Xpf.Editors.ProcessNewValueEventArgs e)
        {
        }

        private void LookUpEdit_ProcessNewValue_1(DependencyObject sender, DevExpress.Xpf.Editors.ProcessNewValueEventArgs e)
        {
        }
    }
}
