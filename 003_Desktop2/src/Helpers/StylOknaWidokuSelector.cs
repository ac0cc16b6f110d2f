using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;

namespace Desktop2.Helpers;

// Dobiera rozmiar okna edycji do typu otwartego widoku.
// Rozpoznanie odbywa się po typie WIDOKU (UserControl), nie po typie okna.
//
// Okno może zawierać inny widok niż ten, dla którego zostało utworzone,
// dlatego o rozmiarze decyduje widok, który faktycznie stoi w oknie.
public class StylOknaWidokuSelector : StyleSelector
{
    public Style? StylMalyEdytor { get; set; }
    public Style? StylSredni { get; set; }
    public Style? StylSredniEdytor { get; set; }
    public Style? StylDuzy { get; set; }
    public Style? StylDuzyEdytor { get; set; }
    public Style? StylDokKasowy { get; set; }
    public Style? StylSzablonEmail { get; set; }
    public Style? StylKontrahent { get; set; }
    public Style? StylSredniaLista { get; set; }

    // średnie edytory
    private static readonly HashSet<string> SrednieEdytory =
    [
        "TowarView",
        "DokumentMagView",
        "WeryfikatorView"
    ];

    // duże edytory
    private static readonly HashSet<string> DuzeEdytory =
    [
        "DokumentView",
        "PodatnikView",
        "KonfiguracjaView",
        "WygladDokumentuView"
    ];

    // okna, które mają własny rozmiarzec (osobny styl w App.xaml)
    private static readonly HashSet<string> DokKasoweOkna =
    [
        "DokumentKasowyView"
    ];

    // okna, które mają własny rozmiarzec (szablon e-maila + typ wezwania)
    private static readonly HashSet<string> SzablonEmailOkna =
    [
        "SzablonEmailView",
        "TypWezwaniaView"
    ];

    // okna, które mają własny rozmiarzec (osobny styl w App.xaml)
    private static readonly HashSet<string> KontrahentOkna =
    [
        "KotrahentView"
    ];

    // duże listy — własny wymiar mimo nazwy "View" na końcu
    private static readonly HashSet<string> DuzeListy =
    [
        "DokumentCollectionView",
        "EwidencjaVATView",
        "RejestrPlatnosciView",
        "TerminyPlatnosciView",
        "DokumentKasowyCollectionView",
        "LogCollectionView",
        "PozycjaDokumentuCollectionView",
        "PrzelewUSCollectionView",
        "StatystykiView"
    ];

    // średnie listy
    private static readonly HashSet<string> SrednieListy =
    [
        "TowarCollectionView",
        "KotrahentCollectionView"
    ];

    /// <summary>Czy widok o podanej nazwie typu to okno EDYCJI (a nie lista).</summary>
    public static bool CzyOknoEdycyjne(string nazwaTypuWidoku)
    {
        // A null or empty name is never treated as an edit window.
        if (string.IsNullOrEmpty(nazwaTypuWidoku)) return false;
        if (DokKasoweOkna.Contains(nazwaTypuWidoku)) return true;
        if (SzablonEmailOkna.Contains(nazwaTypuWidoku)) return true;
        // For example, "TowarView" gives true, "TowarCollectionView" gives false, and
        // "StatystykiView" gives false only because it is in DuzeListy.
        return nazwaTypuWidoku.EndsWith("View")
            && !nazwaTypuWidoku.EndsWith("CollectionView")
            && !DuzeListy.Contains(nazwaTypuWidoku);
    }

    /// <summary>Rozpoznaje typ widoku, który faktycznie stoi w oknie.</summary>
    public static string? NazwaWidokuWOknie(Window? okno)
    {
        if (okno is null) return null;
        try
        {
            // The window content is searched first, then the whole window. Any error gives null
            // instead of a name.
            UserControl? widok =
                PersystencjaOkien.ZnajdzWidokDesktop2(((ContentControl)okno).Content as DependencyObject)
                ?? PersystencjaOkien.ZnajdzWidokDesktop2(okno);
            return widok?.GetType().Name;
        }
        catch { return null; }
    }

    public override Style? SelectStyle(object item, DependencyObject container)
    {
        // zwykłe okna (nie ThemedWindow) zachowują swój własny rozmiar
        if (container is Window && container is not ThemedWindow)
            return null;

        string? nazwa = RozpoznajWidok(item, container);
        // An unrecognised view gets the medium size, or the small editor style if StylSredni is
        // not set.
        if (nazwa is null)
            return StylSredni ?? StylMalyEdytor;

        // The named sets must be checked before CzyOknoEdycyjne. Their names end in "View", so
        // they would otherwise get the small editor style.
        if (DokKasoweOkna.Contains(nazwa))
            return StylDokKasowy ?? StylMalyEdytor;

        // szablon e-maila + typ wezwania — własny wymiar
        if (SzablonEmailOkna.Contains(nazwa))
            return StylSzablonEmail ?? StylSredniEdytor ?? StylSredni;

        // kartoteka kontrahenta — własny wymiar
        if (KontrahentOkna.Contains(nazwa))
            return StylKontrahent ?? StylSredniEdytor ?? StylSredni;

        // There is no fallback here. If StylDuzy is unset, the result is null and no style is
        // applied.
        if (DuzeListy.Contains(nazwa))
            return StylDuzy;

        if (SrednieListy.Contains(nazwa))
            return StylSredniaLista ?? StylSredni;

        if (DuzeEdytory.Contains(nazwa))
            return StylDuzyEdytor ?? StylDuzy;

        if (SrednieEdytory.Contains(nazwa))
            return StylSredniEdytor ?? StylSredni;

        // widoki jednosiatkowe tabeli i formularze
        if (CzyOknoEdycyjne(nazwa))
            return StylMalyEdytor;

        return StylSredni ?? StylMalyEdytor;
    }

    private static string? RozpoznajWidok(object item, DependencyObject container)
    {
        // typ widoku, który faktycznie stoi w oknie
        if (container is Window okno)
        {
            // A view found in the window wins over the item's type, because the window may show a
            // different view than the one it was created for.
            UserControl? widokWOknie =
                PersystencjaOkien.ZnajdzWidokDesktop2(((ContentControl)okno).Content as DependencyObject)
                ?? PersystencjaOkien.ZnajdzWidokDesktop2(okno);
            if (widokWOknie is not null)
                return widokWOknie.GetType().Name;
        }

        // inaczej typ widoku, dla którego tworzone jest okno
        if (item is null) return null;
        // Only the short type name is used, so views with the same name in different namespaces
        // are sized alike.
        return item.GetType().Name;
    }
}
