/*
 * Exports the grid named tableView in the control's XAML to an XLSX, PDF or CSV file. Each
 * bar-item handler hands its format to ExportToFile. ExportToFile resolves the grid, opens a save
 * dialog whose filter and default extension match the format, and then calls the corresponding
 * export method. A missing grid or a cancelled dialog ends the call with no file written.
 */
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;

namespace Desktop2.Views
{
    public partial class NumeracjaCollectionView : UserControl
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
            // FindName yields null for an unknown name, and the pattern also fails for a
            // non-TableView; both cases end the export silently.
            if (FindName("tableView") is not global::DevExpress.Xpf.Grid.TableView tableView)
                return;

            // AddExtension adds DefaultExt to names without one, so "list" chosen for Csv is saved
            // as "list.csv".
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

            // Continue only on an explicit true; false or null from ShowDialog means the user did
            // not confirm.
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

        public NumeracjaCollectionView()
        {
            InitializeComponent();
        }
    }
}
