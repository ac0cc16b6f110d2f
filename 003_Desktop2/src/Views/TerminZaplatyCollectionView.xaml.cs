/*
 * Code-behind for a grid view whose toolbar exports the grid to XLSX, PDF or CSV. Each of the
 * three click handlers passes a format to ExportToFile. That method finds the element named
 * "tableView", asks the user for a target path with a save dialog limited to that format, and
 * writes the grid through the matching DevExpress TableView export method. Nothing is written if
 * the element is missing or the dialog is cancelled.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;

namespace Desktop2.Views
{
    public partial class TerminZaplatyCollectionView : UserControl // TerminZaplatyCollectionView.xaml
    {
        /// <summary>
        /// Drives both the dialog settings and the export switch, so a new member needs handling in
        /// each.
        /// </summary>
        private enum ExportFormat
        {
            Xlsx,
            Pdf,
            Csv
        }

        /// <summary>
        /// Eksport do XLSX.
        /// </summary>
        private void ExportToXlsx_ItemClick(
            object sender,
            DevExpress.Xpf.Bars.ItemClickEventArgs e
        )
        {
            ExportToFile(ExportFormat.Xlsx);
        }
        /// <summary>
        /// Eksport do PDF.
        /// </summary>
        private void ExportToPdf_ItemClick(
            object sender,
            DevExpress.Xpf.Bars.ItemClickEventArgs e
        )
        {
            ExportToFile(ExportFormat.Pdf);
        }
        /// <summary>
        /// Eksport do CSV.
        /// </summary>
        private void ExportToCsv_ItemClick(
            object sender,
            DevExpress.Xpf.Bars.ItemClickEventArgs e
        )
        {
            ExportToFile(ExportFormat.Csv);
        }
        private void ExportToFile(ExportFormat format)
        {
            // Pobierz TableView z XAML
            var tableView = this.FindName("tableView") as TableView;
            if (tableView == null)
                return;

            // The discard arms give every format other than Xlsx or Pdf the CSV filter.
            // AddExtension appends DefaultExt to a typed name without an extension, e.g. "terminy"
            // becomes "terminy.xlsx".
            var dialog = new Microsoft.Win32.SaveFileDialog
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

            // ShowDialog returns a nullable bool, so only an explicit true (Save chosen) continues
            // to the export.
            if (dialog.ShowDialog() != true)
                return;

            // Eksport bez wymuszania szerokości kolumn:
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
        public TerminZaplatyCollectionView()
        {
            InitializeComponent();
        }
    }
}
