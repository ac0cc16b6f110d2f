/*
 * Runs a quick-sale screen that switches between two states: the item list (layoutMain and
 * layoutMain2) and the settlement panels (layoutRozliczenie and layoutrozliczenie2).
 * GlobalVar.CzySzybkarozliczenie is set true whenever settlement is shown and false whenever the
 * list returns. Escape or the finish button moves from the list to settlement. In settlement,
 * Escape or the cancel button asks before closing the window. F8 or the back button returns to the
 * list. Key releases also steer focus between the barcode field, the name field and the items
 * grid.
 */
using Desktop2.Helpers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Desktop2.Views;

/// <summary>
///     Logika interakcji dla klasy SzybkaSprzedazView.xaml
/// </summary>
public partial class SzybkaSprzedazView
{
    public SzybkaSprzedazView()
    {
        InitializeComponent();
        // Starts in the list state with the global flag cleared, matching what WrocDoListy
        // restores.
        layoutMain.Visibility = Visibility.Visible;
        layoutMain2.Visibility = Visibility.Visible;
        layoutRozliczenie.Visibility = Visibility.Hidden;
        layoutrozliczenie2.Visibility = Visibility.Hidden;
        GlobalVar.CzySzybkarozliczenie = false;

        kodKreskowy.Focus();

        Loaded += SzybkaSprzedazView_Loaded;
    }

    private void SzybkaSprzedazView_Loaded(object sender, RoutedEventArgs e)
    {
        var window = Window.GetWindow(this);
        if (window == null)
            return;

        // WorkArea excludes the taskbar, so the hosting window cannot be resized or maximized
        // beyond the usable screen area.
        var workingArea = SystemParameters.WorkArea;
        window.MaxWidth = workingArea.Width;
        window.MaxHeight = workingArea.Height;
    }

    private void UserControl_KeyUp(object sender, KeyEventArgs e)
    {
        // True while focus is inside either entry field; typing there must not move focus to the
        // other field.
        var pole_strzalki =
            (kodKreskowy.IsKeyboardFocusWithin ||
             nazwa.IsKeyboardFocusWithin);

        // Letters send focus to the name field and digits (top row or numpad) to the barcode
        // field. For example, releasing "5" while the grid has focus moves focus to kodKreskowy.
        if (e.Key >= Key.A && e.Key <= Key.Z)
        {
            if (!pole_strzalki)
                nazwa.Focus();
            return;
        }

        if (e.Key >= Key.D0 && e.Key <= Key.D9 ||
            e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
        {
            if (!pole_strzalki)
                kodKreskowy.Focus();
            return;
        }

        if (e.Key == Key.Up || e.Key == Key.Down)
        {
            // The grid is focused unless it already has both logical and keyboard focus.
            if (!tableView_pozycje.IsFocused || !tableView_pozycje.IsKeyboardFocused)
                tableView_pozycje.Focus();
            return;
        }

        if (e.Key == Key.Escape)
        {
            EscAction();
            return;
        }

        if (e.Key == Key.F8)
        {
            WrocDoListy();
            return;
        }
    }

    private void PokazRozliczenie()
    {
        layoutMain.Visibility = Visibility.Hidden;
        layoutMain2.Visibility = Visibility.Hidden;
        layoutRozliczenie.Visibility = Visibility.Visible;
        layoutrozliczenie2.Visibility = Visibility.Visible;
        GlobalVar.CzySzybkarozliczenie = true;
        buttonSimple.Focus();
    }

    private void WrocDoListy()
    {
        // Acts only in the settlement state; in the list state F8 and the back button do nothing.
        if (layoutMain.Visibility == Visibility.Hidden)
        {
            layoutMain.Visibility = Visibility.Visible;
            layoutMain2.Visibility = Visibility.Visible;
            layoutRozliczenie.Visibility = Visibility.Hidden;
            layoutrozliczenie2.Visibility = Visibility.Hidden;
            GlobalVar.CzySzybkarozliczenie = false;
            kodKreskowy.Focus();
        }
    }

    private void AnulujDokument()
    {
        // The global flag is set and the window closed only when the user confirms; declining
        // keeps the settlement state.
        if (Komunikaty.Pytanie("Czy chcesz anulować dokument ?", "Anulowanie"))
        {
            GlobalVar.CzyOtworzycSzybka = true;
            Window.GetWindow(this).Close();
        }
    }

    private void EscAction()
    {
        // Visibility of layoutMain marks the current state: visible means list, so Escape moves to
        // settlement; otherwise it starts cancellation.
        if (layoutMain.Visibility == Visibility.Visible)
        {
            PokazRozliczenie();
            return;
        }
        else
        {
            AnulujDokument();
            return;
        }
    }

    private void ZakonczButton_Click(object sender, RoutedEventArgs e)
    {
        PokazRozliczenie();
    }

    private void WrocDoListyButton_Click(object sender, RoutedEventArgs e)
    {
        WrocDoListy();
    }

    private void AnulujButton_Click(object sender, RoutedEventArgs e)
    {
        AnulujDokument();
    }

}
