/*
 * Grid of PrzelewUS items with export to XLSX, PDF, CSV and HTML through a save-file dialog, plus
 * computed unbound columns. The XLSX, PDF and CSV handlers share ExportToFile, which takes the
 * dialog filter, the extension and the export call from a single ExportFormat value; HTML has its
 * own handler. CustomUnboundColumnData numbers the rows in Lp. For Odbiorca, Zleceniodawca and
 * TytulemColumn it reads the row's item from the grid's ItemsSource and picks a property by its
 * RodzajPrzelewuEnum, Zwykly or US.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using FakturaData;
using Microsoft.Win32;

namespace Desktop2.Views
{
    public partial class PrzelewUSCollectionView : UserControl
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
            // Looks the grid view up by name; if no element is found, the export quietly does
            // nothing.
            var view = this.FindName("tableView") as DevExpress.Xpf.Grid.TableView;
            if (view == null) return;
            // Csv is the fallback arm of both switches. AddExtension appends DefaultExt when the
            // typed name has none, so "lista" becomes "lista.xlsx" for XLSX.
            var sfd = new SaveFileDialog
            {
                Filter = format switch {
                    ExportFormat.Xlsx => "Excel Workbook (*.xlsx)|*.xlsx",
                    ExportFormat.Pdf => "PDF Document (*.pdf)|*.pdf",
                    _ => "CSV (Comma delimited) (*.csv)|*.csv"
                },
                DefaultExt = format switch {
                    ExportFormat.Xlsx => ".xlsx",
                    ExportFormat.Pdf => ".pdf",
                    _ => ".csv"
                },
                AddExtension = true
            };
            // ShowDialog returns a nullable bool, so both cancel and null stop here without
            // writing a file.
            if (sfd.ShowDialog() != true) return;
            switch (format)
            {
                case ExportFormat.Xlsx: view.ExportToXlsx(sfd.FileName); break;
                case ExportFormat.Pdf: view.ExportToPdf(sfd.FileName); break;
                case ExportFormat.Csv: view.ExportToCsv(sfd.FileName); break;
            }
        }
        public PrzelewUSCollectionView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Unlike ExportToFile, this uses the tableView field directly instead of looking the
        /// element up by name.
        /// </summary>
        private void ExportToHtml_ItemClick(object sender, ItemClickEventArgs e)
        {
            var saveFileDialog = new SaveFileDialog
            {
                Filter = "Plik HTML (*.html)|*.html",
                DefaultExt = ".html"
            };
            if (saveFileDialog.ShowDialog() == true)
            {
                this.tableView.ExportToHtml(saveFileDialog.FileName);
            }
        }
        /// <summary>
        /// Only reads are handled, so values entered in these unbound columns are not stored here.
        /// </summary>
        private void gridControl_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            if (!e.IsGetData) return;
            // Lp is the 1-based index in the source list, e.g. source row 0 shows 1, so it follows
            // source order rather than the grid's sort order.
            if (e.Column.FieldName == "Lp")
                e.Value = e.ListSourceRowIndex + 1;
            if (e.Column.FieldName == "Odbiorca")
            {
                // ItemsSource must implement IList for this indexing; an item that is not a
                // PrzelewUS leaves the cell empty.
                PrzelewUS przelewUS = ((System.Collections.IList)((DevExpress.Xpf.Grid.GridControl)sender).ItemsSource)[e.ListSourceRowIndex] as PrzelewUS;
                if (przelewUS != null)
                {
                    // Zwykly and US each map to their own property; any other kind leaves the
                    // value unset.
                    if (przelewUS.RodzajPrzelewu.RodzajPrzelewuEnum == RodzajPrzelewuEnum.Zwykly)
                        e.Value = przelewUS.NazwaOdbiorcy;

                    if (przelewUS.RodzajPrzelewu.RodzajPrzelewuEnum == RodzajPrzelewuEnum.US)
                        e.Value = przelewUS.NazwaIAdresUS;
                }
            }

            if (e.Column.FieldName == "Zleceniodawca")
            {
                PrzelewUS przelewUS = ((System.Collections.IList)((DevExpress.Xpf.Grid.GridControl)sender).ItemsSource)[e.ListSourceRowIndex] as PrzelewUS;
                if (przelewUS != null)
                {
                    if (przelewUS.RodzajPrzelewu.RodzajPrzelewuEnum == RodzajPrzelewuEnum.Zwykly)
                        e.Value = przelewUS.NazwaZleceniodawcy;

                    if (przelewUS.RodzajPrzelewu.RodzajPrzelewuEnum == RodzajPrzelewuEnum.US)
                        e.Value = przelewUS.NazwaPodatnika;
                }
            }

            if (e.Column.FieldName == "TytulemColumn")
            {
                PrzelewUS przelewUS = ((System.Collections.IList)((DevExpress.Xpf.Grid.GridControl)sender).ItemsSource)[e.ListSourceRowIndex] as PrzelewUS;
                if (przelewUS != null)
                {
                    if (przelewUS.RodzajPrzelewu.RodzajPrzelewuEnum == RodzajPrzelewuEnum.Zwykly)
                        e.Value = przelewUS.Tytulem;

                    // For US rows the title joins the FullName of the form symbol and of the
                    // period with one space, e.g. "A" and "B" give "A B".
                    if (przelewUS.RodzajPrzelewu.RodzajPrzelewuEnum == RodzajPrzelewuEnum.US)
                        e.Value = przelewUS.SymbolFormularza.FullName + " " + przelewUS.IdentyfikatorOkresu.FullName;
                }
            }
        }

        /// <summary>
        /// One value selects the dialog filter, the default extension and the grid export call in
        /// ExportToFile.
        /// </summary>
        private enum ExportFormat
        {
            Xlsx,
            Pdf,
            Csv
        }
    }
}
