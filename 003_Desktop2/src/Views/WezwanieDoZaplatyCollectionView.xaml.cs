/*
 * Code-behind that saves the view's grid to an .xlsx, .pdf or .csv file. The three toolbar item
 * handlers only pick an ExportFormat and call ExportToFile. That method locates the TableView
 * named "tableView", shows a save dialog limited to the chosen type, and writes the file through
 * the matching TableView export call.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;

namespace Desktop2.Views;

/// <summary>
/// Interaction logic for WezwanieDoZaplatyCollectionView.xaml
/// </summary>
public partial class WezwanieDoZaplatyCollectionView : UserControl
{
    private enum ExportFormat
    {
        Xlsx,
        Pdf,
        Csv
    }

    public WezwanieDoZaplatyCollectionView()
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
        // FindName resolves the name from the markup; when it is missing or not a TableView, the
        // method returns before any dialog opens.
        var tableView = FindName("tableView") as TableView;
        if (tableView == null)
            return;

        // With AddExtension set, a file name typed without an extension gets DefaultExt appended,
        // for example "wezwania" becomes "wezwania.pdf".
        var fileDialog = new SaveFileDialog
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

        // The dialog result is a bool?, so both false and null (cancel or close) end the export
        // without writing.
        if (fileDialog.ShowDialog() != true)
            return;

        // The filter and extension switches above send any unlisted format to CSV, but this switch
        // has no default case. A format added only to the enum would show a CSV dialog and then
        // export nothing.
        switch (format)
        {
            case ExportFormat.Xlsx:
                tableView.ExportToXlsx(fileDialog.FileName);
                break;
            case ExportFormat.Pdf:
                tableView.ExportToPdf(fileDialog.FileName);
                break;
            case ExportFormat.Csv:
                tableView.ExportToCsv(fileDialog.FileName);
                break;
        }
    }
}
