/*
 * Code-behind that lets bar menu items export the grid's table view to an Excel, PDF or CSV file.
 * Each click handler passes a format to ExportToFile. ExportToFile finds the view by name, asks
 * for a path with a save dialog matched to that format, and calls the matching export method.
 * Nothing is written if the view is missing or the dialog is cancelled.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;

namespace Desktop2.Views
{
    public partial class LocalizedStringsForPrintingCollectionView : UserControl
    {
        private void ExportToXlsx_ItemClick(object sender, ItemClickEventArgs e) => ExportToFile(ExportFormat.Xlsx);
        private void ExportToPdf_ItemClick(object sender, ItemClickEventArgs e) => ExportToFile(ExportFormat.Pdf);
        private void ExportToCsv_ItemClick(object sender, ItemClickEventArgs e) => ExportToFile(ExportFormat.Csv);

        private void ExportToFile(ExportFormat format)
        {
            // The lookup goes through the XAML name scope, so renaming the grid's view in markup
            // makes every export quietly do nothing.
            if (FindName("tableView") is not TableView tableView) return;

            // With AddExtension and DefaultExt set, a typed name such as "report" is saved as
            // "report.xlsx" for the Xlsx format.
            var dlg = new Microsoft.Win32.SaveFileDialog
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

            // ShowDialog returns a nullable bool, and both false and null count as a cancel.
            if (dlg.ShowDialog() != true) return;

            switch (format)
            {
                case ExportFormat.Xlsx: tableView.ExportToXlsx(dlg.FileName); break;
                case ExportFormat.Pdf: tableView.ExportToPdf(dlg.FileName); break;
                case ExportFormat.Csv: tableView.ExportToCsv(dlg.FileName); break;
            }
        }

        public LocalizedStringsForPrintingCollectionView() => InitializeComponent();

        private enum ExportFormat { Xlsx, Pdf, Csv }
    }
}
