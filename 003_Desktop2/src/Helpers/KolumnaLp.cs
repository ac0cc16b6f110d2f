/*
 * Adds a row-number column to a DevExpress GridControl through the attached Wlacz property.
 * Setting it to true subscribes to Loaded, and it also injects at once if the grid is already
 * loaded. Wstrzyknij skips grids that already have an Lp-like column; otherwise it inserts an
 * unbound, read-only column first, using one shared sealed cell template. That column is excluded
 * from layout serialization except for Visible, and a one-time CollectionChanged watcher puts it
 * back after column removals or resets. KonwerterLp turns each row handle into a 1-based number
 * that restarts inside each group while the grid is grouped. Setting Wlacz to false only
 * unsubscribes Loaded.
 */
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Grid;
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;

namespace Desktop2.Helpers;

/// <summary>
/// Dołącza do grida numer porządkowy wierszy (kolumna „Lp"), liczony
/// niezależnie od sortowania i filtrowania: pierwszy widoczny wiersz = 1.
/// Numer jest widoku — nie jest polem danych. Kolumna jest wstawiana na
/// początek grida, ma stałą szerokość i nie daje się przesunąć, sortować,
/// grupować ani filtrować. Jeśli grid ma już kolumnę Lp, nic nie jest
/// dodawane. Stosować w gridzie: helpers:KolumnaLp.Wlacz="True".
/// </summary>
public static class KolumnaLp
{
    /// <summary>
    /// This is the FieldName of the injected column. It also appears in _istniejaceLp, so MaJuzLp
    /// recognises the column as already present.
    /// </summary>
    public const string PoleLp = "LpAuto";

    public static readonly DependencyProperty WlaczProperty =
        DependencyProperty.RegisterAttached(
            "Wlacz", typeof(bool), typeof(KolumnaLp),
            new PropertyMetadata(false, OnWlaczChanged));

    /// <summary>
    /// A per-grid flag that keeps the CollectionChanged watcher from being attached more than once.
    /// It is private, so only this class sets it.
    /// </summary>
    private static readonly DependencyProperty PodpietoProperty =
        DependencyProperty.RegisterAttached(
            "Podpieto", typeof(bool), typeof(KolumnaLp),
            new PropertyMetadata(false));

    /// <summary>
    /// Names are compared ordinally and case-sensitively: "Lp", "LP.", "lp" and "LpAuto" match, but
    /// "LP" or "lP" do not.
    /// </summary>
    private static readonly string[] _istniejaceLp = ["Lp", "LP.", "lp", "LpAuto"];

    /// <summary>
    /// Built once and shared by every injected column, which is possible because the template is
    /// sealed and cannot be changed afterwards.
    /// </summary>
    private static readonly DataTemplate _szablon = ZbudujSzablon();

    public static bool GetWlacz(DependencyObject obj) => (bool)obj.GetValue(WlaczProperty);
    public static void SetWlacz(DependencyObject obj, bool value) => obj.SetValue(WlaczProperty, value);

    private static void OnWlaczChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not GridControl grid)
            return;
        if (!(bool)e.NewValue)
        {
            // Turning the property off leaves an already inserted column and its watcher in place.
            // Only future Loaded events stop injecting.
            grid.Loaded -= OnGridLoaded;
            return;
        }
        // Every Loaded event calls Wstrzyknij, and the MaJuzLp check there stops a second column
        // from being added.
        grid.Loaded += OnGridLoaded;
        if (grid.IsLoaded)
            Wstrzyknij(grid);
    }

    private static void OnGridLoaded(object sender, RoutedEventArgs e) => Wstrzyknij((GridControl)sender);

    private static bool MaJuzLp(GridControl grid)
    {
        foreach (var kol in grid.Columns)
        {
            foreach (var pole in _istniejaceLp)
                if (string.Equals(kol.FieldName, pole, StringComparison.Ordinal))
                    return true;
            // A column can also count as Lp when it is bound with the exact path "Lp", whatever
            // its FieldName is.
            if (kol.Binding is Binding { Path.Path: "Lp" })
                return true;
        }
        return false;
    }

    private static void Wstrzyknij(GridControl grid)
    {
        try
        {
            if (MaJuzLp(grid))
                return;
            // An unbound int column. Its cell text comes entirely from CellTemplate, not from a
            // data field.
            var kolumna = new GridColumn
            {
                FieldName = PoleLp,
                Header = Properties.Resources.Lp,
                UnboundDataType = typeof(int),
                ReadOnly = true,
                AllowEditing = DevExpress.Utils.DefaultBoolean.False,
                AllowMoving = DevExpress.Utils.DefaultBoolean.False,
                AllowSorting = DevExpress.Utils.DefaultBoolean.False,
                AllowGrouping = DevExpress.Utils.DefaultBoolean.False,
                // Brak filtra: to numer widoku (pierwszy widoczny = 1).
                AllowColumnFiltering = DevExpress.Utils.DefaultBoolean.False,
                AllowResizing = DevExpress.Utils.DefaultBoolean.False,
                AllowBestFit = DevExpress.Utils.DefaultBoolean.False,
                Width = new GridColumnWidth(40),
                FixedWidth = true,
                ShowInColumnChooser = true,
                CellTemplate = _szablon,
            };
            // Numer nie należy do zestawu kolumn: serializator grida
            // pomija wszystkie właściwości tej kolumny poza Visible.
            kolumna.AddHandler(DXSerializer.AllowPropertyEvent,
                new AllowPropertyEventHandler(OnAllowProperty));
            // The position in the collection and the display position are separate settings, so
            // both are set to first.
            grid.Columns.Insert(0, kolumna);
            // Numer zawsze na pierwszej pozycji widoku.
            kolumna.VisibleIndex = 0;
            // Runs only after a successful insert, so grids that already had their own Lp column
            // never get the watcher.
            PodepnijSiatkeBezpieczenstwa(grid);
        }
        catch { }
    }

    /// <summary>
    /// Every property except Visible is refused, so a saved layout keeps only whether the user hid
    /// the number column.
    /// </summary>
    private static void OnAllowProperty(object sender, AllowPropertyEventArgs e)
    {
        if (!ReferenceEquals(e.DependencyProperty, BaseColumn.VisibleProperty))
            e.Allow = false;
    }

    /// <summary>
    /// Siatka bezpieczeństwa: gdy po usunięciu lub przebudowie kolumn
    /// numeru zabraknie, wstrzykujemy go ponownie. Subskrypcja żyje
    /// z gridem (Podpieto chroni przed wielokrotnym dołączeniem).
    /// </summary>
    private static void PodepnijSiatkeBezpieczenstwa(GridControl grid)
    {
        if ((bool)grid.GetValue(PodpietoProperty))
            return;
        grid.SetValue(PodpietoProperty, true);
        // The handler captures the grid and is never removed, so it lives as long as the grid's
        // column collection.
        grid.Columns.CollectionChanged += (_, e) =>
        {
            // Only Remove and Reset can drop the number column. Add, Replace and Move are ignored,
            // including the Add raised by re-injection itself, so there is no loop.
            if (e.Action != NotifyCollectionChangedAction.Remove
                && e.Action != NotifyCollectionChangedAction.Reset)
                return;
            // Deferred to Loaded priority so the current column change finishes first. The check
            // then runs again, because Wlacz may be off by then or the column may already be back.
            grid.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (GetWlacz(grid) && !MaJuzLp(grid))
                    Wstrzyknij(grid);
            }), DispatcherPriority.Loaded);
        };
    }

    private static DataTemplate ZbudujSzablon()
    {
        var tekst = new FrameworkElementFactory(typeof(TextBlock));
        var wiazanie = new MultiBinding { Converter = new KonwerterLp() };
        // Two inputs are combined: the cell's row handle, and the nearest enclosing GridControl
        // found by walking up the tree.
        wiazanie.Bindings.Add(new Binding("RowData.RowHandle.Value"));
        wiazanie.Bindings.Add(new Binding
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor,
                typeof(GridControl), 1),
        });
        tekst.SetBinding(TextBlock.TextProperty, wiazanie);
        tekst.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Right);
        tekst.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
        tekst.SetValue(FrameworkElement.MarginProperty, new Thickness(3, 0, 3, 0));
        var szablon = new DataTemplate { VisualTree = tekst };
        // Sealing is what allows this single template to be shared by every column and grid.
        szablon.Seal();
        return szablon;
    }

    private sealed class KonwerterLp : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Until both bound values are available, the cell stays blank.
            if (values is not { Length: >= 2 })
                return string.Empty;
            // Handles below zero, and handle values that are not an int, are left unnumbered.
            if (values[0] is not int handle || handle < 0)
                return string.Empty;
            try
            {
                // When the grid is grouped, the number counts from the first child of the same
                // parent row. For example, handle 7 whose group starts at handle 5 shows 3.
                if (values[1] is GridControl grid && grid.GroupCount > 0)
                {
                    var grupa = grid.GetParentRowHandle(handle);
                    if (grupa != GridControl.InvalidRowHandle)
                    {
                        var pierwszy = grid.GetChildRowHandle(grupa, 0);
                        if (pierwszy >= 0)
                            return (handle - pierwszy + 1).ToString(culture);
                    }
                }
            }
            catch { }
            // The fallback is used when the grid is ungrouped or the group lookup fails, so handle
            // 0 shows "1".
            return (handle + 1).ToString(culture);
        }

        /// <summary>
        /// The column is read-only, so nothing is converted back.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
            => null!;
    }
}
