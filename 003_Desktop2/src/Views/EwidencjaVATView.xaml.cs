/*
 * Code-behind for a VAT register panel: it wires Alt-letter shortcuts to the action buttons,
 * exports the document grid to a file, and fills the grid's calculated columns. Shortcuts are
 * registered on each Loaded and cleared on Unloaded, so a view that is loaded again gets its keys
 * back. Grid column layout is read from an XML file beside the executable when the grid loads and
 * written back when it unloads. The amount columns take their values from the view model's static
 * calculation, one row at a time.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using Microsoft.Win32;
using Desktop2.Helpers;
using Desktop2.ViewModels;
using Desktop2.Views.Common;
using FakturaData;

namespace Desktop2.Views
{
    /// <summary>
    /// Widok panelu Ewidencja VAT: akordeon filtrów + GridControl (lista dokumentów)
    /// + siatka pozycji wybranego dokumentu + przyciski akcji z podkreślonymi
    /// literami skrótów klawiszowych.
    /// </summary>
    public partial class EwidencjaVATView
    {
        /// <summary>
        /// Holds the shortcut registrations made on Loaded so that Unloaded can clear them all in
        /// one call.
        /// </summary>
        private readonly AkceleratorRejestr _akc = new();

        public EwidencjaVATView()
        {
            InitializeComponent();

            // Podkreślenie litery skrótu w tekstach przycisków.
            AkceleratorHelper.PodkreslLitere(txtNowy, "_" + Desktop2.Properties.Resources.Nowy);
            // The "_" prefix marks the first letter of each resource text, which matches the
            // Alt+N/E/U/D/I bindings registered below.
            AkceleratorHelper.PodkreslLitere(txtEdytuj, "_" + Desktop2.Properties.Resources.Edytuj);
            AkceleratorHelper.PodkreslLitere(txtUsun, "_" + Desktop2.Properties.Resources.Usun);
            AkceleratorHelper.PodkreslLitere(txtDrukuj, "_" + Desktop2.Properties.Resources.Drukuj);
            AkceleratorHelper.PodkreslLitere(txtImport, "_" + Desktop2.Properties.Resources.DokCollection_Import);
            // Export is the exception: its marked letter is 'k', passed to WstawAkcelerator, so
            // that it matches the Alt+K binding rather than the first letter.
            AkceleratorHelper.PodkreslLitere(txtEksport, AkceleratorHelper.WstawAkcelerator(Desktop2.Properties.Resources.DokCollection_Eksport, 'k'));

            // Skróty aktywne tylko gdy ten widok jest załadowany.
            Loaded += (s, e) =>
            {
                // If a button is not a ButtonBase or has no Command, the `?.` chain makes the
                // shortcut do nothing. New, Edit and Delete pass the button's CommandParameter,
                // while Print, Import and Export pass null.
                _akc.Zarejestruj(this, Key.N, ModifierKeys.Alt, () => (btnNowy as System.Windows.Controls.Primitives.ButtonBase)?.Command?.Execute((btnNowy as System.Windows.Controls.Primitives.ButtonBase)?.CommandParameter));        // Nowy (Alt+N)
                _akc.Zarejestruj(this, Key.E, ModifierKeys.Alt, () => (btnEdytuj as System.Windows.Controls.Primitives.ButtonBase)?.Command?.Execute((btnEdytuj as System.Windows.Controls.Primitives.ButtonBase)?.CommandParameter));// Edytuj (Alt+E)
                _akc.Zarejestruj(this, Key.U, ModifierKeys.Alt, () => (btnUsun as System.Windows.Controls.Primitives.ButtonBase)?.Command?.Execute((btnUsun as System.Windows.Controls.Primitives.ButtonBase)?.CommandParameter));   // Usuń (Alt+U)
                _akc.Zarejestruj(this, Key.D, ModifierKeys.Alt, () => (btnDrukuj as System.Windows.Controls.Primitives.ButtonBase)?.Command?.Execute(null));                                                    // Drukuj (Alt+D)
                _akc.Zarejestruj(this, Key.I, ModifierKeys.Alt, () => (btnImport as System.Windows.Controls.Primitives.ButtonBase)?.Command?.Execute(null));                                                    // Import (Alt+I)
                _akc.Zarejestruj(this, Key.K, ModifierKeys.Alt, () => (btnEksport as System.Windows.Controls.Primitives.ButtonBase)?.Command?.Execute(null));                                                    // Eksport (Alt+K)
                // Esc closes only when DataContext is an EwidencjaVATViewModel; with any other
                // DataContext the key does nothing.
                _akc.Zarejestruj(this, Key.Escape, ModifierKeys.None, () => (DataContext as EwidencjaVATViewModel)?.Close());                                                                              // Esc — zamknij
            };
            Unloaded += (s, e) => _akc.Wyczysc();
        }

        #region Eksport GridControl — menu zapisu do pliku (Excel / PDF / CSV)

        /// <summary>
        /// Picks the file filter, the default extension and the TableView export call used by
        /// ExportToFile.
        /// </summary>
        private enum ExportFormat { Xlsx, Pdf, Csv }

        private void ExportToXlsx_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e) => ExportToFile(ExportFormat.Xlsx);
        private void ExportToPdf_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e) => ExportToFile(ExportFormat.Pdf);
        private void ExportToCsv_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e) => ExportToFile(ExportFormat.Csv);

        /// <summary>Eksport tabeli do pliku (Excel .xlsx / PDF / CSV) wskazanego w oknie zapisu.</summary>
        private void ExportToFile(ExportFormat format)
        {
            // The view is looked up by name at call time; if no element named tableView of type
            // TableView is found, the export quietly does nothing.
            if (FindName("tableView") is not TableView tv) return;
            // The discard arm in both switches covers Csv. AddExtension appends DefaultExt when
            // the user types a name with no extension, so "raport" becomes "raport.xlsx" for
            // Excel.
            var sfd = new SaveFileDialog
            {
                AddExtension = true,
                Filter = format switch { ExportFormat.Xlsx => "Excel Workbook (*.xlsx)|*.xlsx", ExportFormat.Pdf => "PDF Document (*.pdf)|*.pdf", _ => "CSV (Comma delimited) (*.csv)|*.csv" },
                DefaultExt = format switch { ExportFormat.Xlsx => ".xlsx", ExportFormat.Pdf => ".pdf", _ => ".csv" }
            };
            // ShowDialog returns bool?, so both Cancel (false) and a dialog closed without a
            // choice end here without writing anything.
            if (sfd.ShowDialog() != true) return;
            switch (format)
            {
                case ExportFormat.Xlsx: tv.ExportToXlsx(sfd.FileName); break;
                case ExportFormat.Pdf: tv.ExportToPdf(sfd.FileName); break;
                case ExportFormat.Csv: tv.ExportToCsv(sfd.FileName); break;
            }
        }

        #endregion

        #region Kolumny wyliczane — kwoty netto/VAT/brutto, odliczenie, numeracja "LP."

        /// <summary>
        /// Wartości kolumn niezwiązanych: kwoty netto, VAT i brutto wyliczane przez
        /// EwidencjaVATViewModel.ObliczKwotyEwidencji, numer wiersza oraz stopień odliczenia.
        /// </summary>
        private void gridControl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // The grid raises this event for both reading and writing unbound values; writes are
            // ignored, so these columns act as read-only.
            if (!e.IsGetData) return;
            var grid = (GridControl)sender;
            // ListSourceRowIndex indexes the data source, not the visible row order. ItemsSource
            // must implement IList and hold Dokument items, otherwise the cast throws.
            var dok = (Dokument)((IList)grid.ItemsSource)[e.ListSourceRowIndex];
            // The three amounts are recomputed for every cell requested, even when the column
            // asked for is LP. or Odliczenie.
            EwidencjaVATViewModel.ObliczKwotyEwidencji(dok, out var netto, out var vat, out var brutto);

            switch (e.Column.FieldName)
            {
                case "WartoscNetto": e.Value = netto; break;
                case "KwotaVAT": e.Value = vat; break;
                case "WartoscBrutto": e.Value = brutto; break;
                // Numbering is source index + 1, so source row 0 shows 1. Because it follows the
                // source list, the number stays with its document when the grid is sorted.
                case "LP.": e.Value = e.ListSourceRowIndex + 1; break;
                // Odliczenie50VAT true shows "50%"; false shows "100%". Any field name not listed
                // here leaves e.Value unset.
                case "Odliczenie": e.Value = dok.Odliczenie50VAT ? "50%" : "100%"; break;
            }
        }

        #endregion

        #region Zapis/odczyt układu kolumn GridControl do pliku XML

        /// <summary>
        /// The file sits in the application's base directory, so every user of that installation
        /// shares one layout.
        /// </summary>
        private static string LayoutFile => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EwidencjaVATLayout.xml");

        private void gridControl_Loaded(object sender, RoutedEventArgs e)
        {
            var grid = (GridControl)sender;
            // On first run, or after the file has been deleted, columns are sized to their content
            // instead.
            if (File.Exists(LayoutFile))
                grid.RestoreLayoutFromXml(LayoutFile);
            else
                ((TableView)grid.View).BestFitColumns();
            // This runs after either branch, so the search panel ends up hidden whether or not a
            // layout was restored.
            tableView.HideSearchPanel();
        }

        /// <summary>
        /// Overwrites the layout file on every unload when the folder is writable; the next Loaded restores it.
        /// </summary>
        private void gridControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                ((GridControl)sender).SaveLayoutToXml(LayoutFile);
            }
            catch (UnauthorizedAccessException)
            {
                // Layout is not saved when the application folder is read-only.
            }
            catch (IOException)
            {
                // Layout is not saved when the file cannot be written.
            }
        }

        #endregion
    }
}
