/*
 * Exports the grid's table view to an Excel, PDF or CSV file the user picks. Each toolbar item
 * passes its format to ExportToFile. ExportToFile looks up the view by name and opens a save
 * dialog whose filter and default extension match the format. It then calls the matching
 * DevExpress export method with the chosen path.
 */
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;

namespace Desktop2.Views
{
    public partial class PolaczenieSklepuCollectionView : UserControl
    {
        private enum ExportFormat { Xlsx, Pdf, Csv }

        public PolaczenieSklepuCollectionView()
        {
            InitializeComponent();
        }

        private void ExportToXlsx_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e) => ExportToFile(ExportFormat.Xlsx);
        private void ExportToPdf_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e) => ExportToFile(ExportFormat.Pdf);
        private void ExportToCsv_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e) => ExportToFile(ExportFormat.Csv);

        private void ExportToFile(ExportFormat format)
        {
            // The view is found by its XAML name at run time; if no TableView is found, the method
            // returns before any dialog opens.
            if (FindName("tableView") is not TableView tableView) return;

            // AddExtension with DefaultExt appends the extension when the typed name has none,
            // e.g. raport becomes raport.pdf for Pdf.
            var dlg = new Microsoft.Win32.SaveFileDialog
            {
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
                },
                AddExtension = true
            };
            // A cancelled or closed dialog gives false or null, so nothing is written.
            if (dlg.ShowDialog() != true) return;

            switch (format)
            {
                case ExportFormat.Xlsx: tableView.ExportToXlsx(dlg.FileName); break;
                case ExportFormat.Pdf: tableView.ExportToPdf(dlg.FileName); break;
                case ExportFormat.Csv: tableView.ExportToCsv(dlg.FileName); break;
            }
        }
    }
}
