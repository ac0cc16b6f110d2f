/*
 * Code-behind for a numbering-format editor. Buttons insert the token in their Tag at the caret in
 * txtFormat. A clear action, also bound to Alt+W while the view is loaded, empties the field.
 */
using Desktop2.Views.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Desktop2.Views
{
    public partial class TypNumeracjiView : UserControl
    {
        private readonly AkceleratorRejestr _akc = new();

        public TypNumeracjiView()
        {
            InitializeComponent();
            AkceleratorHelper.PodkreslLitere(txtWyczysc, "_Wyczyść");

            Loaded += (s, e) => _akc.Zarejestruj(this, Key.W, ModifierKeys.Alt,
                () => WyczyscFormat_Click(this, null));
            Unloaded += (s, e) => _akc.Wyczysc();
        }

        private void WstawToken_Click(object sender, RoutedEventArgs e)
        {
            if (sender is not Button btn || btn.Tag is not string token) return;
            if (string.IsNullOrEmpty(token)) return;

            // A null value counts as empty text, and a caret outside 0..length falls back to the
            // end, so Insert cannot throw. For example, with text "AB" and caret 5, pos becomes 2
            // and the token is appended.
            var current = txtFormat.EditValue as string ?? "";
            var pos = txtFormat.SelectionStart;
            if (pos < 0 || pos > current.Length) pos = current.Length;

            txtFormat.EditValue = current.Insert(pos, token);
            txtFormat.Focus();
            txtFormat.SelectionStart = pos + token.Length;
        }

        private void WyczyscFormat_Click(object sender, RoutedEventArgs e)
        {
            txtFormat.EditValue = "";
            txtFormat.Focus();
        }
    }
}
