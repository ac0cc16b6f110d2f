using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using DevExpress.Xpf.Grid;

namespace Desktop2.Helpers;

// Styl tabelaryczny TableView pozycji: linie poziome i pionowe, bez pasków co drugi
// wiersz, bez wskaźnika wiersza, bez minimalnych wysokości i własnych stylów nagłówków.
// Włączany dołączoną właściwością Wlacz.

public static class StylFormularza
{
    private const bool LiniePoziome = true;   // linie poziome tabeli pozycji
    private const bool LiniePionowe = true;   // linie pionowe tabeli pozycji

    public static readonly DependencyProperty WlaczProperty =
        DependencyProperty.RegisterAttached("Wlacz", typeof(bool), typeof(StylFormularza),
            new PropertyMetadata(false, OnWlaczChanged));

    public static bool GetWlacz(DependencyObject obj) => (bool)obj.GetValue(WlaczProperty);
    public static void SetWlacz(DependencyObject obj, bool value) => obj.SetValue(WlaczProperty, value);

    private static void OnWlaczChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // The property has no effect on anything other than a TableView.
        if (d is not TableView widok) return;
        if (!(bool)e.NewValue)
        {
            // Turning it off only detaches the handler; styling already applied is not reverted.
            widok.Loaded -= OnWidokLoaded;
            return;
        }
        // The callback runs only when the value changes, so repeating true does not attach the
        // handler twice.
        widok.Loaded += OnWidokLoaded;
        // właściwość ustawiona po Loaded – zastosuj od razu
        if (widok.IsLoaded) Zastosuj(widok);
    }

    private static void OnWidokLoaded(object sender, RoutedEventArgs e)
    {
        var widok = (TableView)sender;
        // po zbudowaniu widoku
        widok.Dispatcher.BeginInvoke(new Action(() => Zastosuj(widok)),
            DispatcherPriority.Loaded);
    }

    private static void Zastosuj(TableView widok)
    {
        // Any exception is swallowed, so a failing setter leaves the properties after it
        // unchanged.
        try
        {
            widok.ShowHorizontalLines = LiniePoziome;
            widok.ShowVerticalLines = LiniePionowe;
            widok.AlternationCount = 0;
            widok.AlternateRowBackground = Brushes.Transparent;
            widok.ShowIndicator = false;
            widok.RowMinHeight = 0;
            widok.HeaderPanelMinHeight = 0;
            widok.ColumnHeaderStyle = null;
            widok.ColumnHeaderContentStyle = null;
        }
        catch { /* styl – best-effort */ }
    }
}
