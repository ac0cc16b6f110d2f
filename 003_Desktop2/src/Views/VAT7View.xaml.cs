/*
 * Code-behind that underlines the P, N and D letters of the previous, next and print labels and
 * binds Alt+P, Alt+N and Alt+D to those buttons' commands. Registration into _akc happens on every
 * Loaded, and Wyczysc clears it on every Unloaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Desktop2.Views.Common;

namespace Desktop2.Views;

public partial class VAT7View : UserControl
{
    // Skróty klawiszowe – scope UserControl.
    private readonly AkceleratorRejestr _akc = new();

    public VAT7View()
    {
        InitializeComponent();

        // Litery podkreśleń widoczne w UI.
        AkceleratorHelper.PodkreslLitere(txtPoprzednia, "_Poprzednia");
        AkceleratorHelper.PodkreslLitere(txtNastepna, "_Następna");
        AkceleratorHelper.PodkreslLitere(txtDrukuj, "_Drukuj");

        Loaded += (s, e) =>
        {
            // The shortcut executes the button's Command with a null parameter; a button without a
            // command makes the shortcut do nothing.
            _akc.Zarejestruj(this, Key.P, ModifierKeys.Alt, () => btnPoprzednia.Command?.Execute(null));
            _akc.Zarejestruj(this, Key.N, ModifierKeys.Alt, () => btnNastepna.Command?.Execute(null));
            _akc.Zarejestruj(this, Key.D, ModifierKeys.Alt, () => btnDrukuj.Command?.Execute(null));
        };
        Unloaded += (s, e) => _akc.Wyczysc();
    }
}
