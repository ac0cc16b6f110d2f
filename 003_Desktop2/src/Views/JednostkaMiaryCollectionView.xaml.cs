/*
 * Exports the grid's TableView to XLSX, PDF or CSV. Each toolbar item passes one ExportFormat to
 * ExportToFile, which looks up the view named tableView, asks for a target file with a save dialog
 * set up for that format, and calls the DevExpress export method that matches the format.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;



using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;

using Microsoft.Win32;


namespace Desktop2.Views
{
    /// <summary>
    /// Interaction logic for JednostkaMiaryCollectionView.xaml
    /// </summary>
    public partial class JednostkaMiaryCollectionView : UserControl
    {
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
            // Returns silently if no element named tableView exists or it is not a TableView.
            if (this.FindName("tableView") is not TableView tableView)
            {
                return;
            }

            // The discard arm of both switches maps every other value to CSV, so filter and
            // extension always agree.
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

            // ShowDialog returns bool?; GetValueOrDefault turns null as well as false into a
            // cancel.
            if (!dialog.ShowDialog().GetValueOrDefault())
            {
                return;
            }

            // Each enum value has its own case, so an export always runs once a file was chosen.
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

        public JednostkaMiaryCollectionView()
        {
            InitializeComponent();
        }

        private enum ExportFormat
        {
            Xlsx,
            Pdf,
            Csv
        }
    }
}
