/*
 * Code-behind for a number-verification view. It gives the "Sprawdź w wykazie" button an
 * access-key label and feeds field-specific help text to the view model. While the mouse moves
 * over a field, its Tag is looked up in the static Podpowiedzi table, and any matching Polish
 * description is written to WeryfikatorViewModel.Opis.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using Desktop2.Views.Common;
using Desktop2.ViewModels;

namespace Desktop2.Views;

public partial class WeryfikatorView : UserControl
{
    // Podpowiedzi zalezne od pola (pole z TextEdit + Tag -> tekst w ViewModel.Opis).
    private static readonly Dictionary<string, string> Podpowiedzi = new()
    {
        ["NIP"] = "NIP - Numer Identyfikacji Podatkowej. Składa się z dziesięciu cyfr, z których ostatnia jest cyfrą kontrolną.",
        ["REGON"] = "REGON - Rejestr Gospodarki Narodowej. Numer statystyczny podmiotu gospodarki narodowej: 7, 9 lub 14 cyfr.",
        ["PESEL"] = "PESEL - Powszechny Elektroniczny System Ewidencji Ludności. Jedenaście cyfr: data urodzenia, numer porządkowy z oznaczeniem płci i cyfra kontrolna.",
        ["KARTA"] = "Numer karty kredytowej składa się z szesnastu cyfr.",
        ["KONTO"] = "Sprawdzanie poprawności numeru konta bankowego. Pełny numer NRB (26 cyfr) lub IBAN (28 znaków, z przedrostkiem PL).",
        ["ISBN"] = "ISBN - Międzynarodowy Znormalizowany Numer Książki. Dziesięć znaków, gdzie ostatni może być cyfrą lub literą X.",
        ["ISSN"] = "ISSN - Międzynarodowy Znormalizowany Numer Wydawnictwa Ciągłego. Osiem znaków, np. 0867-0153.",
        ["ISMN"] = "ISMN - Międzynarodowy Znormalizowany Numer Druku Muzycznego. Litera M i dziewięć cyfr, np. M9005202-2-7.",
        ["EAN8"] = "EAN8 - skrócony kod kreskowy dla małych opakowań. Osiem cyfr.",
        ["EAN13"] = "EAN13 - najpopularniejszy handlowy kod kreskowy. Trzynaście cyfr. Numery nadaje Centrum Kodów Kreskowych ILiM w Poznaniu.",
        ["EAN18"] = "EAN18 (SSCC-18) - kod jednostki logistycznej. Osiemnaście cyfr."
    };

    public WeryfikatorView()
    {
        InitializeComponent();
        // Setting Content here replaces anything the markup assigned to the button; the underscore
        // marks S as the access letter.
        btnSprawdzWykaz.Content = AkceleratorHelper.ZbudujAccessText("_Sprawdź w wykazie", false);
    }

    // Tag zawiera nazwę typu pola; tekst podpowiedzi ustawia podpowiedź MVVM nad polami.
    private void Pole_MouseMove(object sender, MouseEventArgs e)
    {
        // Both checks must pass: the sender needs a Tag, and the DataContext must already be a
        // WeryfikatorViewModel. Otherwise the move is ignored, for example before the view model
        // is assigned.
        if (sender is not FrameworkElement fe || DataContext is not WeryfikatorViewModel vm)
            return;
        // The lookup uses the default case-sensitive comparer, so a Tag of "nip" matches nothing.
        // An unknown or non-string Tag leaves the previous Opis in place instead of clearing it.
        // MouseMove fires repeatedly, so the same text is assigned on every move over a field.
        if (fe.Tag is string typ && Podpowiedzi.TryGetValue(typ, out var txt))
            vm.Opis = txt;
    }
}
