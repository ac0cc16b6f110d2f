/*
 * Code-behind that underlines access letters on the add and remove profile captions. It binds
 * Alt+D and Alt+U to those buttons' commands while the view is loaded, and starts Paint from an
 * image edit button.
 */
using System.Diagnostics;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using System.Windows;
using Desktop2.Views.Common;
using Microsoft.Win32;
using System.Windows.Input;
using System.Windows.Controls;
using Desktop2.Helpers;
using Desktop2.Properties;

namespace Desktop2.Views
{
    public partial class PodatnikView
    {
        private readonly AkceleratorRejestr _akc = new AkceleratorRejestr();

        public PodatnikView()
        {
            this.InitializeComponent();

            // The captions come from localized resources with an underscore prepended, so the
            // first letter of each caption gets the underline.
            AkceleratorHelper.PodkreslLitere(txtDodajProfil,  "_" + Desktop2.Properties.Resources.PodatnikView_DodajProfilButton);
            AkceleratorHelper.PodkreslLitere(txtUsunProfil, "_" + Desktop2.Properties.Resources.PodatnikView_UsunProfil);

            // Registration waits for Loaded and Unloaded clears it through the same _akc instance,
            // so shortcuts only apply while the view is shown.
            Loaded   += (s, e) =>
            {
                // The button's CommandParameter is passed, so the shortcut runs the command with
                // the same argument a click would use.
                _akc.Zarejestruj(this, Key.D, ModifierKeys.Alt,
                    () => btnDodajProfil.Command?.Execute(btnDodajProfil.CommandParameter));
                _akc.Zarejestruj(this, Key.U, ModifierKeys.Alt,
                    () => btnUsunProfil.Command?.Execute(btnUsunProfil.CommandParameter));
            };
            Unloaded += (s, e) => _akc.Wyczysc();
        }

        private void ImageEditToolButton_Click(object sender, RoutedEventArgs e)
        {
            // Process.Start launches mspaint.exe as a separate process and returns without waiting
            // for it to close.
            Process.Start("mspaint.exe");
        }
    }
}
