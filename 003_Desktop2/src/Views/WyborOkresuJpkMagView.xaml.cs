/*
 * A modal window for choosing a year and a range of months. Both combos hold the months 1–12 and
 * start on the whole year. Alt+E and Alt+A are registered when the window loads and cleared when
 * it unloads. Confirming stores the normalised choice in properties that only this class can set,
 * so the caller reads Rok, MiesiacOd and MiesiacDo after checking Confirmed.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Desktop2.Views.Common;
using System;
using System.Windows;
using System.Windows.Input;

namespace Desktop2.Views
{
    public partial class WyborOkresuJpkMagView : ThemedWindow
    {
        public int Rok { get; private set; }
        public int MiesiacOd { get; private set; }
        public int MiesiacDo { get; private set; }
        public bool Confirmed { get; private set; }

        private readonly AkceleratorRejestr _akc = new AkceleratorRejestr();

        public WyborOkresuJpkMagView(int rokDomyslny)
        {
            InitializeComponent();

            spinRok.EditValue = rokDomyslny;
            for (int i = 1; i <= 12; i++)
            {
                comboOd.Items.Add(i);
                comboDo.Items.Add(i);
            }
            // Index 0 selects month 1 and index 11 selects month 12.
            comboOd.SelectedIndex = 0;
            comboDo.SelectedIndex = 11;

            AkceleratorHelper.PodkreslLitere(txtOK, "_Eksportuj");
            AkceleratorHelper.PodkreslLitere(txtCancel, "_Anuluj");

            Loaded += (s, e) =>
            {
                // Ok_Click is called with a null argument, which is harmless because it doesn't
                // use its parameters.
                _akc.Zarejestruj(this, Key.E, ModifierKeys.Alt, () => Ok_Click(this, null));
                _akc.Zarejestruj(this, Key.A, ModifierKeys.Alt, () => Anuluj());
            };
            Unloaded += (s, e) => _akc.Wyczysc();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // If the spin editor is empty, the current year is used.
            int rok = Convert.ToInt32(spinRok.EditValue ?? DateTime.Now.Year);
            // The combo items are boxed ints, so `as int?` unboxes them. No selection falls back
            // to 1 for the start and 12 for the end.
            int od = (comboOd.SelectedItem as int?) ?? 1;
            int do_ = (comboDo.SelectedItem as int?) ?? 12;
            // A reversed range is swapped, so 9 to 3 becomes 3 to 9.
            if (od > do_) { var t = od; od = do_; do_ = t; }

            Rok = rok;
            MiesiacOd = od;
            MiesiacDo = do_;
            Confirmed = true;
            DialogResult = true;
            Close();
        }

        private void Anuluj()
        {
            Confirmed = false;
            DialogResult = false;
            Close();
        }
    }
}
