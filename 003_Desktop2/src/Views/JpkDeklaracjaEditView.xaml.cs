/*
 * Shows the declaration's fields in an editable grid, one row per entry in the declaration's
 * Pozycje, with a description looked up for each field key. Confirming commits any cell edit still
 * in progress and copies every row into Overrides, keyed by field. Cancelling leaves Overrides
 * unset. Alt+Z and Alt+A are bound to the two buttons when the window loads, and the bindings are
 * cleared when it unloads.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using Desktop2.Exporting;
using Desktop2.Views.Common;

namespace Desktop2.Views
{
    public partial class JpkDeklaracjaEditView : ThemedWindow
    {
        private readonly ObservableCollection<PoleRow> _rows = new();
        private readonly AkceleratorRejestr _akc = new AkceleratorRejestr();

        public bool Confirmed { get; private set; } = false;
        /// <summary>
        /// Stays null unless the dialog is confirmed, so callers should check Confirmed or the
        /// dialog result first.
        /// </summary>
        public Dictionary<string, decimal> Overrides { get; private set; }

        internal JpkDeklaracjaEditView(JpkV7DeklaracjaWynik? deklaracja)
        {
            InitializeComponent();

            // With a null declaration the grid stays empty, and confirming then gives an empty
            // Overrides dictionary.
            if (deklaracja is not null)
            {
                foreach (var p in deklaracja.Pozycje)
                    _rows.Add(new PoleRow
                    {
                        Pole   = p.Key,
                        Opis   = JpkDeklaracjaPolaOpisy.GetOpis(p.Key),
                        Wartosc = p.Value
                    });
            }

            grid.ItemsSource = _rows;

            AkceleratorHelper.PodkreslLitere(txtOK, "_Zatwierdź");
            AkceleratorHelper.PodkreslLitere(txtCancel, "_Anuluj");

            Loaded += (s, e) =>
            {
                _akc.Zarejestruj(this, Key.Z, ModifierKeys.Alt, () => BtnOK_Click(this, null));
                _akc.Zarejestruj(this, Key.A, ModifierKeys.Alt, () => BtnCancel_Click(this, null));
            };
            Unloaded += (s, e) => _akc.Wyczysc();
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // Pushes a value still being typed in a cell into its row; without this the last edit
            // would be missing from Overrides.
            grid.View.CommitEditing();

            var ov = new Dictionary<string, decimal>();
            // The indexer is used instead of Add, so a repeated field key keeps the later row's
            // value rather than throwing.
            foreach (var row in _rows)
                ov[row.Pole] = row.Wartosc;

            Overrides = ov;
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

        public class PoleRow
        {
            public string  Pole    { get; set; }
            public string  Opis    { get; set; }
            public decimal Wartosc { get; set; }
        }
    }
}
