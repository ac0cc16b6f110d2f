/*
 * Backs the document list screen: it loads Dokument entities through the unit of work's Dokumenty
 * repository and narrows them by a tree of document types, predefined category and time filters,
 * payment flags and counterparty search messages. The constructor wires commands, child view
 * models and Messenger subscriptions, builds the tree, and then restores the saved multi-select
 * types onto it. Multi-select state lives in WybraneTypy, which is loaded lazily from user
 * settings and written back as a comma-separated string on each toggle or clear. Most
 * filter-affecting setters and handlers end by calling FiltryChange. The category filters read
 * GlobalVar.KategoriaDok when the query runs, so code that applies them sets that global first.
 */
#region Using Directives
using System;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using Desktop2;
using Desktop2.Helpers;
using Desktop2.Views.Common;
using System.Linq.Expressions;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Ribbon;
using System.ComponentModel;
using Desktop2.Importing;
#endregion

// ReSharper disable once CheckNamespace
namespace Desktop2.ViewModels
{
    public partial class DokumentCollectionViewModel : CollectionViewModel<Dokument, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Factory entry point, since the constructor is protected. ViewModelSource.Create builds a
        /// DevExpress POCO proxy, which adds change notification to the virtual properties and
        /// generates commands from public methods such as Szybka.
        /// </summary>
        public static DokumentCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new DokumentCollectionViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// Three localized choices for the counterparty role; the KontrahentRole property holds one
        /// of these strings.
        /// </summary>
        public List<string> KontrahentRoleOptions { get; } = new List<string>
        {
            Properties.Resources.DokumentCollection_KontrahentRoleWszystkie,
            Properties.Resources.DokumentCollection_KontrahentRoleNabywca,
            Properties.Resources.DokumentCollection_KontrahentRoleOdbiorca
        };
        /// <summary>
        /// Starts on the Nabywca entry from KontrahentRoleOptions rather than the first entry in
        /// the list.
        /// </summary>
        private string _kontrahentRole = Properties.Resources.DokumentCollection_KontrahentRoleNabywca;
        /// <summary>
        /// Read from application settings once, when the instance is created; later changes to the
        /// setting do not reach an existing instance.
        /// </summary>
        private bool _wgDatyZakonczenia = Desktop2.Properties.Settings.Default.ListaDokWgDatyZakonczenia;
        private bool _przeliczone = Desktop2.Properties.Settings.Default.ListaDokPrzeliczone;
        /// <summary>
        /// Inverted on purpose: the setting stores "with separator" and this field stores "without
        /// separator", so a true setting gives false here.
        /// </summary>
        private bool _bezSeparatora = !Desktop2.Properties.Settings.Default.ListaDokZSeparatorem;

        /// <summary>
        /// A null factory falls back to UnitOfWorkSource.GetUnitOfWorkFactory(); x =&gt;
        /// x.Dokumenty tells the base class which repository to list.
        /// </summary>
        protected DokumentCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) :
            base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Dokumenty)
        {
            // The search command passes its SelectKotrahentMessage parameter directly to
            // OnShowDialogCommandExecute.
            WyszukajCommand = new DelegateCommand<SelectKotrahentMessage>(OnShowDialogCommandExecute);

            WyszukiwarkaDokViewModel = new WyszukiwarkaDokViewModel();

            ImportCommand = new DelegateCommand(OnShowImportCommand);
            DokumentyImportViewModel = new DokumentyImportViewModel();
            SendMailViewModel = new SendMailViewModel();
            SelectedEntities = new ObservableCollection<Dokument>();

            // A string message sent with the "ShowWyszukaj" token opens the search dialog; the
            // string payload is ignored and null is passed on.
            Messenger.Default.Register<string>(this, "ShowWyszukaj", x =>
            {
                OnShowDialogCommandExecute(null);
            });

            // The search dialog view model sends itself under this token, and its settings are
            // then applied as a filter.
            Messenger.Default.Register<WyszukiwarkaDokViewModel>(this, "ZastosujFiltrWyszukiwania", k =>
            {
                ZastosujFiltrWyszukiwania(k);
            });

            // These two registrations have no token, so every SelectKotrahentMessage and
            // NewDokumentCreate sent through Messenger.Default reaches this instance.
            Messenger.Default.Register<SelectKotrahentMessage>(this, x => { onShowKotrahent(x); });
            Messenger.Default.Register<NewDokumentCreate>(this, x => { OnAddNewDokument(x); });

            // Drzewo dokumentów
            TreeNodes = BuildTreeNodes();
            // Must run after BuildTreeNodes because it walks TreeNodes. Its first read of
            // WybraneTypy also loads the saved selection from settings.
            PrzywrocZaznaczenieZSettings();

            // Automatyczna synchronizacja folderu FKT z poziomu listy dokumentów
            try { FktSyncService.SyncFolderIfFktMode(CreateUnitOfWork()); }
            catch { /* ignorujemy */ }
        }

        /// <summary>Drzewo dokumentów wyświetlane po lewej stronie listy.</summary>
        public List<DokumentTreeNode> TreeNodes { get; private set; }

        /// <summary>Wywoływane z code-behind gdy użytkownik kliknie węzeł drzewa.</summary>
        public void OnTreeNodeSelected(DokumentTreeNode node)
        {
            // In multi-select mode a click does not change the single selected node; checkbox
            // toggles go through PrzelaczWybor instead.
            if (TrybWyboruWielu)
                return;
            // The node is stored before FiltryChange runs.
            _selectedTreeNode = node;
            FiltryChange();
            RaiseMenuVisibilityChanged();
        }

        /// <summary>Tryb wyboru wielu węzłów w drzewie (CheckBox). Toggle – flaga, wyłączenie odznacza wszystko.</summary>
        public virtual bool TrybWyboruWielu
        {
            // Backed by the user setting rather than a field, so the value survives restarts and
            // every instance reads the same flag.
            get => Properties.Settings.Default.TrybWyboruWielu;
            set
            {
                // Returning early on an unchanged value skips a settings save, the change
                // notification and a filter rebuild.
                if (Properties.Settings.Default.TrybWyboruWielu == value) return;
                Properties.Settings.Default.TrybWyboruWielu = value;
                Properties.Settings.Default.Save();
                this.RaisePropertyChanged(x => x.TrybWyboruWielu);
                // On entering multi-select mode with nothing saved, the currently selected node is
                // checked if it has a document type. Category nodes and payment nodes have a null
                // TypEnum and are not checked.
                if (value)
                {
                    // Bez zapisanego zaznaczenia zaznaczamy typ bieżącego węzła (jeden raz przy przejściu w tryb wielu)
                    if ((WybraneTypy == null || WybraneTypy.Count == 0) && _selectedTreeNode?.TypEnum != null)
                        ZaznaczWezel(_selectedTreeNode, true);
                }
                else
                {
                    // Leaving multi-select mode unchecks every node and saves an empty selection,
                    // so the next switch into the mode starts fresh.
                    OdznaczWszystkieWezly();
                }
                // Runs whether the mode was switched on or off.
                FiltryChange();
            }
        }

        /// <summary>Lista typów zaznaczonych w trybie wielu. Wartość domyślna wczytana z ustawień.</summary>
        private HashSet<TypyDokumentowEnum> WybraneTypy
            => _wybraneTypy ?? (_wybraneTypy = WczytajWybraneTypyZSettings());

        /// <summary>
        /// Parses the comma-separated enum names kept in settings. Blank tokens are dropped by the
        /// split, tokens are trimmed, and names that do not parse are skipped. For example,
        /// "FVSprzedaz, Paragon,,Xyz" gives {FVSprzedaz, Paragon}.
        /// </summary>
        private HashSet<TypyDokumentowEnum> WczytajWybraneTypyZSettings()
        {
            var set = new HashSet<TypyDokumentowEnum>();
            string zapisane = Properties.Settings.Default.WybraneTypyDokumentow;
            // A missing or whitespace-only setting gives an empty set, which the rest of the class
            // treats as "nothing selected".
            if (string.IsNullOrWhiteSpace(zapisane)) return set;
            foreach (var t in zapisane.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                if (Enum.TryParse(t.Trim(), out TypyDokumentowEnum te)) set.Add(te);
            return set;
        }

        private void ZapiszWybraneTypyDoSettings()
        {
            // Writes the format that WczytajWybraneTypyZSettings reads. For example, {FVSprzedaz,
            // Paragon} becomes "FVSprzedaz,Paragon", and an empty set becomes an empty string.
            // HashSet enumeration order is not defined, so the stored order may differ from the
            // order the types were checked.
            Properties.Settings.Default.WybraneTypyDokumentow = string.Join(",", WybraneTypy.Select(t => t.ToString()));
            Properties.Settings.Default.Save();
        }

        /// <summary>Toggle stanu zaznaczenia dla węzła typu + przebudowa filtra.</summary>
        public void PrzelaczWybor(DokumentTreeNode node)
        {
            // Root nodes, the "all" category node and payment register nodes have no TypEnum and
            // cannot be toggled.
            if (node == null || node.TypEnum == null) return;
            // The new state is the opposite of the node's current IsWybrany value, so the checkbox
            // and the set stay in step.
            ZaznaczWezel(node, !node.IsWybrany);
            // Saved on every toggle, so the selection survives closing the view.
            ZapiszWybraneTypyDoSettings();
            FiltryChange();
            RaiseMenuVisibilityChanged();
        }

        /// <summary>
        /// Keeps the node's IsWybrany flag and WybraneTypy in agreement. Adding a type that is
        /// already present, or removing one that is absent, has no effect on the set.
        /// </summary>
        private void ZaznaczWezel(DokumentTreeNode node, bool zaznacz)
        {
            if (node?.TypEnum == null) return;
            node.IsWybrany = zaznacz;
            if (zaznacz) WybraneTypy.Add(node.TypEnum.Value);
            else WybraneTypy.Remove(node.TypEnum.Value);
        }

        private void OdznaczWszystkieWezly()
        {
            // Walks only the first level of children, which matches the depth that BuildTreeNodes
            // creates. Root nodes keep their own flag.
            foreach (var root in TreeNodes)
                foreach (var child in root.Children)
                    child.IsWybrany = false;
            // Clearing goes through the WybraneTypy property, so if nothing was loaded yet the
            // saved set is read first and then emptied.
            WybraneTypy.Clear();
            ZapiszWybraneTypyDoSettings();  // ← persystencja cleared
        }

        /// <summary>Po starcie widoków: jeśli zapisane zaznaczenie w ustawieniach → zsynchronizuj z węzłami drzewa.</summary>
        private void PrzywrocZaznaczenieZSettings()
        {
            // With nothing saved there are no checkboxes to restore.
            if (WybraneTypy.Count == 0) return;
            // Sets the node flags directly rather than through ZaznaczWezel, because the set
            // already contains these types and nothing needs saving.
            foreach (var root in TreeNodes)
                foreach (var child in root.Children)
                    if (child.TypEnum.HasValue && WybraneTypy.Contains(child.TypEnum.Value))
                        child.IsWybrany = true;
        }

        /// <summary>
        /// Builds three roots: the document lists with their document types plus one sales-category
        /// node, the orders category with four order types, and the payment register with
        /// unsettled, settled and by-counterparty nodes. The tree is one level deep, which the
        /// loops in OdznaczWszystkieWezly and PrzywrocZaznaczenieZSettings rely on. Each node sets
        /// at most one of TypEnum, KategoriaEnum or FilterRozliczone.
        /// </summary>
        private List<DokumentTreeNode> BuildTreeNodes()
        {
            return new List<DokumentTreeNode>
            {
                new DokumentTreeNode
                {
                    // This root has no type or category, so selecting it is not a type choice and
                    // PrzelaczWybor ignores it.
                    Name = Properties.Resources.DokumentCollection_TreeListyDokumentow, IsRoot = true,
                    Children = new List<DokumentTreeNode>
                    {
                        new DokumentTreeNode { Name = Properties.Resources.DokumentCollection_TreeFaktury,                    TypEnum = TypyDokumentowEnum.FVSprzedaz },
                        new DokumentTreeNode { Name = Properties.Resources.DokumentCollection_TreeFakturyMP,                  TypEnum = TypyDokumentowEnum.FVMP },
                        new DokumentTreeNode { Name = Properties.Resources.DokumentCollection_TreeFakturyRR,                  TypEnum = TypyDokumentowEnum.FRR },
                        new DokumentTreeNode { Name = Properties.Resources.DokumentCollection_TreeFakturyProForma,           TypEnum = TypyDokumentowEnum.FVProforma },
                        new DokumentTreeNode { Name = Properties.Resources.DokumentCollection_TreeCommercialInvoice,         TypEnum = TypyDokumentowEnum.CommercialInvoice },
                        new DokumentTreeNode { Name = Properties.Resources.DokumentCollection_TreeCommercialInvoiceProForma, TypEnum = TypyDokumentowEnum.CommercialInvoiceProforma },
                        new DokumentTreeNode { Name = Properties.Resources.DokumentCollection_TreeKorektyFaktur,              TypEnum = TypyDokumentowEnum.FKorekta },
                        new DokumentTreeNode { Name = Properties.Resources.DokumentCollection_TreeRachunki,                 TypEnum = TypyDokumentowEnum.Rachunek },
                        new DokumentTreeNode { Name = Properties.Resources.DokumentCollection_TreeParagony,                 TypEnum = TypyDokumentowEnum.Paragon },
                        new DokumentTreeNode { Name = Properties.Resources.DokumentCollection_TreeFakturyZakupu,            TypEnum = TypyDokumentowEnum.FVZakup },
                        new DokumentTreeNode { Name = Properties.Resources.DokumentCollection_TreeDowodyWewnetrzne,          TypEnum = TypyDokumentowEnum.DowodWewnetrzny },
                        new DokumentTreeNode { Name = Properties.Resources.DokumentCollection_TreeFakturaMarza,              TypEnum = TypyDokumentowEnum.Fmarza },
                        new DokumentTreeNode { Name = Properties.Resources.DokumentCollection_TreeFakturyWszystkie,          KategoriaEnum = KategorieDokumentowEnum.DokumentySprzedazowe },
                        new DokumentTreeNode { Name = Properties.Resources.DokumentCollection_TreeFakturyWewnetrzne,         TypEnum = TypyDokumentowEnum.Fwewnetrzna },
                        new DokumentTreeNode { Name = Properties.Resources.DokumentCollection_TreeFakturyEksportowe,         TypEnum = TypyDokumentowEnum.Feksportowa },
                        new DokumentTreeNode { Name = Properties.Resources.DokumentCollection_TreeFakturyZaliczkowe,        TypEnum = TypyDokumentowEnum.Fzaliczkowa },
                        new DokumentTreeNode { Name = Properties.Resources.DokumentCollection_TreeFakturyKoncowe,           TypEnum = TypyDokumentowEnum.Fkoncowa },
                        new DokumentTreeNode { Name = Properties.Resources.DokumentCollection_TreeFakturaZLOM,              TypEnum = TypyDokumentowEnum.FakturaZlom },
                        new DokumentTreeNode { Name = Properties.Resources.DokumentCollection_TreeRefaktury,                TypEnum = TypyDokumentowEnum.Refaktura },
                        new DokumentTreeNode { Name = Properties.Resources.EwidencjaVAT_WDT,                               TypEnum = TypyDokumentowEnum.FWDT },
                        new DokumentTreeNode { Name = Properties.Resources.EwidencjaVAT_WNT,                               TypEnum = TypyDokumentowEnum.FWNT },
                        new DokumentTreeNode { Name = Properties.Resources.DokumentCollection_TreeFakturaZbiorcza,           TypEnum = TypyDokumentowEnum.Fzbiorcza },
                        new DokumentTreeNode { Name = Properties.Resources.DokumentCollection_TreeRachunekZakupu,           TypEnum = TypyDokumentowEnum.RachunekZakupu },
                        new DokumentTreeNode { Name = Properties.Resources.DokumentCollection_TreeParagonZakupu,            TypEnum = TypyDokumentowEnum.ParagonZakupu },
                    }
                },
                new DokumentTreeNode
                {
                    Name = Properties.Resources.DokumentCollection_Zamowienia, KategoriaEnum = KategorieDokumentowEnum.DokumentyZamowienia,
                    Children = new List<DokumentTreeNode>
                    {
                        new DokumentTreeNode { Name = Properties.Resources.DokumentCollection_TreeZamowieniaOdKlientow,  TypEnum = TypyDokumentowEnum.ZamowienieOdKlienta },
                        new DokumentTreeNode { Name = Properties.Resources.DokumentCollection_TreeZamowieniaDlaDostawcow, TypEnum = TypyDokumentowEnum.ZamowienieDlaDostawcy },
                        new DokumentTreeNode { Name = Properties.Resources.DokumentCollection_TreeZleceniaWewnetrzne,      TypEnum = TypyDokumentowEnum.ZlecenieWewnetrzne },
                        new DokumentTreeNode { Name = Properties.Resources.DokumentCollection_TreeOferty,                 TypEnum = TypyDokumentowEnum.Oferta },
                    }
                },
                new DokumentTreeNode
                {
                    Name = Properties.Resources.DokumentCollection_TreeRejestrPlatnosci,
                    Children = new List<DokumentTreeNode>
                    {
                        new DokumentTreeNode { Name = Properties.Resources.DokumentCollection_TreeRejestrPlatnosciNierozliczonych, FilterRozliczone = false },
                        new DokumentTreeNode { Name = Properties.Resources.DokumentCollection_TreeRejestrPlatnosciRozliczonych,    FilterRozliczone = true },
                        new DokumentTreeNode { Name = Properties.Resources.DokumentCollection_TreeRejestrPlatnosciWgKontrahentow, IsRoot = true },
                    }
                }
            };
        }

        /// <summary>
        /// The node from the last single-selection click. It stays null until the first click and
        /// is also read when switching into multi-select mode.
        /// </summary>
        private DokumentTreeNode _selectedTreeNode;
        /// <summary>
        /// Backing field for WybraneTypy; it stays null until the property is first read.
        /// </summary>
        private HashSet<TypyDokumentowEnum> _wybraneTypy;

        /// <summary>
        /// Static, so the dialog mode flag and the results list are shared by every instance of
        /// this view model.
        /// </summary>
        public static bool IsDialogMode { get; set; }
        public static List<Dokument> DialogSelectionResults { get; set; }

        /// <summary>
        /// New documents are opened through the document service returned by
        /// GetDocumentServiceForNewDoc.
        /// </summary>
        public override void New() { New(GetDocumentServiceForNewDoc()); }

        /// <summary>
        /// Asks the user session whether this document type may be edited. A null entity or a
        /// document with no TypDokumentu skips the check and falls through to the base rule.
        /// </summary>
        public override bool CanEdit(Dokument projectionEntity)
        {
            if (projectionEntity?.TypDokumentu != null && !SesjaUzytkownika.MoznaEdytowac(projectionEntity.TypDokumentu.TypyDokumentowEnum))
                return false;
            return base.CanEdit(projectionEntity);
        }

        /// <summary>
        /// The same pattern as CanEdit, using the session's delete permission for the document
        /// type.
        /// </summary>
        public override bool CanDelete(Dokument projectionEntity)
        {
            if (projectionEntity?.TypDokumentu != null && !SesjaUzytkownika.MoznaUsunac(projectionEntity.TypDokumentu.TypyDokumentowEnum))
                return false;
            return base.CanDelete(projectionEntity);
        }

        /// <summary>
        /// Uses the document-specific service from DocumentServices for this view model. Both New
        /// and StartNewDokumentSzybki go through this method.
        /// </summary>
        protected override IDocumentManagerService GetDocumentServiceForNewDoc()
        {
            return DocumentServices.DlaDokumentu(this);
        }

        /// <summary>
        /// A plain property without a change notification. The setter calls FiltryChange even when
        /// the value does not change.
        /// </summary>
        public bool IsInneSposZaplaty
        {
            get => _isInneSposZaplaty;
            set
            {
                _isInneSposZaplaty = value;
                FiltryChange();
            }
        }
        private bool _isInneSposZaplaty = false;

        /// <summary>
        /// Same pattern as IsInneSposZaplaty: it stores the value and calls FiltryChange on every
        /// set.
        /// </summary>
        public bool IsSplitPayment
        {
            get => _isSplitPayment;
            set
            {
                _isSplitPayment = value;
                FiltryChange();
            }
        }
        private bool _isSplitPayment = false;

        /// <summary>
        /// Same pattern: it stores one of the KontrahentRoleOptions strings and calls FiltryChange.
        /// </summary>
        public string KontrahentRole
        {
            get => _kontrahentRole;
            set
            {
                _kontrahentRole = value;
                FiltryChange();
            }
        }

        /// <summary>
        /// Virtual, so the POCO proxy made by Create adds a change notification to it.
        /// </summary>
        public virtual bool KSeFSelectedOnly { get; set; }

        /// <summary>
        /// Static fields captured by the time filter expressions below. Their values are read when
        /// a filter runs, not when the array is built, and each is default(DateTime) until
        /// something assigns it.
        /// </summary>
        private static DateTime poprzedniMiesiac;
        private static DateTime startOfWeek;
        private static DateTime endOfWeek;

        /// <summary>
        /// Each lambda reads DateTime.Today or DateTime.Now when the filter runs. The rolling
        /// windows start at the current time of day, not at midnight. For example, at 15:00 on day
        /// 10 of a month, Last 7 Days matches registrations from 15:00 on day 4, because
        /// AddDays(-6) is applied to Now.
        /// </summary>
        private static readonly IEnumerable<FilterExpressionInfo<Dokument>> filtersTime = new[]
  {
    new FilterExpressionInfo<Dokument>(Properties.Resources.DokumentCollection_Time_Dziś, (Expression<Func<Dokument, bool>>)(_ => _.DataRejestracji >= DateTime.Today && _.DataRejestracji < DateTime.Today.AddDays(1))),
    new FilterExpressionInfo<Dokument>(Properties.Resources.DokumentCollection_Time_Wczoraj, (Expression<Func<Dokument, bool>>)(_ => _.DataRejestracji >= DateTime.Today.AddDays(-1) && _.DataRejestracji < DateTime.Today)),
    new FilterExpressionInfo<Dokument>(Properties.Resources.DokumentCollection_Time_Week, (Expression<Func<Dokument, bool>>) (_ => (_.DataRejestracji >=  startOfWeek) && (_.DataRejestracji <= endOfWeek))),
    new FilterExpressionInfo<Dokument>(Properties.Resources.DokumentCollection_Time_Month, (Expression<Func<Dokument, bool>>) (_ => (_.DataRejestracji >=  new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1)) && (_.DataRejestracji <= new DateTime(DateTime.Now.Year, DateTime.Now.Month, System.DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month))))),
    new FilterExpressionInfo<Dokument>(Properties.Resources.DokumentCollection_Time_Year, (Expression<Func<Dokument, bool>>)(_ => _.DataRejestracji.Value.Year == DateTime.Now.Year)),
    new FilterExpressionInfo<Dokument>(Properties.Resources.DokumentCollection_Time_Last_Month, (Expression<Func<Dokument, bool>>) (_ => (_.DataRejestracji >=  poprzedniMiesiac.AddDays((double) -(DateTime.Now.Day - 1))) && (_.DataRejestracji <= new DateTime(poprzedniMiesiac.Year, poprzedniMiesiac.Month, System.DateTime.DaysInMonth(poprzedniMiesiac.Year, poprzedniMiesiac.Month))))),
    new FilterExpressionInfo<Dokument>(Properties.Resources.DokumentCollection_Time_Last_Year, (Expression<Func<Dokument, bool>>)(_ => _.DataRejestracji.Value.Year == DateTime.Now.AddYears(-1).Year)),
    new FilterExpressionInfo<Dokument>(Properties.Resources.DokumentCollection_Time_Last7Days, (Expression<Func<Dokument, bool>>) (_ => _.DataRejestracji >= DateTime.Now.AddDays(-6))),
    new FilterExpressionInfo<Dokument>(Properties.Resources.DokumentCollection_Time_Last30Days, (Expression<Func<Dokument, bool>>) (_ => _.DataRejestracji >= DateTime.Now.AddDays(-29))),
    new FilterExpressionInfo<Dokument>(Properties.Resources.DokumentCollection_Time_Last60Days, (Expression<Func<Dokument, bool>>) (_ => _.DataRejestracji >= DateTime.Now.AddDays(-59))),
    new FilterExpressionInfo<Dokument>(Properties.Resources.DokumentCollection_Time_Last90Days, (Expression<Func<Dokument, bool>>) (_ => _.DataRejestracji >= DateTime.Now.AddDays(-89))),
    new FilterExpressionInfo<Dokument>(Properties.Resources.DokumentCollection_Time_ThisYearToDate, (Expression<Func<Dokument, bool>>) (_ => (_.DataRejestracji <= DateTime.Now) && (_.DataRejestracji >= new DateTime(DateTime.Now.Year, 1, 1))))
  };

        private DateTime? _DataOd;
        private DateTime? _DataDo;

        public int? _SelectedTyp = null;

        /// <summary>
        /// Pozostałe is defined by exclusion, so a new document type must be added to its list or
        /// it will show up under Pozostałe. Wszystkie reads GlobalVar.KategoriaDok at query time
        /// and also drops category 0. Its third argument, though, is taken once at class load.
        /// Sprzedaż, Zakup and Zamówienia (Custom) list the category GlobalVar.KategoriaDok holds
        /// when the query runs; their callers set it just before.
        /// </summary>
        static readonly IEnumerable<FilterExpressionInfo<Dokument>> filters = new[]
        {
            new FilterExpressionInfo<Dokument>(Properties.Resources.DokumentCollection_Sprzedaz, (Expression<Func<Dokument, bool>>)(x => x.TypDokumentu.KategoriaDokumentow.KategorieDokumentowEnum == GlobalVar.KategoriaDok), "Sprzedaz", CriteriaOperatorType.Custom),
        new FilterExpressionInfo<Dokument>(Properties.Resources.DokumentCollection_Zakup, (Expression<Func<Dokument, bool>>)(x => x.TypDokumentu.KategoriaDokumentow.KategorieDokumentowEnum == GlobalVar.KategoriaDok), "", CriteriaOperatorType.Custom),
        new FilterExpressionInfo<Dokument>(Properties.Resources.DokumentCollection_Zamowienia, (Expression<Func<Dokument, bool>>)(x => x.TypDokumentu.KategoriaDokumentow.KategorieDokumentowEnum == GlobalVar.KategoriaDok), "", CriteriaOperatorType.Custom),
        new FilterExpressionInfo<Dokument>(Properties.Resources.DokumentCollection_Wszystkie, (Expression<Func<Dokument, bool>>)(x => x.KategoriaDokumentu != (int?)GlobalVar.KategoriaDok && x.KategoriaDokumentu != 0), GlobalVar.KategoriaDok.ToString() ?? ""),
        new FilterExpressionInfo<Dokument>(Properties.Resources.DokumentCollection_FakturyZaliczkowe, (Expression<Func<Dokument, bool>>)(x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Fzaliczkowa && x.KategoriaDokumentu == (int?)KategorieDokumentowEnum.DokumentySprzedazowe), "" ),
        new FilterExpressionInfo<Dokument>(Properties.Resources.DokumentCollection_FakturyKoncowe, (Expression<Func<Dokument, bool>>)(x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Fkoncowa), "" ),
        new FilterExpressionInfo<Dokument>(Properties.Resources.DokumentCollection_FakturaZLOM, (Expression<Func<Dokument, bool>>)(x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FakturaZlom), "" ),
        new FilterExpressionInfo<Dokument>(Properties.Resources.DokumentCollection_Pozostałe, (Expression<Func<Dokument, bool>>)(x => x.TypDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.FKorekta && x.TypDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.Rachunek && x.TypDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.RachunekZakupu && x.TypDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.Paragon && x.TypDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.Paragon && x.TypDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.ParagonZakupu && x.TypDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.ParagonZakupu && x.TypDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.FVSprzedaz && x.TypDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.FVZakup && x.TypDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.FVMP && x.TypDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.FVProforma && x.TypDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.FRR && x.TypDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.Feksportowa && x.TypDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.Fmarza && x.TypDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.Fwewnetrzna && x.TypDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.Fzbiorcza && x.TypDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.FWDT && x.TypDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.FWNT && x.TypDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.CommercialInvoice && x.TypDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.CommercialInvoiceProforma && x.TypDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.DowodWewnetrzny && x.TypDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.Refaktura), "" )
        };

        #region Commands

        /// <summary>
        /// Backing fields for command properties; none of them is assigned in the constructor.
        /// </summary>
        private ICommand _ChangeKategoriaCommand;
        private ICommand _SprzedazCheckCommand;
        private ICommand _ZakupCheckCommand;
        private ICommand _ZamowieniaCheckCommand;
        private ICommand _FiltryChangeCommand;
        private ICommand _DrukujPrzelewCommand;
        private ICommand _KlonujCommand;
        private ICommand _DrukujUpowaznienieCommand;

        private ICommand _KSeFRegenerujCommand;
        private ICommand _KSeFReimportZakupowychCommand;
        private ICommand _KSeFSyncCommand;
        private ICommand _WystawWZPZCommand;

        private ICommand _DrukujDokCommand;
        private ICommand _DrukujDuplikatCommand;
        private ICommand _DrukujKopieCommand;
        private ICommand _PodgladCommand;

        private ICommand _ZrobNoteCommand;

        private ICommand _ZrobKorekteCommand;
        private ICommand _ZrobKorekteZerujacaCommand;

        private ICommand _ProformaFakturaVATCommand;
        private ICommand _OfertaFakturaVATCommand;
        private ICommand _OfertaFakturaProCommand;
        private ICommand _ParagonFakturaVATCommand;
        private ICommand _ZamowienieParagonCommand;
        private ICommand _ZamowienieProFormaCommand;
        private ICommand _ZamowienieFakturaVATCommand;
        private ICommand _ZamowienieFakturaZakupuCommand;
        private ICommand _ZamowienieFakturaZaliczkowaCommand;

        private ICommand _ZaznaczJakoCommand;
        private ICommand _ZmienStatusZamowieniaCommand;

        private ICommand _ClipboardCommand;

        /// <summary>
        /// Nine column-name constants from DokumentManager, kept in a fixed order.
        /// </summary>
        private static readonly string[] ManualDokumentDefaultHeaders = new[]
        {
            FakturaData.DokumentManager.ConstNazwaKolumnyIlosc,
            FakturaData.DokumentManager.ConstNazwaKolumnyKodTowaru,
            FakturaData.DokumentManager.ConstNazwaKolumnyCena,
            FakturaData.DokumentManager.ConstNazwaKolumnyCenaNetto,
            FakturaData.DokumentManager.ConstNazwaKolumnyVAT,
            FakturaData.DokumentManager.ConstNazwaKolumnyNetto,
            FakturaData.DokumentManager.ConstNazwaKolumnyWartoscNetto,
            FakturaData.DokumentManager.ConstNazwaKolumnyBrutto,
            FakturaData.DokumentManager.ConstNazwaKolumnyWartoscBrutto,
        };

        #endregion

        /// <summary>
        /// Routes a NewDokumentCreate message: a quick-sale message goes to the quick sales form,
        /// and any other message starts a document of the type it carries.
        /// </summary>
        private void OnAddNewDokument(NewDokumentCreate typ)
        {
            if (!typ.isSzybkaSprzedaz)
                StartNewDokument(typ.TypDokumentu);
            else
                StartNewDokumentSzybki();
        }

        /// <summary>
        /// A public void method, so the POCO proxy exposes it as SzybkaCommand.
        /// </summary>
        public virtual void Szybka()
        {
            StartNewDokumentSzybki();
        }

        private void StartNewDokumentSzybki()
        {
            // Without a document service no document can be opened, so the method stops before it
            // touches any global state.
            IDocumentManagerService docService = GetDocumentServiceForNewDoc();
            if (docService is null)
                return;
            // The global category is set before the selection is built, so it stays changed even
            // if the selection then comes back null.
            GlobalVar.KategoriaDok = KategorieDokumentowEnum.DokumentySprzedazowe; // zawsze Sprzedaż, ignoruj filtr aktywny w grid
            // A null selection means there are no usable defaults, and no document is opened.
            NewDokumentSelectionOptions selection = CreateSelectionFromDefaults(KategorieDokumentowEnum.DokumentySprzedazowe);
            if (selection == null)
                return;
            // Both the selection and the global flag mark quick mode, matching what the ribbon
            // path does.
            selection.IsSzybkieWystawianie = true;
            GlobalVar.CzyNowyDokumentTrybSzybki = true; // ujednolicenie z ribbonem (OnNewDocument)
            // A fresh object used only as the parameter for ShowNewEntityDocument.
            object param = new object();
            // The callback copies the chosen defaults onto the newly created entity.
            docService.ShowNewEntityDocument<Dokument>(param, (Action<Dokument>)(dok => ApplySelectionToDokument(dok, selection)));
        }
        /// <summary>
        /// Starts from the category filter that matches GlobalVar.KategoriaDok, looked up in
        /// Filters by display name. If the category is none of the three, the current
        /// FilterExpression is kept and the extra conditions are added to it.
        /// </summary>
        private void onShowKotrahent(SelectKotrahentMessage msg)
        {
            if (GlobalVar.KategoriaDok == KategorieDokumentowEnum.DokumentySprzedazowe)
                FilterExpression = Filters.Where(x => x.DisplayName == Properties.Resources.DokumentCollection_Sprzedaz).FirstOrDefault().Expression;

            if (GlobalVar.KategoriaDok == KategorieDokumentowEnum.DokumentyZakupowe)
                FilterExpression = Filters.Where(x => x.DisplayName == Properties.Resources.DokumentCollection_Zakup).FirstOrDefault().Expression;

            if (GlobalVar.KategoriaDok == KategorieDokumentowEnum.DokumentyZamowienia)
                FilterExpression = Filters.Where(x => x.DisplayName == Properties.Resources.DokumentCollection_Zamowienia).FirstOrDefault().Expression;


            // Holds the extra conditions that are combined with the category expression one at a
            // time.
            List<Expression<Func<Dokument, bool>>> lekspres = new List<Expression<Func<Dokument, bool>>>();

            // The settlement condition applies only when Wszystkie is false. A Rozliczone value of
            // true matches documents with nothing left to pay (Pozostalo == 0); any other value
            // matches documents with an amount outstanding.
            if (msg.Wszystkie == false)
            {
                if (msg.Rozliczone == true)
                {
                    // The FilterExpressionInfo is built only to take its Expression; the "Nazwa"
                    // display name is not used here.
                    var Wyrażenie_Rozliczone = new FilterExpressionInfo<Dokument>("Nazwa", (Expression<Func<Dokument, bool>>)(x => x.Pozostalo == 0m));
                    lekspres.Add(Wyrażenie_Rozliczone.Expression);
                }

                else
                {
                    var Wyrażenie_Nierozliczone = new FilterExpressionInfo<Dokument>("Nazwa", (Expression<Func<Dokument, bool>>)(x => x.Pozostalo != 0m));
                    lekspres.Add(Wyrażenie_Nierozliczone.Expression);
                }
            }
            // Matches documents by the counterparty's Name. msg is captured in the closure, so its
            // Name is read when the query runs.
            if (msg.Kotrahent != null)
            {
                var Wyrażenie_Kotrahent = new FilterExpressionInfo<Dokument>("Nazwa", (Expression<Func<Dokument, bool>>)(x => x.Kotrahent.Name == msg.Kotrahent.Name));
                lekspres.Add(Wyrażenie_Kotrahent.Expression);
            }

            // The accumulator begins as the category expression and grows by one AndAlso per
            // condition.
            var WyrażenieKategoria = FilterExpression;

            // Expression parameters are matched by identity, so the visitor is given both
            // parameters so the accumulated body can refer to the same parameter as lekspres[i].
            // Example: category C with Rozliczone true and a counterparty gives C && Pozostalo ==
            // 0 && Kotrahent.Name == name. With no conditions, the category expression is assigned
            // back unchanged.
            for (int i = 0; i < lekspres.Count; i++)
            {
                var visitor = new SwapVisitor(WyrażenieKategoria.Parameters[0], lekspres[i].Parameters[0]);

                var exprBody = visitor.Visit(WyrażenieKategoria.Body);
                WyrażenieKategoria = System.Linq.Expressions.Expression.Lambda<Func<Dokument, bool>>(System.Linq.Expressions.Expression.AndAlso(exprBody, lekspres[i].Body), lekspres[i].Parameters);
            }

            // Assigning the combined lambda replaces any filter that was applied before.
            FilterExpression = WyrażenieKategoria;
        }
        /// <summary>
        /// Resolves the dialog service registered under the "Import" key on each access. DevExpress
        /// GetRequiredService throws if no such service is registered.
        /// </summary>
        protected IDialogService DialogServiceImport => this.GetRequiredService<IDialogService>("Import");

        /// <summary>
        /// Bound to OnShowImportCommand in the constructor.
        /// </summary>
        public ICommand ImportCommand { get; private set; }
        /// <summary>
        /// The same instance is reused for every import dialog, so options chosen earlier are still
        /// set when the dialog opens again.
        /// </summary>
        protected DokumentyImportViewModel DokumentyImportViewModel { get; private set; }
        /// <summary>
        /// Shows the import dialog with an accept button and a cancel button. The import runs only
        /// when the dialog returns the accept command itself, compared by reference, so Cancel or
        /// closing the window imports nothing.
        /// </summary>
        private void OnShowImportCommand()
        {
            if (this.DokumentyImportViewModel == null)
                this.DokumentyImportViewModel = new DokumentyImportViewModel();

            // The accept button's command does nothing and can always execute; its only role is to
            // be the object the dialog returns.
            UICommand id = new UICommand
            {
                Caption = Desktop2.Views.Common.AkceleratorHelper.CaptionAkceptacji(Properties.Resources.Importuj),
                Command = new DelegateCommand<CancelEventArgs>(x =>
                {
                }, x => true),
                IsCancel = false,
                IsDefault = true
            };
            // Only the cancel button carries an Id (MessageBoxResult.Cancel); the accept button is
            // told apart by reference.
            UICommand na = new UICommand
            {
                Id = MessageBoxResult.Cancel,
                Caption = Properties.Resources.Anuluj,
                IsCancel = true,
                IsDefault = false
            };
            // After the dialog is accepted, the option and the supplementary-files flag chosen in
            // the dialog view model are passed to ImportDokumentyByOption.
            if (this.DialogServiceImport.ShowDialog(new List<UICommand>()
      {
        id,
        na
      }, Properties.Resources.DokumentCollection_ImportListyFirm, this.DokumentyImportViewModel) == id)
                this.ImportDokumentyByOption(this.DokumentyImportViewModel.CurrentOption, this.DokumentyImportViewModel.ImportSupplementaryFiles);
        }
    }
}
