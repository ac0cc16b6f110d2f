/*
 * Code-behind for a list view with menu items that save its tableView grid as an Excel workbook, a
 * PDF or a CSV file. The three click handlers differ only in the format they hand to ExportToFile.
 * That method picks the dialog filter and default extension, waits for the user to choose a path,
 * and then lets the grid write the file itself.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;

namespace Desktop2.Views
{
    public partial class TypWezwaniaCollectionView : UserControl
    {
        public TypWezwaniaCollectionView()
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
            // The grid is looked up by its XAML name each time. A missing or differently typed
            // element makes the export a no-op.
            if (FindName("tableView") is not TableView tv)
                return;

            var sfd = new SaveFileDialog { AddExtension = true };
            switch (format)
            {
                case ExportFormat.Xlsx:
                    sfd.Filter = "Excel Workbook (*.xlsx)|*.xlsx";
                    sfd.DefaultExt = ".xlsx";
                    break;
                case ExportFormat.Pdf:
                    sfd.Filter = "PDF Document (*.pdf)|*.pdf";
                    sfd.DefaultExt = ".pdf";
                    break;
                // Because default covers Csv, the dialog is always configured before ShowDialog.
                default:
                    sfd.Filter = "CSV (Comma delimited) (*.csv)|*.csv";
                    sfd.DefaultExt = ".csv";
                    break;
            }

            // The file is written only after an explicit confirmation in the dialog.
            if (sfd.ShowDialog() != true)
                return;

            switch (format)
            {
                case ExportFormat.Xlsx:
                    tv.ExportToXlsx(sfd.FileName);
                    break;
                case ExportFormat.Pdf:
                    tv.ExportToPdf(sfd.FileName);
                    break;
                case ExportFormat.Csv:
                    tv.ExportToCsv(sfd.FileName);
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
