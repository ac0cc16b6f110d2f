/*
 * Adds Alt+E and Alt+S shortcuts to the mail settings view, which run the commands of the e-mail
 * and SMS test buttons. The underscores in the labels mark the same letters, and both keys are
 * registered on each load and cleared on unload.
 */
using System.Windows;
using System.Windows.Controls;
using Desktop2.Views.Common;

namespace Desktop2.Views
{
    public partial class MailSettingsView : UserControl
    {
        private readonly Desktop2.Views.Common.AkceleratorRejestr _akc =
            new Desktop2.Views.Common.AkceleratorRejestr();

        public MailSettingsView()
        {
            InitializeComponent();
            AkceleratorHelper.PodkreslLitere(txtTestujMail, "Testuj _e-mail");
            AkceleratorHelper.PodkreslLitere(txtTestujSMS, "Testuj _SMS");

            Loaded += (s, e) =>
            {
                _akc.Zarejestruj(this, System.Windows.Input.Key.E,
                    System.Windows.Input.ModifierKeys.Alt,
                    () => btnTestujMail.Command?.Execute(null));
                _akc.Zarejestruj(this, System.Windows.Input.Key.S,
                    System.Windows.Input.ModifierKeys.Alt,
                    () => btnTestujSMS.Command?.Execute(null));
            };
            // One Wyczysc call per Unloaded balances the two Zarejestruj calls made per Loaded.
            Unloaded += (s, e) => _akc.Wyczysc();
        }
    }
}
