/*
 * Code-behind for a stock grid view whose three toolbar export clicks all go through one helper,
 * ExportToFile, which takes a private ExportFormat value. The helper looks up the grid view by
 * name and builds a save dialog whose filter and default extension match the format. It then calls
 * the matching export method on the chosen path.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using Microsoft.Win32;

namespace Desktop2.Views
{
    public partial class StanMagazynowyCollectionView : UserControl
    {
        public StanMagazynowyCollectionView()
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
            // FindName resolves the element named tableView at run time; if it is absent or is not
            // a TableView, the export silently does nothing.
            if (FindName("tableView") is not TableView view)
                return;

            // No FileName is preset, so the dialog opens with an empty name, and the discard arm
            // gives CSV for any value other than Xlsx or Pdf.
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

            if (dialog.ShowDialog() != true)
                return;

            // These calls are not wrapped in try/catch, so an exception from an export propagates
            // out of the click handler.
            switch (format)
            {
                case ExportFormat.Xlsx:
                    view.ExportToXlsx(dialog.FileName);
                    break;
                case ExportFormat.Pdf:
                    view.ExportToPdf(dialog.FileName);
                    break;
                case ExportFormat.Csv:
                    view.ExportToCsv(dialog.FileName);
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
}
