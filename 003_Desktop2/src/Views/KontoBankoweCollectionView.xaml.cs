/*
 * Adds Excel, PDF and CSV export of the view's grid: each menu handler passes a format to one
 * shared routine that asks for a file name and writes the grid there.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using Microsoft.Win32;

namespace Desktop2.Views
{
    public partial class KontoBankoweCollectionView : UserControl
    {
        public KontoBankoweCollectionView()
        {
            InitializeComponent();
        }

        private void ExportToXlsx_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            ExportToFile(ExportFormat.Xlsx);
        }

        private void ExportToPdf_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            ExportToFile(ExportFormat.Pdf);
        }

        private void ExportToCsv_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            ExportToFile(ExportFormat.Csv);
        }

        /// <summary>
        /// Selects both the save dialog filter and the grid export method.
        /// </summary>
        private enum ExportFormat
        {
            Xlsx,
            Pdf,
            Csv
        }

        private void ExportToFile(ExportFormat format)
        {
            // The grid view is looked up by its XAML name at run time; if no TableView named
            // tableView exists, export silently does nothing.
            if (FindName("tableView") is not TableView view)
                return;

            // Filter and default extension follow the same format, so with AddExtension a name
            // typed without extension, such as "konta", is saved as "konta.xlsx" for Excel.
            var dlg = new SaveFileDialog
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

            // ShowDialog returns bool?; anything but true, including a cancelled dialog, ends
            // without writing a file.
            if (dlg.ShowDialog() != true)
                return;

            // Each format calls the matching grid export method with the chosen path.
            switch (format)
            {
                case ExportFormat.Xlsx:
                    view.ExportToXlsx(dlg.FileName);
                    break;
                case ExportFormat.Pdf:
                    view.ExportToPdf(dlg.FileName);
                    break;
                case ExportFormat.Csv:
                    view.ExportToCsv(dlg.FileName);
                    break;
            }
        }
    }
}
