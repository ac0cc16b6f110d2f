/*
 * Lets the user save the XAML grid named tableView as an XLSX, PDF or CSV file. The three click
 * handlers only forward a format to ExportToFile. ExportToFile looks up the grid, asks for a path
 * with a save dialog matched to the format, and then runs the matching export call. It stops
 * without writing anything if the grid is missing or the user cancels.
 */
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;

namespace Desktop2.Views
{
    public partial class NotaOdsetkowaCollectionView : UserControl
    {
        private enum ExportFormat
        {
            Xlsx,
            Pdf,
            Csv
        }

        private void ExportToXlsx_ItemClick(object sender, global::DevExpress.Xpf.Bars.ItemClickEventArgs e) => ExportToFile(ExportFormat.Xlsx);

        private void ExportToPdf_ItemClick(object sender, global::DevExpress.Xpf.Bars.ItemClickEventArgs e) => ExportToFile(ExportFormat.Pdf);

        private void ExportToCsv_ItemClick(object sender, global::DevExpress.Xpf.Bars.ItemClickEventArgs e) => ExportToFile(ExportFormat.Csv);

        private void ExportToFile(ExportFormat format)
        {
            // When tableView is absent or is not a TableView, the method returns before any dialog
            // appears.
            if (FindName("tableView") is not global::DevExpress.Xpf.Grid.TableView tableView)
                return;

            // Because AddExtension is true, a name typed without an extension gets DefaultExt,
            // e.g. "notes" for Pdf becomes "notes.pdf".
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

            // A nullable result is compared to true, so both cancel (false) and no result (null)
            // abort the export.
            if (dialog.ShowDialog() != true)
                return;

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

        public NotaOdsetkowaCollectionView()
        {
            InitializeComponent();
        }
    }
}
