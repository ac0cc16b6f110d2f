/*
 * Partial view-model logic behind the main menu's backup, declaration, wizard, import, export and
 * KSeF entries. Most import actions open a file or dialog and then pass the work to a newly
 * created collection view model. The backup dialog reuses one KopiaZapasowaViewModel across
 * openings. The configuration wizard keeps its position in GlobalVar.CurrentCreatorIdx and shows
 * each step as a separate dialog. Two DispatcherTimer fields poll KSeF; StartKSeFAutoRefreshTimer
 * creates them, and StopKSeFAutoRefreshTimer clears them so a later start can create them again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using Desktop2.Common.ViewModel;
using Desktop2.Views.Common;
using FakturaData;

namespace Desktop2.ViewModels {
    public partial class FakturaDBContextViewModel : DocumentsViewModel<FakturaDBContextModuleDescription, FakturaDBContextDataModel.IFakturaDBContextUnitOfWork> {
        /// <summary>
        /// The view model is created once and kept, so the chosen folder and backup list survive
        /// between openings. On each opening, the folder stored in settings replaces the current
        /// one, and any error text recorded for the last backup is shown as the status.
        /// </summary>
        void OnKopiaShowdialog() {
            if(KopiaZapasowaViewModel == null) {
                KopiaZapasowaViewModel = ViewModelSource.Create<KopiaZapasowaViewModel>();
            }

            if(Properties.Settings.Default.KopiaMiejsce != null) {
                KopiaZapasowaViewModel.Miejsce = Properties.Settings.Default.KopiaMiejsce;
                // The backup list is refreshed only when the setting is not null, so a dialog
                // opened with no stored folder keeps whatever list it already had.
                KopiaZapasowaViewModel.OdsiezListeKopii();
            }

            if(!string.IsNullOrEmpty(Properties.Settings.Default.OstatniaKopiaBlad)) {
                KopiaZapasowaViewModel.Status = Properties.Resources.KopiaZapasowa_OstatniaProbaNieudana + " " + Properties.Settings.Default.OstatniaKopiaBlad;
            } else {
                KopiaZapasowaViewModel.Status = "";
            }

            List<UICommand> commands = new List<UICommand>();

            // Both action buttons set Cancel on their argument so the dialog stays open while the
            // work runs and its status shows inside the dialog. Their CanExecute returns false
            // while PracaWToku is set, which blocks a second start during a running backup or
            // restore.
            UICommand odtworznie = new UICommand {
                Caption = AkceleratorHelper.CaptionAkceptacji(Desktop2.Properties.Resources.FakturaDBContext_Odtworz),
                IsCancel = false,
                IsDefault = true,
                Command = new DelegateCommand<System.ComponentModel.CancelEventArgs>(x => {
                    x.Cancel = true;
                    // The call is not awaited because OdtworzKopieWTle is async void, so the
                    // handler returns at once and the dialog stays responsive.
                    OdtworzKopieWTle();
                }, x => !KopiaZapasowaViewModel.PracaWToku),
            };

            commands.Add(odtworznie);

            UICommand stworzenie = new UICommand {
                Caption = AkceleratorHelper.CaptionAkceptacji(Desktop2.Properties.Resources.FakturaDBContext_Stworz),
                IsCancel = false,
                IsDefault = true,
                Command = new DelegateCommand<System.ComponentModel.CancelEventArgs>(x => {
                    x.Cancel = true;
                    StworzKopieWTle();
                }, x => !KopiaZapasowaViewModel.PracaWToku),
            };

            commands.Add(stworzenie);

            // This is the only button that does not cancel closing, so it is the only way the
            // dialog returns.
            commands.Add(new UICommand { Id = MessageBoxResult.Cancel, Caption = Desktop2.Properties.Resources.Zamknij, IsCancel = true, IsDefault = false });            

            UICommand result = KopiaDialogService.ShowDialog(commands, Desktop2.Properties.Resources.FakturaDBContext_KopiaZapasowa, KopiaZapasowaViewModel);
        }

        /// <summary>
        /// An empty folder is reported through the dialog's status instead of an exception, and
        /// nothing is written.
        /// </summary>
        private async void StworzKopieWTle() {
            if(string.IsNullOrEmpty(KopiaZapasowaViewModel.Miejsce)) {
                KopiaZapasowaViewModel.Status = Properties.Resources.FakturaDBContext_NieWybranoFolderuKopiiZapasowych;
                return;
            }

            await KopiaZapasowaViewModel.WykonajKopieAsync();
        }

        /// <summary>
        /// Each guard writes a status message and returns before anything is touched. The checks
        /// run in order: local database only, folder chosen, backup selected, file present, and
        /// finally the user's confirmation.
        /// </summary>
        private async void OdtworzKopieWTle() {
            if(!FakturaData.DataSourceConfig.IsLocal) {
                KopiaZapasowaViewModel.Status = Properties.Resources.FakturaDBContext_OdtwarzanieTylkoLokalnaBaza;
                return;
            }

            if(string.IsNullOrEmpty(KopiaZapasowaViewModel.Miejsce)) {
                KopiaZapasowaViewModel.Status = Properties.Resources.FakturaDBContext_NieWybranoFolderuKopiiZapasowych;
                return;
            }

            if(string.IsNullOrEmpty(KopiaZapasowaViewModel.WybranaKopia)) {
                KopiaZapasowaViewModel.Status = Properties.Resources.FakturaDBContext_NieWybranoKopiiZapasowejDoOdtworzenia;
                return;
            }

            // The selected name is joined to the folder, for example "D:\Kopie" and "k1.bak" give
            // "D:\Kopie\k1.bak".
            string sourceFile = Path.Combine(KopiaZapasowaViewModel.Miejsce, KopiaZapasowaViewModel.WybranaKopia);
            if(!File.Exists(sourceFile)) {
                KopiaZapasowaViewModel.Status = Properties.Resources.FakturaDBContext_WybranyPlikKopiiZapasowejNieIstnieje;
                return;
            }

            // Only an explicit Yes continues; No or closing the box leaves the database unchanged.
            MessageResult popraw = this.GetRequiredService<IMessageBoxService>().ShowMessage(Desktop2.Properties.Resources.KopiaZapasowa_PotwierdzOdtworzenie, Desktop2.Properties.Resources.FakturaDBContext_KopiaZapasowa, MessageButton.YesNo, MessageIcon.Warning);
            if(popraw != MessageResult.Yes) {
                return;
            }

            await KopiaZapasowaViewModel.OdtworzKopieAsync(sourceFile);
        }

        public ICommand VAT7Command { get; private set; }

        /// <summary>
        /// The monthly and quarterly menu commands share one routine and differ only in the flag
        /// they pass.
        /// </summary>
        void OnShowVAT7() {            ShowVAT7Preview(false);        }
        public ICommand VAT7KCommand { get; private set; }

        void OnShowVAT7K() {            ShowVAT7Preview(true);        }
        /// <summary>
        /// Takes the first taxpayer record to prefill the tax office code and asks for parameters.
        /// It then loads the period's documents, computes the declaration and opens its preview.
        /// Any exception along the way is shown as its full text, including the stack trace.
        /// </summary>
        private void ShowVAT7Preview(bool isKwartalny) {
            try {
                var unitOfWork = CreateUnitOfWork();
                // The result may be null when no taxpayer exists; the null-conditional checks
                // below and the preview call receive it as is.
                var podatnik = unitOfWork.Podatnicy.FirstOrDefault();

                var paramView = new Views.JpkV7MParametryView();
                paramView.IsKwartalny = isKwartalny;
                if (isKwartalny) paramView.Title = "Parametry VAT-7K (kwartalny)";
                if (podatnik?.UrzadSkarbowy != null && !string.IsNullOrWhiteSpace(podatnik.UrzadSkarbowy.Code))
                    paramView.KodUrzedu = podatnik.UrzadSkarbowy.Code;
                paramView.Owner = System.Windows.Application.Current.MainWindow;
                // Both a true dialog result and Confirmed are required, so closing the window any
                // other way cancels.
                if (paramView.ShowDialog() != true || !paramView.Confirmed) return;

                int rok = paramView.Rok;
                // In quarterly mode this field is used as the quarter number, not a month.
                int okres = paramView.Miesiac;
                int cel = paramView.CelZlozenia;

                List<Dokument> dokumenty;
                if (isKwartalny) {
                    // The quarter becomes a month range, for example quarter 2 gives months 4 to 6
                    // and quarter 4 gives 10 to 12.
                    int startMonth = (okres - 1) * 3 + 1;
                    int endMonth = startMonth + 2;
                    // As in the monthly branch, a set DataDokumentu decides the period, and
                    // DataWystawienia is used only when it is null.
                    dokumenty = unitOfWork.Dokumenty
                        .Where(d => d.DataDokumentu.HasValue
                            ? d.DataDokumentu.Value.Year == rok
                                 && d.DataDokumentu.Value.Month >= startMonth
                                 && d.DataDokumentu.Value.Month <= endMonth
                            : d.DataWystawienia.Year == rok
                                 && d.DataWystawienia.Month >= startMonth
                                 && d.DataWystawienia.Month <= endMonth)
                        .ToList();
                } else {
                    // ToList runs the query here, so the empty check below works on loaded
                    // documents.
                    dokumenty = unitOfWork.Dokumenty
                        .Where(d => d.DataDokumentu.HasValue
                            ? d.DataDokumentu.Value.Year == rok && d.DataDokumentu.Value.Month == okres
                            : d.DataWystawienia.Year == rok && d.DataWystawienia.Month == okres)
                        .ToList();
                }

                if (dokumenty.Count == 0) {
                    // A quarterly label reads Q followed by the quarter, a slash and the year; a
                    // monthly label omits the Q.
                    string okresLabel = isKwartalny ? $"Q{okres}/{rok}" : $"{okres}/{rok}";
                    this.GetRequiredService<IMessageBoxService>().ShowMessage(
                        string.Format(Properties.Resources.FakturaDBContext_BrakDokumentowWOkresie, okresLabel));
                    return;
                }

                Exporting.JpkV7DeklaracjaWynik vynik;
                // The result comes back through the out parameter. In quarterly mode okres is
                // still the quarter number, and the purpose code and Ordzu text from the dialog
                // are passed along.
                Exporting.JpkV7MExportService.ComputeDeklaracja(dokumenty, rok, okres, cel, paramView.Ordzu, out vynik);

                // isKwartalny is passed so the preview can read okres as a quarter or a month.
                Vat.JpkV7DeclarationPreviewService.ShowPreview(vynik, rok, okres, cel, isKwartalny, podatnik);
            } catch (Exception ex) {
                this.GetRequiredService<IMessageBoxService>().ShowMessage(ex.ToString());
            }
        }

        public IDialogService KreatorDialogService {
            get {
                return this.GetService<IDialogService>("KreatorDialogService");
            }
        }

        public ICommand KreatorCommand { get; private set; }

        protected KreatorViewModel KreatorViewModel { get; private set; }

        /// <summary>
        /// Shows one wizard step per dialog, choosing the step whose KreatorDataID equals
        /// GlobalVar.CurrentCreatorIdx. The navigation buttons change that index and call this
        /// method again, so each move opens a new dialog from inside the previous call. An index
        /// equal to the list count is treated as the last step.
        /// </summary>
        void OnShowKreator() {
            if(KreatorViewModel == null) {
                KreatorViewModel = new KreatorViewModel();
            }

            ObservableCollection<KreatorData> lista = KreatorData.GetKreatory();

            // FirstOrDefault yields null when no step has the current index as its ID.
            KreatorViewModel.KreatorDataItem = lista.Where(x => x.KreatorDataID == GlobalVar.CurrentCreatorIdx).FirstOrDefault();

            UICommand z = new UICommand { Id = MessageBoxResult.Cancel, Caption = Desktop2.Properties.Resources.Zamknij, IsCancel = true, IsDefault = false };
            // These commands do nothing and leave Cancel unset, so pressing any of them closes the
            // dialog and returns that UICommand instance. The checks below compare that instance
            // by reference.
            UICommand w = new UICommand { Caption = Desktop2.Properties.Resources.FakturaDBContext_Wstecz, IsCancel = false, IsDefault = false, Command = new DelegateCommand<System.ComponentModel.CancelEventArgs>((x => { return; }), x => { return true; }) };
            UICommand p = new UICommand { Caption = Desktop2.Properties.Resources.FakturaDBContext_Pomin, IsCancel = false, IsDefault = false, Command = new DelegateCommand<System.ComponentModel.CancelEventArgs>((x => { return; }), x => { return true; }) };
            UICommand n = new UICommand { Caption = "Następny", IsCancel = false, IsDefault = false, Command = new DelegateCommand<System.ComponentModel.CancelEventArgs>((x => { return; }), x => { return true; }) };
            UICommand t = new UICommand { Caption = AkceleratorHelper.CaptionAkceptacji(Desktop2.Properties.Resources.Tak), IsCancel = false, IsDefault = true, Command = new DelegateCommand<System.ComponentModel.CancelEventArgs>((x => { return; }), x => { return true; }) };

            KreatorViewModel.ZamknijUICommand = z;
            KreatorViewModel.WsteczUICommand = w;
            KreatorViewModel.PominUICommand = p;
            KreatorViewModel.NastepnyUICommand = n;
            KreatorViewModel.TakUICommand = t;

            KreatorViewModel.OstatniKrok = (GlobalVar.CurrentCreatorIdx == lista.Count);
            KreatorViewModel.Kroki = lista;
            KreatorViewModel.KrokAktualny = KreatorViewModel.KreatorDataItem;

            UICommand result;
            // On the last step only Close and Back are offered, so Skip, Next and Yes cannot be
            // chosen there.
            if(GlobalVar.CurrentCreatorIdx == lista.Count) {
                result = KreatorDialogService.ShowDialog(new[] { z, w }, Desktop2.Properties.Resources.FakturaDBContext_KreatorKonfiguracji, KreatorViewModel);
            } else {
                result = KreatorDialogService.ShowDialog(new[] { z, w, p, n, t }, Desktop2.Properties.Resources.FakturaDBContext_KreatorKonfiguracji, KreatorViewModel);
            }


            // Closing on the last step resets the position to 1 so the next run starts over.
            // Closing on any other step keeps the position for later.
            if(result == z && GlobalVar.CurrentCreatorIdx == lista.Count) {
                GlobalVar.CurrentCreatorIdx = 1;
            }

            // Skip and Next move the index the same way: forward by one, or back to 1 when it is
            // not below the count.
            if(result == p) {
                if(GlobalVar.CurrentCreatorIdx < lista.Count) {
                    GlobalVar.CurrentCreatorIdx = GlobalVar.CurrentCreatorIdx + 1;
                } else {
                    GlobalVar.CurrentCreatorIdx = 1;
                }
                OnShowKreator();
            }

            if(result == n) {
                if(GlobalVar.CurrentCreatorIdx < lista.Count) {
                    GlobalVar.CurrentCreatorIdx = GlobalVar.CurrentCreatorIdx + 1;
                } else {
                    GlobalVar.CurrentCreatorIdx = 1;
                }
                OnShowKreator();
            }

            // Back never goes below 1; at step 1 it simply reopens the same step.
            if(result == w) {
                if(GlobalVar.CurrentCreatorIdx > 1) {
                    GlobalVar.CurrentCreatorIdx = GlobalVar.CurrentCreatorIdx - 1;
                }
                OnShowKreator();
            }

            // Yes runs the action named by the step's documentType. Most actions are broadcast
            // through the messenger with the step name as token, while the taxpayer and backup
            // steps are opened here directly.
            if(result == t) {
                KreatorData elementSetki = KreatorViewModel.KreatorDataItem;
                if(elementSetki.documentType == "ShowNumeracje") {
                    Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowNumeracje");
                }

                if(elementSetki.documentType == "ShowWyglad") {
                    Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowWyglad");
                }


                if(elementSetki.documentType == "ShowPodatnik") {
                    Podatnik();
                }

                if(elementSetki.documentType == "ShowKopia") {
                    OnKopiaShowdialog();
                }

                if(elementSetki.documentType == "ShowJednostki") {
                    Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowJednostki");
                }

                if(elementSetki.documentType == "ShowListaKont") {
                    Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowListaKont");
                }

                if(elementSetki.documentType == "ShowFormyPlatnosci") {
                    Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowFormyPlatnosci");
                }

                if(elementSetki.documentType == "ShowUzytkownicy") {
                    Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowUzytkownicy");
                }


                // The index advances after the action, but the wizard is not reopened, so the next
                // opening shows the following step. On the last step the index stays put.
                if(GlobalVar.CurrentCreatorIdx < lista.Count) {
                    GlobalVar.CurrentCreatorIdx = GlobalVar.CurrentCreatorIdx + 1;
                }
            }
        }
      
        /// <summary>
        /// Each access looks the service up by its key again rather than caching it.
        /// </summary>
        public IDialogService ImportWizardDialogService { get { return this.GetService<IDialogService>("ImportWizardDialogService"); } }

        public IDialogService ImportJpkFaDialogService { get { return this.GetService<IDialogService>("ImportJpkFaDialogService"); } }

        public IDialogService ImportJpkV7DialogService { get { return this.GetService<IDialogService>("ImportJpkV7DialogService"); } }

        /// <summary>
        /// The filter only accepts a file named Firmy.mdb. Cancelling returns without creating the
        /// contractor view model.
        /// </summary>
        public virtual void ImportListaFirm() {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.DefaultExt = ".mdb";
            dlg.Filter = "Firmy.mdb|Firmy.mdb";
            bool? result = dlg.ShowDialog();
            if(result != true)
                return;
            KotrahentCollectionViewModel.Create().ImportFirm(dlg.FileName);
        }

        /// <summary>
        /// Same pattern as the company import, limited to a file named Cennik.mdb and passed to a
        /// new goods view model.
        /// </summary>
        public virtual void ImportCennik() {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.DefaultExt = ".mdb";
            dlg.Filter = "Cennik.mdb|Cennik.mdb";
            bool? result = dlg.ShowDialog();
            if(result != true)
                return;

            TowarCollectionViewModel.Create().ImportCennika(dlg.FileName);
        }

        public virtual void ImportDokumenty() {
            DokumentCollectionViewModel.Create().ImportDokumentow();
        }

        /// <summary>
        /// Runs the legacy wizard import and asks it to show a message when it finishes.
        /// </summary>
        public virtual void ImportLegacyWizard() {
            RunLegacyWizardImport(showCompletionMessage: true);
        }

        /// <summary>
        /// The dialog gets no command list, and the view model receives ImportJpkFaDoBazy as its
        /// ImportExecutor for the database write.
        /// </summary>
        public virtual void ImportDaneKsiegoweFa4() {
            var vm = new ImportJpkFaViewModel {
                ImportExecutor = ImportJpkFaDoBazy
            };

            ImportJpkFaDialogService.ShowDialog(null, "Import dokumentow z JPK_FA (4) (XML)", vm);
        }

        /// <summary>
        /// A null input is treated as empty. The list is built once, so Total and the importer see
        /// the same items; for example 10 invoices with 2 errors give Total 10 and the imported
        /// count from the report.
        /// </summary>
        private JpkFaImportResult ImportJpkFaDoBazy(System.Collections.Generic.IEnumerable<Desktop2.Helpers.JpkFaFakturaImport> faktury) {
            var wynik = new JpkFaImportResult();
            var faktoryLista = (faktury ?? System.Linq.Enumerable.Empty<Desktop2.Helpers.JpkFaFakturaImport>()).ToList();
            wynik.Total = faktoryLista.Count;

            var report = DokumentCollectionViewModel.Create().ImportJpkFaDokumenty(faktoryLista);
            wynik.Imported = report.ImportedCount;

            foreach (var error in report.Errors)
                wynik.Errors.Add(error);

            return wynik;
        }

        public virtual void ImportDaneKsiegoweJpkVat7m() {
            var vm = new ImportJpkV7ViewModel {
                ImportExecutor = ImportJpkV7DoBazy
            };
            ImportJpkV7DialogService.ShowDialog(null, "Import danych ksiegowych z JPK_V7M (XML)", vm);
        }

        /// <summary>
        /// Same pattern as the JPK_FA import: null becomes empty, Total counts every row, and the
        /// report supplies the imported count and errors.
        /// </summary>
        private JpkV7ImportResult ImportJpkV7DoBazy(System.Collections.Generic.IEnumerable<Desktop2.Helpers.JpkV7WierszImport> wiersze) {
            var wynik = new JpkV7ImportResult();
            var wierszeLista = (wiersze ?? System.Linq.Enumerable.Empty<Desktop2.Helpers.JpkV7WierszImport>()).ToList();
            wynik.Total = wierszeLista.Count;

            var report = DokumentCollectionViewModel.Create().ImportJpkV7Dokumenty(wierszeLista);
            wynik.Imported = report.ImportedCount;

            foreach (var error in report.Errors)
                wynik.Errors.Add(error);

            return wynik;
        }

        public virtual void ImportMobilnaFaktura() {
            OnShowUstawieniaMobilna();
        }

        public virtual void ImportSklepy() {
            // The preferred provider is cleared first, as in EksportSklepy, so both menu entries
            // open Sklepy with no provider preset.
            GlobalVar.PreferredStoreProvider = null;
            Sklepy();
        }

        public virtual void EksportKSeF() {
            MessageBoxService.ShowMessage(Properties.Resources.FakturaDBContext_EksportKSeFJestObslugiwanyZPoziomuListyDokumentowTenSkrotWMenuGlownymZostalDodanyPorzadkujaco, Properties.Resources.FakturaDBContext_EksportKSeF, MessageButton.OK, MessageIcon.Information);
        }

        /// <summary>
        /// Returns quietly when a sync is already running. Otherwise it first runs the FKT folder
        /// sync and then starts the controller with a delegate that exports unsent documents.
        /// Exceptions raised before or during the awaited sync are shown with their message.
        /// </summary>
        public virtual async void KSeFSync() {
            try {
                if(Integrations.KSeF.KSeFSyncController.IsRunning) {
                    return;
                }

                var unitOfWork = CreateUnitOfWork();
                Importing.FktSyncService.SyncFolderIfFktMode(unitOfWork, true);

                // A second unit of work is created only to read the first taxpayer, which the
                // export delegate below captures.
                var podatnik = CreateUnitOfWork().Podatnicy.FirstOrDefault();
                var controller = new Integrations.KSeF.KSeFSyncController(MessageBoxService);
                await controller.StartSync(interaction => {
                    // Each export call opens its own context and disposes it when ExportUnsent
                    // returns.
                    using(var ctx = new FakturaData.FakturaDBContext()) {
                        return Integrations.KSeF.KSeFExportService.ExportUnsent(ctx, podatnik, null, interaction);
                    }
                });
            } catch(Exception ex) {
                MessageBoxService.ShowMessage(Properties.Resources.FakturaDBContext_BladSynchronizacjiKSeF + ": " + ex.Message, Properties.Resources.FakturaDBContext_KSeF, MessageButton.OK, MessageIcon.Error);
            }
        }

        public virtual async void KSeFSettings() {
            try {
                // The orchestrator is built for the NIP that KSeFService reports as effective.
                var orchestrator = new Integrations.KSeF.KSeFSyncOrchestrator(Integrations.KSeF.KSeFService.Instance.GetEffectiveNip());
                await orchestrator.ShowSettingsAsync();
            } catch(Exception ex) {
                MessageBoxService.ShowMessage(Properties.Resources.FakturaDBContext_Blad + ": " + ex.Message, Properties.Resources.FakturaDBContext_KSeF, MessageButton.OK, MessageIcon.Error);
            }
        }

        /// <summary>
        /// Only shows whether KSeF mode is on or off; Yes opens the settings, and the mode itself
        /// is not changed here.
        /// </summary>
        public virtual void KSeFToggle() {
            string modeText = Integrations.KSeF.KSeFConfig.IsKSeFModeEnabled()
                ? Properties.Resources.FakturaDBContext_Wlaczony
                : Properties.Resources.FakturaDBContext_Wylaczony;

            MessageResult result = MessageBoxService.ShowMessage(
                Properties.Resources.FakturaDBContext_TrybKSeF + ": " + modeText + "\r\n\r\n" + Properties.Resources.FakturaDBContext_TrybKSeFOtworzUstawienia,
                Properties.Resources.FakturaDBContext_KSeF,
                MessageButton.YesNo, MessageIcon.Question);

            if(result == MessageResult.Yes) {
                KSeFSettings();
            }
        }

        /// <summary>
        /// Each timer is created only while its field is null, so repeated calls add no duplicate
        /// Tick handlers. The status timer fires every 5 minutes and the signal timer every 60
        /// seconds, both on the dispatcher thread.
        /// </summary>
        public void StartKSeFAutoRefreshTimer() {
            if(_ksefAutoRefreshTimer == null) {
                _ksefAutoRefreshTimer = new DispatcherTimer {
                    Interval = TimeSpan.FromMinutes(5)
                };
                _ksefAutoRefreshTimer.Tick += KSeFAutoRefreshTimer_Tick;
                _ksefAutoRefreshTimer.Start();
            }
            if(_ksefRefreshSignalTimer == null) {
                _ksefRefreshSignalTimer = new DispatcherTimer {
                    Interval = TimeSpan.FromSeconds(60)
                };
                _ksefRefreshSignalTimer.Tick += KSeFRefreshSignalTimer_Tick;
                _ksefRefreshSignalTimer.Start();
            }
        }

        /// <summary>
        /// The timers are stopped, unhooked and set to null so that a later
        /// StartKSeFAutoRefreshTimer creates fresh ones.
        /// </summary>
        public void StopKSeFAutoRefreshTimer() {
            if(_ksefAutoRefreshTimer != null) {
                _ksefAutoRefreshTimer.Stop();
                _ksefAutoRefreshTimer.Tick -= KSeFAutoRefreshTimer_Tick;
                _ksefAutoRefreshTimer = null;
            }
            if(_ksefRefreshSignalTimer != null) {
                _ksefRefreshSignalTimer.Stop();
                _ksefRefreshSignalTimer.Tick -= KSeFRefreshSignalTimer_Tick;
                _ksefRefreshSignalTimer = null;
            }
        }

        /// <summary>
        /// Nothing runs while the KSeF service is disabled.
        /// </summary>
        private void KSeFAutoRefreshTimer_Tick(object sender, EventArgs e) {
            try {
                var service = Integrations.KSeF.KSeFService.Instance;
                if(!service.IsEnabled) {
                    return;
                }
                Integrations.KSeF.KSeFStatusUpdateService.UpdateStatuses(service);
            } catch {
                // Timer nie może crashnąć aplikacji
            }
        }

        /// <summary>
        /// An import signal takes priority and returns early, so a pending refresh signal waits for
        /// the next tick. The import signal is acted on only when the client service is not busy;
        /// otherwise it stays in place for a later tick.
        /// </summary>
        private void KSeFRefreshSignalTimer_Tick(object sender, EventArgs e) {
            try {
                var service = Integrations.KSeF.KSeFService.Instance;
                if(!service.IsEnabled) {
                    return;
                }
                var fileService = new Integrations.KSeF.KSeFClientService();
                if(fileService.HasImportSignal() && !fileService.IsBusy()) {
                    // The signal is deleted before the work starts, so if the import throws it is
                    // not retried on later ticks.
                    fileService.DeleteImportSignal();
                    using(var ctx = new FakturaData.FakturaDBContext()) {
                        Integrations.KSeF.KSeFStatusUpdateService.UpdateStatuses(ctx, service.GetEffectiveNip());
                        Integrations.KSeF.KSeFImportService.ImportFromFolder(ctx, service.GetEffectiveNip());
                    }
                    return;
                }
                if(!fileService.HasRefreshSignal()) {
                    return;
                }
                fileService.DeleteRefreshSignal();
                Integrations.KSeF.KSeFStatusUpdateService.UpdateStatuses(service);
            } catch {
                // Timer nie może crashnąć aplikacji
            }
        }

        /// <summary>
        /// Only shows an information message; no JPK_FA file is produced.
        /// </summary>
        public virtual void EksportJpkFa() {
            MessageBoxService.ShowMessage(Properties.Resources.FakturaDBContext_EksportJpkFANiedostepny, Properties.Resources.FakturaDBContext_EksportJpkFA, MessageButton.OK, MessageIcon.Information);
        }

        public virtual void EksportSynchronizacjaMobilna() {
            SymchronizacjaMobilna();
        }

        /// <summary>
        /// Same reset and call as ImportSklepy.
        /// </summary>
        public virtual void EksportSklepy() {
            GlobalVar.PreferredStoreProvider = null;
            Sklepy();
        }

    }
}
