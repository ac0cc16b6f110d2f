/*
 * Code-behind for a taxpayer grid view with Excel, PDF and CSV export menu items. Each item's
 * handler forwards a format to ExportToFile. ExportToFile looks up the TableView named tableView,
 * shows a save dialog limited to that format's extension and writes the grid through the matching
 * DevExpress export method.
 */
using DevExpress.XtraPrinting;
using Microsoft.Win32;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.DocumentViewer;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Reports.UserDesigner.Extensions;
using System.Windows.Controls;

namespace Desktop2.Views {
    public partial class PodatnikCollectionView {
        /// <summary>
        /// Beyond loading XAML, the constructor sets up nothing; export work starts only from the
        /// menu handlers.
        /// </summary>
        public PodatnikCollectionView() {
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
        
        private enum ExportFormat { Xlsx, Pdf, Csv }

        private void ExportToFile(ExportFormat format) {
            // The pattern match both checks the type and binds tableView; without a matching
            // element no dialog is shown.
            if (FindName("tableView") is not TableView tableView) return;

            // A single format value picks both the filter text and the default extension, and any
            // format other than Xlsx or Pdf falls to CSV.
            var dialog = new SaveFileDialog {
                AddExtension = true,
                Filter = format switch {
                    ExportFormat.Xlsx => "Excel Workbook (*.xlsx)|*.xlsx",
                    ExportFormat.Pdf  => "PDF Document (*.pdf)|*.pdf",
                    _                 => "CSV (Comma delimited) (*.csv)|*.csv"
                },
                DefaultExt = format switch {
                    ExportFormat.Xlsx => ".xlsx",
                    ExportFormat.Pdf  => ".pdf",
                    _                 => ".csv"
                }
            };

            // The nullable result is compared with true so that cancelling leaves no file behind.
            if (dialog.ShowDialog() != true) return;

            // Each case hands the chosen path to the grid view's export method for that format;
            // the path already carries the extension added by the dialog.
            switch (format) {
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
    }
}
