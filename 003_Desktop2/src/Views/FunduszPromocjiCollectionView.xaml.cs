/*
 * Saves the grid named tableView to an Excel, PDF or CSV file. The three ItemClick handlers each
 * pass one format to ExportToFile. That method looks up the grid, shows a save dialog whose filter
 * and default extension match the format, and then calls the grid's export method for that format.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Bars;
using Microsoft.Win32;

namespace Desktop2.Views
{
    public partial class FunduszPromocjiCollectionView : UserControl
    {
        private enum ExportFormat { Xlsx, Pdf, Csv }

        private void ExportToXlsx_ItemClick(object sender, ItemClickEventArgs e) => ExportToFile(ExportFormat.Xlsx);
        private void ExportToPdf_ItemClick(object sender, ItemClickEventArgs e) => ExportToFile(ExportFormat.Pdf);
        private void ExportToCsv_ItemClick(object sender, ItemClickEventArgs e) => ExportToFile(ExportFormat.Csv);

        private void ExportToFile(ExportFormat format)
        {
            // The lookup happens on each click. When no TableView named tableView is found, the
            // method returns without showing a dialog.
            var view = FindName("tableView") as TableView;
            if (view == null) return;

            var dlg = new SaveFileDialog
            {
                AddExtension = true,
                Filter = format == ExportFormat.Xlsx ? "Excel Workbook (*.xlsx)|*.xlsx"
                       : format == ExportFormat.Pdf ? "PDF Document (*.pdf)|*.pdf"
                       : "CSV (Comma delimited) (*.csv)|*.csv",
                DefaultExt = format == ExportFormat.Xlsx ? ".xlsx"
                       : format == ExportFormat.Pdf ? ".pdf"
                       : ".csv"
            };
            if (dlg.ShowDialog() != true) return;

            switch (format)
            {
                case ExportFormat.Xlsx: view.ExportToXlsx(dlg.FileName); break;
                case ExportFormat.Pdf: view.ExportToPdf(dlg.FileName); break;
                case ExportFormat.Csv: view.ExportToCsv(dlg.FileName); break;
            }
        }

        public FunduszPromocjiCollectionView()
        {
            InitializeComponent();
        }
    }
}
