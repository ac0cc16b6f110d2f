/*
 * Gathers the shell's menu actions in one partial view model. New warehouse documents open through
 * a document manager whose initializer callback presets the document type. Navigation-style
 * actions only broadcast a Messenger message, and a receiver registered for the token reacts.
 * Language and theme choices are saved to settings, and a language change then offers to restart.
 * Searching reopens its dialog in a loop. The update flow runs a check in Aktualizacje and then
 * builds the dialog in PokazOknoAktualizacji, loading the changelog in the background. External
 * tools start through the shell, and backup and exchange-rate dialogs come from keyed dialog
 * services.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Printing;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Helpers;
using Desktop2.Properties;
using Desktop2.Reports;
using Desktop2.Views;
using Desktop2.Views.Common;
using FakturaData;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Threading.Tasks;

namespace Desktop2.ViewModels
{
    public partial class FakturaDBContextViewModel : DocumentsViewModel<FakturaDBContextModuleDescription, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Opens an editor for a new warehouse document with InitNewWZ as the initializer. NewPZ,
        /// NewMM, NewRW and NewPW repeat this pattern, each with its own initializer and type.
        /// </summary>
        public virtual void NewWZ()
        {
            // The same manager service both hosts the new document and is handed to the collection
            // view model created on the next line.
            IDocumentManagerService managerService = NewDocServiceLista();
            DokumentViewModel.NewDokumentMagazynowyCollectionViewModel vm = DokumentViewModel.NewDokumentMagazynowyCollectionViewModel.Create(managerService);
            // InitNewWZ runs on the freshly created entity to preset its fields before the user
            // edits it.
            managerService.ShowNewEntityDocument<FakturaData.DokumentMag>(vm, InitNewWZ);
        }

        /// <summary>
        /// Looks up the first document type row whose enum value is WZ. If no such row exists,
        /// TypDokumentuID stays at its default and nothing is reported to the user.
        /// </summary>
        private void InitNewWZ(DokumentMag dokument)
        {
            // A separate unit of work serves only this lookup, and only the key value is copied
            // onto the new document, not the type entity itself.
            var typDokumentu = CreateUnitOfWork().TypyDokumentow.FirstOrDefault(x => x.TypyDokumentowEnum == TypyDokumentowEnum.WZ);
            if (typDokumentu != null)
            {
                dokument.TypDokumentuID = typDokumentu.TypDokumentuID;
            }
        }
        /// <summary>
        /// Same flow as NewWZ, but the document type is preset to PZ.
        /// </summary>
        public virtual void NewPZ()
        {
            IDocumentManagerService managerService = NewDocServiceLista();
            DokumentViewModel.NewDokumentMagazynowyCollectionViewModel vm = DokumentViewModel.NewDokumentMagazynowyCollectionViewModel.Create(managerService);
            managerService.ShowNewEntityDocument<FakturaData.DokumentMag>(vm, InitNewPZ);
        }
        /// <summary>
        /// Same lookup as InitNewWZ, matching PZ instead.
        /// </summary>
        private void InitNewPZ(DokumentMag dokument)
        {
            var typDokumentu = CreateUnitOfWork().TypyDokumentow.FirstOrDefault(x => x.TypyDokumentowEnum == TypyDokumentowEnum.PZ);
            if (typDokumentu != null)
            {
                dokument.TypDokumentuID = typDokumentu.TypDokumentuID;
            }
        }
        /// <summary>
        /// Same flow as NewWZ, but the document type is preset to MM.
        /// </summary>
        public virtual void NewMM()
        {
            IDocumentManagerService managerService = NewDocServiceLista();
            DokumentViewModel.NewDokumentMagazynowyCollectionViewModel vm = DokumentViewModel.NewDokumentMagazynowyCollectionViewModel.Create(managerService);
            managerService.ShowNewEntityDocument<FakturaData.DokumentMag>(vm, InitNewMM);
        }
        /// <summary>
        /// Same lookup as InitNewWZ, matching MM; a missing row leaves the type unset.
        /// </summary>
        private void InitNewMM(DokumentMag dokument)
        {
            var typDokumentu = CreateUnitOfWork().TypyDokumentow.FirstOrDefault(x => x.TypyDokumentowEnum == TypyDokumentowEnum.MM);
            if (typDokumentu != null)
            {
                dokument.TypDokumentuID = typDokumentu.TypDokumentuID;
            }
        }
        /// <summary>
        /// Same flow as NewWZ, but the document type is preset to RW.
        /// </summary>
        public virtual void NewRW()
        {
            IDocumentManagerService managerService = NewDocServiceLista();
            DokumentViewModel.NewDokumentMagazynowyCollectionViewModel vm = DokumentViewModel.NewDokumentMagazynowyCollectionViewModel.Create(managerService);
            managerService.ShowNewEntityDocument<FakturaData.DokumentMag>(vm, InitNewRW);
        }
        /// <summary>
        /// Same lookup as InitNewWZ, matching RW.
        /// </summary>
        private void InitNewRW(DokumentMag dokument)
        {
            var typDokumentu = CreateUnitOfWork().TypyDokumentow.FirstOrDefault(x => x.TypyDokumentowEnum == TypyDokumentowEnum.RW);
            if (typDokumentu != null)
            {
                dokument.TypDokumentuID = typDokumentu.TypDokumentuID;
            }
        }
        /// <summary>
        /// Same flow as NewWZ, but the document type is preset to PW.
        /// </summary>
        public virtual void NewPW()
        {
            IDocumentManagerService managerService = NewDocServiceLista();
            DokumentViewModel.NewDokumentMagazynowyCollectionViewModel vm = DokumentViewModel.NewDokumentMagazynowyCollectionViewModel.Create(managerService);
            managerService.ShowNewEntityDocument<FakturaData.DokumentMag>(vm, InitNewPW);
        }
        /// <summary>
        /// Same lookup as InitNewWZ, matching PW.
        /// </summary>
        private void InitNewPW(DokumentMag dokument)
        {
            var typDokumentu = CreateUnitOfWork().TypyDokumentow.FirstOrDefault(x => x.TypyDokumentowEnum == TypyDokumentowEnum.PW);
            if (typDokumentu != null)
            {
                dokument.TypDokumentuID = typDokumentu.TypDokumentuID;
            }
        }
        /// <summary>
        /// The payload is a view name and the second argument is the token. Only a receiver
        /// registered for this token acts, and if none is registered the message has no effect.
        /// </summary>
        public virtual void NotaKorygujaca()
        {
            Messenger.Default.Send("NotaKorygujacaCollectionView", "ShowNotaKorygujaca");
        }

        /// <summary>
        /// Same pattern as NotaKorygujaca, with its own view name and token.
        /// </summary>
        public virtual void NotaOdsetkowa()
        {
            Messenger.Default.Send("NotaOdsetkowaCollectionView", "ShowNotaOdsetkowa");
        }
        /// <summary>
        /// Builds the authorization report from the first taxpayer row. With an empty taxpayer
        /// table, it shows an information message and returns without building a report.
        /// </summary>
        public virtual void DrukUpowaznienia()
        {
            var podatnik = CreateUnitOfWork().Podatnicy.FirstOrDefault();
            if (podatnik == null)
            {
                MessageBoxService.ShowMessage(Resources.Msg_UzupelnijDaneFirmy, Resources.FakturaDBContext_DrukUpowaznienia, MessageButton.OK, MessageIcon.Information);
                return;
            }
            var raport = new UpowaznienieReport(podatnik);
            // The print preview is shown with the application's main window as its owner.
            PrintHelper.ShowPrintPreview(System.Windows.Application.Current.MainWindow, raport);
        }
        /// <summary>
        /// The command is created on first read and reused afterwards; it runs ChangeJezyk with
        /// whatever SelectedJezyk holds at that moment.
        /// </summary>
        public ICommand ChangeJezykCommand { get { if (_ChangeJezykCommand == null) { _ChangeJezykCommand = new DevExpress.Mvvm.DelegateCommand(() => ChangeJezyk()); } return _ChangeJezykCommand; } }

        /// <summary>
        /// The setting is saved before the restart prompt, so the choice stays stored even if the
        /// user declines the restart.
        /// </summary>
        public virtual void ChangeJezyk()
        {
            Settings.Default.Jezyk = SelectedJezyk;
            Settings.Default.Save();
            ZaproponujRestartPoZmianieJezyka();
        }

        /// <summary>
        /// Any answer other than OK, including closing the box, returns and leaves the application
        /// running.
        /// </summary>
        private void ZaproponujRestartPoZmianieJezyka()
        {
            var wynik = MessageBoxService.ShowMessage(
                Resources.FakturaDBContext_RestartPoZmianieJezyka,
                Resources.FakturaDBContext_ZmianaJezykaTytul,
                MessageButton.OKCancel,
                MessageIcon.Question);
            if (wynik != MessageResult.OK)
                return;

            // The flag is set before Shutdown is called, so it is already true when shutdown
            // processing runs.
            App.RestartPoZamknieciu = true;
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Read from the saved setting, not from SelectedJezyk, so the view only sees a change
        /// after an explicit property-changed notification.
        /// </summary>
        public string AktualnaFlaga => Jezyk.FlagaDlaJezyka(Settings.Default.Jezyk);

        /// <summary>
        /// Lazily created command whose parameter is the language name passed from the view.
        /// </summary>
        public ICommand WybierzJezykCommand
        {
            get
            {
                if (_WybierzJezykCommand == null)
                {
                    _WybierzJezykCommand = new DelegateCommand<string>(nazwa => WybierzJezyk(nazwa));
                }
                return _WybierzJezykCommand;
            }
        }

        /// <summary>
        /// Ignores a null or empty name. Otherwise it updates both SelectedJezyk and the stored
        /// setting, and saves. It then notifies AktualnaFlaga so the displayed flag follows the new
        /// setting, and finally offers a restart.
        /// </summary>
        public virtual void WybierzJezyk(string nazwa)
        {
            if (string.IsNullOrEmpty(nazwa))
                return;

            SelectedJezyk = nazwa;
            Settings.Default.Jezyk = nazwa;
            Settings.Default.Save();
            this.RaisePropertyChanged(x => x.AktualnaFlaga);
            ZaproponujRestartPoZmianieJezyka();
        }

        /// <summary>
        /// An empty or whitespace theme name is ignored. Otherwise the theme is applied and then
        /// persisted, so it also holds on the next start.
        /// </summary>
        public virtual void ChangeStyleTheme()
        {
            if (string.IsNullOrWhiteSpace(SelectedStyleTheme))
                return;
            ApplicationThemeHelper.ApplicationThemeName = SelectedStyleTheme;
            ApplicationThemeHelper.SaveApplicationThemeName();
        }

        /// <summary>
        /// The search view model is created once and kept in the field, so the criteria entered
        /// earlier are still filled in the next time the dialog opens.
        /// </summary>
        public virtual void Wyszukaj()
        {
            if (_wyszukiwarkaVm == null)
            {
                _wyszukiwarkaVm = new WyszukiwarkaDokViewModel();
            }
            // Each pass shows the dialog once. Cancelling or closing returns, and an empty search
            // shows a warning and loops back. A valid search applies the filter and ends the loop
            // unless NieChowajOkna asks to reopen the dialog.
            while (true)
            {
                // Fresh command objects are built on every pass, and the dialog result is compared
                // against this exact instance.
                var cmdSzukaj = new UICommand
                {
                    Caption = AkceleratorHelper.ZbudujCaption("Szukaj", 0, null, true),
                    IsCancel = false,
                    IsDefault = true
                };
                var cmdAnuluj = new UICommand
                {
                    Id = MessageBoxResult.Cancel,
                    Caption = AkceleratorHelper.ZbudujCaption("Anuluj", 0, null, false),
                    IsCancel = true,
                    IsDefault = false
                };
                // The list order puts Anuluj before Szukaj in the dialog's button list.
                var wynik = this.GetRequiredService<IDialogService>("WyszukiwarkaDialogService").ShowDialog(
                    new List<UICommand> { cmdAnuluj, cmdSzukaj },
                    "Szukaj",
                    _wyszukiwarkaVm);
                // This is a reference comparison, so Cancel, closing the window or any other
                // result ends the method.
                if (wynik != cmdSzukaj)
                    return;

                if (!_wyszukiwarkaVm.MaAktywneKryterium())
                {
                    // After the warning the loop continues, so the dialog reappears with the
                    // entered values intact.
                    MessageBoxService.ShowMessage(Resources.DokumentCollection_BrakKryterium);
                }
                else
                {
                    // Switches the shell to the module whose DocumentType is
                    // DokumentCollectionView; if none matches, SelectedModule becomes null.
                    SelectedModule = Modules.Where(x => x.DocumentType == "DokumentCollectionView").FirstOrDefault();
                    // The local holds the same instance as the field, not a copy.
                    var kryteria = _wyszukiwarkaVm;
                    // The message is queued rather than sent at once. The dispatcher delivers it
                    // only after work of higher priority, such as loading the module selected
                    // above, has been processed.
                    Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                    {
                        Messenger.Default.Send(kryteria, "ZastosujFiltrWyszukiwania");
                    }));
                    // When NieChowajOkna is false, the loop ends here after a successful search.
                    if (!_wyszukiwarkaVm.NieChowajOkna)
                        break;
                }
            }
        }

        /// <summary>
        /// Returning null means the shell opens no module by default.
        /// </summary>
        protected override FakturaDBContextModuleDescription DefaultModule { get { return null; } }

        /// <summary>
        /// Shows a modal About window, 640 wide and as tall as its content, centred on screen. It
        /// is owned by the main window when an application object exists.
        /// </summary>
        public virtual void OProgramie()
        {
            var okno = new DevExpress.Xpf.Core.ThemedWindow
            {
                Title = "O programie",
                Width = 640,
                SizeToContent = SizeToContent.Height,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Content = new AboutView(),
                Owner = Application.Current != null ? Application.Current.MainWindow : null
            };
            okno.ShowDialog();
        }

        /// <summary>
        /// The service is resolved by key on every access; it is not cached.
        /// </summary>
        public IDialogService AktualizacjaDialogService
        {
            get { return this.GetService<IDialogService>("AktualizacjaDialogService"); }
        }

        /// <summary>
        /// An exception thrown while checking is not rethrown; it only sets bladSprawdzenia. A null
        /// info then means either a failed check (warning) or no newer version (information
        /// message).
        /// </summary>
        public virtual async void Aktualizacje()
        {
            UpdateService serwis = new UpdateService(App.LogStartup);

            InfoOAktualizacji info = null;
            bool bladSprawdzenia = false;
            try
            {
                info = await serwis.SprawdzAsync(true, false);
            }
            catch (Exception)
            {
                bladSprawdzenia = true;
            }

            if (info == null)
            {
                var wersja = Assembly.GetExecutingAssembly().GetName().Version;
                string wersjaStr = wersja != null ? wersja.ToString(3) : "?";

                if (bladSprawdzenia)
                {
                    MessageBoxService.ShowMessage(
                        Resources.FakturaDBContext_NieUdaloSieSprawdzicAktualizacji,
                        Resources.FakturaDBContext_SprawdzanieAktualizacji, MessageButton.OK, MessageIcon.Warning);
                }
                else
                {
                    MessageBoxService.ShowMessage(
                        string.Format(Resources.FakturaDBContext_MaszNajnowszaWersje, wersjaStr),
                        Resources.FakturaDBContext_SprawdzanieAktualizacji, MessageButton.OK, MessageIcon.Information);
                }
                return;
            }

            // Only a non-null info reaches the update dialog.
            PokazOknoAktualizacji(info);
        }

        /// <summary>
        /// Returns at once for a null info. One UpdateService instance serves both the changelog
        /// download and the later install. The dialog opens immediately with placeholder text, and
        /// the changelog is filled in once it arrives.
        /// </summary>
        public async void PokazOknoAktualizacji(InfoOAktualizacji info)
        {
            if (info == null) return;

            UpdateService serwis = new UpdateService(App.LogStartup);
            var vm = ViewModelSource.Create(() => new AktualizacjaViewModel());

            vm.NowaWersja = info.Wersja;
            vm.ObecnaWersja = info.WersjaLokalna;
            vm.DataWydania = info.Data;
            // The release date is added to the header only when it is not blank.
            vm.Naglowek = string.IsNullOrWhiteSpace(info.Data)
                ? "Dostępna jest nowa wersja programu: " + info.Wersja
                : "Dostępna jest nowa wersja programu: " + info.Wersja + " z dnia " + info.Data;

            vm.Status = string.Empty;
            vm.HistoriaZmian = "Pobieranie historii zmian...";

            // The task is started and discarded, so ShowDialog below is reached without waiting
            // for the changelog to download.
            _ = System.Threading.Tasks.Task.Run(async () =>
            {
            string historia = await serwis.PobierzHistorieZmianAsync(info.UrlChangelog).ConfigureAwait(false);
            // The continuation runs off the UI thread because of ConfigureAwait(false), so the
            // view model is updated through the application dispatcher.
            var dispatcher = System.Windows.Application.Current?.Dispatcher;
            // If there is no application any more, for example during shutdown, the downloaded
            // text is dropped.
            if (dispatcher == null) return;
            dispatcher.Invoke(() =>
            {
                // A blank or empty result is replaced by a fallback message pointing the user to
                // the program's website.
                vm.HistoriaZmian = string.IsNullOrWhiteSpace(historia)
                    ? "Nie udało się pobrać historii zmian." + Environment.NewLine + Environment.NewLine +
                      "Opis zmian znajdziesz na stronie www.faktura-vat.example."
                    : historia;
            });
            });

            // The command receives the dialog's CancelEventArgs. Setting Cancel keeps the dialog
            // open, and the download task is started without being awaited.
            var cmdAktualizuj = new UICommand
            {
                Id = MessageBoxResult.Yes,
                Caption = AkceleratorHelper.CaptionAkceptacji("Aktualizuj teraz"),
                IsDefault = true,
                IsCancel = false,
                Command = new DelegateCommand<CancelEventArgs>(x =>
                {
                    if (x != null) x.Cancel = true; // pobieranie decyduje o zamknięciu
                    _ = PobierzIZainstaluj(serwis, info, vm);
                },
                x => vm == null || !vm.PobieranieWToku)
            };

            // Records the refusal through ZapamietajOdmowe and lets the dialog close.
            var cmdPrzypomnij = new UICommand
            {
                Id = MessageBoxResult.No,
                Caption = "Przypomnij później",
                IsCancel = true,
                IsDefault = false,
                Command = new DelegateCommand<CancelEventArgs>(x =>
                {
                    UpdateService.ZapamietajOdmowe();
                },
                x => vm == null || !vm.PobieranieWToku)
            };

            // Stores this version as skipped in the settings, then records the refusal like
            // Przypomnij.
            var cmdPomijWersja = new UICommand
            {
                Id = MessageBoxResult.Cancel,
                Caption = "Pomiń tę wersję",
                IsCancel = false,
                IsDefault = false,
                Command = new DelegateCommand<CancelEventArgs>(x =>
                {
                    // A failure to save the settings is ignored, and the refusal is still
                    // recorded.
                    try { Settings.Default.AktualizacjaPominietaWersja = info.Wersja; Settings.Default.Save(); } catch { }
                    UpdateService.ZapamietajOdmowe();
                },
                x => vm == null || !vm.PobieranieWToku)
            };

            AktualizacjaDialogService.ShowDialog(
                new List<UICommand> { cmdAktualizuj, cmdPrzypomnij, cmdPomijWersja },
                "Aktualizacja programu",
                vm);
        }

        /// <summary>
        /// SpisZNatury, KsiazkaNadawcza, DruczekNadania, KwotyPobrania and Przypomnienia all send
        /// the same view name. Only the token differs, and it decides which receiver reacts.
        /// </summary>
        public virtual void SpisZNatury()
        {
            Messenger.Default.Send("KotrahentGrupaCollectionView", "ShowSpisZNatury");
        }

        public virtual void KsiazkaNadawcza()
        {
            Messenger.Default.Send("KotrahentGrupaCollectionView", "ShowKsiazkaNadawcza");
        }

        public virtual void DruczekNadania()
        {
            Messenger.Default.Send("KotrahentGrupaCollectionView", "ShowDruczekNadania");
        }

        public virtual void KwotyPobrania()
        {
            Messenger.Default.Send("KotrahentGrupaCollectionView", "ShowKwotyPobrania");
        }

        /// <summary>
        /// The global preferred store provider is set before Sklepy is called, so it is already in
        /// place during that call.
        /// </summary>
        public virtual void Allegro()
        {
            GlobalVar.PreferredStoreProvider = "Allegro";
            Sklepy();
        }

        /// <summary>
        /// Starts notepad.exe through the shell. If it fails to start, the exception's own message
        /// is shown.
        /// </summary>
        public virtual void Notatki()
        {
            try
            {
                Process.Start(new ProcessStartInfo("notepad.exe") { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                MessageBoxService.ShowMessage(ex.Message);
            }
        }

        public virtual void Przypomnienia()
        {
            Messenger.Default.Send("KotrahentGrupaCollectionView", "ShowOrganizator");
        }

        /// <summary>
        /// Unlike the other launchers, a failure here shows a fixed resource message instead of the
        /// exception text.
        /// </summary>
        public virtual void Kalkulator()
        {
            try
            {
                Process.Start(new ProcessStartInfo("calc.exe") { UseShellExecute = true });
            }
            catch (Exception)
            {
                MessageBoxService.ShowMessage(Resources.FakturaDBContext_BrakDostepuKalkulator);
            }
        }

        /// <summary>
        /// With shell execution, the empty mailto: target opens whatever handler the system has
        /// registered for mail links.
        /// </summary>
        public virtual void Wyslijwiadomosc()
        {
            try
            {
                Process.Start(new ProcessStartInfo("mailto:") { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                MessageBoxService.ShowMessage(ex.Message);
            }
        }

        /// <summary>
        /// Opens the program's website with the system's default handler for web links; errors show
        /// the exception message.
        /// </summary>
        public virtual void PolaczZeStrona()
        {
            try
            {
                Process.Start(new ProcessStartInfo("https://www.faktura-vat.example") { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                MessageBoxService.ShowMessage(ex.Message);
            }
        }

        /// <summary>
        /// Only shows a message; nothing else happens.
        /// </summary>
        public virtual void Dodatki()
        {
            MessageBoxService.ShowMessage(Resources.FakturaDBContext_FunkcjaDodatkowWPrzygotowaniu);
        }

        /// <summary>
        /// Opens the registration window as a modal dialog owned by the main window, so the lines
        /// after ShowDialog run only once it is closed.
        /// </summary>
        public virtual void Zarejestruj()
        {
            var okno = new DevExpress.Xpf.Core.ThemedWindow
            {
                Title = "Faktura VAT - Rejestracja programu",
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Content = new LicencjonowanieView(),
                Owner = Application.Current != null ? Application.Current.MainWindow : null
            };
            okno.ShowDialog();
            // License properties are refreshed after the modal registration window closes, because
            // registering may have changed the license state and the taxpayer's name shown in the shell.
            this.RaisePropertyChanged(x => x.LicenseStatusText);
            this.RaisePropertyChanged(x => x.LicenseStatusBrush);
            this.RaisePropertyChanged(x => x.LicenseDaysText);
            this.RaisePropertyChanged(x => x.LicenseDaysCaption);
            this.RaisePropertyChanged(x => x.LicenseDaysToolTip);
            this.RaisePropertyChanged(x => x.IsDemoMode);
            this.RaisePropertyChanged(x => x.PodatnikName);
        }

        /// <summary>
        /// Delegates to SymchronizacjaMobilna.
        /// </summary>
        public virtual void Synchronizuj()
        {
            SymchronizacjaMobilna();
        }

        /// <summary>
        /// Printing from the shell only tells the user to open a document and print it from there.
        /// </summary>
        public virtual void Print()
        {
            MessageBoxService.ShowMessage(Resources.FakturaDBContext_OtworzDokumentAbyWydrukowac, Resources.AppMenu_Drukuj, MessageButton.OK, MessageIcon.Information);
        }

        /// <summary>
        /// Delegates to Konfiguracja.
        /// </summary>
        public virtual void Ustawienia()
        {
            Konfiguracja();
        }

        public IDialogService KursyWalutDialogService { get { return this.GetService<IDialogService>("KursyDialogService"); } }
        public ICommand KursyWalutCommand { get; private set; }
        protected KursyWalutViewModel KursyWalutViewModel { get; private set; }

        /// <summary>
        /// Resets the exchange-rate dialog on every opening: NBP, mid rate, PLN as the target
        /// currency, the document section hidden, and today's date. Choices from a previous opening
        /// therefore do not carry over. This method does not create KursyWalutViewModel; it expects
        /// an instance to be assigned already.
        /// </summary>
        void OnShowDialogCommandExecute()
        {
            KursyWalutViewModel.SelectedBank = "NBP";
            KursyWalutViewModel.SelectedTypKursu = "kurs średni";
            KursyWalutViewModel.KwotaW = FakturaData.WalutaISO.PLN.ToString();
            KursyWalutViewModel.DokumentVisible = System.Windows.Visibility.Hidden;
            DateTime dt = DateTime.Now;
            KursyWalutViewModel.KursZDnia = dt;
            KursyWalutDialogService.ShowDialog(KursyWalutViewModel.DialogCommands, Resources.FakturaDBContext_TabelaKursowWalutOnline, KursyWalutViewModel);
        }

        public IDialogService KopiaDialogService { get { return this.GetService<IDialogService>("KopiaDialogService"); } }
        public ICommand KopiaCommand { get; private set; }
        protected KopiaZapasowaViewModel KopiaZapasowaViewModel { get; private set; }
        public IDialogService KopiaSerwisowaDialogService { get { return this.GetService<IDialogService>("KopiaSerwisowaDialogService"); } }
        public ICommand KopiaSerwisowaCommand { get; private set; }
        protected KopiaSerwisowaViewModel KopiaSerwisowaViewModel { get; private set; }
        /// <summary>
        /// Creates the service backup view model once and keeps it, so the chosen location is still
        /// set on later openings.
        /// </summary>
        void OnKopiaSerwisowaShowdialog()
        {
            if (this.KopiaSerwisowaViewModel == null)
            {
                this.KopiaSerwisowaViewModel = new KopiaSerwisowaViewModel();
            }
            // The command's action does nothing and can always run, so the dialog simply closes
            // and returns this instance.
            var cmdWykonaj = new UICommand { Command = new DelegateCommand<CancelEventArgs>(x => { }, x => true), Caption = AkceleratorHelper.CaptionAkceptacji("Wykonaj kopię"), IsCancel = false, IsDefault = true };
            var res = KopiaSerwisowaDialogService.ShowDialog(new[]
            {
                cmdWykonaj,
                new UICommand { Id = MessageBoxResult.Cancel, Caption = Resources.Zamknij, IsCancel = true, IsDefault = false, },
            }, "Kopia serwisowa", KopiaSerwisowaViewModel);
            // Reference comparison: only the Wykonaj kopię button leads to a backup; Zamknij or
            // closing the window does nothing.
            if (res == cmdWykonaj)
            {
                try
                {
                    // An empty location shows a prompt and returns without attempting the backup.
                    if (string.IsNullOrEmpty(this.KopiaSerwisowaViewModel.Miejsce))
                    {
                        MessageBoxService.ShowMessage(Resources.FakturaDBContext_WskazMiejsceKopiiSerwisowej);
                        return;
                    }
                    string plikKopii = this.KopiaSerwisowaViewModel.WykonajKopieSerwisowa();
                    // On success, shows the path of the backup file that was created.
                    MessageBoxService.ShowMessage(string.Format(Resources.FakturaDBContext_KopiaSerwisowaUtworzona, plikKopii));
                }
                catch (System.Exception ex)
                {
                    // Any exception during the backup is shown as a formatted error message and is
                    // not rethrown.
                    MessageBoxService.ShowMessage(string.Format(Resources.FakturaDBContext_BladKopiiSerwisowej, ex.Message));
                }
            }
        }
    }
}
