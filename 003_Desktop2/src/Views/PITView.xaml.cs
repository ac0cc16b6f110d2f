/*
 * Code-behind that marks access letters on three button captions and maps Alt+P, Alt+N and Alt+D
 * to the Poprzednia, Następna and Drukuj button commands.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Mvvm;
using DevExpress.Utils;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using System.Windows.Input;
using Microsoft.Win32;
using Desktop2.Views.Common;

namespace Desktop2.Views
{
    public partial class PITView
    {
        private readonly AkceleratorRejestr _akc = new AkceleratorRejestr();

        public PITView()
        {
            this.InitializeComponent();

            // The leading underscore in each caption sits before the letter its Alt shortcut uses.
            AkceleratorHelper.PodkreslLitere(txtPoprzednia, "_Poprzednia");
            AkceleratorHelper.PodkreslLitere(txtNastepna, "_Następna");
            AkceleratorHelper.PodkreslLitere(txtDrukuj, "_Drukuj");

            // Shortcuts are registered on each Loaded and cleared on each Unloaded, so reloading
            // the view registers them again.
            Loaded += (s, e) =>
            {
                // A button without a bound command makes its shortcut do nothing.
                _akc.Zarejestruj(this, Key.P, ModifierKeys.Alt,
                    () => btnPoprzednia.Command?.Execute(null));
                _akc.Zarejestruj(this, Key.N, ModifierKeys.Alt,
                    () => btnNastepna.Command?.Execute(null));
                _akc.Zarejestruj(this, Key.D, ModifierKeys.Alt,
                    () => btnDrukuj.Command?.Execute(null));
            };
            Unloaded += (s, e) => _akc.Wyczysc();
        }


        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
