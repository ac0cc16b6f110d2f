/*
 * Code-behind for a statistics view with two charts, chartStatystyki and chartStatystykiPie, and a
 * summary grid view, tableViewZestawienie. The chart actions, print preview and image save, go
 * through ActiveChart, so they act on whichever chart is showing when the item is clicked. The
 * XLSX and CSV exports always use the grid. Every action catches export exceptions and shows them
 * as warnings, and only the image save also confirms success.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Grid;
using Desktop2.Helpers;
using Microsoft.Win32;

namespace Desktop2.Views;

public partial class StatystykiView : UserControl
{
    public StatystykiView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Picks the pie chart only when the field is set and its Visibility is Visible. Hidden,
    /// Collapsed or a null field all fall back to chartStatystyki, so the pie chart is never
    /// returned while it is not shown.
    /// </summary>
    private ChartControl ActiveChart()
    {
        if (chartStatystykiPie != null && chartStatystykiPie.Visibility == Visibility.Visible)
            return chartStatystykiPie;
        return chartStatystyki;
    }

    private void PrintChart_ItemClick(object sender, ItemClickEventArgs e)
    {
        try
        {
            ActiveChart().ShowPrintPreviewDialog(Application.Current.MainWindow);
        }
        catch (Exception ex)
        {
            Komunikaty.Ostrzezenie("Nie udało się wydrukować wykresu:\n" + ex.Message, "Drukuj wykres", null);
        }
    }

    private void ExportToXlsx_ItemClick(object sender, ItemClickEventArgs e)
    {
        var dialog = new SaveFileDialog
        {
            Filter = "Plik Excel (*.xlsx)|*.xlsx",
            DefaultExt = ".xlsx",
            FileName = "statystyki.xlsx"
        };
        if (dialog.ShowDialog() != true)
            return;

        try
        {
            // The grid is exported the same way whichever chart is currently visible.
            tableViewZestawienie.ExportToXlsx(dialog.FileName);
        }
        catch (Exception ex)
        {
            Komunikaty.Ostrzezenie("Nie udało się wyeksportować zestawienia:\n" + ex.Message, "Eksport XLSX", null);
        }
    }

    private void ExportToCsv_ItemClick(object sender, ItemClickEventArgs e)
    {
        var dialog = new SaveFileDialog
        {
            Filter = "Plik CSV (*.csv)|*.csv",
            DefaultExt = ".csv",
            FileName = "statystyki.csv"
        };
        if (dialog.ShowDialog() != true)
            return;

        try
        {
            tableViewZestawienie.ExportToCsv(dialog.FileName);
        }
        catch (Exception ex)
        {
            Komunikaty.Ostrzezenie("Nie udało się wyeksportować zestawienia:\n" + ex.Message, "Eksport CSV", null);
        }
    }

    private void SaveChartImage_ItemClick(object sender, ItemClickEventArgs e)
    {
        var dialog = new SaveFileDialog
        {
            AddExtension = true,
            Filter = "Obraz PNG (*.png)|*.png|Obraz JPEG (*.jpg)|*.jpg",
            DefaultExt = ".png",
            FileName = "wykres_statystyki.png"
        };
        if (dialog.ShowDialog() != true)
            return;

        try
        {
            // ActiveChart is evaluated after the dialog closes, so the chart visible at that
            // moment is the one that gets saved.
            ActiveChart().ExportToImage(dialog.FileName);
            Komunikaty.Informacja("Wykres zapisano do pliku:\n" + dialog.FileName, "Zapisz jako obraz", null);
        }
        catch (Exception ex)
        {
            Komunikaty.Ostrzezenie("Nie udało się zapisać wykresu:\n" + ex.Message, "Zapisz jako obraz", null);
        }
    }
}
