/*
 * Code-behind for a user control that lets the user pick a JPK_FA(4) XML file, load its invoices
 * into the view model and import the checked ones. The view model is read from DataContext on
 * every access. Browsing writes its FilePath. Loading checks the variant, parses the file through
 * ImportJpkFaService and passes the result to UstawFaktury. Importing sends the checked sources to
 * the view model's ImportExecutor delegate. Each outcome becomes a paragraph in LogRichTextBox,
 * and Alt shortcuts are registered in Loaded and cleared in Unloaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Desktop2.Views.Common;
using Desktop2.ViewModels;
using Desktop2.Helpers;

namespace Desktop2.Views
{
    /// <summary>
    /// Widok importu JPK_FA - code behind.
    /// </summary>
    public partial class ImportJpkFaView : UserControl
    {
        /// <summary>
        /// Filled in the Loaded handler and emptied by Wyczysc in Unloaded, so each time the
        /// control is loaded again the whole set is registered again.
        /// </summary>
        private readonly AkceleratorRejestr _akc = new();

        public ImportJpkFaView()
        {
            InitializeComponent();

            // Podkreslenia litery dostepu (Windows znakiem "_" w XAML nie dziala).
            AkceleratorHelper.PodkreslLitere(txtPomoc, "_Pomoc");
            // Each underlined letter must match the key registered for it in Loaded; for example,
            // Za_mknij underlines m, which pairs with Alt+M.
            AkceleratorHelper.PodkreslLitere(txtZamknij, "Za_mknij");
            AkceleratorHelper.PodkreslLitere(txtImport, "_Importuj zaznaczone");
            AkceleratorHelper.PodkreslLitere(txtPrzegladaj, "Prze_glądaj...");
            AkceleratorHelper.PodkreslLitere(txtWczytaj, "_Wczytaj");
            AkceleratorHelper.PodkreslLitere(txtZaznacz, "_Zaznacz wszystko");
            AkceleratorHelper.PodkreslLitere(txtOdznacz, "_Odznacz wszystko");

            Loaded += (s, e) =>
            {
                // This hint is written on every load, and Load_Click clears it together with the
                // rest of the log.
                AppendLog("Wskaz plik JPK_FA(4) XML, kliknij Wczytaj, zaznacz faktury i kliknij Importuj.");

                // Klawisze dostepu (Alt + podkreslona litera).
                _akc.Zarejestruj(this, Key.P, ModifierKeys.Alt, () => this.Help_Click(this, null!));
                // Each shortcut calls its click handler directly with a null event argument, which
                // works because none of the handlers read sender or e.
                _akc.Zarejestruj(this, Key.M, ModifierKeys.Alt, () => this.Close_Click(this, null!));
                _akc.Zarejestruj(this, Key.I, ModifierKeys.Alt, () => this.Import_Click(this, null!));
                _akc.Zarejestruj(this, Key.G, ModifierKeys.Alt, () => this.Browse_Click(this, null!));
                _akc.Zarejestruj(this, Key.W, ModifierKeys.Alt, () => this.Load_Click(this, null!));
                _akc.Zarejestruj(this, Key.Z, ModifierKeys.Alt, () => this.SelectAll_Click(this, null!));
                _akc.Zarejestruj(this, Key.O, ModifierKeys.Alt, () => this.DeselectAll_Click(this, null!));
            };
            Unloaded += (s, e) => _akc.Wyczysc();
        }

        /// <summary>
        /// This is null when DataContext is missing or of another type, and every handler that uses
        /// the view model returns early in that case.
        /// </summary>
        private ImportJpkFaViewModel? Vm => DataContext as ImportJpkFaViewModel;

        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog
            {
                Title = "Wybierz plik JPK_FA(4)",
                DefaultExt = ".xml",
                Filter = "Plik XML JPK_FA (*.xml)|*.xml|Wszystkie pliki (*.*)|*.*"
            };

            // FilePath changes only when the dialog returns true, so cancelling or closing it
            // keeps the earlier path.
            if (dlg.ShowDialog() == true && Vm != null)
                Vm.FilePath = dlg.FileName;
        }

        private void Load_Click(object sender, RoutedEventArgs e)
        {
            if (Vm == null) return;

            if (string.IsNullOrWhiteSpace(Vm.FilePath))
            {
                AppendLog("Najpierw wskaz plik JPK_FA(4) XML.", isError: true);
                return;
            }

            try
            {
                // The log is cleared before each load, so it shows only the current file's
                // messages.
                LogRichTextBox.Document.Blocks.Clear();
                AppendLog("Wczytywanie: " + Vm.FilePath);

                // Walidacja wariantu JPK_FA(4).
                string? ostrzezenieWariantu = ImportJpkFaService.SprawdzWariant(Vm.FilePath);
                // A null or empty result from SprawdzWariant means no warning, and parsing goes on
                // without asking the user.
                if (!string.IsNullOrEmpty(ostrzezenieWariantu))
                {
                    AppendLog(ostrzezenieWariantu, isError: true);

                    // The default button is No, so pressing Enter cancels the load; the warning
                    // has already been logged before the dialog opens.
                    var odpowiedz = MessageBox.Show(
                        ostrzezenieWariantu + Environment.NewLine + Environment.NewLine +
                        "Kontynuowac wczytywanie?",
                        "Import JPK_FA - niezgodny wariant",
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Warning,
                        MessageBoxResult.No);

                    if (odpowiedz != MessageBoxResult.Yes)
                    {
                        // Passing null empties the list so that invoices from an earlier file are
                        // not left on screen after the user cancels.
                        Vm.UstawFaktury(null);
                        Vm.StatusText = "Wczytywanie przerwane przez uzytkownika.";
                        AppendLog(Vm.StatusText);
                        return;
                    }
                }

                List<JpkFaFakturaImport> faktury = ImportJpkFaService.Parsuj(Vm.FilePath);
                Vm.UstawFaktury(faktury);
                Vm.StatusText = $"Wczytano faktur: {faktury.Count}.";
                AppendLog(Vm.StatusText);

                // An empty file still counts as a successful load: the status reports 0, and an
                // extra red line explains why.
                if (faktury.Count == 0)
                    AppendLog("W pliku nie znaleziono faktur do importu.", isError: true);
            }
            catch (Exception ex)
            {
                // Exceptions from either SprawdzWariant or Parsuj land here, the list is emptied
                // as on cancellation, and only the exception message is logged.
                Vm.UstawFaktury(null);
                Vm.StatusText = "Nie udalo sie wczytac pliku.";
                AppendLog("Blad wczytywania: " + ex.Message, isError: true);
            }
        }

        private void Import_Click(object sender, RoutedEventArgs e)
        {
            if (Vm == null || Vm.IsBusy) return;

            if (Vm.ImportExecutor == null)
            {
                AppendLog("Blad: brak przypietej logiki importu.", isError: true);
                return;
            }

            // Only checked rows that have a non-null source are sent; for example, three checked
            // rows, one without Zrodlo, give a list of two.
            var wybrane = Vm.Faktury!
                .Where(r => r.Zaznaczona && r.Zrodlo != null)
                .Select(r => r.Zrodlo!)
                .ToList();

            if (wybrane.Count == 0)
            {
                AppendLog("Zaznacz przynajmniej jedna fakture do importu.", isError: true);
                return;
            }

            try
            {
                // The executor runs synchronously on this thread, and because IsBusy is reset in
                // finally it is cleared whether the executor returns or throws.
                Vm.IsBusy = true;
                Vm.StatusText = "Trwa import...";
                AppendLog($"Import {wybrane.Count} faktur...");

                // Import wykonuje logike zapisu faktury aplikacji.
                JpkFaImportResult result = Vm.ImportExecutor(wybrane);

                // Errors reported in the result are logged first, and the summary built from
                // Imported and Total follows them.
                foreach (string blad in result.Errors)
                    AppendLog(blad, isError: true);

                Vm.StatusText = $"Zaimportowano {result.Imported} z {result.Total} faktur.";
                AppendLog(Vm.StatusText);
            }
            catch (Exception ex)
            {
                Vm.StatusText = "Import zakonczony bledem.";
                AppendLog("Wyjatek: " + ex.Message, isError: true);
            }
            finally
            {
                Vm.IsBusy = false;
            }
        }

        private void SelectAll_Click(object sender, RoutedEventArgs e)
        {
            Vm?.ZaznaczWszystkie(true);
        }

        private void DeselectAll_Click(object sender, RoutedEventArgs e)
        {
            Vm?.ZaznaczWszystkie(false);
        }

        private void Help_Click(object sender, RoutedEventArgs e)
        {
            Komunikaty.Informacja(
                "1. Wskaz plik JPK_FA(4) w formacie XML.\n" +
                "2. Kliknij Wczytaj - pojawi sie lista faktur z pliku.\n" +
                "3. Zaznacz faktury, ktore chcesz zaimportowac.\n" +
                "4. Kliknij Importuj zaznaczone.\n\n" +
                "Uwaga: forma platnosci, termin i rachunek nie sa zawarte w JPK_FA(4) -\n" +
                "sa uzupelniane z karty kontrahenta (dopasowanie po NIP) lub wartosciami domyslnymi.",
                "Pomoc - import JPK_FA(4)");
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // When the control is not inside a Window, GetWindow returns null and the call does
            // nothing.
            Window.GetWindow(this)?.Close();
        }

        private void AppendLog(string text, bool isError = false)
        {
            // Blank text is dropped, so an empty error string from the service or executor adds no
            // empty line.
            if (string.IsNullOrWhiteSpace(text))
                return;

            // Each message is its own paragraph with zero margin, which gives one compact line per
            // entry.
            var par = new System.Windows.Documents.Paragraph(
                new System.Windows.Documents.Run(text))
            {
                Margin = new Thickness(0)
            };

            if (isError)
                par.Foreground = System.Windows.Media.Brushes.IndianRed;

            LogRichTextBox.Document.Blocks.Add(par);
            // Scrolling keeps the newest entry visible.
            LogRichTextBox.ScrollToEnd();
        }
    }
}
