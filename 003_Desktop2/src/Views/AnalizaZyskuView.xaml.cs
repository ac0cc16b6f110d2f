/*
 * Code-behind for a view with a chart (chartZysk) and a grid view (tableViewZysk) that handles
 * four toolbar clicks: print preview, image save, XLSX export and CSV export. Each save handler
 * first asks for a path with a SaveFileDialog and does nothing if the user cancels. The export
 * then runs inside try/catch, and any exception becomes a warning built from its message. Only the
 * image export reports success; the grid exports finish without a message.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Grid;
using Desktop2.Helpers;
using Microsoft.Win32;

namespace Desktop2.Views;

public partial class AnalizaZyskuView : UserControl
{
    public AnalizaZyskuView()
    {
        // InitializeComponent loads the XAML and assigns the named elements chartZysk and
        // tableViewZysk that the handlers use, so those fields are not set before it runs.
        InitializeComponent();
    }

    private void PrintChart_ItemClick(object sender, ItemClickEventArgs e)
    {
        try
        {
            // Passing the main window as the owner ties the preview dialog to the application
            // window.
            chartZysk.ShowPrintPreviewDialog(Application.Current.MainWindow);
        }
        catch (Exception ex)
        {
            Komunikaty.Ostrzezenie("Nie udało się wydrukować wykresu:\n" + ex.Message, "Drukuj wykres", null);
        }
    }

    private void SaveChartImage_ItemClick(object sender, ItemClickEventArgs e)
    {
        var dialog = new SaveFileDialog
        {
            AddExtension = true,
            Filter = "Obraz PNG (*.png)|*.png|Obraz JPEG (*.jpg)|*.jpg",
            DefaultExt = ".png",
            FileName = "wykres_zysku.png"
        };
        // ShowDialog returns bool?, so comparing with true treats both false and null as a cancel.
        if (dialog.ShowDialog() != true)
            return;

        try
        {
            chartZysk.ExportToImage(dialog.FileName);
            Komunikaty.Informacja("Wykres zapisano do pliku:\n" + dialog.FileName, "Zapisz jako obraz", null);
        }
        catch (Exception ex)
        {
            Komunikaty.Ostrzezenie("Nie udało się zapisać wykresu:\n" + ex.Message, "Zapisz jako obraz", null);
        }
    }

    private void ExportToXlsx_ItemClick(object sender, ItemClickEventArgs e)
    {
        var dialog = new SaveFileDialog
        {
            Filter = "Plik Excel (*.xlsx)|*.xlsx",
            DefaultExt = ".xlsx",
            FileName = "analiza_zysku.xlsx"
        };
        if (dialog.ShowDialog() != true)
            return;

        try
        {
            tableViewZysk.ExportToXlsx(dialog.FileName);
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
            FileName = "analiza_zysku.csv"
        };
        if (dialog.ShowDialog() != true)
            return;

        try
        {
            tableViewZysk.ExportToCsv(dialog.FileName);
        }
        catch (Exception ex)
        {
            Komunikaty.Ostrzezenie("Nie udało się wyeksportować zestawienia:\n" + ex.Message, "Eksport CSV", null);
        }
    }
}
