/*
 * Adds export of the view's grid to an XLSX, PDF or CSV file. Each toolbar button handler passes
 * its format to ExportToFile, which looks up the grid view by name, asks the user for a target
 * path with a save dialog matching that format, and then calls the grid view's export method for
 * the chosen format.
 */
using DevExpress.Xpf.Grid;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;

namespace Desktop2.Views;

/// <summary>
///     Logika interakcji dla klasy StawkaVATCollectionView.xaml
/// </summary>
public partial class StawkaVATCollectionView : UserControl
{
    public StawkaVATCollectionView()
    {
        InitializeComponent();
    }

    private void ExportToXlsx_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
    {
        ExportToFile(ExportFormat.Xlsx);
    }

    private void ExportToPdf_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
    {
        ExportToFile(ExportFormat.Pdf);
    }

    private void ExportToCsv_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
    {
        ExportToFile(ExportFormat.Csv);
    }

    /// <summary>
    ///     Wykonuje eksport siatki do wybranego formatu.
    /// </summary>
    private void ExportToFile(ExportFormat format)
    {
        // FindName searches this control's XAML namescope; if no element has that name, or it is
        // not a TableView, the method returns without showing a dialog.
        TableView? tableView = FindName("tableView") as TableView;
        if (tableView == null)
            return;

        // Filter and DefaultExt come from the same format; the discard arm serves Csv, so a format
        // added later would default to CSV in the dialog.
        SaveFileDialog saveFileDialog = new SaveFileDialog
        {
            Filter = format switch
            {
                ExportFormat.Xlsx => "Excel Workbook (*.xlsx)|*.xlsx",
                ExportFormat.Pdf => "PDF Document (*.pdf)|*.pdf",
                _ => "CSV (Comma delimited) (*.csv)|*.csv",
            },
            DefaultExt = format switch
            {
                ExportFormat.Xlsx => ".xlsx",
                ExportFormat.Pdf => ".pdf",
                _ => ".csv",
            },
            AddExtension = true,
        };

        // ShowDialog returns a nullable bool, so both false (cancel) and null leave the method
        // without exporting.
        if (saveFileDialog.ShowDialog() != true)
            return;

        switch (format)
        {
            case ExportFormat.Xlsx:
                // The path is the one chosen in the dialog; with AddExtension set, a name typed
                // without an extension gets DefaultExt appended.
                tableView.ExportToXlsx(saveFileDialog.FileName);
                break;
            case ExportFormat.Pdf:
                tableView.ExportToPdf(saveFileDialog.FileName);
                break;
            case ExportFormat.Csv:
                tableView.ExportToCsv(saveFileDialog.FileName);
                break;
        }
    }

    private enum ExportFormat
    {
        Xlsx,
        Pdf,
        Csv
    }
}
