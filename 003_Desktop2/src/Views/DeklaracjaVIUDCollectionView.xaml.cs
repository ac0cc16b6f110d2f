/*
 * Exports the grid behind this view to a file: each of the three bar-item handlers passes its
 * format to ExportToFile, which finds the TableView named "tableView", asks for a path through a
 * save dialog filtered to that format, and calls the view's matching export method.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using Microsoft.Win32;

namespace Desktop2.Views {
    public partial class DeklaracjaVIUDCollectionView : UserControl {
        private enum ExportFormat { Xlsx, Pdf, Csv }

        public DeklaracjaVIUDCollectionView() {
            InitializeComponent();
        }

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
            // The view is resolved by its XAML name at run time, so renaming it in the markup
            // turns every export into a silent no-op.
            TableView view = FindName("tableView") as TableView;
            if (view == null) return;
            SaveFileDialog dialog = new SaveFileDialog() {
                AddExtension = true,
                Filter = format == ExportFormat.Xlsx ? "Excel Workbook (*.xlsx)|*.xlsx" : format == ExportFormat.Pdf ? "PDF Document (*.pdf)|*.pdf" : "CSV (Comma delimited) (*.csv)|*.csv",
                DefaultExt = format == ExportFormat.Xlsx ? ".xlsx" : format == ExportFormat.Pdf ? ".pdf" : ".csv"
            };
            // A null or false dialog result counts as cancel, so only an explicit OK writes a
            // file.
            if (!dialog.ShowDialog().GetValueOrDefault()) return;
            switch (format) {
                case ExportFormat.Xlsx: view.ExportToXlsx(dialog.FileName); break;
                case ExportFormat.Pdf: view.ExportToPdf(dialog.FileName); break;
                case ExportFormat.Csv: view.ExportToCsv(dialog.FileName); break;
            }
        }
    }
}
