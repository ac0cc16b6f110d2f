/*
 * Code-behind for a WPF user control built around a DevExpress grid. It fills an unbound "Lp."
 * row-number column, exports the grid's table view to XLSX, PDF or CSV, and opens a print preview.
 * The three export menu handlers all call ExportToFile. That method uses one format value to
 * choose the save dialog's filter, its default extension and which export call runs. The two print
 * handlers build the same preview with the "PageHeader" resource as page header.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;

namespace Desktop2.Views
{
    /// <summary>
    /// Logika interakcji dla klasy SamochodCollectionView.xaml
    /// </summary>
    public partial class SamochodCollectionView : UserControl
    {
        private enum ExportFormat
        {
            Xlsx,
            Pdf,
            Csv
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
            // The view is looked up by its XAML name at run time. If no element named tableView is
            // a TableView, the export quietly does nothing.
            if (FindName("tableView") is not TableView tableView)
            {
                return;
            }

            var dialog = new Microsoft.Win32.SaveFileDialog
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

            // ShowDialog returns a nullable bool, so a cancelled or closed dialog (false or null)
            // writes no file.
            if (dialog.ShowDialog() != true)
            {
                return;
            }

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

        public SamochodCollectionView()
        {
            InitializeComponent();
        }

        private void gridControl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // The grid asks for unbound cell values row by row. Only reads for the "Lp." column
            // are answered, and writes back are ignored.
            if (e.IsGetData && e.Column.FieldName == "Lp.")
            {
                // The source row index is zero-based, so row 0 shows 1 and row 4 shows 5.
                e.Value = e.ListSourceRowIndex + 1;
            }
        }

        private void BarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            // A missing or non-DataTemplate "PageHeader" resource leaves the header template null.
            var link = new PrintableControlLink(tableView as IPrintableControl)
            {
                PageHeaderTemplate = Resources["PageHeader"] as DataTemplate
            };

            // Passing false builds the pages in the foreground before the preview window opens.
            link.CreateDocument(false);
            link.ShowPrintPreview(this);
        }

        private void PrintButton_Click(object sender, RoutedEventArgs e)
        {
            var link = new PrintableControlLink(tableView)
            {
                PageHeaderTemplate = Resources["PageHeader"] as DataTemplate
            };
            link.CreateDocument(false);
            link.ShowPrintPreview(this);
        }
    }
}
