/*
 * Gives the goods grid three selection commands: select all, unselect all and invert. Each command
 * works from its button and from an Alt shortcut that is registered on Loaded and cleared on
 * Unloaded.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using Desktop2.Views.Common;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using Desktop2.Helpers;

#nullable enable

namespace Desktop2.Views;

/// <summary>
/// Interaction logic for ZmianaStawekVATView.xaml
/// </summary>
public partial class ZmianaStawekVATView : UserControl
{
    readonly AkceleratorRejestr _akc = new AkceleratorRejestr();

    public ZmianaStawekVATView()
    {
        InitializeComponent();

        AkceleratorHelper.PodkreslLitere(txtZaznaczWszystkie, "_Zaznacz wszystkie");
        AkceleratorHelper.PodkreslLitere(txtOdznaczWszystkie, "O_dznacz wszystkie");
        AkceleratorHelper.PodkreslLitere(txtOdwrocZaznaczenie, "_Odwróć zaznaczenie");

        Loaded += (s, e) =>
        {
            // The handlers never read their arguments, so the shortcut lambdas pass null.
            _akc.Zarejestruj(this, Key.Z, ModifierKeys.Alt, () => ZaznaczWszystkie_Click(this, null!));
            _akc.Zarejestruj(this, Key.D, ModifierKeys.Alt, () => OdznaczWszystkie_Click(this, null!));
            _akc.Zarejestruj(this, Key.O, ModifierKeys.Alt, () => OdwrocZaznaczenie_Click(this, null!));
        };
        Unloaded += (s, e) => _akc.Wyczysc();
    }

    private void ZaznaczWszystkie_Click(object sender, RoutedEventArgs e)
        => gridControlTowaryTowar.SelectAll();

    private void OdznaczWszystkie_Click(object sender, RoutedEventArgs e)
        => gridControlTowaryTowar.UnselectAll();

    /// <summary>
    /// The selected handles are copied into a set before the loop, because the loop changes the
    /// selection and each row must be tested against its state from before inverting began. Only
    /// visible rows are visited, so a selected row outside the visible range stays selected.
    /// </summary>
    private void OdwrocZaznaczenie_Click(object sender, RoutedEventArgs e)
    {
        var indeksy = new HashSet<int>(gridControlTowaryTowar.GetSelectedRowHandles());

        for (int i = 0; i < gridControlTowaryTowar.VisibleRowCount; i++)
        {
            int handle = gridControlTowaryTowar.GetRowHandleByVisibleIndex(i);
            if (indeksy.Contains(handle))
                gridControlTowaryTowar.UnselectItem(handle);
            else
                gridControlTowaryTowar.SelectItem(handle);
        }
    }
}
