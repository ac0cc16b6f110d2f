/*
 * Code-behind for several WPF views built on DevExpress grids and editors. Two list views fill an
 * unbound ordinal column from each row's position in the data source. Three list views export
 * their table view to XLSX, PDF or CSV through a save dialog that the user must confirm. The
 * single-trip view recomputes a cost editor as distance times rate when either editor changes, and
 * picking a car in the lookup first copies that car's per-kilometre rate into the rate editor. The
 * export logic is repeated in each list class with its own private enum, so a change in one does
 * not reach the others.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.LookUp;
using Desktop2.ViewModels;

namespace Desktop2.Views
{
    public partial class KiloCollectionView : System.Windows.Controls.UserControl
    {
        public KiloCollectionView()
        {
            // Loads the XAML and assigns the named elements and event handlers that the methods
            // below depend on.
            InitializeComponent();

            using var db = new FakturaData.FakturaDBContext();
            var test = db.Samochody.ToList();
        }

        /// <summary>
        /// The grid raises this for unbound cells both when reading and when writing values; only
        /// reads are answered, and only for the column whose FieldName is exactly "LP".
        /// </summary>
        private void gridControl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (!e.IsGetData)
                return;

            if (e.Column.FieldName == "LP")
            {
                // ListSourceRowIndex is the row's index in the bound collection, not its on-screen
                // position, so the first source item shows 1 and keeps that number after sorting.
                e.Value = e.ListSourceRowIndex + 1;
            }
        }
        // --- EKSPORT (BarButton w XAML + code-behind) ---

        private enum ExportFormat { Xlsx, Pdf, Csv }

        private void ExportToXlsx_ItemClick(object sender, ItemClickEventArgs e)
            => ExportToFile(ExportFormat.Xlsx);

        private void ExportToPdf_ItemClick(object sender, ItemClickEventArgs e)
            => ExportToFile(ExportFormat.Pdf);

        private void ExportToCsv_ItemClick(object sender, ItemClickEventArgs e)
            => ExportToFile(ExportFormat.Csv);

        /// <summary>
        /// Looks up the TableView by name at run time and silently does nothing if no element
        /// called "tableView" of that type exists.
        /// </summary>
        private void ExportToFile(ExportFormat format)
        {
            // Nazwa musi być zgodna z x:Name w XAML dla TableView
            if (this.FindName("tableView") is not DevExpress.Xpf.Grid.TableView tableView)
                return;

            // Filter and DefaultExt are chosen from the same format, and AddExtension adds the
            // extension when the typed name has none, so the saved file matches the export format.
            var dialog = new Microsoft.Win32.SaveFileDialog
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

            // ShowDialog returns a nullable bool; anything but true, including a cancelled dialog,
            // ends the export without writing a file.
            if (dialog.ShowDialog() != true)
                return;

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
    }

    // -------------------------------------------------------------------
    public partial class KilometrowkaWydatekCollectionView : System.Windows.Controls.UserControl
    {
        public KilometrowkaWydatekCollectionView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Same ordinal logic as the first list view, but matched against the field name "LP." with
        /// a trailing dot, so the XAML column must use that exact name.
        /// </summary>
        private void gridControl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (!e.IsGetData)
                return;

            if (e.Column.FieldName == "LP.")
            {
                e.Value = e.ListSourceRowIndex + 1;
            }
        }

        /// <summary>
        /// Private to this class; the identically named enums in the other views are separate
        /// types.
        /// </summary>
        private enum ExportFormat { Xlsx, Pdf, Csv }

        private void ExportToXlsx_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
            => ExportToFile(ExportFormat.Xlsx);

        private void ExportToPdf_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
            => ExportToFile(ExportFormat.Pdf);

        private void ExportToCsv_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
            => ExportToFile(ExportFormat.Csv);

        /// <summary>
        /// Same flow as the other list views: find the named table view, ask for a path, then
        /// export in the chosen format.
        /// </summary>
        private void ExportToFile(ExportFormat format)
        {
            if (this.FindName("tableView") is not DevExpress.Xpf.Grid.TableView tableView)
                return;

            var dialog = new Microsoft.Win32.SaveFileDialog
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

            if (dialog.ShowDialog() != true)
                return;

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
    }

    // -------------------------------------------------------------------
    public partial class KilometrowkaWydatekView : System.Windows.Controls.UserControl
    {
        public KilometrowkaWydatekView()
        {
            InitializeComponent();
        }
    }

    // -------------------------------------------------------------------
    public partial class PrzejazdCollectionView : System.Windows.Controls.UserControl
    {
        public PrzejazdCollectionView()
        {
            InitializeComponent();
        }

        private enum ExportFormat { Xlsx, Pdf, Csv }

        private void ExportToXlsx_ItemClick(object sender, ItemClickEventArgs e)
            => ExportToFile(ExportFormat.Xlsx);

        private void ExportToPdf_ItemClick(object sender, ItemClickEventArgs e)
            => ExportToFile(ExportFormat.Pdf);

        private void ExportToCsv_ItemClick(object sender, ItemClickEventArgs e)
            => ExportToFile(ExportFormat.Csv);

        private void ExportToFile(ExportFormat format)
        {
            // Returns without any message when the view is not found under that name, so renaming
            // it in XAML quietly disables all three export buttons.
            if (this.FindName("tableView") is not DevExpress.Xpf.Grid.TableView view)
                return;

            var dialog = new Microsoft.Win32.SaveFileDialog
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

            if (dialog.ShowDialog() != true)
                return;

            switch (format)
            {
                case ExportFormat.Xlsx:
                    view.ExportToXlsx(dialog.FileName);
                    break;
                case ExportFormat.Pdf:
                    view.ExportToPdf(dialog.FileName);
                    break;
                case ExportFormat.Csv:
                    view.ExportToCsv(dialog.FileName);
                    break;
            }
        }
    }

    // -------------------------------------------------------------------
    public partial class PrzejazdView : System.Windows.Controls.UserControl
    {
        public PrzejazdView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs when the car lookup changes: it copies the chosen car's rate into the rate editor
        /// and then refreshes the cost.
        /// </summary>
        private void lueSamochod_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // A DataContext of another type or a lookup without loaded entities leaves the rate
            // and cost unchanged.
            if (DataContext is not PrzejazdViewModel vm ||
                vm.LookUpSamochody == null ||
                vm.LookUpSamochody.Entities == null)
                return;

            // The lookup's value is expected to be the car's integer id; a cleared lookup (null)
            // or a value of another type is ignored.
            if (e.NewValue is not int samochodId)
                return;

            // Searches the already loaded lookup entities; an id with no match leaves the fields
            // untouched.
            var auto = vm.LookUpSamochody.Entities.FirstOrDefault(s => s.SamochodId == samochodId);
            if (auto == null)
                return;

            // Ustawiamy stawkę dostępną w modelu – Samochod.StawkaKilometrowki
            if (teStawka != null)
                teStawka.EditValue = auto.StawkaKilometrowki;

            // Recalculates right after the rate is set, so the cost reflects the newly chosen car.
            PrzeliczKoszt();
        }

        /// <summary>
        /// Distance and rate changes both route to the same recalculation, so editing either side
        /// updates the cost.
        /// </summary>
        private void teDystans_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            PrzeliczKoszt();
        }

        private void teStawka_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            PrzeliczKoszt();
        }

        /// <summary>
        /// Cost is distance multiplied by rate; empty or unreadable inputs count as zero, so the
        /// cost drops to 0 rather than keeping an old figure.
        /// </summary>
        private void PrzeliczKoszt()
        {
            // Skips the work while any of the three editor fields is still unset, for example if a
            // change event fires before all named elements are assigned.
            if (teKoszt == null || teDystans == null || teStawka == null)
                return;

            var dystans = ToInt(teDystans.EditValue);
            var stawka = ToDecimal(teStawka.EditValue);

            // An int times a decimal gives a decimal, e.g. distance 120 and rate 0.8358 give a
            // cost of 100.296, with no rounding applied here.
            teKoszt.EditValue = dystans * stawka;
        }

        /// <summary>
        /// Converts an editor value to int, mapping null and any conversion failure to 0.
        /// </summary>
        private static int ToInt(object value)
        {
            if (value == null)
                return 0;

            try
            {
                // Convert.ToInt32 rounds fractional numbers to the nearest even integer, so 12.5
                // becomes 12 and 13.5 becomes 14; text is parsed with the current culture.
                return Convert.ToInt32(value);
            }
            catch
            {
                // Covers text such as "abc", values too large for int, and types with no
                // conversion.
                return 0;
            }
        }

        /// <summary>
        /// Decimal counterpart of ToInt with the same rule that null or a failed conversion gives
        /// zero.
        /// </summary>
        private static decimal ToDecimal(object value)
        {
            if (value == null)
                return 0m;

            try
            {
                // When the value is text it is parsed with the current culture, so the decimal
                // separator accepted depends on regional settings.
                return Convert.ToDecimal(value);
            }
            catch
            {
                // Any failure, including text that is not a number, yields a zero rate and
                // therefore a zero cost.
                return 0m;
            }
        }
    }
}
