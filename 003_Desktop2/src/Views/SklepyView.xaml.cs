/*
 * Code-behind for the shops view that gives six action buttons keyboard shortcuts. The constructor
 * underlines one letter in each button's label. On Loaded, an Alt+letter combination is registered
 * for each button and runs that button's command. On Unloaded, Wyczysc is called on the same
 * registry.
 */
using Desktop2.Views.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Desktop2.Views;

public partial class SklepyView : UserControl
{
    private readonly AkceleratorRejestr _akc = new AkceleratorRejestr();
    
    public SklepyView()
    {
        InitializeComponent();
        
        // Podkreślenie akceleratorów
        AkceleratorHelper.PodkreslLitere(txtPobierzZamowienia, "_Pobierz zamówienia");
        // In each label, the letter after the underscore is the key registered for the same button
        // below, for example "fakt_ury" with Key.U. Labels and keys have to be changed together.
        AkceleratorHelper.PodkreslLitere(txtPobierzFaktury, "Pobierz fakt_ury");
        AkceleratorHelper.PodkreslLitere(txtGenerujZamowienia, "_Generuj zamówienia");
        AkceleratorHelper.PodkreslLitere(txtWystawFakture, "Wystaw _fakturę");
        AkceleratorHelper.PodkreslLitere(txtWystawParagon, "Wystaw pa_ragon");
        AkceleratorHelper.PodkreslLitere(txtPobierzTowary, "Pobierz _towary");
        
        this.Loaded += (s, e) => {
            // Each shortcut runs the command with a null parameter, whatever CommandParameter the
            // button has. If no command is bound, the key press does nothing.
            _akc.Zarejestruj(this, Key.P, ModifierKeys.Alt, () => btnPobierzZamowienia.Command?.Execute(null));
            _akc.Zarejestruj(this, Key.U, ModifierKeys.Alt, () => btnPobierzFaktury.Command?.Execute(null));
            _akc.Zarejestruj(this, Key.G, ModifierKeys.Alt, () => btnGenerujZamowienia.Command?.Execute(null));
            _akc.Zarejestruj(this, Key.F, ModifierKeys.Alt, () => btnWystawFakture.Command?.Execute(null));
            _akc.Zarejestruj(this, Key.R, ModifierKeys.Alt, () => btnWystawParagon.Command?.Execute(null));
            _akc.Zarejestruj(this, Key.T, ModifierKeys.Alt, () => btnPobierzTowary.Command?.Execute(null));
        };
        
        // Unloaded is paired with the Loaded registrations, and Loaded registers all six keys
        // again each time the view loads.
        this.Unloaded += (s, e) => {
            _akc.Wyczysc();
        };
    }
}
