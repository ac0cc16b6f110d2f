/*
 * Code-behind for a UserControl that adds an Alt+S shortcut on Loaded and calls Wyczysc on
 * Unloaded; the shortcut runs the save-rates button's bound command.
 */
namespace Desktop2.Views
{
    using System.Windows;
    using System.Windows.Controls;

    using Desktop2.Views.Common;

    /// <summary>
    /// Kalkulator odsetek za opóźnienie.
    /// </summary>
    public partial class KalkulatorOdsetkowy : UserControl
    {
        private readonly AkceleratorRejestr _akc = new AkceleratorRejestr();
        public KalkulatorOdsetkowy()
        {
            this.InitializeComponent();
            AkceleratorHelper.PodkreslLitere(txtZapiszStawki, "Zapi_sz stawki");
            this.Loaded += (s, e) =>
            {
                // The button's own Command and CommandParameter are used, so a null Command does
                // nothing.
                _akc.Zarejestruj(this, System.Windows.Input.Key.S,
                    System.Windows.Input.ModifierKeys.Alt,
                    () => btnZapiszStawki.Command?.Execute(btnZapiszStawki.CommandParameter));
            };
            this.Unloaded += (s, e) => _akc.Wyczysc();
        }
    }
}
