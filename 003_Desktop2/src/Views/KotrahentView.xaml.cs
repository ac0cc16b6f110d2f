using FakturaData;
using System;
using System.Collections.Generic;
using System.Linq;


using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Core;


namespace Desktop2.Views
{
    /// <summary>
    /// Interaction logic for Kontrahenci.xaml
    /// </summary>
    public partial class KotrahentView : UserControl
    {
        /// <summary>
        /// Holds the shortcuts this view registers, so all of them can be removed together on
        /// Unloaded.
        /// </summary>
        private readonly Desktop2.Views.Common.AkceleratorRejestr _akc = new Desktop2.Views.Common.AkceleratorRejestr();

        public KotrahentView()
        {
            InitializeComponent();
            Desktop2.Views.Common.AkceleratorHelper.PodkreslLitere(txtImportClipboard, "_Import z Clipboard");
            Loaded += (s, e) =>
            {
                // Registered again on every Loaded; the command gets the button's own
                // CommandParameter, and nothing happens if the button has no command.
                _akc.Zarejestruj(this, Key.I, ModifierKeys.Alt,
                    () => btnImportClipboard.Command?.Execute(btnImportClipboard.CommandParameter));
            };
            Unloaded += (s, e) => _akc.Wyczysc();
            // Changed and inserted appointments of the partner are saved by the model; deletions are not passed.
            scheduler.Storage.AppointmentsChanged += Storage_AppointmentsChanged;
            // Inserts share the change handler, so both send the same kind of row list to the
            // model.
            scheduler.Storage.AppointmentsInserted += Storage_AppointmentsChanged;
        }

        /// <summary>
        /// Each event object is turned into its bound row through GetObjectRow, and the whole batch
        /// goes to EntityChangedCommand as one list.
        /// </summary>
        private void Storage_AppointmentsChanged(object sender, DevExpress.XtraScheduler.PersistentObjectsEventArgs e)
        {
            // The model gets each appointment's row (the entity the scheduler is bound to).
            (DataContext as Desktop2.ViewModels.KotrahentViewModel)?.EntityChangedCommand.Execute(
                e.Objects.Select(o => scheduler.Storage.GetObjectRow(o)).ToList());
        }

        private void LookUpEdit_ProcessNewValue(DependencyObject sender, ProcessNewValueEventArgs e)
        {
        }

        /// <summary>
        /// Supplies text for the unbound TerminPlatnosci column on reads only; other columns and
        /// writes are left untouched.
        /// </summary>
        private void GridControl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.Column.FieldName == "TerminPlatnosci")
            {
                if (e.IsGetData)
                {
                    GridControl grid = (GridControl)sender;
                    // ListSourceRowIndex indexes the underlying source rather than the sorted or
                    // filtered view, so the row is taken straight from ItemsSource, which must be
                    // an IList of Dokument.
                    Dokument doc = (Dokument)((System.Collections.IList)grid.ItemsSource)[e.ListSourceRowIndex];
                    // With no payment term the cell stays empty.
                    if (doc.TerminZaplaty != null)
                    {
                        // A positive day count gives a due date: a 14-day term shows the issue
                        // date plus 14 days in short date format. Zero or a negative count shows
                        // the term's name instead.
                        if (doc.TerminZaplaty.IloscDni > 0)
                        {
                            e.Value = doc.DataWystawienia.AddDays(doc.TerminZaplaty.IloscDni).ToShortDateString();
                        }
                        else
                        {
                            e.Value = doc.TerminZaplaty.Name;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks a NIP: dashes are removed and outer spaces trimmed. Exactly ten characters must
        /// remain, and the weighted sum of the first nine digits, taken mod 11, must equal the
        /// tenth.
        /// </summary>
        private void ButtonEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // Validacja numeru Nip
            string tmp;
            byte[] Nip;
            byte[] NipWaga = { 6, 5, 7, 2, 3, 4, 5, 6, 7 };
            int NipSuma;
            // An empty field is accepted; only text that was entered is checked.
            if (e.Value == null || e.Value.ToString() == "")
                return;
            tmp = e.Value.ToString().Replace("-", "");
            tmp = tmp.Trim();
            // Inner spaces are kept, so they count toward the length.
            if (tmp.Length.Equals(10).Equals(false))
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Information;
                e.ErrorContent = "Numer NIP musi zawierać 10 cyfr";
                return;
            }
            Nip = new byte[10];
            for (int i = 0; i < 10; i++)
                if (byte.TryParse(tmp[i].ToString(), out Nip[i]).Equals(false))
                    e.IsValid = false;
            NipSuma = 0;
            for (int i = 0; i < 9; i++)
                NipSuma += (Nip[i] * NipWaga[i]);
            // Example: a weighted sum of 118 gives 118 % 11 = 8, so the last digit must be 8. A
            // remainder of 10 can never equal one digit, so such numbers are rejected.
            if ((NipSuma % 11).Equals(Nip[Nip.Length - 1]) == false)
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Information;
                e.ErrorContent = "Niepoprawny numer NIP!";
            }
        }
        /// <summary>
        /// Checks a REGON of 7, 9 or 14 digits. Each length has a weight table one entry shorter
        /// than the number. The weighted sum of every digit but the last is taken mod 11 and then
        /// mod 10, and the result must equal the last digit.
        /// </summary>
        public static bool RegonValidate(string RegonValidate)
        {
            ulong Regon = 0;
            byte[] Waga;
            byte[] RegonTab;
            string RegonStr;
            int RegonSuma;
            // Text that does not parse as an unsigned integer is rejected before the length is
            // looked at.
            if (ulong.TryParse(RegonValidate, out Regon).Equals(false))
                return false;
            switch (RegonValidate.Length)
            {
                case 7:
                    Waga = new byte[] { 2, 3, 4, 5, 6, 7 };
                    break;
                case 9:
                    Waga = new byte[] { 8, 9, 2, 3, 4, 5, 6, 7 };
                    break;
                case 14:
                    Waga = new byte[] { 2, 4, 8, 5, 0, 9, 7, 3, 6, 1, 2, 4, 8 };
                    break;
                default:
                    return false;
            }
            RegonStr = RegonValidate;
            RegonTab = new byte[RegonStr.Length];
            // The per-character parse rejects anything the ulong parse allowed that is not a plain
            // digit, such as surrounding spaces.
            for (int i = 0; i < RegonStr.Length; i++)
                if (byte.TryParse(RegonStr[i].ToString(), out RegonTab[i]).Equals(false))
                    return false;
            RegonSuma = 0;
            for (int i = 0; i < Waga.Length; i++)
                RegonSuma += Waga[i] * RegonTab[i];

            // Example: a sum of 120 gives 120 % 11 = 10, then 10 % 10 = 0, so the last digit must
            // be 0.
            return (RegonSuma % 11 % 10).Equals(RegonTab[RegonTab.Length - 1]);
        }

        private void ButtonEdit_Validate_1(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // Only null skips the check; any other value, empty text included, goes through
            // RegonValidate.
            if (e.Value == null)
            {
                return;
            }
            if (RegonValidate(e.Value.ToString()) == false)
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Information;
                e.ErrorContent = "Niepoprawny numer Regon!";
            }
        }

        private void LayoutControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Puts keyboard focus on nazwa_firmy as soon as the layout has loaded.
            nazwa_firmy.Focus();
        }

        private void TextEdit_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Selects all of ktrCode when the pointer enters it, so typing replaces the whole
            // value.
            ktrCode.SelectionLength = ktrCode.Text.Length;
            ktrCode.SelectionStart = 0;
        }
    }
}
