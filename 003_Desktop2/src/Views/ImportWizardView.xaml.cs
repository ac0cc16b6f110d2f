/*
 * Code-behind for the import wizard: it checks the view model's path and executor, runs the
 * executor asynchronously with a cancellation token and a progress callback, and reports progress
 * and results into a RichTextBox log and the view model's status properties. The import result
 * decides the summary message and whether a follow-up storage choice window is offered. Loaded
 * wires Alt shortcuts, a PropertyChanged handler and a deferred caret move in the path box.
 * Unloaded undoes these and cancels any running import. Cancel_Click either cancels the run or
 * closes the host window.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Core;
using Desktop2.Helpers;
using Desktop2.ViewModels;
using Desktop2.Views.Common;

namespace Desktop2.Views
{
    public partial class ImportWizardView : UserControl
    {
        /// <summary>
        /// Owned by this view: replaced for each import run, cancelled by Cancel_Click, and
        /// cancelled, disposed and set to null on Unloaded.
        /// </summary>
        private CancellationTokenSource _importCancellation;
        /// <summary>
        /// Wyczysc on Unloaded pairs with the Zarejestruj calls made on each Loaded.
        /// </summary>
        private readonly AkceleratorRejestr _akc = new AkceleratorRejestr();

        public ImportWizardView()
        {
            InitializeComponent();
            // Each caption puts an underscore before the letter of the matching Alt shortcut
            // registered in Loaded: P, I, G, Z and O.
            AkceleratorHelper.PodkreslLitere(txtPomoc, "_Pomoc");
            AkceleratorHelper.PodkreslLitere(txtImport, "_Importuj");
            AkceleratorHelper.PodkreslLitere(txtPrzegladaj, "Prze_glądaj...");
            AkceleratorHelper.PodkreslLitere(txtZaznacz, "_Zaznacz wszystko");
            AkceleratorHelper.PodkreslLitere(txtOdznacz, "_Odznacz wszystko");
            Loaded += ImportWizardView_Loaded;
            Unloaded += ImportWizardView_Unloaded;
        }

        private void ImportWizardView_Loaded(object sender, RoutedEventArgs e)
        {
            AppendLog("Wybierz wersje i zakres importu, a nastepnie kliknij Importuj.");
            // The handlers get null event args, which none of them read; Alt+M has no captioned
            // label here.
            _akc.Zarejestruj(this, Key.P, ModifierKeys.Alt, () => Help_Click(this, null));
            _akc.Zarejestruj(this, Key.M, ModifierKeys.Alt, () => Cancel_Click(this, null));
            _akc.Zarejestruj(this, Key.I, ModifierKeys.Alt, () => Import_Click(this, null));
            _akc.Zarejestruj(this, Key.G, ModifierKeys.Alt, () => Browse_Click(this, null));
            _akc.Zarejestruj(this, Key.Z, ModifierKeys.Alt, () => SelectAll_Click(this, null));
            _akc.Zarejestruj(this, Key.O, ModifierKeys.Alt, () => DeselectAll_Click(this, null));

            // The handler is attached only if DataContext is already an ImportWizardViewModel when
            // the view loads.
            if (Vm != null)
            {
                Vm.PropertyChanged += Vm_PropertyChanged;
            }
            // Queued at Loaded dispatcher priority, so it runs after this handler returns rather
            // than inside it.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, (Action)PokazKoniecSciezki);
        }

        private void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ImportWizardViewModel.ImportPath))
                PokazKoniecSciezki();
        }

        private void PokazKoniecSciezki()
        {
            // The caret is left alone while focus is inside the box, so it does not jump while the
            // user types.
            if (txtSciezkaImportu == null || txtSciezkaImportu.IsKeyboardFocusWithin)
                return;
            // A null Text gives index 0; caret at the end plus ScrollToEnd keeps the tail of a
            // long path visible.
            txtSciezkaImportu.CaretIndex = txtSciezkaImportu.Text?.Length ?? 0;
            txtSciezkaImportu.ScrollToEnd();
        }

        private void ImportWizardView_Unloaded(object sender, RoutedEventArgs e)
        {
            if (Vm != null)
                Vm.PropertyChanged -= Vm_PropertyChanged;
            _akc.Wyczysc();
            // Cancel comes before Dispose so a running executor sees the request; nulling stops
            // later calls touching a disposed source.
            _importCancellation?.Cancel();
            _importCancellation?.Dispose();
            _importCancellation = null;
        }

        /// <summary>
        /// Null whenever DataContext is missing or another type, which makes every handler below a
        /// no-op.
        /// </summary>
        private ImportWizardViewModel Vm => DataContext as ImportWizardViewModel;

        private async void Import_Click(object sender, RoutedEventArgs e)
        {
            if (Vm == null) return;
            if (Vm.IsImporting) return;

            if (Vm.ImportExecutor == null)
            {
                AppendLog("Blad: brak przypietej logiki importu.", isError: true);
                return;
            }

            if (string.IsNullOrWhiteSpace(Vm.ImportPath))
            {
                AppendLog("Wybierz poprawna sciezke do starszej wersji programu.", isError: true);
                return;
            }

            try
            {
                // ImportSucceeded is reset first so a failed or cancelled run never keeps the
                // previous run's success.
                Vm.ImportAttempted = true;
                Vm.ImportSucceeded = false;
                Vm.IsImporting = true;
                Vm.ProgressValue = 0;
                Vm.ProgressMaximum = 1;
                Vm.StatusText = "Trwa import danych...";
                LogRichTextBox.Document.Blocks.Clear();
                AppendLog($"Start importu: {Vm.ImportPath}");

                // The previous run's source is disposed before a fresh one is created, so each run
                // gets an uncancelled token.
                _importCancellation?.Dispose();
                _importCancellation = new CancellationTokenSource();

                // Progress<T> captures the UI SynchronizationContext here, so the callback updates
                // the view model and log on the UI thread.
                var progress = new Progress<ImportProgressInfo>(p =>
                {
                    // Total 0 gives maximum 1, and Current -5 gives value 0, keeping the bar in
                    // range.
                    Vm.ProgressMaximum = p.Total <= 0 ? 1 : p.Total;
                    Vm.ProgressValue = p.Current < 0 ? 0 : p.Current;
                    Vm.StatusText = string.IsNullOrWhiteSpace(p.Message) ? "Trwa import..." : p.Message;
                    if (!string.IsNullOrWhiteSpace(p.Message))
                        AppendLog(p.Message, p.IsError);
                });

                ImportRunResult result = await Vm.ImportExecutor(Vm, _importCancellation.Token, progress);
                Vm.ImportedModulesCount = result.ImportedModules;
                // Success needs at least one module, no cancellation and no errors; 3 modules with
                // 1 error is not a success.
                Vm.ImportSucceeded = result.ImportedModules > 0 && !result.Cancelled && result.Errors.Count == 0;

                foreach (string skipped in result.Skipped)
                    AppendLog($"Pominieto: {skipped}");
                foreach (string error in result.Errors)
                    AppendLog($"Blad: {error}", isError: true);

                // Returns before the summary message box; finally still clears IsImporting.
                if (result.Cancelled)
                {
                    Vm.StatusText = "Import anulowany.";
                    AppendLog("Import anulowany przez uzytkownika.");
                    return;
                }

                Vm.StatusText = $"Import zakonczony. Zaimportowane moduly: {result.ImportedModules}.";
                AppendLog(Vm.StatusText);
                var title = Vm.ImportSucceeded
                    ? Properties.Resources.FakturaDBContext_ImportZakonczony
                    : Properties.Resources.FakturaDBContext_ImportNiezakonczony;
                var message = Vm.ImportSucceeded
                    ? string.Format(Properties.Resources.FakturaDBContext_ZaimportowaneModulyFormat,
                                    result.ImportedModules)
                    : Properties.Resources.FakturaDBContext_NieUdaloSieZaimportowacZadnegoModulu;
                // May be null if the view is not hosted in a window, so the message box is shown
                // without an owner.
                Window ownerWindow = Window.GetWindow(this);
                if (ownerWindow != null)
                    Komunikaty.Informacja(message, title, ownerWindow);
                else
                    Komunikaty.Informacja(message, title);

                // Po udanym imporcie wykryj, czy dane sa skladowane w folderze FKT, i
                // daj uzytkownikowi wybor sposobu skladowania.
                try
                {
                    // Checks ImportedModules > 0 rather than ImportSucceeded, so the choice is
                    // offered even after errors, but never once the DokumentyTrybFkt setting is
                    // true.
                    if (result.ImportedModules > 0 && !Desktop2.Properties.Settings.Default.DokumentyTrybFkt
                        && Desktop2.Importing.Vb6FlatFileImporter.WykryjSkladowanieFkt(Vm.WykrytyKatalogDanych, out string folderFkt))
                    {
                        App.LogStartup("WyborSkladowania: pokazuje okno (katalog=" + Vm.WykrytyKatalogDanych
                            + ", folderFkt=" + (folderFkt ?? "null") + ")");
                        WyborSkladowaniaWindow.PokazWyborSkladowania(folderFkt, ownerWindow);
                    }
                    else
                    {
                        App.LogStartup("WyborSkladowania: pominiete (moduly=" + result.ImportedModules
                            + ", trybFkt=" + Desktop2.Properties.Settings.Default.DokumentyTrybFkt
                            + ", katalog=" + (Vm.WykrytyKatalogDanych ?? "null") + ")");
                    }
                }
                catch (Exception exSF)
                {
                    // A failure here only reaches the startup log and never hits the outer catch
                    // that marks the import as failed.
                    App.LogStartup("WyborSkladowania: WYJATEK - " + exSF.Message);
                }
            }
            catch (OperationCanceledException)
            {
                // Covers an executor that throws on the token instead of returning a Cancelled
                // result; both paths write the same status and log line.
                Vm.StatusText = "Import anulowany.";
                AppendLog("Import anulowany przez uzytkownika.");
            }
            catch (Exception ex)
            {
                Vm.StatusText = "Import zakonczony bledem.";
                AppendLog($"Wyjatek: {ex.Message}", isError: true);
            }
            finally
            {
                Vm.IsImporting = false;
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // During a run this only requests cancellation and keeps the window open; otherwise it
            // closes the host window.
            if (Vm?.IsImporting == true)
            {
                _importCancellation?.Cancel();
                AppendLog("Wyslano zadanie anulowania importu...");
                return;
            }

            Window host = Window.GetWindow(this);
            host?.Close();
        }

        private void Help_Click(object sender, RoutedEventArgs e)
        {
            Komunikaty.Informacja(
                "1. Wybierz wersje Faktura VAT.\n" +
                "2. Zweryfikuj sciezke do starej instalacji.\n" +
                "3. Zaznacz moduly do przeniesienia.\n" +
                "4. Kliknij Importuj i obserwuj log/postep.",
                "Pomoc importu");
        }

        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            // The WinForms dialog is disposed by the using declaration when the method ends.
            using var dialog = new System.Windows.Forms.FolderBrowserDialog
            {
                Description = "Wybierz lokalizacje starszej wersji programu",
                ShowNewFolderButton = false
            };

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && Vm != null)
            {
                // If the view model raises PropertyChanged for ImportPath, Vm_PropertyChanged
                // scrolls the path box to its end.
                Vm.ImportPath = dialog.SelectedPath;
            }
        }

        private void SelectAll_Click(object sender, RoutedEventArgs e)
        {
            Vm?.SelectAllModules();
        }

        private void DeselectAll_Click(object sender, RoutedEventArgs e)
        {
            Vm?.DeselectAllModules();
        }

        private void AppendLog(string text, bool isError = false)
        {
            // Blank or whitespace text adds no paragraph.
            if (string.IsNullOrWhiteSpace(text))
                return;

            // Zero margin stacks log lines without paragraph spacing; error lines are drawn in
            // IndianRed.
            var paragraph = new Paragraph(new Run(text)) { Margin = new Thickness(0) };
            if (isError)
                paragraph.Foreground = Brushes.IndianRed;

            LogRichTextBox.Document.Blocks.Add(paragraph);
            LogRichTextBox.ScrollToEnd();
        }
    }
}
