/*
 * Gives the crash report view's send button an Alt+W shortcut, underlining W in its label and
 * tying the key's registration to the view's load and unload.
 */
using System.Windows;
using System.Windows.Controls;
using Desktop2.Views.Common;

namespace Desktop2.Views
{
    public partial class CrashReportView : UserControl
    {
        private readonly Desktop2.Views.Common.AkceleratorRejestr _akc =
            new Desktop2.Views.Common.AkceleratorRejestr();

        public CrashReportView()
        {
            InitializeComponent();
            AkceleratorHelper.PodkreslLitere(txtWyslij, "_Wyślij");

            Loaded += (s, e) =>
            {
                // If the button has no bound command, the shortcut does nothing.
                _akc.Zarejestruj(this, System.Windows.Input.Key.W,
                    System.Windows.Input.ModifierKeys.Alt,
                    () => btnWyslij.Command?.Execute(null));
            };
            Unloaded += (s, e) => _akc.Wyczysc();
        }
    }
}
