/*
 * Code-behind for a grid view whose three export menu items write the grid's rows to an Excel, PDF
 * or CSV file. The handlers only choose an ExportFormat. ExportToFile then finds the TableView,
 * asks the user for a path, and dispatches to the DevExpress export call for that format. The same
 * format value drives both the dialog's filter and the export method, so they always agree.
 */
using System.Windows;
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
    public partial class OpcjaSkladekZUSCollectionView {
        public OpcjaSkladekZUSCollectionView() {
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
            // A missing or differently typed tableView element ends the export silently, before
            // any dialog appears.
            if (FindName("tableView") is not TableView tableView) return;

            // The filter and DefaultExt both come from one switch on format, with Csv as the
            // fallback arm. Choosing Pdf shows only *.pdf files, and a typed name raport becomes
            // raport.pdf.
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

            // Only an explicit true from ShowDialog continues; a cancelled or closed dialog writes
            // nothing.
            if (dialog.ShowDialog() != true) return;

            // The export uses the path from the dialog just closed, so the file's extension
            // matches the format written.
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
