/*
 * Modal dialog for GLS label parameters. It loads the last-used values from application Settings,
 * shows them in its editors, and on confirm writes them back and closes with DialogResult true.
 * The caller can then read Confirmed and call BuildParametry to get the values. Cancel closes
 * without saving, so any edits made in the dialog are dropped.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Desktop2.Helpers;
using Desktop2.Properties;
using Desktop2.Views.Common;

namespace Desktop2.Views
{
    public partial class GlsExportView
    {
        /// <summary>
        /// Set to true only by the OK path and to false by Cancel; if the window is closed any
        /// other way it stays at its default of false.
        /// </summary>
        public bool Confirmed { get; private set; }

        private readonly AkceleratorRejestr _akc = new();

        // Parametry etykiety GLS: Waga, DataNadania, EXW, COD+KwotaPobrania, ROD, Godz10/Godz12, Soboty.
        public GlsExportView()
        {
            InitializeComponent();
            // Runs before the shortcut setup so that the editors hold the saved values by the time
            // the window is shown.
            OdczytajUstawienia();
            // Podkreślona litera skrótu widoczna w przyciskach.
            AkceleratorHelper.PodkreslLitere(txtOK, "_Wykonaj");
            AkceleratorHelper.PodkreslLitere(txtCancel, "_Anuluj");

            // Alt+W — Wykonaj i Alt+A — Anuluj, zgodnie z podkreśleniami.
            // Akceleratory włączone na czas otwartego okna.
            Loaded += (s, e) =>
            {
                // The handlers ignore their event-args parameter, so passing null is enough.
                _akc.Zarejestruj(this, Key.W, ModifierKeys.Alt, () => BtnOK_Click(this, null));
                _akc.Zarejestruj(this, Key.A, ModifierKeys.Alt, () => BtnCancel_Click(this, null));
            };
            Unloaded += (s, e) => _akc.Wyczysc();
        }

        private void OdczytajUstawienia()
        {
            // The shipping date is not stored in Settings and is reset to today each time the
            // dialog opens.
            deData.EditValue = DateTime.Now.Date;
            // Invariant culture is tried first because ZapiszUstawienia writes in that format;
            // "2.5" is read as 2.5. If both parses fail, for example on an empty string, the
            // weight falls back to 1.
            if (!decimal.TryParse(Settings.Default.GlsWaga, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var w) &&
                !decimal.TryParse(Settings.Default.GlsWaga, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out w))
                w = 1m;
            seWaga.EditValue = w;

            // Same two-step parse as the weight, but the fallback is 0, which also leaves COD
            // unchecked in BuildParametry.
            if (!decimal.TryParse(Settings.Default.GlsKwota, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var k) &&
                !decimal.TryParse(Settings.Default.GlsKwota, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out k))
                k = 0m;
            seKwota.EditValue = k;

            chkEXW.IsChecked = Settings.Default.GlsEXW;
            // chkCOD is set after seKwota, so the saved COD flag is what shows once loading ends.
            chkCOD.IsChecked = Settings.Default.GlsCOD;
            chkROD.IsChecked = Settings.Default.GlsROD;
            chk10.IsChecked = Settings.Default.GlsGodz10;
            chk12.IsChecked = Settings.Default.GlsGodz12;
            chkSob.IsChecked = Settings.Default.GlsSobota;
            chkDoWszystkich.IsChecked = Settings.Default.GlsDoWszystkich;
        }

        private void ZapiszUstawienia()
        {
            Settings.Default.GlsWaga = Waga.ToString(System.Globalization.CultureInfo.InvariantCulture);
            Settings.Default.GlsKwota = KwotaPobrania.ToString(System.Globalization.CultureInfo.InvariantCulture);
            Settings.Default.GlsEXW = chkEXW.IsChecked == true;
            Settings.Default.GlsCOD = chkCOD.IsChecked == true;
            Settings.Default.GlsROD = chkROD.IsChecked == true;
            Settings.Default.GlsGodz10 = chk10.IsChecked == true;
            Settings.Default.GlsGodz12 = chk12.IsChecked == true;
            Settings.Default.GlsSobota = chkSob.IsChecked == true;
            Settings.Default.GlsDoWszystkich = chkDoWszystkich.IsChecked == true;
            // Persists the values; this is called only from the OK path.
            Settings.Default.Save();
        }

        /// <summary>
        /// An empty editor (null) counts as 0; the value is converted again on every read.
        /// </summary>
        private decimal Waga => Convert.ToDecimal(seWaga.EditValue ?? 0m);
        private decimal KwotaPobrania => Convert.ToDecimal(seKwota.EditValue ?? 0m);

        public GlsParametry BuildParametry() => new()
        {
            Waga = Waga,
            DataNadania = (deData.DateTime == DateTime.MinValue ? DateTime.Now : deData.DateTime).Date,
            EXW = chkEXW.IsChecked == true,
            COD = chkCOD.IsChecked == true && KwotaPobrania != 0m,
            KwotaPobrania = KwotaPobrania,
            ROD = chkROD.IsChecked == true,
            Godz10 = chk10.IsChecked == true,
            Godz12 = chk12.IsChecked == true,
            Sobota = chkSob.IsChecked == true
        };

        /// <summary>
        /// A COD box set by hand is overwritten the next time the amount changes.
        /// </summary>
        private void SeKwota_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // Niezerowa kwota pobrania włącza COD, zerowa go wyłącza.
            chkCOD.IsChecked = KwotaPobrania != 0m;
        }

        public void SetDocumentCount(int liczba) => txtInfo.Text = $"Zaznaczonych dokumentów: {liczba}.";

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            ZapiszUstawienia();
            Confirmed = true;
            // Assigning DialogResult needs the window to have been opened with ShowDialog; the
            // caller reads the true or false result.
            DialogResult = true;
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Settings are not saved here, so the next opening shows the values stored by the last
            // confirmed run.
            Confirmed = false;
            DialogResult = false;
            Close();
        }
    }
}
