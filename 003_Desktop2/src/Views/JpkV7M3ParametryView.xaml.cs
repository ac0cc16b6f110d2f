/*
 * Dialog that collects the parameters for a JPK V7M(3) or V7K(3) file and lets the user tick
 * per-document flags before generating it. Whenever the period or the date option changes, it
 * calls the injected loader, turns the documents into rows with JpkV7M3RowBuilder and shows them
 * in a grid. The grid has one unbound checkbox column per name in JpkV7Kolumny3.Wszystkie, read
 * and written through each row's GetFlag and SetFlag. Editing is refused where a column belongs
 * only to the other side, sale or purchase. After closing, the caller checks Confirmed and reads
 * the public properties; Rows commits any open cell edit first.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Desktop2.Exporting;
using Desktop2.Helpers;
using Desktop2.Views.Common;
using FakturaData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Desktop2.Views
{
    public partial class JpkV7M3ParametryView : ThemedWindow
    {
        /// <summary>
        /// Called with this dialog by the PDF button, and the dialog stays open afterwards, so the
        /// callback can read Rows and the parameters and then generate a preview.
        /// </summary>
        public Action<JpkV7M3ParametryView>? GenerujPdfAkcja { get; set; }

        /// <summary>
        /// Receives year, month, the quarterly flag and the issue-date flag, in that order, as
        /// passed by ReloadRows.
        /// </summary>
        private readonly Func<int, int, bool, bool, List<Dokument>> _loader;
        private readonly AkceleratorRejestr _akc = new();
        private ObservableCollection<JpkV7Wiersz3Model> _rows = new();
        private bool _initialized;

        public JpkV7M3ParametryView(
            Func<int, int, bool, bool, List<Dokument>> loader,
            bool isKwartalny)
        {
            _loader = loader ?? throw new ArgumentNullException(nameof(loader));
            InitializeComponent();

            Title = isKwartalny ? "Wybierz parametry JPK V7K(3)" : "Wybierz parametry JPK V7M(3)";
            rbKwartalna.IsChecked = isKwartalny;
            rbMiesieczna.IsChecked = !isKwartalny;

            // Defaults to the previous month, and January rolls back to December of the year
            // before: in January 2025 this gives 2024/12, in March 2025 it gives 2025/2.
            spinRok.EditValue = DateTime.Now.Month > 1 ? DateTime.Now.Year : DateTime.Now.Year - 1;
            spinMiesiac.EditValue = DateTime.Now.Month > 1 ? DateTime.Now.Month - 1 : 12;

            cbCelZlozenia.SelectedIndex = 0;
            cbCelZlozenia.SelectedIndexChanged += (s, e) => UpdateOrdzuVisibility();
            UpdateOrdzuVisibility();

            BuildCheckboxColumns();

            AkceleratorHelper.PodkreslLitere(txtOK, "_Generuj JPK");
            AkceleratorHelper.PodkreslLitere(txtCancel, "_Anuluj");
            txtPdf.Text = "Generuj PDF";

            Loaded += (s, e) =>
            {
                // Shortcuts are registered on Loaded and cleared on Unloaded; the handlers are
                // called with null event arguments, which they do not use.
                _akc.Zarejestruj(this, Key.G, ModifierKeys.Alt, () => BtnOK_Click(this, null));
                _akc.Zarejestruj(this, Key.A, ModifierKeys.Alt, () => BtnCancel_Click(this, null));
            };
            Unloaded += (s, e) => _akc.Wyczysc();

            // Set only now so that the period handler, if raised by the default values assigned
            // above, does not reload before every control has its default; the explicit call below
            // does the single initial load.
            _initialized = true;
            ReloadRows();
        }

        private void BuildCheckboxColumns()
        {
            foreach (string kol in JpkV7Kolumny3.Wszystkie)
            {
                // The field names are unbound, so values come from Grid_CustomUnboundColumnData
                // rather than from properties of the row objects.
                grid.Columns.Add(new GridColumn
                {
                    FieldName = kol,
                    Header = kol,
                    Width = 56,
                    UnboundDataType = typeof(bool),
                    AllowSorting = DevExpress.Utils.DefaultBoolean.False,
                    HorizontalHeaderContentAlignment = HorizontalAlignment.Center,
                    EditSettings = new DevExpress.Xpf.Editors.Settings.CheckEditSettings()
                });
            }
        }

        private void UpdateOrdzuVisibility()
        {
            // Index 1 is the second purpose, which CelZlozenia reports as 2; only then are the
            // ORDZU label and box shown.
            bool showOrdzu = cbCelZlozenia.SelectedIndex == 1;
            lblOrdzu.Visibility = showOrdzu ? Visibility.Visible : Visibility.Collapsed;
            txtOrdzu.Visibility = showOrdzu ? Visibility.Visible : Visibility.Collapsed;
        }

        private void Okres_Changed(object sender, RoutedEventArgs e)
        {
            if (_initialized) ReloadRows();
        }

        public void ReloadRows()
        {
            List<Dokument> source;
            try
            {
                // A loader that returns null yields an empty grid and zero counts. A loader that
                // throws also yields an empty grid, after a warning is shown.
                source = _loader(Rok, Miesiac, IsKwartalny, WgDatyWystawienia) ?? new List<Dokument>();
            }
            catch (Exception ex)
            {
                source = new List<Dokument>();
                Komunikaty.Ostrzezenie("Nie udało się wczytać dokumentów: " + ex.Message,
                    IsKwartalny ? "JPK V7K (3)" : "JPK V7M (3)");
            }

            // A new collection replaces the old one, so flags ticked before a period change are
            // not carried over to the reloaded rows.
            var built = JpkV7M3RowBuilder.Build(source, WgDatyWystawienia);
            _rows = new ObservableCollection<JpkV7Wiersz3Model>(built);
            grid.ItemsSource = _rows;

            int sprzedaz = built.Count(r => !r.IsZakup);
            int zakup = built.Count(r => r.IsZakup);
            txtInfo.Text = $"Znaleziono: {sprzedaz} dok. sprzedażowych, {zakup} dok. zakupowych.";
        }

        private static readonly HashSet<string> KolumnySprzedaz = new(JpkV7Kolumny3.Sprzedaz);
        private static readonly HashSet<string> KolumnyZakup = new(JpkV7Kolumny3.Zakup);

        private void Grid_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // Ignores indexes outside the current row list, for example while the grid still
            // refers to a list that has just been replaced.
            if (e.ListSourceRowIndex < 0 || e.ListSourceRowIndex >= _rows.Count) return;
            var wiersz = _rows[e.ListSourceRowIndex];

            if (e.IsGetData)
                e.Value = wiersz.GetFlag(e.Column.FieldName);
            else if (e.IsSetData)
            {
                // Any value that is not a bool is stored as false.
                object raw = e.Value;
                bool val = false;
                bool b = true;
                if (raw is bool bv2) { val = bv2; b = true; }
                wiersz.SetFlag(e.Column.FieldName, b && val);            }
        }

        private void TableView_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            if (e.Row is not JpkV7Wiersz3Model wiersz) return;
            string field = e.Column.FieldName;

            // Purchase rows cannot edit sale-only columns and sale rows cannot edit purchase-only
            // columns; a column in neither set stays editable for both.
            if (wiersz.IsZakup && KolumnySprzedaz.Contains(field))
                e.Cancel = true;
            else if (!wiersz.IsZakup && KolumnyZakup.Contains(field))
                e.Cancel = true;
        }

        public int Rok => Convert.ToInt32(spinRok.EditValue);
        public int Miesiac => Convert.ToInt32(spinMiesiac.EditValue);
        public bool IsKwartalny => rbKwartalna.IsChecked == true;
        /// <summary>
        /// One-based: the first item gives 1 and the second gives 2.
        /// </summary>
        public int CelZlozenia => cbCelZlozenia.SelectedIndex + 1;
        public void UstawUrzedySkarbowe(IEnumerable<string> pozycje)
        {
            // A null sequence gives an empty list; the result is a List so that the KodUrzedu
            // setter can search it.
            var lista = (pozycje ?? Enumerable.Empty<string>()).ToList();
            cbKodUrzedu.ItemsSource = lista;
        }


        public string KodUrzedu
        {
            get
            {
                // Keeps the first four characters of the trimmed text, so a list entry such as
                // "1234 Name" yields "1234", while shorter text is returned as is.
                string raw = (cbKodUrzedu.EditValue as string ?? cbKodUrzedu.Text ?? "").Trim();
                return raw.Length > 4 ? raw.Substring(0, 4).Trim() : raw;
            }
            set
            {
                string kod = (value ?? "").Trim();
                // Picks the first list entry that begins with the code, compared ordinally; if
                // none matches, the bare code is put into the editor.
                string? pasujacy = (cbKodUrzedu.ItemsSource as List<string>)?
                    .FirstOrDefault(x => x.StartsWith(kod, StringComparison.Ordinal));
                cbKodUrzedu.EditValue = pasujacy ?? kod;
            }
        }
        public string Ordzu => txtOrdzu.EditValue as string ?? "";
        public bool UzupelnijRecznie => chkEdytujPola.IsChecked == true;
        public bool TylkoEwidencja => chkTylkoEwidencja.IsChecked == true;
        public bool WgDatyWystawienia => chkWgDaty.IsChecked == true;
        public bool Confirmed { get; private set; }

        public List<JpkV7Wiersz3Model> Rows
        {
            get
            {
                // Commits a pending cell edit so the last checkbox the user toggled is included,
                // then returns a new list over the same row objects.
                tableView.CommitEditing();
                return _rows.ToList();
            }
        }

        private void BtnPdf_Click(object sender, RoutedEventArgs e)
        {
            tableView.CommitEditing();
            GenerujPdfAkcja?.Invoke(this);
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // Since the getter never returns more than four characters, only a code of exactly
            // four characters passes.
            if (string.IsNullOrWhiteSpace(KodUrzedu) || KodUrzedu.Length < 4)
            {
                Komunikaty.Ostrzezenie("Podaj 4-cyfrowy kod urzędu skarbowego.",
                    IsKwartalny ? "JPK V7K (3)" : "JPK V7M (3)");
                return;
            }
            tableView.CommitEditing();
            Confirmed = true;
            DialogResult = true;
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Confirmed = false;
            DialogResult = false;
            Close();
        }
    }
}
