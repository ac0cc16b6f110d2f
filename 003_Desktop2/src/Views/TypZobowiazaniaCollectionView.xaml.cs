/*
 * Writes the rows of this control's grid to a file the user picks. Each bar-item click handler
 * passes one format to ExportToFile. ExportToFile finds the element named tableView and asks for a
 * path in a save dialog whose filter and default extension match that format. It then calls the
 * matching export method of the table view with that path.
 */
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using Microsoft.Win32;

namespace Desktop2.Views;

public partial class TypZobowiazaniaCollectionView : UserControl
{
    public TypZobowiazaniaCollectionView()
    {
        InitializeComponent();
    }

    private void ExportToXlsx_ItemClick(object sender, ItemClickEventArgs e)
    {
        ExportToFile(ExportFormat.Xlsx);
    }

    private void ExportToPdf_ItemClick(object sender, ItemClickEventArgs e)
    {
        ExportToFile(ExportFormat.Pdf);
    }

    private void ExportToCsv_ItemClick(object sender, ItemClickEventArgs e)
    {
        ExportToFile(ExportFormat.Csv);
    }

    private void ExportToFile(ExportFormat format)
    {
        // A missing element, or one that is not a TableView, gives null, so the export ends before
        // any dialog is shown.
        var tableView = FindName("tableView") as TableView;
        if (tableView is null)
        {
            return;
        }

        // With AddExtension on, a name typed without an extension gets DefaultExt appended, so
        // "report" becomes report.csv for a CSV export.
        var dialog = new SaveFileDialog
        {
            AddExtension = true,
            Filter = format switch
            {
                ExportFormat.Xlsx => "Excel Workbook (*.xlsx)|*.xlsx",
                ExportFormat.Pdf => "PDF Document (*.pdf)|*.pdf",
                _ => "CSV (Comma delimited) (*.csv)|*.csv"
            },
            DefaultExt = format switch
            {
                ExportFormat.Xlsx => ".xlsx",
                ExportFormat.Pdf => ".pdf",
                _ => ".csv"
            }
        };

        // ShowDialog returns a nullable bool; false and null both count as a cancel, and nothing
        // is written.
        if (dialog.ShowDialog() != true)
        {
            return;
        }

        switch (format)
        {
            case ExportFormat.Xlsx:
                tableView.ExportToXlsx(dialog.FileName);
                break;
            case ExportFormat.Pdf:
                tableView.ExportToPdf(dialog.FileName);
                break;
            case ExportFormat.Csv:
                tableView.ExportToCsv(dialog.FileName);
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
