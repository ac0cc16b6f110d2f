/*
 * Collects the parameters for a JPK FA export. The dialog opens on the whole previous calendar
 * month, with the first purpose entry selected. The caller reads DataOd, DataDo, CelZlozenia and
 * KodUrzedu through properties that wrap the editors. It can also show a document count through
 * SetDocumentCount. OK closes with a true dialog result only after the office code and date-order
 * checks pass. Alt+G and Alt+A trigger the buttons while the window is loaded.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using Desktop2.Helpers;
using Desktop2.Views.Common;

namespace Desktop2.Views
{
    public partial class JpkFaParametryView : ThemedWindow
    {
        private readonly AkceleratorRejestr _akc = new AkceleratorRejestr();

        public JpkFaParametryView()
        {
            InitializeComponent();
            
            var teraz = DateTime.Now;
            var pierwszyDzTegoMiesiaca = new DateTime(teraz.Year, teraz.Month, 1);
            // AddMonths moves back across a year boundary, so in January the range covers December
            // of the previous year.
            var pierwszyDzPoprzedniegoMiesiaca = pierwszyDzTegoMiesiaca.AddMonths(-1);
            // The day before the 1st of this month is the last day of the previous month, whatever
            // its length; for example, in March it gives the 28th or 29th of February.
            var ostatniDzPoprzedniegoMiesiaca = pierwszyDzTegoMiesiaca.AddDays(-1);

            deDataOd.EditValue = pierwszyDzPoprzedniegoMiesiaca;
            deDataDo.EditValue = ostatniDzPoprzedniegoMiesiaca;
            cbCelZlozenia.SelectedIndex = 0;

            AkceleratorHelper.PodkreslLitere(txtOK, "_Generuj JPK FA");
            AkceleratorHelper.PodkreslLitere(txtCancel, "_Anuluj");

            Loaded += (s, e) =>
            {
                _akc.Zarejestruj(this, Key.G, ModifierKeys.Alt, () => BtnOK_Click(this, null));
                _akc.Zarejestruj(this, Key.A, ModifierKeys.Alt, () => BtnCancel_Click(this, null));
            };
            Unloaded += (s, e) => _akc.Wyczysc();
        }

        public DateTime DataOd
        {
            // An empty date editor reads as today rather than null.
            get => (DateTime)(deDataOd.EditValue ?? DateTime.Today);
            set => deDataOd.EditValue = value;
        }

        public DateTime DataDo
        {
            get => (DateTime)(deDataDo.EditValue ?? DateTime.Today);
            set => deDataDo.EditValue = value;
        }

        /// <summary>
        /// Turns the zero-based combo index into a one-based code; the first entry gives 1, and no
        /// selection (-1) gives 0.
        /// </summary>
        public int CelZlozenia => cbCelZlozenia.SelectedIndex + 1;

        public string KodUrzedu
        {
            get => txtKodUrzedu.EditValue as string ?? "";
            set => txtKodUrzedu.EditValue = value;
        }

        public bool Confirmed { get; private set; }

        public void SetDocumentCount(int count)
        {
            txtInfo.Text = $"Znaleziono {count} dokumentów w wybranym okresie.";
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // Rejects a blank code or one shorter than four characters; longer values and
            // non-digit characters pass this check.
            if (string.IsNullOrWhiteSpace(KodUrzedu) || KodUrzedu.Length < 4)
            {
                Komunikaty.Ostrzezenie("Podaj 4-cyfrowy kod urzędu skarbowego.", "JPK FA");
                return;
            }
            
            // Equal dates are allowed, so a single-day range is accepted.
            if (DataOd > DataDo)
            {
                Komunikaty.Ostrzezenie("Data 'od' nie może być późniejsza niż data 'do'.", "JPK FA");
                return;
            }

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
