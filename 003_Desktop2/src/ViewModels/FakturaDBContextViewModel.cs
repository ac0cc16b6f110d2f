/*
 * Backs the main application shell: a POCO view model whose constructor loads the theme and
 * language lists, subscribes to string-token Messenger notifications that refresh status bars,
 * theme and bound properties, and builds the commands and child view models for dialogs. It then
 * attempts an FKT folder sync, logging any failure rather than aborting construction. After the
 * view loads, OnLoaded runs the base document setup, offers a legacy import and starts the KSeF
 * refresh timer. Startup progress is written through App.LogStartup around each stage.
 */
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Core;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Desktop2.ViewModels
{
    public partial class FakturaDBContextViewModel : DocumentsViewModel<FakturaDBContextModuleDescription, Desktop2.FakturaDBContextDataModel.IFakturaDBContextUnitOfWork>
    {
        #region ctor

        private const string TablesGroup = "Tables";
        private const string ViewsGroup = "Views";
        private const int TerminyProgDni = 7;
        
        private ICommand? _ChangeJezykCommand;
        private ICommand? _WybierzJezykCommand;

        private WyszukiwarkaDokViewModel? _wyszukiwarkaVm;
        private DispatcherTimer? _ksefAutoRefreshTimer;
        private DispatcherTimer? _ksefRefreshSignalTimer;

        /// <summary>
        /// ViewModelSource.Create builds the DevExpress POCO proxy subclass, which is why the
        /// constructor is protected and public members are virtual; calling the constructor
        /// directly would skip the generated command and property-change plumbing.
        /// </summary>
        public static FakturaDBContextViewModel Create()
        {
            return ViewModelSource.Create(() => new FakturaDBContextViewModel());
        }

        protected FakturaDBContextViewModel() : base(Desktop2.FakturaDBContextDataModel.UnitOfWorkSource.GetUnitOfWorkFactory())
        {
            App.LogStartup("FakturaDBContextViewModel ctor: enter.");
            StyleThemes = GetAvailableThemes();
            // When the helper reports no theme name (null, empty or whitespace), "Win11Light" is
            // used as the fallback selection.
            SelectedStyleTheme = string.IsNullOrWhiteSpace(DevExpress.Xpf.Core.ApplicationThemeHelper.ApplicationThemeName)
                ? "Win11Light"
                : DevExpress.Xpf.Core.ApplicationThemeHelper.ApplicationThemeName;
            Jezyki = Jezyk.GetJezyki();
            SelectedJezyk = Desktop2.Properties.Settings.Default.Jezyk;

            KursyWalutCommand = new DevExpress.Mvvm.DelegateCommand(OnShowDialogCommandExecute);
            KursyWalutViewModel = new KursyWalutViewModel();
            // The payload is ignored; the message only tells bindings to re-read TrybFktAktywny.
            Messenger.Default.Register<string>(this, "TrybFktChanged", (_) =>
            {
                this.RaisePropertyChanged(x => x.TrybFktAktywny);
            });
            // Another part of the application can switch the theme by sending the theme name with
            // this token, keeping SelectedStyleTheme in step.
            Messenger.Default.Register<string>(this, "StyleThemeChanged", nazwa =>
            {
                SelectedStyleTheme = nazwa;
            });

            // Pasek stanu
            Messenger.Default.Register<string>(this, "PasekStanuSumyChanged", payload =>
            {
                UstawPasekStanuSum(payload);
            });

            Messenger.Default.Register<string>(this, "PokazKonfiguracjeWygladu", wezel =>
            {
                WygladWezel(wezel);
            });

            // Pasek stanu magazynu
            Messenger.Default.Register<string>(this, "PasekStanuMagazynChanged", _ => OdswiezPasekStanuMagazyn());
            // Pasek stanu podatnika: nazwa odświeżana po zapisie podatnika
            Messenger.Default.Register(this, new Action<EntityMessage<FakturaData.Podatnik, int>>(_ => this.RaisePropertyChanged(x => x.PodatnikName)));
            // Fills the store status bar once at startup so it shows data before the first
            // PasekStanuMagazynChanged message arrives.
            OdswiezPasekStanuMagazyn();

            KopiaCommand = new DevExpress.Mvvm.DelegateCommand(OnKopiaShowdialog);
            KopiaZapasowaViewModel = ViewModelSource.Create<KopiaZapasowaViewModel>();
            KopiaSerwisowaCommand = new DevExpress.Mvvm.DelegateCommand(OnKopiaSerwisowaShowdialog);
            KopiaSerwisowaViewModel = new KopiaSerwisowaViewModel();

            PomocTechnicznaCommand = new DevExpress.Mvvm.DelegateCommand(OnShowPomocTechniczna);
            PomocTechnicznaViewModel = ViewModelSource.Create(() => new PomocTechnicznaViewModel());

            PoradaCommand = new DevExpress.Mvvm.DelegateCommand(OnShowPorada);
            TipsViewModel = ViewModelSource.Create(() => new TipsViewModel());

            Desktop2.GlobalVar.CurrentCreatorIdx = 1;

            KreatorCommand = new DevExpress.Mvvm.DelegateCommand(OnShowKreator);
            KreatorViewModel = new KreatorViewModel();

            VAT7Command = new DevExpress.Mvvm.DelegateCommand(OnShowVAT7);
            VAT7KCommand = new DevExpress.Mvvm.DelegateCommand(OnShowVAT7K);

            UstawieniaMobilnaCommand = new DevExpress.Mvvm.DelegateCommand(OnShowUstawieniaMobilna);
            UstawieniaMobilnaViewModel = ViewModelSource.Create(() => new UstawieniaMobilnaViewModel());
            FiscalPrinterConfigCommand = new DevExpress.Mvvm.DelegateCommand(OnShowFiscalPrinterConfig);

            // Both creating the unit of work and the sync are inside the try, so a database or
            // folder error is only logged and the shell still finishes construction.
            try
            {
                var uowSync = CreateUnitOfWork();
                Desktop2.Importing.FktSyncService.SyncFolderIfFktMode(uowSync, false);
            }
            catch (Exception exSync)
            {
                App.LogStartup($"Sync FKT na starcie: WYJATEK - {exSync.Message}");
            }
            App.LogStartup("FakturaDBContextViewModel ctor: exit.");
        }

        /// <summary>
        /// Filters Theme.Themes down to selectable names, for example dropping any name ending in
        /// "Touch", containing "System", or equal to "Base", "None" or the default theme.
        /// Duplicates differing only in case collapse to the first one seen, and the rest are
        /// sorted by name.
        /// </summary>
        internal static ObservableCollection<string> GetAvailableThemes()
        {
            return new ObservableCollection<string>(Theme.Themes
                .Select(theme => theme.Name)
                .Where(name => !string.IsNullOrWhiteSpace(name))
                .Where(name => !name.EndsWith("Touch", StringComparison.OrdinalIgnoreCase))
                .Where(name => !name.Contains("System", StringComparison.OrdinalIgnoreCase))
                .Where(name => !string.Equals(name, "Base", StringComparison.OrdinalIgnoreCase))
                .Where(name => !string.Equals(name, Theme.DefaultThemeName, StringComparison.OrdinalIgnoreCase))
                .Where(name => !string.Equals(name, "None", StringComparison.OrdinalIgnoreCase))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderBy(name => name)
                .ToArray());
        }
        #endregion
        #region Commands


        /// <summary>
        /// Closing the main window first lets the normal window-closing path run; Shutdown is used
        /// only when there is no main window, and nothing happens if there is no current
        /// Application.
        /// </summary>
        public virtual void Koniec()
        {
            var mainWindow = Application.Current?.MainWindow;
            if (mainWindow != null)
            {
                mainWindow.Close();
                return;
            }

            Application.Current?.Shutdown();
        }

        public virtual void WezwanieDoZaplaty()
        {
            // Sends the string payload under the "ShowWezwanieDoZaplaty" token, so only recipients
            // registered for a string with that token react.
            DevExpress.Mvvm.Messenger.Default.Send("KotrahentGrupaCollectionView", "ShowWezwanieDoZaplaty");
        }



        #endregion

        /// <summary>
        /// Base loading runs first, so the legacy import prompt and the KSeF timer start only after
        /// the base OnLoaded has completed.
        /// </summary>
        public override void OnLoaded()
        {
            App.LogStartup("FakturaDBContextViewModel.OnLoaded: enter.");
            base.OnLoaded();
            App.LogStartup("FakturaDBContextViewModel.OnLoaded: po base.OnLoaded.");
            TrySuggestLegacyImportOnStartup();
            StartKSeFAutoRefreshTimer();
            App.LogStartup("FakturaDBContextViewModel.OnLoaded: exit.");
        }
    }
}
