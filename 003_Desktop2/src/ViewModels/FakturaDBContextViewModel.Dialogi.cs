/*
 * Dialog and status-bar side of the main view model. Most dialogs are shown modally through a
 * named IDialogService, and their view model is created on first use and reused on later openings,
 * so what was typed survives between them. The quick-sale dialog is the exception and gets a fresh
 * view model each time. In the support-report and mobile-sync dialogs, the accept button validates
 * the input, cancels the dialog's close and starts an async job. That job writes progress into the
 * same view model and holds a busy flag that disables the buttons until it ends. The configuration
 * screen is a document with a fixed Id that stays alive after closing, so later calls show it
 * again. The remaining properties build status-bar texts from settings, license data and the data
 * source, and raise visibility changes when totals or stock text change.
 */
using DevExpress.Data;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Desktop2;
using Desktop2.Common;
using Desktop2.Common.Utils;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Helpers;
using Desktop2.Integrations.Mobilna;
using Desktop2.Properties;
using Desktop2.Reports;
using Desktop2.Views;
using FakturaData;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Desktop2.ViewModels
    {
    public partial class FakturaDBContextViewModel : DocumentsViewModel<FakturaDBContextModuleDescription, FakturaDBContextDataModel.IFakturaDBContextUnitOfWork>
        {
        /// <summary>
        /// Resolved on every access rather than stored, so a missing service fails only when a
        /// message is actually shown.
        /// </summary>
        protected IMessageBoxService MessageBoxService => this.GetRequiredService<IMessageBoxService>();

        public ObservableCollection<Jezyk> Jezyki { get; set; }

        public string SelectedJezyk { get; set; }

        public ObservableCollection<string> StyleThemes { get; set; }

        public virtual string SelectedStyleTheme { get; set; }

        /// <summary>
        /// Only delegates to the mobile-sync settings dialog, which holds all the logic.
        /// </summary>
        public virtual void SymchronizacjaMobilna()
            {
            OnShowUstawieniaMobilna();
            }

        public virtual void Podatnik()
            {
            // The taxpayer is treated as one record with key 1; the query counts rows with that
            // key in a fresh unit of work, so a taxpayer stored under any other key leads to the
            // "new" branch.
            if (CreateUnitOfWork().Podatnicy.Where(c => c.PodatnikID == 1).Count() > 0)
                {
                DocumentServices.DlaEdytora(this).ShowExistingEntityDocument<Podatnik, int>(this, 1);
                }
            else
                {
                NewPodatnikCollectionViewModel.Create(DocumentServices.DlaEdytora(this), null).New();
                }
            }

        /// <summary>
        /// Created on the first show and kept, so the printer configuration dialog reopens with its
        /// previous state.
        /// </summary>
        protected FiscalPrinterConfigViewModel FiscalPrinterConfigViewModel { get; private set; }

        public IDialogService FiscalPrinterConfigDialogService
            {
            get { return this.GetService<IDialogService>("FiscalPrinterConfigDialogService"); }
            }

        public ICommand FiscalPrinterConfigCommand { get; private set; }

        /// <summary>
        /// No command list is passed, so which buttons appear is left to the dialog service and the
        /// view.
        /// </summary>
        void OnShowFiscalPrinterConfig()
            {

            if (FiscalPrinterConfigViewModel == null)
                {
                FiscalPrinterConfigViewModel = new FiscalPrinterConfigViewModel();
                }

            FiscalPrinterConfigDialogService.ShowDialog(dialogCommands: null, title: Properties.Resources.FakturaDBContext_DrukarkaFiskalnaKonfiguracja, viewModel: FiscalPrinterConfigViewModel);
            }

        protected PomocTechnicznaViewModel PomocTechnicznaViewModel { get; private set; }

        public IDialogService PomocTechnicznaDialogService
            {
            get { return this.GetService<IDialogService>("PomocDialogService"); }
            }

        public ICommand PomocTechnicznaCommand { get; private set; }

        /// <summary>
        /// The fields are filled in priority order: values still in the reused view model, then
        /// saved settings, then the first taxpayer row. Each source only fills a field that is
        /// still blank.
        /// </summary>
        private async void OnShowPomocTechniczna()
            {
            if (PomocTechnicznaViewModel == null)
                {
                PomocTechnicznaViewModel = ViewModelSource.Create<PomocTechnicznaViewModel>();
                }

            if (string.IsNullOrWhiteSpace(PomocTechnicznaViewModel.ImieINazwisko))
                {
                PomocTechnicznaViewModel.ImieINazwisko = Desktop2.Properties.Settings.Default.ZgloszenieImie;
                }

            if (string.IsNullOrWhiteSpace(PomocTechnicznaViewModel.EMail))
                {
                PomocTechnicznaViewModel.EMail = Desktop2.Properties.Settings.Default.ZgloszenieEMail;
                }

            // Reached only when at least one field is still blank; the first taxpayer row fills
            // whichever of the two remains empty.
            if (string.IsNullOrWhiteSpace(PomocTechnicznaViewModel.ImieINazwisko) || string.IsNullOrWhiteSpace(PomocTechnicznaViewModel.EMail))
                {
                try
                    {
                    var podatnik = CreateUnitOfWork().Podatnicy.FirstOrDefault();
                    if (podatnik != null)
                        {
                        if (string.IsNullOrWhiteSpace(PomocTechnicznaViewModel.ImieINazwisko))
                            {
                            PomocTechnicznaViewModel.ImieINazwisko = podatnik.Name;
                            }

                        if (string.IsNullOrWhiteSpace(PomocTechnicznaViewModel.EMail))
                            {
                            PomocTechnicznaViewModel.EMail = podatnik.Email;
                            }
                        }
                    }
                catch
                    {
                    // Pomoc techniczna powinna pozostac dostepna nawet jesli bazy nie da sie odczytac.
                    }
                }

            // Status, progress and busy flag are reset on every opening, because the reused view
            // model may still hold the state of an earlier send.
            PomocTechnicznaViewModel.Status = "Gotowe do wyslania.";
            PomocTechnicznaViewModel.PostepProcent = 0;
            PomocTechnicznaViewModel.WysylkaWToku = false;

            // Both branches set Cancel, so pressing Send never closes the dialog by itself. A
            // valid report is sent in the background and the dialog is closed by ZamknijDialog
            // after a successful send. CanExecute disables the button while WysylkaWToku is true,
            // which blocks a second send running alongside the first.
            var wyslijCommand = new UICommand
                {
                Caption = Desktop2.Views.Common.AkceleratorHelper.CaptionAkceptacji(Desktop2.Properties.Resources.Wyslij),
                IsCancel = false,
                IsDefault = true,
                Command = new DelegateCommand<CancelEventArgs>((x) =>
                        {
                        if (!WeryfikacjaZgloszeniaPomocy())
                            {
                            x?.Cancel = true;
                            return;
                            }
                        x?.Cancel = true;
                        _ = WyslijZgloszeniePomocy();
                        },
                        (x) => PomocTechnicznaViewModel == null || !PomocTechnicznaViewModel.WysylkaWToku)
                };

            // Has no command of its own, so pressing it simply closes the dialog with the Cancel
            // result.
            var zamknijCommand = new UICommand
                {
                Id = System.Windows.MessageBoxResult.Cancel,
                Caption = Desktop2.Properties.Resources.Anuluj,
                IsCancel = true,
                IsDefault = false
                };

            // ShowDialog is modal and returns only after the dialog closes; the send started from
            // inside it keeps updating the same view model.
            PomocTechnicznaDialogService.ShowDialog(dialogCommands: new List<UICommand>()
                    {
                    wyslijCommand,
                    zamknijCommand
                    }, title: Desktop2.Properties.Resources.FakturaDBContext_ZgloszenieUwagiLubPropozycjiZmian, viewModel: PomocTechnicznaViewModel
                );
            }

        /// <summary>
        /// Fields are checked in a fixed order: name, email present, email format, report text. The
        /// first failure stops the check, so one click yields one message and one highlighted
        /// field. The address is trimmed only for the format check.
        /// </summary>
        private bool WeryfikacjaZgloszeniaPomocy()
            {
            if (PomocTechnicznaViewModel == null)
                {
                return false;
                }

            if (string.IsNullOrWhiteSpace(PomocTechnicznaViewModel.ImieINazwisko))
                {
                return BladZgloszeniaPomocy(Desktop2.Properties.Resources.FakturaDBContext_PodajImieINazwisko, "ImieINazwisko");
                }

            if (string.IsNullOrWhiteSpace(PomocTechnicznaViewModel.EMail))
                {
                return BladZgloszeniaPomocy(Desktop2.Properties.Resources.FakturaDBContext_PodajAdresEmail, "EMail");
                }

            if (!LicencjonowanieViewModel.IsValidEmail(PomocTechnicznaViewModel.EMail.Trim()))
                {
                return BladZgloszeniaPomocy(Desktop2.Properties.Resources.FakturaDBContext_PodajPoprawnyAdresEmail, "EMail");
                }

            if (string.IsNullOrWhiteSpace(PomocTechnicznaViewModel.Tresc))
                {
                return BladZgloszeniaPomocy(Desktop2.Properties.Resources.FakturaDBContext_OpiszProblemLubPropozycje, "Tresc");
                }

            return true;
            }

        /// <summary>
        /// Besides the warning, PokazBladPolaMessage carries the view model and property name so a
        /// listening view can mark that field. It always returns false so callers can return its
        /// result directly.
        /// </summary>
        private bool BladZgloszeniaPomocy(string komunikat, string idPola)
            {
            MessageBoxService.ShowMessage(komunikat, Desktop2.Properties.Resources.FakturaDBContext_ZgloszenieUwagiLubPropozycjiZmian, MessageButton.OK, MessageIcon.Warning);
            Messenger.Default.Send(new PokazBladPolaMessage(PomocTechnicznaViewModel, idPola));
            return false;
            }

        /// <summary>
        /// At least one of the three scopes must be chosen before the credentials are checked.
        /// </summary>
        private bool WeryfikacjaSynchronizacjiMobilnej()
            {
            if (UstawieniaMobilnaViewModel == null)
                {
                return false;
                }

            if (!UstawieniaMobilnaViewModel.ImportFirm &&
                !UstawieniaMobilnaViewModel.ImportCennik &&
                !UstawieniaMobilnaViewModel.ImportDokumenty)
                {
                // This failure shows only a message and highlights nothing, since it belongs to no
                // single field.
                MessageBoxService.ShowMessage(Desktop2.Properties.Resources.FakturaDBContext_WybierzPrzynajmniejJedenZakresSynchronizacji, Desktop2.Properties.Resources.FakturaDBContext_SynchronizacjaMobilnaFaktura, MessageButton.OK, MessageIcon.Warning);
                return false;
                }

            if (string.IsNullOrWhiteSpace(UstawieniaMobilnaViewModel.Uzytkownik))
                {
                return BladSynchronizacjiMobilnej(Desktop2.Properties.Resources.Mobilna_PodajNazweUzytkownika, "Uzytkownik");
                }

            if (string.IsNullOrWhiteSpace(UstawieniaMobilnaViewModel.Haslo))
                {
                return BladSynchronizacjiMobilnej(Desktop2.Properties.Resources.Mobilna_PodajHaslo, "Haslo");
                }

            return true;
            }

        /// <summary>
        /// Same pattern as the support variant, but with the mobile-sync title and view model.
        /// </summary>
        private bool BladSynchronizacjiMobilnej(string komunikat, string idPola)
            {
            MessageBoxService.ShowMessage(komunikat, Desktop2.Properties.Resources.FakturaDBContext_SynchronizacjaMobilnaFaktura, MessageButton.OK, MessageIcon.Warning);
            Messenger.Default.Send(new PokazBladPolaMessage(UstawieniaMobilnaViewModel, idPola));
            return false;
            }

        /// <summary>
        /// Sets the busy flag and saves the sender details, then awaits
        /// ZgloszenieService.WyslijAsync with progress and step callbacks. Success sets 100%,
        /// clears the text, closes the dialog and returns true; failure shows the error and returns
        /// false. The finally block clears the busy flag on every exit, including an exception from
        /// the service, so Send becomes usable again.
        /// </summary>
        private async Task<bool> WyslijZgloszeniePomocy()
            {
            if (PomocTechnicznaViewModel == null)
                {
                return false;
                }

            PomocTechnicznaViewModel.WysylkaWToku = true;
            PomocTechnicznaViewModel.PostepProcent = 0;
            PomocTechnicznaViewModel.Status = "Przygotowanie zgloszenia...";

            // Zapamietaj dane nadawcy na przyszlosc.
            Desktop2.Properties.Settings.Default.ZgloszenieImie = PomocTechnicznaViewModel.ImieINazwisko;
            // Saved before the send starts, so the details are kept for the next opening even if
            // the send then fails.
            Desktop2.Properties.Settings.Default.ZgloszenieEMail = PomocTechnicznaViewModel.EMail;
            try
                {
                Desktop2.Properties.Settings.Default.Save();
                }
            catch
                {
                // Zapis ustawien nie jest kluczowy dla wyslania zgloszenia.
                }

            try
                {
                var wynik = await Desktop2.Helpers.ZgloszenieService.WyslijAsync(
                    PomocTechnicznaViewModel.ImieINazwisko,
                    PomocTechnicznaViewModel.EMail,
                    PomocTechnicznaViewModel.Tresc,
                    "ZGLOSZENIE",
                    postep: (wyslane, wszystkie) =>
                        {
                        // The callbacks may run off the UI thread, so updates are queued to the
                        // application dispatcher. They are skipped when Application.Current is
                        // null.
                        Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (wszystkie > 0)
                                {
                                // The multiplication is done in long before dividing. For example,
                                // 512000 of 2048000 bytes gives 51200000 / 2048000 = 25%, shown as
                                // 500 KB of 2000 KB, and integer division rounds down.
                                int proc = (int)((wyslane * 100L) / wszystkie);
                                PomocTechnicznaViewModel.PostepProcent = proc;
                                PomocTechnicznaViewModel.Status = $"Wysylanie zgloszenia... {proc}%  ({wyslane / 1024} KB z {wszystkie / 1024} KB)";
                                }
                            else
                                {
                                // When the total is unknown (zero or less) only the sent size is
                                // shown and the percentage is left unchanged.
                                PomocTechnicznaViewModel.Status = $"Wysylanie zgloszenia... {wyslane / 1024} KB";
                                }
                        }));
                        },
                    krok: (komunikat) =>
                    {
                    // Step messages replace the status text outright, also through the dispatcher.
                    Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
                    {
                    PomocTechnicznaViewModel.Status = komunikat;
                    }));
                    },
                    dolaczLogi: PomocTechnicznaViewModel.DolaczLogi);

                if (wynik.Ok)
                    {
                    PomocTechnicznaViewModel.PostepProcent = 100;
                    PomocTechnicznaViewModel.Status = "Gotowy";
                    MessageBoxService.ShowMessage(Desktop2.Properties.Resources.FakturaDBContext_WyslanoZgloszenie, Desktop2.Properties.Resources.FakturaDBContext_ZgloszenieUwagiLubPropozycjiZmian, MessageButton.OK, MessageIcon.Information);
                    // Only the report text is cleared, so the next opening keeps the name and
                    // email but starts with an empty report.
                    PomocTechnicznaViewModel.Tresc = null;
                    PomocTechnicznaViewModel.ZamknijDialog();
                    return true;
                    }

                // The service's error text goes both into the dialog status and, formatted, into
                // the error box.
                PomocTechnicznaViewModel.Status = "Blad: " + wynik.Blad;
                MessageBoxService.ShowMessage(string.Format(Desktop2.Properties.Resources.FakturaDBContext_NieMoznaWyslacZgloszenia, wynik.Blad), Desktop2.Properties.Resources.FakturaDBContext_ZgloszenieUwagiLubPropozycjiZmian, MessageButton.OK, MessageIcon.Error);
                return false;
                }
            finally
                {
                PomocTechnicznaViewModel.WysylkaWToku = false;
                }
            }

        /// <summary>
        /// Unlike the other dialogs, replaced on every call with a new view model over a new unit
        /// of work.
        /// </summary>
        protected SzybkaSprzedazViewModel SzybkaSprzedazViewModel { get; private set; }

        public IDialogService SzybkaSprzedazDialogService
            {
            get { return this.GetService<IDialogService>("SzybkaSprzedazDialogService"); }
            }

        public virtual void SzybkaSprzedaz()
            {
            SzybkaSprzedazViewModel = new SzybkaSprzedazViewModel(CreateUnitOfWork());

            SzybkaSprzedazDialogService.ShowDialog(dialogCommands: null, title: Properties.Resources.FakturaDBContext_SzybkaSprzedaz, viewModel: SzybkaSprzedazViewModel);

            // After the modal dialog closes, a set global flag makes the method call itself and
            // open a fresh dialog. Each reopening adds a nested call, and this repeats until the
            // flag is no longer true at close.
            if (GlobalVar.CzyOtworzycSzybka == true)
                {

                SzybkaSprzedaz();
                }
            }

        public ICommand UstawieniaMobilnaCommand { get; private set; }

        protected UstawieniaMobilnaViewModel UstawieniaMobilnaViewModel { get; private set; }

        public IDialogService UstawieniaMobilnaDialogService
            {
            get { return this.GetService<IDialogService>("UstawieniaMobilnaDialogService"); }
            }

        void OnShowUstawieniaMobilna()
            {
            // Reopening is ignored while a sync runs, because the reused view model is still
            // showing its progress.
            if (UstawieniaMobilnaViewModel != null && UstawieniaMobilnaViewModel.IsSynchronizing)
                return;

            if (UstawieniaMobilnaViewModel == null)
                {
                UstawieniaMobilnaViewModel = ViewModelSource.Create(() => new UstawieniaMobilnaViewModel());
                }
            // Reloaded from settings on every show, so values left from the last opening are
            // replaced by the saved ones.
            UstawieniaMobilnaViewModel.WczytajZUstawien();

            // Same pattern as the support dialog: Synchronize keeps the dialog open, starts the
            // sync in the background, and is disabled while IsSynchronizing is true.
            var uploadCommand = new UICommand
                {
                Caption = Desktop2.Views.Common.AkceleratorHelper.CaptionAkceptacji(Desktop2.Properties.Resources.Synchronizuj),
                IsCancel = false,
                IsDefault = true,
                Command = new DelegateCommand<CancelEventArgs>(
                    (x) =>
                        {
                        if (!WeryfikacjaSynchronizacjiMobilnej())
                            {
                            x?.Cancel = true;
                            return;
                            }

                        x?.Cancel = true;
                        _ = RunMobilnaSynchronizationAsync(UstawieniaMobilnaViewModel);
                        },
                    (x) => UstawieniaMobilnaViewModel == null || !UstawieniaMobilnaViewModel.IsSynchronizing)
                };

            var cancelCommand = new UICommand
                {
                Id = System.Windows.MessageBoxResult.Cancel,
                Caption = Desktop2.Properties.Resources.Zamknij,
                IsCancel = true,
                IsDefault = false
                };

            // An empty command whose only job is CanExecute, which disables Close while a sync
            // runs.
            cancelCommand.Command = new DelegateCommand<CancelEventArgs>((x) => { }, (x) => UstawieniaMobilnaViewModel == null || !UstawieniaMobilnaViewModel.IsSynchronizing);

            UstawieniaMobilnaDialogService.ShowDialog(dialogCommands: new List<UICommand>()
                {
                uploadCommand,
                cancelCommand
                }, title: Properties.Resources.FakturaDBContext_SynchronizacjaMobilnaFaktura, viewModel: UstawieniaMobilnaViewModel
                );

            // Runs after the modal dialog returns, and also when the dialog was closed without
            // synchronizing.
            UstawieniaMobilnaViewModel.ZapiszDoUstawien();

            // Clearing is skipped while a sync is still running. The running sync has already
            // copied login and password into locals, but the view model is left alone until it
            // ends.
            if (!UstawieniaMobilnaViewModel.IsSynchronizing)
                {
                UstawieniaMobilnaViewModel.ClearSensitiveData();
                }
            }

        protected KonfiguracjaViewModel KonfiguracjaViewModel { get; private set; }

        public IDialogService KonfiguracjaDialogService
            {
            get { return this.GetService<IDialogService>("KonfiguracjaDialogService"); }
            }

        /// <summary>
        /// The windowed document service is used when the setting asks for it, with the default
        /// service as fallback; without either the method does nothing.
        /// </summary>
        public virtual void Konfiguracja()
            {
            if (KonfiguracjaViewModel == null)
                {
                KonfiguracjaViewModel = new KonfiguracjaViewModel();
                }

            IDocumentManagerService documentManagerService = null;

            if (Properties.Settings.Default.OtwierajListyWOknie)
                {
                documentManagerService = this.GetService<DevExpress.Mvvm.IDocumentManagerService>("windowedService");
                }


            if (documentManagerService == null)
                documentManagerService = DocumentManagerService;

            if (documentManagerService == null)
                return;

            // An open document with Id "KonfiguracjaView" is shown again instead of creating a
            // second one.
            foreach (var iDocument in documentManagerService.Documents)
                {
                if (Equals(iDocument.Id, "KonfiguracjaView"))
                    {
                    iDocument.Show();
                    return;
                    }
                }

            var document = documentManagerService.CreateDocument("KonfiguracjaView", KonfiguracjaViewModel, parameter: null, this);
            document.Id = "KonfiguracjaView";
            document.Title = Properties.Resources.FakturaDBContext_KonfiguracjaProgramu;
            // With DestroyOnClose false, closing only hides the document, so the loop above finds
            // it on the next call.
            document.DestroyOnClose = false;
            document.Show();
            }

        /// <summary>
        /// Synchronizacja mobilna: logowanie do serwera i synchronizacja firm, dokumentow oraz cennika.
        /// </summary>
        private async Task RunMobilnaSynchronizationAsync(UstawieniaMobilnaViewModel settings)
            {
            // Inputs are copied into locals before Task.Run, so the background work reads no
            // view-model properties. The database work runs on the thread pool with its own
            // FakturaDBContext, disposed after RunSync.
            if (settings == null)
                {
                return;
                }

            settings.IsSynchronizing = true;
            settings.PostepProcent = 0;
            settings.EtapPrac = Desktop2.Properties.Resources.Mobilna_LaczenieZSerwerem;
            settings.StatusMessage = "";

            // Called before any network work, so the chosen settings are stored even when the sync
            // then fails.
            settings.ZapiszDoUstawien();

            string login = settings.Uzytkownik;
            string haslo = settings.Haslo;
            bool firmy = settings.ImportFirm;
            bool dokumenty = settings.ImportDokumenty;
            bool cennik = settings.ImportCennik;

            try
                {
                MobilnaSyncResult wynik = null;
                try
                    {
                    // Progress<T> posts each report to the context captured at construction. Here
                    // that is the UI context the command ran on, so stage and percent are set on
                    // the UI thread.
                    var postep = new Progress<MobilnaPostep>(p =>
                    {
                    settings.EtapPrac = p.Etap;
                    settings.PostepProcent = p.Procent;
                    });
                    wynik = await Task.Run(() =>
                    {
                    var orkiestrator = new MobilnaSyncOrchestrator(login, haslo)
                        {
                        Postep = postep
                        };

                    using (var db = new FakturaData.FakturaDBContext())
                        {
                        return orkiestrator.RunSync(db, firmy, dokumenty, cennik);
                        }
                    });

                    // A successful run with at least one warning gets the warning text and icon
                    // instead of the information ones.
                    if (wynik.Success)
                        {
                        settings.PostepProcent = 100;
                        bool czyOstrzezenia = wynik.Ostrzezenia.Count > 0;
                        settings.EtapPrac = czyOstrzezenia ? Desktop2.Properties.Resources.Mobilna_ZakonczonoZOstrzezeniami : Desktop2.Properties.Resources.FakturaDBContext_SynchronizacjaZakonczona;

                        settings.StatusMessage = settings.EtapPrac;

                        MessageBoxService.ShowMessage(Properties.Resources.FakturaDBContext_SynchronizacjaMobilnejFakturyZostalaZakonczona + "\n\n" + wynik.GetSummaryMessage(), Desktop2.Properties.Resources.FakturaDBContext_SynchronizacjaMobilnaFaktura, MessageButton.OK, czyOstrzezenia ? MessageIcon.Warning : MessageIcon.Information);
                        return;
                        }

                    settings.EtapPrac = Properties.Resources.FakturaDBContext_Blad;
                    settings.StatusMessage = Properties.Resources.FakturaDBContext_Blad + ": " + wynik.ErrorMessage;

                    // Connection and login errors are shown as the bare error text; any other
                    // error gets the generic sync-error prefix.
                    MessageBoxService.ShowMessage(
                        (wynik.BladPolaczenia || wynik.BladLogowania)
                            ? wynik.ErrorMessage
                            : Properties.Resources.FakturaDBContext_BladSynchronizacji + ": " + wynik.ErrorMessage,
                        Desktop2.Properties.Resources.FakturaDBContext_SynchronizacjaMobilnaFaktura,
                        MessageButton.OK,
                        MessageIcon.Warning);

                    // After a login failure the password field is also highlighted through
                    // PokazBladPolaMessage.
                    if (wynik.BladLogowania)
                        {
                        Messenger.Default.Send(new PokazBladPolaMessage(settings, "Haslo"));
                        }
                    return;
                    }
                catch (Exception ex)
                    {
                    settings.EtapPrac = Properties.Resources.FakturaDBContext_Blad;
                    settings.StatusMessage = Properties.Resources.FakturaDBContext_Blad + ": " + ex.Message;
                    MessageBoxService.ShowMessage(Properties.Resources.FakturaDBContext_BladSynchronizacji + ": " + ex.Message, Desktop2.Properties.Resources.FakturaDBContext_SynchronizacjaMobilnaFaktura, MessageButton.OK, MessageIcon.Warning);
                    return;
                    }
                }
            finally
                {
                // Runs on every exit path and re-enables the Synchronize and Close buttons through
                // their CanExecute checks.
                settings.IsSynchronizing = false;
                }
            }

        public ICommand PoradaCommand { get; private set; }

        protected TipsViewModel TipsViewModel { get; private set; }

        public IDialogService TipsDialogService
            {
            get { return this.GetService<IDialogService>("TipsDialogService"); }
            }

        /// <summary>
        /// Both commands are also handed to TipsViewModel, so the view can use them.
        /// </summary>
        void OnShowPorada()
            {
            if (TipsViewModel == null)
                {
                TipsViewModel = ViewModelSource.Create(() => new TipsViewModel());
                }

            // Its Execute is empty and does not cancel, so pressing it closes the dialog and
            // ShowDialog returns this command.
            var nastepnaUICommand = new UICommand()
                {
                IsCancel = false,
                IsDefault = true,
                Command = new DelegateCommand<CancelEventArgs>((x) => { }, (x) => true)
                };

            var zamknijUICommand = new UICommand()
                {
                Id = System.Windows.MessageBoxResult.Cancel,
                IsCancel = true,
                IsDefault = false
                };

            TipsViewModel.NastepnaUICommand = nastepnaUICommand;
            TipsViewModel.ZamknijUICommand = zamknijUICommand;

            // The dialog is reopened after each "next" press with the next tip; any other result,
            // including closing the window, ends the loop.
            while (true)
                {
                var check = TipsDialogService.ShowDialog(dialogCommands: new List<UICommand>()
                    {
                    nastepnaUICommand,
                    zamknijUICommand
                    }, title: Properties.Resources.FakturaDBContext_PoradaDnia, viewModel: TipsViewModel
                    );


                if (check == nastepnaUICommand)
                    {
                    TipsViewModel.Nastepna();
                    }
                else
                    {
                    return;
                    }
                }
            }

        /// <summary>
        /// Purchase and registration both run the same OtworzSklepVB6 action.
        /// </summary>
        public virtual void Zakup()
            {
            OtworzSklepVB6();
            }

        public virtual void Rejestruj()
            {
            OtworzSklepVB6();
            }

        public string LicenseDaysText
            {
            get
                {
                var info = LicenseService.Instance.CurrentLicense;
                // Zero or negative demo days are shown as 0; for example -3 gives 0.
                int dni = info.DniDoKoncaDemo > 0 ? info.DniDoKoncaDemo : 0;
                return string.Format(Properties.Resources.Ribbon_PozostaloDni, dni);
                }
            }

        public string ZrodloDanychCaption
            {
            get
                {
                if (FakturaData.DataSourceConfig.IsLocal)
                    {
                    return Properties.Resources.PasekStanu_BazaLokalna;
                    }

                // Any provider other than MySql is labelled "MS SQL"; server and database name
                // come from the saved settings.
                string silnik = FakturaData.DataSourceConfig.Provider == DatabaseProvider.MySql ? "MySQL" : "MS SQL";
                string serwer = Properties.Settings.Default.BazaSerwer;
                string nazwa = Properties.Settings.Default.BazaNazwa;
                return string.Format(Properties.Resources.PasekStanu_BazaZdalna, silnik, serwer, nazwa);
                }
            }

        public string CopyrightCaption
            {
            get
                {
                // The year is read from the local clock on every read of the property.
                return "Copyright " + System.DateTime.Now.Year.ToString() + " by DALNEMEX.NET. " + Properties.Resources.Copyright_WszystkiePrawa;
                }
            }

        public string ZrodloDanychToolTip
            {
            get
                {
                // Uses the same local-or-remote choice as the caption, but with the tooltip texts.
                if (FakturaData.DataSourceConfig.IsLocal)
                    {
                    return Properties.Resources.PasekStanu_BazaLokalnaToolTip;
                    }

                return string.Format(Properties.Resources.PasekStanu_BazaZdalnaToolTip, Properties.Settings.Default.BazaSerwer, Properties.Settings.Default.BazaNazwa);
                }
            }

        // Sumy na pasku stanu; pusty tekst ukrywa sumy.
        [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = false)]
        public virtual string PasekStanuNetto { get; set; }

        [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = false)]
        public virtual string PasekStanuBrutto { get; set; }

        /// <summary>
        /// Only the net text decides visibility; gross text alone does not show the totals.
        /// </summary>
        public bool PasekStanuSumyWidoczne
            {
            get { return !string.IsNullOrEmpty(this.PasekStanuNetto); }
            }

        /// <summary>
        /// When the class is created through ViewModelSource, the DevExpress POCO view model calls
        /// this after PasekStanuNetto changes, which refreshes the derived visibility.
        /// </summary>
        protected void OnPasekStanuNettoChanged()
            {
            this.RaisePropertyChanged(x => x.PasekStanuSumyWidoczne);
            }

        /// <summary>Ustawia obie sumy na pasku stanu (netto i brutto) z tekstu "netto\x01brutto".</summary>
        public void UstawPasekStanuSum(string payload)
            {
            var czesci = (payload ?? string.Empty).Split('\u0001');
            this.PasekStanuNetto = czesci.Length > 0 ? czesci[0] : string.Empty;
            this.PasekStanuBrutto = czesci.Length > 1 ? czesci[1] : string.Empty;
            }

        /// <summary>Stan magazynu wybranej pozycji na pasku stanu.</summary>
        [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = false)]
        public virtual string PasekStanuMagazyn { get; set; }

        public bool PasekStanuMagazynWidoczny
            {
            // Shown only when the Magazyn feature gate is on and there is stock text.
            get { return Desktop2.Helpers.FeatureGate.Magazyn && !string.IsNullOrEmpty(this.PasekStanuMagazyn); }
            }

        protected void OnPasekStanuMagazynChanged()
            {
            // Same POCO change-callback pattern as the net total, here refreshing the stock
            // visibility.
            this.RaisePropertyChanged(x => x.PasekStanuMagazynWidoczny);
            }
        }
    }
