/*
 * Code-behind for a collection view whose three export menu items save the grid's tableView to a
 * file the user picks. Each click handler passes its format to ExportToFile, which builds a
 * matching save dialog and then calls the matching DevExpress export method.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using Microsoft.Win32;

namespace Desktop2.Views {
    public partial class OdbiorcaDokumentuCollectionView {
        public OdbiorcaDokumentuCollectionView() {
            InitializeComponent();
        }

        private void ExportToXlsx_ItemClick(object sender, ItemClickEventArgs e)
            => ExportToFile(ExportFormat.Xlsx);

        private void ExportToPdf_ItemClick(object sender, ItemClickEventArgs e)
            => ExportToFile(ExportFormat.Pdf);

        private void ExportToCsv_ItemClick(object sender, ItemClickEventArgs e)
            => ExportToFile(ExportFormat.Csv);

        private enum ExportFormat { Xlsx, Pdf, Csv }

        private void ExportToFile(ExportFormat format) {
            // If this view's namescope holds no element named tableView, or that element is not a
            // TableView, the export does nothing.
            if (FindName("tableView") is not TableView tableView) return;
            // With AddExtension set, a typed name such as report is saved as report.xlsx when
            // exporting to Xlsx.
            var dialog = new SaveFileDialog {
                AddExtension = true,
                Filter = format switch {
                    ExportFormat.Xlsx => "Excel Workbook (*.xlsx)|*.xlsx",
                    ExportFormat.Pdf => "PDF Document (*.pdf)|*.pdf",
                    _ => "CSV (Comma delimited) (*.csv)|*.csv"
                },
                DefaultExt = format switch {
                    ExportFormat.Xlsx => ".xlsx",
                    ExportFormat.Pdf => ".pdf",
                    _ => ".csv"
                }
            };
            // ShowDialog returns a nullable bool, so a cancelled dialog stops here.
            if (dialog.ShowDialog() != true) return;
            switch (format) {
                case ExportFormat.Xlsx: tableView.ExportToXlsx(dialog.FileName); break;
                case ExportFormat.Pdf: tableView.ExportToPdf(dialog.FileName); break;
                case ExportFormat.Csv: tableView.ExportToCsv(dialog.FileName); break;
            }
        }
    }
}
