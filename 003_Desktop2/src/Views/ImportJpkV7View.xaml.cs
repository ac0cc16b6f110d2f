/*
 * Code-behind for a user control that imports rows of a JPK_V7M register file. The user picks the
 * XML, loads its rows through ImportJpkV7Service into the view model with UstawWiersze, then
 * checks rows and passes their sources to the view model's ImportExecutor delegate. Unlike the
 * JPK_FA view, loading runs no variant check and asks no question. After each successful parse it
 * always adds the note about aggregate positions. The view model is read from DataContext on every
 * access, messages go to LogRichTextBox, and Alt shortcuts live from Loaded until Unloaded.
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
    /// Widok importu JPK_V7M - code behind.
    /// JPK_V7M to ewidencja zbiorcza (kwoty per stawka VAT, bez pozycji
    /// szczegolowych) - wiersze w podgladzie to sekcje ewidencji, a podczas
    /// importu tworzona jest jedna pozycja zbiorcza za kazda stawke VAT.
    /// </summary>
    public partial class ImportJpkV7View : UserControl
    {
        /// <summary>
        /// Registrations are added in Loaded and removed by Wyczysc in Unloaded, so reloading the
        /// control registers them again.
        /// </summary>
        private readonly AkceleratorRejestr _akc = new();

        public ImportJpkV7View()
        {
            InitializeComponent();

            // Podkreslenia litery dostepu (Windows znakiem "_" w XAML nie dziala).
            AkceleratorHelper.PodkreslLitere(txtPomoc, "_Pomoc");
            // The letters underlined here must stay in step with the keys registered in Loaded;
            // for example, Prze_glądaj underlines g, matching Alt+G.
            AkceleratorHelper.PodkreslLitere(txtZamknij, "Za_mknij");
            AkceleratorHelper.PodkreslLitere(txtImport, "_Importuj zaznaczone");
            AkceleratorHelper.PodkreslLitere(txtPrzegladaj, "Prze_glądaj...");
            AkceleratorHelper.PodkreslLitere(txtWczytaj, "_Wczytaj");
            AkceleratorHelper.PodkreslLitere(txtZaznacz, "_Zaznacz wszystko");
            AkceleratorHelper.PodkreslLitere(txtOdznacz, "_Odznacz wszystko");

            Loaded += (s, e) =>
            {
                AppendLog("Wskaz plik JPK_V7M XML, kliknij Wczytaj, zaznacz wiersze i kliknij Importuj.");

                // Klawisze dostepu (Alt + podkreslona litera).
                _akc.Zarejestruj(this, Key.P, ModifierKeys.Alt, () => this.Help_Click(this, null!));
                // The handlers ignore sender and e, so invoking them with a null argument behaves
                // like a button click.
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
        /// Each handler that needs the view model returns early when this is null, which happens
        /// when DataContext is unset or of a different type.
        /// </summary>
        private ImportJpkV7ViewModel? Vm => DataContext as ImportJpkV7ViewModel;

        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog
            {
                Title = "Wybierz plik JPK_V7M",
                DefaultExt = ".xml",
                Filter = "Plik XML JPK_V7M (*.xml)|*.xml|Wszystkie pliki (*.*)|*.*"
            };

            // A cancelled dialog leaves FilePath as it was.
            if (dlg.ShowDialog() == true && Vm != null)
                Vm.FilePath = dlg.FileName;
        }

        private void Load_Click(object sender, RoutedEventArgs e)
        {
            if (Vm == null) return;

            if (string.IsNullOrWhiteSpace(Vm.FilePath))
            {
                AppendLog("Najpierw wskaz plik JPK_V7M XML.", isError: true);
                return;
            }

            try
            {
                // Clearing first removes the start-up hint and any messages from the previous
                // file.
                LogRichTextBox.Document.Blocks.Clear();
                AppendLog("Wczytywanie: " + Vm.FilePath);

                // Parsing starts straight away, with no variant check or confirmation dialog.
                List<JpkV7WierszImport> wiersze = ImportJpkV7Service.Parsuj(Vm.FilePath);
                Vm.UstawWiersze(wiersze);
                // The aggregate-register note is appended even when zero rows are found, and it is
                // skipped only when parsing throws.
                Vm.StatusText = $"Wczytano wierszy ewidencji: {wiersze.Count}.";
                AppendLog(Vm.StatusText);

                // Zbiorczy charakter JPK_V7M - jasna informacja dla uzytkownika.
                AppendLog("Uwaga: JPK_V7M to ewidencja zbiorcza - dla kazdej stawki VAT " +
                          "tworzona jest jedna pozycja zbiorcza 'wg ewidencji VAT'.");

                if (wiersze.Count == 0)
                    AppendLog("W pliku nie znaleziono wierszy do importu.", isError: true);
            }
            catch (Exception ex)
            {
                // After any parse exception the list is emptied, so rows from a previous file
                // cannot be imported against the new path.
                Vm.UstawWiersze(null);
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

            // Rows that are unchecked or have no source are skipped; for example, four rows with
            // two checked, both having Zrodlo, send two sources.
            var wybrane = Vm.Wiersze!
                .Where(r => r.Zaznaczona && r.Zrodlo != null)
                .Select(r => r.Zrodlo!)
                .ToList();

            if (wybrane.Count == 0)
            {
                AppendLog("Zaznacz przynajmniej jeden wiersz do importu.", isError: true);
                return;
            }

            try
            {
                // The delegate runs synchronously, and finally resets IsBusy even when it throws.
                Vm.IsBusy = true;
                Vm.StatusText = "Trwa import...";
                AppendLog($"Import {wybrane.Count} wierszy ewidencji...");

                // Import wykonuje logike zapisu faktury aplikacji.
                JpkV7ImportResult result = Vm.ImportExecutor(wybrane);

                // Row errors come before the summary line, which takes its counts from Imported
                // and Total.
                foreach (string blad in result.Errors)
                    AppendLog(blad, isError: true);

                Vm.StatusText = $"Zaimportowano {result.Imported} z {result.Total} wierszy.";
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
                "1. Wskaz plik JPK_V7M w formacie XML.\n" +
                "2. Kliknij Wczytaj - pojawi sie lista wierszy ewidencji (sprzedaz + zakup).\n" +
                "3. Zaznacz wiersze, ktore chcesz zaimportowac.\n" +
                "4. Kliknij Importuj zaznaczone.\n\n" +
                "Uwaga: JPK_V7M to ewidencja ZBIORCZA (kwoty per stawka VAT, bez pozycji " +
                "szczegolowych).\nDla kazdej stawki tworzona jest jedna pozycja zbiorcza " +
                "'wg ewidencji VAT'.\n" +
                "Forma platnosci, termin i rachunek nie sa zawarte w JPK_V7M -\n" +
                "sa uzupelniane z karty kontrahenta (dopasowanie po NIP) lub wartosciami domyslnymi.",
                "Pomoc - import JPK_V7M");
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Closes the hosting window, or does nothing if the control is not placed inside a
            // Window.
            Window.GetWindow(this)?.Close();
        }

        private void AppendLog(string text, bool isError = false)
        {
            // Null or whitespace messages are ignored, so no empty paragraph is added to the log.
            if (string.IsNullOrWhiteSpace(text))
                return;

            // One zero-margin paragraph is created per message, and error entries are coloured
            // IndianRed.
            var par = new System.Windows.Documents.Paragraph(
                new System.Windows.Documents.Run(text))
            {
                Margin = new Thickness(0)
            };

            if (isError)
                par.Foreground = System.Windows.Media.Brushes.IndianRed;

            LogRichTextBox.Document.Blocks.Add(par);
            // Keeps the latest message in view.
            LogRichTextBox.ScrollToEnd();
        }
    }
}
