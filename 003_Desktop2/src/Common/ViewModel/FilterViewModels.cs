/*
 * Drives the shell's module navigation and opens each module's view as a document. A subclass
 * supplies the module list, and navigation arrives as messenger messages, either a module token or
 * a string token mapped to a module by document type or title. Picking a module goes through
 * SelectedModule, whose change handler updates a usage counter in settings and then runs the
 * module's action, opens a new-entity editor or shows its document. Tab switches in the document
 * service flow back through ActiveModule into SelectedModule, and a flag stops that round trip
 * from navigating again. A thin entities base class ends the file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using Desktop2.Common.DataModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;

namespace Desktop2.Common.ViewModel {
    /// <summary>
    /// Shell view model holding the navigable modules; the tabbed or windowed document service
    /// shows full views, and a workspace service holds pinned peek lists.
    /// </summary>
    public abstract class DocumentsViewModel<TModule, TUnitOfWork>
        where TModule: ModuleDescription<TModule>
        where TUnitOfWork: IUnitOfWork
    {
        /// <summary>
        /// Kept so peek view model factories and CreateUnitOfWork can open units of work for the
        /// concrete unit-of-work type.
        /// </summary>
        protected readonly IUnitOfWorkFactory<TUnitOfWork> unitOfWorkFactory;
        /// <summary>
        /// True only while OnActiveDocumentChanged assigns ActiveModule, so the SelectedModule
        /// change it causes skips counting and navigation for a document that is already active.
        /// </summary>
        bool documentChanging;

        /// <summary>
        /// Called from the base constructor, so an override runs before the subclass constructor
        /// body and cannot rely on fields that body assigns.
        /// </summary>
        protected abstract TModule[] CreateModules();

        protected DocumentsViewModel(IUnitOfWorkFactory<TUnitOfWork> unitOfWorkFactory) {
            this.unitOfWorkFactory = unitOfWorkFactory;
            Modules = CreateModules().ToArray();
            foreach(TModule module in Modules) {
                // The module itself is the token, so a NavigateMessage sent with a given module
                // reaches only that module's handler and shows it.
                Messenger.Default.Register<NavigateMessage<TModule>>(this, module, x => {
                    Show(x.Token);
                });
            }
            // Each string token ignores the message text and looks a module up by document type;
            // if no module has that type, NavigateTo receives null and nothing happens.
            Messenger.Default.Register<string>(this, "ShowCollectionView", x => ShowByType("KotrahentGrupaCollectionView"));
            Messenger.Default.Register<string>(this, "ShowJednostki", x => ShowByType("JednostkaMiaryCollectionView"));
            Messenger.Default.Register<string>(this, "ShowListaKont", x => ShowByType("KontoBankoweCollectionView"));
            Messenger.Default.Register<string>(this, "ShowFormyPlatnosci", x => ShowByType("FormaPlatnosciCollectionView"));
            Messenger.Default.Register<string>(this, "ShowUzytkownicy", x => ShowByType("UzytkownikCollectionView"));
            Messenger.Default.Register<string>(this, "ShowWaluty", x => ShowByType("WalutaCollectionView"));
            Messenger.Default.Register<string>(this, "ShowStawki", x => ShowByType("StawkaVATCollectionView"));
            Messenger.Default.Register<string>(this, "ShowTerminyZaplaty", x => ShowByType("TerminZaplatyCollectionView"));
            Messenger.Default.Register<string>(this, "ShowNumeracje", x => ShowByType("NumeracjaCollectionView"));
            Messenger.Default.Register<string>(this, "ShowTlumaczenia", x => ShowByType("WygladDokumentuView"));
            Messenger.Default.Register<string>(this, "ShowKotrahenci", x => ShowByType("KotrahentCollectionView"));
            Messenger.Default.Register<string>(this, "ShowTowaryiUslugi", x => ShowByType("TowarCollectionView"));
            Messenger.Default.Register<string>(this, "ShowDokumentyMagazynowe", x => ShowByType("DokumentMagCollectionView"));
            Messenger.Default.Register<string>(this, "ShowDokumenty", x => ShowByType("DokumentCollectionView"));
            Messenger.Default.Register<string>(this, "ShowDokumentyKasowe", x => ShowByType("DokumentKasowyCollectionView"));
            Messenger.Default.Register<string>(this, "ShowTowarGroups", x => ShowByType("GrupaTowarowCollectionView"));
            Messenger.Default.Register<string>(this, "ShowMagazynCollection", x => ShowByType("MagazynCollectionView"));
            Messenger.Default.Register<string>(this, "ShowNotaKorygujaca", x => ShowByType("NotaKorygujacaCollectionView"));
            Messenger.Default.Register<string>(this, "ShowNotaOdsetkowa", x => ShowByType("NotaOdsetkowaCollectionView"));
            // This token and the two "ShowNew..." tokens resolve by module title rather than by
            // document type.
            Messenger.Default.Register<string>(this, "ShowDokDlaKPiR", x => ShowByTitle("Noty Korygujące"));
            Messenger.Default.Register<string>(this, "ShowDokumentyMag", x => ShowByType("DokumentMagCollectionView"));
            Messenger.Default.Register<string>(this, "ShowOrganizator", x => ShowByType("AppointmentCollectionView"));
            Messenger.Default.Register<string>(this, "ShowWyglad", x => ShowByType("WygladDokumentuView"));
            Messenger.Default.Register<string>(this, "ShowWeryfikator", x => ShowByType("WeryfikatorView"));
            Messenger.Default.Register<string>(this, "ShowKalkulatorOdsetkowy", x => ShowByType("KalkulatorOdsetkowy"));
            Messenger.Default.Register<string>(this, "ShowEtykiety", x => ShowByType("EtykietyView"));
            Messenger.Default.Register<string>(this, "ShowKodyKreskowe", x => ShowByType("KodyKreskoweView"));
            Messenger.Default.Register<string>(this, "ShowKoperty", x => ShowByType("AdresowanieKopertView2"));
            Messenger.Default.Register<string>(this, "ShowRejestrPlatnosci", x => ShowByType("RejestrPlatnosciView"));
            Messenger.Default.Register<string>(this, "ShowTerminyPlatnosci", x => ShowByType("TerminyPlatnosciView"));
            Messenger.Default.Register<string>(this, "ShowRaportSprzedazy", x => ShowByType("PozycjaDokumentuCollectionView"));
            Messenger.Default.Register<string>(this, "ShowEwidencjaVAT", x => ShowByType("EwidencjaVATView"));
            Messenger.Default.Register<string>(this, "ShowRaportKasowy", x => ShowByType("DokumentKasowyCollectionView"));
            Messenger.Default.Register<string>(this, "ShowRejestrPrzelewow", x => ShowByType("PrzelewUSCollectionView"));
            Messenger.Default.Register<string>(this, "ShowKPiR", x => ShowByType("KPiRCollectionView"));
            Messenger.Default.Register<string>(this, "ShowKilometrowka", x => ShowByType("KiloCollectionView"));
            Messenger.Default.Register<string>(this, "ShowDrukSeryjnyFaktur", x => ShowByType("DrukSeryjnyFakturView"));
            Messenger.Default.Register<string>(this, "ShowCykliczne", x => ShowByType("FakturaCyklicznaCollectionView"));
            Messenger.Default.Register<string>(this, "ShowRaportProgramu", x => ShowByType("LogCollectionView"));
            Messenger.Default.Register<string>(this, "ShowRejestrPrzelewow", x => ShowByType("PrzelewUSCollectionView"));
            Messenger.Default.Register<string>(this, "ShowPrzesylkaPobraniowa", x => ShowByType("PrzesylkaPobraniowaView"));
            Messenger.Default.Register<string>(this, "ShowUmowy", x => ShowByType("UmowaKupnaSprzedazyCollectionView"));
            Messenger.Default.Register<string>(this, "ShowWezwanieDoZaplaty", x => ShowByType("WezwanieDoZaplatyCollectionView"));
            Messenger.Default.Register<string>(this, "ShowListy", x => ShowByType("AdresowanieListuView"));
            Messenger.Default.Register<string>(this, "ShowSklepy", x => ShowByType("SklepyView"));
            Messenger.Default.Register<string>(this, "ShowNewSprzedaz", x => ShowByTitle("Nowy dokument sprzedaży"));
            Messenger.Default.Register<string>(this, "ShowNewZakup", x => ShowByTitle("Nowy dokument zakupu"));
            Messenger.Default.Register<string>(this, "ShowStatystyki", x => ShowByType("StatystykiView"));
            Messenger.Default.Register<string>(this, "ShowAnalizaZysku", x => ShowByType("AnalizaZyskuView"));
            Messenger.Default.Register<string>(this, "ShowStanyMagazynowe", x => ShowByType("StanMagazynowyCollectionView"));
            // Opens no document: a temporary towar list view model runs SpisZNatury and is then
            // unregistered, so it receives no further messages.
            Messenger.Default.Register<string>(this, "ShowSpisZNatury", x => { var towary = Desktop2.ViewModels.TowarCollectionViewModel.Create(); towary.SpisZNatury(); Messenger.Default.Unregister(towary); });
            Messenger.Default.Register<string>(this, "ShowPrzychodyZaplaty", x => ShowByType("PrzychodyZaplatyView"));
            Messenger.Default.Register<string>(this, "ShowDruczekNadania", x => ShowByType("DruczekNadaniaView"));
            Messenger.Default.Register<string>(this, "ShowKsiazkaNadawcza", x => ShowByType("KsiazkaNadawczaView"));
            Messenger.Default.Register<string>(this, "ShowKwotyPobrania", x => ShowByType("KwotyPobraniaView"));
            Messenger.Default.Register<string>(this, "ShowZUS", x => ShowByType("SkladkaZUSCollectionView"));
            Messenger.Default.Register<string>(this, "ShowSamochody", x => ShowByType("SamochodCollectionView"));
            Messenger.Default.Register<string>(this, "ShowWydatkiKilometrowki", x => ShowByType("KilometrowkaWydatekCollectionView"));
            Messenger.Default.Register<string>(this, "ShowPrzejazdy", x => ShowByType("PrzejazdCollectionView"));
            Messenger.Default.Register<string>(this, "ShowUproszczonyRejestr", x => ShowByType("UproszczonyRejestrSprzedazyCollectionView"));
            Messenger.Default.Register<string>(this, "ShowNotaObciazeniowa", x => ShowByType("NotaObciazeniowaCollectionView"));
            Messenger.Default.Register<string>(this, "ShowDeklaracjaVIUD", x => ShowByType("DeklaracjaVIUDCollectionView"));
        }
        public TModule[] Modules { get; private set; }
        /// <summary>
        /// Virtual so that DevExpress POCO generation can call OnSelectedModuleChanged when the
        /// value changes.
        /// </summary>
        public virtual TModule SelectedModule { get; set; }
        /// <summary>
        /// Set from the document service's active-document event; its change handler copies it into
        /// SelectedModule.
        /// </summary>
        public virtual TModule ActiveModule { get; protected set; }

        /// <summary>
        /// Broadcasts one SaveAllMessage to every recipient registered for that type.
        /// </summary>
        public void SaveAll() {
            Messenger.Default.Send(new SaveAllMessage());
        }

        public void OnClosing(CancelEventArgs cancelEventArgs) {
            // Hands the window's CancelEventArgs to the recipients of CloseAllMessage.
            Messenger.Default.Send(new CloseAllMessage(cancelEventArgs));
        }

        public virtual NavigationPaneVisibility NavigationPaneVisibility { get; set; }



        public void Show(TModule module) {
            CreateUnitOfWork();
            // A null module or a missing document service ends the call without showing anything.
            if(module == null || DocumentManagerService == null)
                return;
            // A restricted module is shown only to an admin; anyone else gets the no-permission
            // message.
            if(module.IsRestricted && !FakturaData.GlobalVar.isAdmin) {
                this.GetRequiredService<IMessageBoxService>().ShowMessage(Desktop2.Properties.Resources.Msg_BrakUprawnienOpcja);
                return;
            }
         

            // Example: with the setting on, type "TowarCollectionView" and a windowed service
            // present, the list opens in a window; a null type or "DashboardView" always goes to
            // the tabbed service.
            bool useWindowedListService = Properties.Settings.Default.OtwierajListyWOknie && (module.DocumentType != null && module.DocumentType != "DashboardView") && WindowedListaService != null;
            var svc = useWindowedListService ? WindowedListaService : DocumentManagerService;
            // The document is looked up by the module as its Id, so a second Show reuses the
            // existing document instead of creating another.
            svc.FindDocumentByIdOrCreate(module, x => CreateDocument(module, svc)).Show();
        }

        public void PinPeekCollectionView(TModule module) {
            // Needs the workspace service and a module that has a peek view model factory;
            // otherwise the call does nothing.
            if(WorkspaceDocumentManagerService == null || !CanPinPeekCollectionView(module))
                return;
            WorkspaceDocumentManagerService.FindDocumentByIdOrCreate(module, x => CreatePinnedPeekCollectionDocument(module)).Show();
        }

        /// <summary>Only a module with a list (a peek view model factory) can be pinned; a "NAV:" entry has none.</summary>
        public bool CanPinPeekCollectionView(TModule module) {
            return module != null && module.peekCollectionViewModelFactory != null;
        }

        public virtual void OnLoaded() {
            // IsLoaded gates OnSelectedModuleChanged, so selection changes before loading do not
            // navigate.
            IsLoaded = true;
            // Subscribing before showing the default module means its activation, if reported,
            // already updates ActiveModule and SelectedModule.
            DocumentManagerService.ActiveDocumentChanged += OnActiveDocumentChanged;
            Show(DefaultModule);
        }
        void OnActiveDocumentChanged(object sender, ActiveDocumentChangedEventArgs e) {
            documentChanging = true;
            // A document whose Id is not a TModule yields null here.
            ActiveModule = e.NewDocument != null ? e.NewDocument.Id as TModule : default(TModule);
            documentChanging = false;
        }



        protected IDocumentManagerService DocumentManagerService {
            // Prefers the service registered as "tabbedService" and falls back to the unnamed
            // default service.
            get { return this.GetService<IDocumentManagerService>("tabbedService") ?? this.GetService<IDocumentManagerService>(); }
        }
        protected IDocumentManagerService WorkspaceDocumentManagerService {
            get { return this.GetService<IDocumentManagerService>("WorkspaceDocumentManagerService"); }
        }
        protected IDocumentManagerService WindowedListaService {
            get { return this.GetService<IDocumentManagerService>("windowedService"); }
        }
        protected virtual TModule DefaultModule {
            // First throws if no module has document type "DokumentCollectionView", so Modules
            // must contain one unless a subclass overrides this.
            get { return Modules.Where(x => x.DocumentType == "DokumentCollectionView").First(); }
        }
        protected bool IsLoaded {
            get; private set;
        }



        protected virtual void OnSelectedModuleChanged(TModule oldModule) {
            // Skips the work before loading, during a tab-driven change, and when the selection is
            // cleared.
            if(!IsLoaded || documentChanging || SelectedModule == null)
                return;

            #region Wodotryski

            var dict = new Dictionary<string, int>();

            // Entries have the form "title:count" and are split at the last colon, so "A:b:3"
            // gives key "A:b" and count 3.
            foreach (var item in Properties.Settings.Default.LicznikiModulow ?? new System.Collections.Specialized.StringCollection()) {
                if (!string.IsNullOrWhiteSpace(item)) {
                    var sep = item.LastIndexOf(':');
                    // An entry whose only colon is first or last is skipped, and a count that is
                    // not an integer reads as 0.
                    if (sep > 0 && sep != item.Length - 1) {
                        string key = item.Substring(0, sep);
                        int val;
                        if (!int.TryParse(item.Substring(sep + 1), out val))
                            val = 0;
                        // A later entry with the same title overwrites an earlier one.
                        dict[key] = val;
                    }
                }
            }

            // Zwiększ licznik dla wybranego modułu
            if (dict.ContainsKey(SelectedModule.ModuleTitle)) {
                // Only a title already stored is incremented; e.g. "Kontrahenci:5" becomes
                // "Kontrahenci:6", while an unlisted title stays uncounted.
                int newValue = dict[SelectedModule.ModuleTitle];
                dict[SelectedModule.ModuleTitle] = newValue + 1;
                if (Properties.Settings.Default.LicznikiModulow == null)
                    Properties.Settings.Default.LicznikiModulow = new System.Collections.Specialized.StringCollection();

                // The list is rebuilt from the dictionary, so skipped malformed entries and
                // duplicate titles disappear when settings are saved.
                Properties.Settings.Default.LicznikiModulow.Clear();
                foreach (var key in dict.Keys)
                    Properties.Settings.Default.LicznikiModulow.Add(key + ":" + dict[key]);
                Properties.Settings.Default.Save();
            }


            #endregion


            #region NavigateToModule

            // Navigation runs even when the counter was not updated.
            NawigujDoModulu(SelectedModule);

            #endregion
        }

        /// <summary>
        /// Modules route three ways: a NavAction runs and stops there; a module with an Entity
        /// opens a new-document editor; any other module is shown as a document.
        /// </summary>
        private void NawigujDoModulu(TModule module) {
            if(module.NavAction !=null) {
                module.NavAction();
                return;
            }
            // Only the two new-document titles act on an Entity; a module with any other title and
            // an Entity does nothing.
            if(module.Entity != null) {
                if(module.ModuleTitle == "Nowy dokument sprzedaży") {
                    // Passes InitSprzedaz so the global document category is set to sales
                    // documents.
                    DocumentServices.DlaDokumentu(this).ShowNewEntityDocument<FakturaData.Dokument>(
                        module.Entity,
                        InitSprzedaz, "");
                }
                else
                    if(module.ModuleTitle == "Nowy dokument zakupu") {
                    // Same as the sales case, but InitZakup sets the purchase category.
                    DocumentServices.DlaDokumentu(this).ShowNewEntityDocument<FakturaData.Dokument>(
                        module.Entity,
                        InitZakup, "");
                }
            }
            else
                Show(module);
        }
        void ShowByType(string documentType) {
            // The first module of that type is used; none gives null, which NavigateTo ignores.
            NavigateTo(Modules.Where(y => y.DocumentType == documentType).FirstOrDefault());
        }
        void ShowByTitle(string moduleTitle) {
            NavigateTo(Modules.Where(y => y.ModuleTitle == moduleTitle).FirstOrDefault());
        }
        public  void NavigateTo(TModule module) {
            if(module == null)
                return;
            // Assigning the module that is already selected is not a change, so navigation is
            // called directly to reopen it.
            if(SelectedModule == module) {
                NawigujDoModulu(module);
            }
            else
                SelectedModule = module;
        }
        void InitSprzedaz(FakturaData.Dokument dokument) {
            // The dokument argument is unused; only the global category changes.
            GlobalVar.KategoriaDok = FakturaData.KategorieDokumentowEnum.DokumentySprzedazowe;
        }
        void InitZakup(FakturaData.Dokument dokument) {
            GlobalVar.KategoriaDok = FakturaData.KategorieDokumentowEnum.DokumentyZakupowe;
        }



        protected virtual void OnActiveModuleChanged(TModule oldModule) {
            // Keeps the module selection in step with the active tab; documentChanging stops this
            // from navigating again.
            SelectedModule = ActiveModule;
        }
        IDocument CreateDocument(TModule module) {
            return CreateDocument(module, DocumentManagerService);
        }

        IDocument CreateDocument(TModule module, IDocumentManagerService service) {
            // Created with no parameter and this view model as parent, so the view can reach the
            // shell.
            IDocument document = service.CreateDocument(module.DocumentType, null, this);
            document.Title = GetModuleTitle(module);
            // Closing then keeps the document, and FindDocumentByIdOrCreate can find and show it
            // again.
            document.DestroyOnClose = false;
            return document;
        }

        /// <summary>
        /// Virtual so a subclass can give a tab a different title than the module title.
        /// </summary>
        protected virtual string GetModuleTitle(TModule module) {
            return module.ModuleTitle;
        }

        IDocument CreatePinnedPeekCollectionDocument(TModule module) {
            // The pinned document gets a fresh peek view model from the module, and its title does
            // not go through GetModuleTitle.
            IDocument document = WorkspaceDocumentManagerService.CreateDocument("PeekCollectionView", module.CreatePeekCollectionViewModel());
            document.Title = module.ModuleTitle;
            return document;
        }

        protected Func<TModule, object> GetPeekCollectionViewModelFactory<TEntity, TPrimaryKey>(Func<TUnitOfWork, IRepository<TEntity, TPrimaryKey>> getRepositoryFunc) where TEntity : class {
            // Each call of the returned function builds a new peek list for the given module over
            // a repository chosen from a unit of work, parented to this shell.
            return module => PeekCollectionViewModel<TModule, TEntity, TPrimaryKey, TUnitOfWork>.Create(module, unitOfWorkFactory, getRepositoryFunc).SetParentViewModel(this);
        }

        protected TUnitOfWork CreateUnitOfWork() {
            // Each call returns a new unit of work from the stored factory.
            return unitOfWorkFactory.CreateUnitOfWork();
        }
    }

    /// <summary>
    /// Adds nothing to its base; the constructor forwards the factory, repository selector and
    /// projection unchanged.
    /// </summary>
    public abstract class EntitiesViewModel<TEntity, TProjection, TUnitOfWork> : EntitiesViewModelBase<TEntity, TProjection, TUnitOfWork> where TEntity : class where TProjection : class where TUnitOfWork : IUnitOfWork {
        protected EntitiesViewModel(IUnitOfWorkFactory<TUnitOfWork> unitOfWorkFactory, Func<TUnitOfWork, IReadOnlyRepository<TEntity>> getRepositoryFunc, Func<IRepositoryQuery<TEntity>, IQueryable<TProjection>> projection) : base(unitOfWorkFactory, getRepositoryFunc, projection) { }
    }
}
