/*
 * Simpler parameter dialog for JPK V7M that has no document grid and collects year, month or
 * quarter, submission purpose, tax office code, ORDZU text and a manual-edit option. The caller
 * may switch it to quarterly mode through IsKwartalny, supplies document counts through
 * SetDocumentCount, and reads the properties once Confirmed is true.
 */
using DevExpress.Xpf.Core;
using Desktop2.Helpers;
using Desktop2.Views.Common;
using System;
using System.Windows;
using System.Windows.Input;
using Desktop2.Exporting;
using FakturaData;


namespace Desktop2.Views
{
    public partial class JpkV7MParametryView : ThemedWindow
    {
        private bool _isKwartalny;

        /// <summary>
        /// Only a true value changes the controls; assigning false just stores the flag.
        /// </summary>
        public bool IsKwartalny
        {
            get => _isKwartalny;
            set
            {
                _isKwartalny = value;
                if (value)
                {
                    spinMiesiac.MinValue = 1;
                    spinMiesiac.MaxValue = 4;
                    spinMiesiac.EditValue = (DateTime.Now.Month - 1) / 3 + (DateTime.Now.Month > 3 ? 0 : 0);
                    // Domyślnie poprzedni kwartał
                    int kw = (DateTime.Now.Month - 1) / 3; // 0-3
                    // Selects the previous quarter: in May kw is 1, giving quarter 1 of the same
                    // year; in February kw is 0, giving quarter 4 of the previous year.
                    spinMiesiac.EditValue = kw < 1 ? 4 : kw;
                    if (kw < 1)
                        spinRok.EditValue = DateTime.Now.Year - 1;

                    lblMiesiac.Text = "Kwartał:";
                }
            }
        }

        public JpkV7MParametryView()
        {
            InitializeComponent();

            // Ustaw domyślne wartości
            spinRok.EditValue = DateTime.Now.Month > 1 ? DateTime.Now.Year : DateTime.Now.Year - 1;
            // Previous month by default; January maps to December of the previous year.
            spinMiesiac.EditValue = DateTime.Now.Month > 1 ? DateTime.Now.Month - 1 : 12;

            cbCelZlozenia.SelectedIndex = 0;

            // ORDZU widoczne tylko dla cel=2
            cbCelZlozenia.SelectedIndexChanged += (s, e) => UpdateOrdzuVisibility();
            UpdateOrdzuVisibility();

            AkceleratorHelper.PodkreslLitere(txtOK, "_Generuj JPK");
            AkceleratorHelper.PodkreslLitere(txtCancel, "_Anuluj");

            Loaded += (s, e) =>
            {
                _akc.Zarejestruj(this, Key.G, ModifierKeys.Alt, () => BtnOK_Click(this, null));
                _akc.Zarejestruj(this, Key.A, ModifierKeys.Alt, () => BtnCancel_Click(this, null));
            };

            Unloaded += (s, e) => _akc.Wyczysc();
        }

        /// <summary>
        /// Holds the Alt+G and Alt+A shortcuts from Loaded until Unloaded clears them.
        /// </summary>
        private readonly AkceleratorRejestr _akc = new();

        private void UpdateOrdzuVisibility()
        {
            bool showOrdzu = cbCelZlozenia.SelectedIndex == 1; // korekta
            lblOrdzu.Visibility = showOrdzu ? Visibility.Visible : Visibility.Collapsed;
            txtOrdzu.Visibility = showOrdzu ? Visibility.Visible : Visibility.Collapsed;
        }

        public int Rok
        {
            get => Convert.ToInt32(spinRok.EditValue);
            set => spinRok.EditValue = value;
        }

        public int Miesiac
        {
            get => Convert.ToInt32(spinMiesiac.EditValue);
            set => spinMiesiac.EditValue = value;
        }

        /// <summary>
        /// One-based: the first item gives 1; the second gives 2 and shows ORDZU.
        /// </summary>
        public int CelZlozenia => cbCelZlozenia.SelectedIndex + 1;

        public string KodUrzedu
        {
            // Returned untrimmed and uncut, so a longer entry passes the length check in
            // BtnOK_Click as typed.
            get => txtKodUrzedu.EditValue as string ?? "";
            set => txtKodUrzedu.EditValue = value;
        }

        public string Ordzu => txtOrdzu.EditValue as string ?? "";

        public bool EdytujPolaDekl => chkEdytujPola.IsChecked == true;

        public bool Confirmed { get; private set; }

        /// <summary>
        /// This dialog loads no documents itself, so the counts shown come only from the caller.
        /// </summary>
        public void SetDocumentCount(int sprzedaz, int zakup)
        {
            txtInfo.Text = $"Znaleziono: {sprzedaz} dok. sprzedażowych, {zakup} dok. zakupowych.";
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(KodUrzedu) || KodUrzedu.Length < 4)
            {
                Komunikaty.Ostrzezenie("Podaj 4-cyfrowy kod urzędu skarbowego.", "JPK V7M");
                return;
            }

            // Both flags are set so callers can use either the ShowDialog result or Confirmed.
            Confirmed = true;
            DialogResult = true;
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Confirmed = false; DialogResult = false; Close();
        }
    }
}
