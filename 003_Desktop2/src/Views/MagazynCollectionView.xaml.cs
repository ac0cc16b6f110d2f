/*
 * Code-behind that exports the warehouse grid to Excel, PDF or CSV. Bar item clicks and button
 * clicks each call one export method per format. That method shows a save dialog filtered to the
 * format's extension and writes the file through the tableView field that the XAML generates.
 * There is no name lookup or null check here, so the markup must define an element named
 * tableView.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;

namespace Desktop2.Views
{
    public partial class MagazynCollectionView : UserControl
    {
        public MagazynCollectionView() => InitializeComponent();

        private void ExportToXlsx_ItemClick(object sender, ItemClickEventArgs e) => ExportToXlsx();
        private void ExportToPdf_ItemClick(object sender, ItemClickEventArgs e) => ExportToPdf();
        private void ExportToCsv_ItemClick(object sender, ItemClickEventArgs e) => ExportToCsv();

        /// <summary>
        /// Button clicks and bar item clicks share the same export methods, so a change to one
        /// export affects both entry points.
        /// </summary>
        private void ExportToXlsx_Click(object sender, RoutedEventArgs e) => ExportToXlsx();
        private void ExportToPdf_Click(object sender, RoutedEventArgs e) => ExportToPdf();
        private void ExportToCsv_Click(object sender, RoutedEventArgs e) => ExportToCsv();

        private void ExportToXlsx()
        {
            var dlg = new Microsoft.Win32.SaveFileDialog { Filter = "Plik Excel (*.xlsx)|*.xlsx", DefaultExt = ".xlsx" };
            // Only an explicit true from the dialog starts the export.
            if (dlg.ShowDialog() == true)
                tableView.ExportToXlsx(dlg.FileName);
        }

        private void ExportToPdf()
        {
            var dlg = new Microsoft.Win32.SaveFileDialog { Filter = "Plik PDF (*.pdf)|*.pdf", DefaultExt = ".pdf" };
            if (dlg.ShowDialog() == true)
                tableView.ExportToPdf(dlg.FileName);
        }

        private void ExportToCsv()
        {
            var dlg = new Microsoft.Win32.SaveFileDialog { Filter = "Plik CSV (*.csv)|*.csv", DefaultExt = ".csv" };
            if (dlg.ShowDialog() == true)
                tableView.ExportToCsv(dlg.FileName);
        }
    }
}
