/*
 * Code-behind for a grid list view that exports the grid named "tableView" to an Excel, PDF or CSV
 * file. Each of the three bar-item click handlers passes one ExportFormat value to ExportToFile.
 * ExportToFile looks up the grid and shows a save dialog whose filter and default extension match
 * that format. The file is written only after the user confirms the dialog.
 */
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;

#nullable disable
namespace Desktop2.Views;

public partial class RodzajStawkiVATCollectionView : UserControl {
    private void ExportToXlsx_ItemClick(object sender, ItemClickEventArgs e) {
        ExportToFile(ExportFormat.Xlsx);
    }

    private void ExportToPdf_ItemClick(object sender, ItemClickEventArgs e) {
        ExportToFile(ExportFormat.Pdf);
    }

    private void ExportToCsv_ItemClick(object sender, ItemClickEventArgs e) {
        ExportToFile(ExportFormat.Csv);
    }

    private void ExportToFile(ExportFormat format) {
        // The grid is found by name at click time. If the XAML has no TableView named "tableView",
        // the export quietly does nothing.
        TableView tableView = base.FindName("tableView") as TableView;
        if ((object)tableView == null) {
            return;
        }
        // AddExtension together with DefaultExt appends the format's extension when the user types
        // a bare name. Both switches send any value other than Xlsx and Pdf to CSV.
        SaveFileDialog dlg = new SaveFileDialog();
        ((FileDialog)dlg).AddExtension = true;
        ((FileDialog)dlg).Filter = format switch {
            ExportFormat.Xlsx => "Excel Workbook (*.xlsx)|*.xlsx", 
            ExportFormat.Pdf => "PDF Document (*.pdf)|*.pdf", 
            _ => "CSV (Comma delimited) (*.csv)|*.csv", 
        };
        ((FileDialog)dlg).DefaultExt = format switch {
            ExportFormat.Xlsx => ".xlsx", 
            ExportFormat.Pdf => ".pdf", 
            _ => ".csv", 
        };
        // ShowDialog returns bool?, and a cancel (false) or a null result both count as no choice,
        // so no file is written.
        if (!((CommonDialog)dlg).ShowDialog().GetValueOrDefault()) {
            return;
        }
        switch (format) {
            case ExportFormat.Xlsx:
                ((DataViewBase)tableView).ExportToXlsx(((FileDialog)dlg).FileName);
                break;
            case ExportFormat.Pdf:
                ((DataViewBase)tableView).ExportToPdf(((FileDialog)dlg).FileName);
                break;
            case ExportFormat.Csv:
                ((DataViewBase)tableView).ExportToCsv(((FileDialog)dlg).FileName);
                break;
        }
    }

    public RodzajStawkiVATCollectionView() {
        InitializeComponent();
    }

    private enum ExportFormat {
        Xlsx,
        Pdf,
        Csv
    }
}
