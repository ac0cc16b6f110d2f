/*
 * Lets the user save the grid view named "tableView" as an Excel workbook, a PDF or a CSV file.
 * Each of the three bar-item click handlers passes its format to one shared method. That method
 * finds the view by name, asks for a target path through a save dialog limited to that format, and
 * then calls the grid's matching export. Nothing is written if the view can't be found or the
 * dialog is cancelled.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using FakturaData;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using System.Windows;
using DevExpress.Xpf.Bars;
using System.Linq.Expressions;
using System.Windows.Media.Effects;
using System.Security.Policy;
using static System.Reflection.Metadata.BlobBuilder;
using Microsoft.Win32;
using Desktop2.Common;
using DevExpress.XtraPrinting;

namespace Desktop2.Views
{
    /// <summary>
    /// Interaction logic for DokDlaKPiRCollectionView.xaml
    /// </summary>
    public partial class DokDlaKPiRCollectionView : UserControl
    {
        private enum ExportFormat { Xlsx, Pdf, Csv }

        private void ExportToXlsx_ItemClick(object sender, ItemClickEventArgs e) => ExportToFile(ExportFormat.Xlsx);
        private void ExportToPdf_ItemClick(object sender, ItemClickEventArgs e) => ExportToFile(ExportFormat.Pdf);
        private void ExportToCsv_ItemClick(object sender, ItemClickEventArgs e) => ExportToFile(ExportFormat.Csv);

        private void ExportToFile(ExportFormat format)
        {
            // FindName looks the name up in the XAML namescope. If no element is called
            // "tableView", or that element is not a TableView, the cast gives null and the export
            // silently does nothing.
            var tableView = this.FindName("tableView") as TableView;
            if (tableView == null) return;

            // AddExtension together with DefaultExt appends the extension when the typed name has
            // none, so "zestawienie" becomes "zestawienie.pdf" for Pdf. Both switches send every
            // value not matched above to the CSV arm.
            var dialog = new SaveFileDialog
            {
                AddExtension = true,
                Filter = format switch
                {
                    ExportFormat.Xlsx => "Excel Workbook (*.xlsx)|*.xlsx",
                    ExportFormat.Pdf  => "PDF Document (*.pdf)|*.pdf",
                    _                 => "CSV (Comma delimited) (*.csv)|*.csv"
                },
                DefaultExt = format switch
                {
                    ExportFormat.Xlsx => ".xlsx",
                    ExportFormat.Pdf  => ".pdf",
                    _                 => ".csv"
                }
            };

            // ShowDialog returns bool?, so comparing with true treats both false (cancelled) and
            // null as "no file chosen".
            if (dialog.ShowDialog() != true) return;

            switch (format)
            {
                case ExportFormat.Xlsx: tableView.ExportToXlsx(dialog.FileName); break;
                case ExportFormat.Pdf:  tableView.ExportToPdf(dialog.FileName); break;
                case ExportFormat.Csv:  tableView.ExportToCsv(dialog.FileName); break;
            }
        }

        public DokDlaKPiRCollectionView()
        {
            InitializeComponent();
        }
    }
}
