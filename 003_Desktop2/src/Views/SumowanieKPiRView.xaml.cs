/*
 * Shows the KPiR summary for a date range held in two date pickers, which start from the view
 * model built for the given year and month. Przelicz is the single path that copies the pickers
 * into _vm, recomputes, and rebinds the grid. The print and mail actions call it first so that
 * their output matches the pickers. Mailing wraps SendMailView in a small dialog, renders
 * SumowanieKPiRReport to an in-memory PDF and sends it as an attachment. Alt shortcuts are
 * registered on Loaded and cleared on Unloaded.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Printing;
using Desktop2.Reports;
using Desktop2.Views.Common;
using Desktop2.ViewModels;
using Desktop2.Helpers;
using FakturaData;
using System.Windows.Controls;

namespace Desktop2.Views
{
    public partial class SumowanieKPiRView : ThemedWindow
    {
        /// <summary>
        /// Holds the date range and the computed rows that feed the grid, the printed report and
        /// the mailed PDF.
        /// </summary>
        private readonly SumowanieKPiRViewModel _vm;
        readonly AkceleratorRejestr _akc = new AkceleratorRejestr();

        public SumowanieKPiRView(int rok, int miesiac)
        {
            InitializeComponent();
            _vm = new SumowanieKPiRViewModel(rok, miesiac);

            dtOd.DateTime = _vm.DataOd;
            dtDo.DateTime = _vm.DataDo;
            // Runs the first computation so the grid is filled as soon as the window opens.
            Przelicz();

            AkceleratorHelper.PodkreslLitere(txtPrzelicz, "_Przelicz");
            AkceleratorHelper.PodkreslLitere(txtDrukuj, "_Drukuj");
            AkceleratorHelper.PodkreslLitere(txtWyslijMail, "_Wyślij Mail");
            AkceleratorHelper.PodkreslLitere(txtZamknij, "Za_mknij");

            // Shortcuts are added only after the window has loaded and are removed through
            // _akc.Wyczysc on Unloaded.
            Loaded += (s, e) =>
            {
                _akc.Zarejestruj(this, Key.P, ModifierKeys.Alt, () => BtnPrzelicz_Click(this, null));
                _akc.Zarejestruj(this, Key.D, ModifierKeys.Alt, () => BtnDrukuj_Click(this, null));
                _akc.Zarejestruj(this, Key.W, ModifierKeys.Alt, () => BtnWyslijMail_Click(this, null));
                _akc.Zarejestruj(this, Key.M, ModifierKeys.Alt, () => BtnZamknij_Click(this, null));
            };
            Unloaded += (s, e) => _akc.Wyczysc();
        }

        /// <summary>
        /// An emptied picker falls back to the view model's current date, so a null EditValue never
        /// reaches _vm. The headers and ItemsSource are set after _vm.Przelicz because both depend
        /// on the recomputed range.
        /// </summary>
        private void Przelicz()
        {
            if (dtOd.EditValue == null) dtOd.DateTime = _vm.DataOd;
            if (dtDo.EditValue == null) dtDo.DateTime = _vm.DataDo;
            _vm.DataOd = dtOd.DateTime;
            _vm.DataDo = dtDo.DateTime;

            _vm.Przelicz();
            colZakres.Header = _vm.NaglowekZakres;
            colNarast.Header = _vm.NaglowekNarastajaco;
            gridSumowanie.ItemsSource = _vm.Wiersze;
        }

        private void BtnPrzelicz_Click(object sender, RoutedEventArgs e) => Przelicz();

        private void BtnDrukuj_Click(object sender, RoutedEventArgs e)
        {
            Przelicz(); // przeliczyć na aktualny zakres z pickerów przed wydrukiem
            var report = new SumowanieKPiRReport(_vm);
            PrintHelper.ShowPrintPreview(this, report);
        }

        private void BtnZamknij_Click(object sender, RoutedEventArgs e) => Close();

        // ===================== Wyślij Mail =====================

        private sealed class SumMailDane
        {
            public string MailOdbiorcy { get; set; }
            public string Temat { get; set; }
            public string Tresc { get; set; }
            public string TrescUkryta { get; set; }
        }

        private void BtnWyslijMail_Click(object sender, RoutedEventArgs e)
        {
            Przelicz(); // upewnij się, że _vm pokazuje aktualny zakres

            // The template lookup may return null, in which case the built-in subject and HTML
            // body are used. The range header is appended either way: with no template and header
            // H, the subject becomes "Sumowanie KPiR H".
            var szablon = Desktop2.Helpers.SzablonEmailService.PrzygotujDlaDokumentu(null, SzablonEmailTyp.ZestawieniaDokumentow);
            var dane = new SumMailDane
            {
                Temat = (szablon != null ? szablon.Temat : "Sumowanie KPiR") + " " + _vm.NaglowekZakres,
                Tresc = szablon != null ? szablon.Tresc
                    : "Witam,<br/>w załączeniu sumowanie księgi przychodów i rozchodów.<br/>Pozdrawiam"
            };

            // dialog wysyłkowy analogiczny do innych (odbiorca / temat / treść / Wyślij)
            var dlg = new ThemedWindow
            {
                Title = "Wysyłanie sumowania mailem",
                Owner = this,
                Width = 420,
                Height = 340,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                ShowIcon = false
            };

            // Wyślij closes the dialog with DialogResult true. Anuluj is IsCancel and closes it
            // without that result, so only Wyślij lets sending go on.
            var btnWyslij = new Button { Content = "Wyślij", Width = 100, Height = 30, Margin = new Thickness(0, 0, 8, 0), IsDefault = true };
            btnWyslij.Click += (s, args) => { dlg.DialogResult = true; };
            var btnAnuluj = new Button { Content = "Anuluj", Width = 100, Height = 30, IsCancel = true };
            var panelB = new StackPanel
            {
                Orientation = System.Windows.Controls.Orientation.Horizontal,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                Margin = new Thickness(10)
            };
            panelB.Children.Add(btnWyslij);
            panelB.Children.Add(btnAnuluj);

            // The button panel is docked to the bottom and added first, so SendMailView, as the
            // last child, fills the rest of the window.
            var dock = new DockPanel();
            DockPanel.SetDock(panelB, Dock.Bottom);
            dock.Children.Add(panelB);
            // Nothing in this file sets MailOdbiorcy; its value has to come from the SendMailView
            // that edits dane as its DataContext.
            dock.Children.Add(new SendMailView { DataContext = dane });
            dlg.Content = dock;

            if (dlg.ShowDialog() != true) return;

            WyslijSumowanieSmtp(dane);
        }

        private async void WyslijSumowanieSmtp(SumMailDane dane)
        {
            // The recipient is checked before any PDF work is done.
            if (string.IsNullOrWhiteSpace(dane.MailOdbiorcy))
            {
                Komunikaty.Ostrzezenie("Podaj adres e-mail odbiorcy.", "Wysyłanie sumowania", this);
                return;
            }

            // Wygeneruj PDF w pamięci z aktualnego _vm
            byte[] pdfBytes;
            try
            {
                Desktop2.Reports.SumowanieKPiRReport report = new Desktop2.Reports.SumowanieKPiRReport(_vm);
                // CreateDocument builds the pages before ExportToPdf writes them into the stream.
                // Any failure in either step is shown to the user and sending is skipped.
                report.CreateDocument();
                using (var ms = new System.IO.MemoryStream())
                {
                    report.ExportToPdf(ms);
                    pdfBytes = ms.ToArray();
                }
            }
            catch (Exception ex)
            {
                Komunikaty.Blad("Nie można przygotować PDF sumowania: " + ex.Message, "Wysyłanie sumowania", this);
                return;
            }

            // The Zalaczniki collection initializer adds the PDF to the collection the message
            // already holds. Html is true to match the br tags in the fallback body.
            var wiad = new WiadomoscEmail
            {
                Odbiorca = dane.MailOdbiorcy,
                Temat = dane.Temat,
                Tresc = dane.Tresc,
                Html = true,
                Zalaczniki =
                {
                    new ZalacznikEmail { Nazwa = "SumowanieKPiR.pdf", Dane = pdfBytes, TypMime = "application/pdf" }
                }
            };

            // A non-null result is an error message. On success, a confirmation appears only when
            // the MailIsDefault setting is true.
            string blad = await EmailService.WyslijAsync(wiad);

            if (blad != null)
                Komunikaty.Blad(blad, "Wysyłanie sumowania", this);
            else if (Desktop2.Properties.Settings.Default.MailIsDefault)
                Komunikaty.Informacja("Wiadomość została wysłana pomyślnie.", "Wysyłanie sumowania", this);
        }
    }
}
