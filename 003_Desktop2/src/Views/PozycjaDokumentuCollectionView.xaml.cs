/*
 * Hosts a detail grid and an aggregate grid, and routes printing and every export to whichever
 * view is visible. The grid layout is read from an XML file in the application folder on load and
 * written back on unload, so column arrangement carries over between sessions. Without the file,
 * the columns are best-fitted instead. An unbound LP. column supplies a running row number.
 * Toolbar items and buttons both trigger export, and each pair shares one method that opens a save
 * dialog.
 */
using DevExpress.Mvvm;
using DevExpress.Xpf.Grid;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace Desktop2.Views
{
    public partial class PozycjaDokumentuCollectionView : UserControl
    {
        public PozycjaDokumentuCollectionView()
        {
            InitializeComponent();

            PrintCommand = new DelegateCommand(() =>
            {
                AktywnyWidok().ShowPrintPreviewDialog(System.Windows.Window.GetWindow(this));
            });
        }

        /// <summary>
        /// Returns tableViewAgregat while gridAgregat is visible and tableView otherwise, so print
        /// and export follow what the user sees at the moment of the call.
        /// </summary>
        private TableView AktywnyWidok()
            => gridAgregat.Visibility == Visibility.Visible ? tableViewAgregat : tableView;

        public System.Windows.Input.ICommand PrintCommand { get; }

        /// <summary>
        /// Resolved against the application base directory rather than the working directory, so
        /// loading and saving always hit the same file.
        /// </summary>
        private static string LayoutFile
            => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RaportSprzedazyLayout.xml");

        private void gridControl_Loaded(object sender, RoutedEventArgs e)
        {
            var gc = (GridControl)sender;
            if (File.Exists(LayoutFile))
            {
                gc.RestoreLayoutFromXml(LayoutFile);
                // After a restored layout, the search panel of tableView is hidden explicitly; the
                // best-fit branch leaves it untouched.
                tableView.HideSearchPanel();
            }
            else
            {
                ((TableView)gc.View).BestFitColumns();
            }
        }

        private void gridControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Access and I/O errors are swallowed so a read-only folder or a locked file does not
            // break unloading; the layout is then simply not kept.
            try { gridControl.SaveLayoutToXml(LayoutFile); } catch (UnauthorizedAccessException) { } catch (IOException) { }
        }
        private void gridControl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // Only requests for data are answered; requests to store a value pass through
            // unchanged.
            if (!e.IsGetData) return;

            var gc = (GridControl)sender;
            var row = ((System.Collections.IList)gc.ItemsSource)[e.ListSourceRowIndex];

            // Shows the 1-based position in the source list, e.g. source index 0 displays 1; it
            // follows ItemsSource order, not the grid's sorting.
            if (e.Column.FieldName == "LP.")
                e.Value = e.ListSourceRowIndex + 1;
        }
        private void ExportToXlsx_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e) => ExportToXlsx();
        private void ExportToPdf_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e) => ExportToPdf();
        private void ExportToCsv_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e) => ExportToCsv();

        private void ExportToXlsx_Click(object sender, RoutedEventArgs e) => ExportToXlsx();
        private void ExportToPdf_Click(object sender, RoutedEventArgs e) => ExportToPdf();
        private void ExportToCsv_Click(object sender, RoutedEventArgs e) => ExportToCsv();

        private void ExportToXlsx()
        {
            var dlg = new Microsoft.Win32.SaveFileDialog
            {
                Filter = "Plik Excel (*.xlsx)|*.xlsx",
                DefaultExt = ".xlsx"
            };
            // Export runs only on a confirmed dialog, and the target view is chosen at that
            // moment.
            if (dlg.ShowDialog() == true)
                AktywnyWidok().ExportToXlsx(dlg.FileName);
        }

        private void ExportToPdf()
        {
            var dlg = new Microsoft.Win32.SaveFileDialog
            {
                Filter = "Plik PDF (*.pdf)|*.pdf",
                DefaultExt = ".pdf"
            };
            if (dlg.ShowDialog() == true)
                AktywnyWidok().ExportToPdf(dlg.FileName);
        }

        private void ExportToCsv()
        {
            var dlg = new Microsoft.Win32.SaveFileDialog
            {
                Filter = "Plik CSV (*.csv)|*.csv",
                DefaultExt = ".csv"
            };
            if (dlg.ShowDialog() == true)
                AktywnyWidok().ExportToCsv(dlg.FileName);
        }
    }
}
