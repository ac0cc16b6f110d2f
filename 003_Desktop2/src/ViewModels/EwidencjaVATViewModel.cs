/*
 * Filters, totals, exports and bulk-edits the documents shown in the VAT register. Every filter
 * input, whether a type checkbox, a period, a date range, a currency, a settings flag or the
 * dialog search, is stored in a field. Its setter calls setFilterExpression, which rebuilds the
 * full predicate from all fields and combines the parts with AND. ObliczKwotyEwidencji and
 * ObliczKwotyEwidencjiPerStawka derive net, VAT and gross for one document and feed the clipboard
 * copy. Printing and the KIR and JPK exports use the current selection, or all visible rows when
 * nothing is selected. Bulk GTU, procedure and 50% VAT commands all go through
 * ZastosujDoZaznaczonych, which saves through a fresh unit of work and then refreshes.
 */
namespace Desktop2.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows.Input;
    using Desktop2.Common.DataModel;
    using Desktop2.FakturaDBContextDataModel;
    using Desktop2.Views.Common;
    using FakturaData;
    using DevExpress.Mvvm;
    using DevExpress.Mvvm.POCO;

    /// <summary>
    /// BuildOkresExpression turns each value into a date range. Wszystkie hits the default branch
    /// and adds no period restriction. As the first member, it is also the value of an unset
    /// _selectedOkres.
    /// </summary>
    public enum OkresEwidencji { Wszystkie, Dzisiaj, BiezacyTydzien, BiezacyMiesiac, BiezacyRok, PoprzedniMiesiac, BiezacyKwartal, PoprzedniKwartal, ZaDanyMiesiac, ZaDanyRok }

    /// <summary>
    /// CustomViewModel Documents
    /// </summary>
    public partial class EwidencjaVATViewModel
    {
        /// <summary>
        /// Created lazily by FiltryChangeCommand in the other part of this class.
        /// </summary>
        private ICommand _FiltryChangeCommand;
        private ICommand _DrukujEwidencjeCommand;
        /// <summary>
        /// Cache for FiltersWaluta. It is built once per instance, so currencies added to the
        /// database later appear only in a new instance.
        /// </summary>
        private IEnumerable<FilterExpressionInfo<Dokument>> _filtersWaluta;
        private Expression<Func<Dokument, bool>> _FilterTypDokumentu;
        private Expression<Func<Dokument, bool>> _FilterWaluta;
        private OkresEwidencji _selectedOkres;
        /// <summary>
        /// The month and year pickers start at the current month and year, read when the instance
        /// is constructed.
        /// </summary>
        private int _okresMiesiac = DateTime.Today.Month;
        private int _okresRok = DateTime.Today.Year;
        private bool _filtrujWgDatySprzedazy = true;
        private DateTime? _DataOd;
        private DateTime? _DataDo;
        /// <summary>
        /// Scratch list that setFilterExpression clears and refills on every rebuild. Its contents
        /// describe only the most recent rebuild.
        /// </summary>
        private List<Expression<Func<Dokument, bool>>> allExpressions = new List<Expression<Func<Dokument, bool>>>();
        /// <summary>
        /// Set only through ApplySearchExpression. Kept separate so that panel changes do not
        /// discard an active dialog search.
        /// </summary>
        private Expression<Func<Dokument, bool>> _SearchExpression;

        /// <summary>
        /// All type checkboxes start checked. WczytajStanTypow overwrites them at runtime
        /// initialisation when a valid saved state exists.
        /// </summary>
        private bool _sprzedazFakturaVat = true, _sprzedazFakturaMp = true, _sprzedazProforma = true, _sprzedazKorekta = true, _sprzedazZaliczkowa = true, _sprzedazKoncowa = true, _sprzedazRr = true, _sprzedazEksportowa = true, _sprzedazRachunek = true, _sprzedazParagon = true, _sprzedazCommercialInvoice = true, _sprzedazCommercialInvoiceProforma = true, _sprzedazMarza = true, _sprzedazWewnetrzna = true, _sprzedazWdt = true, _sprzedazWnt = true;
        private bool _zakupFaktura = true, _zakupDowodWewnetrzny = true, _zakupRachunek = true, _zakupParagon = true, _zakupRr = true;
        /// <summary>
        /// These three flags start from user settings, and their setters write the new value back
        /// to the settings object.
        /// </summary>
        private bool _filtrFP = Desktop2.Properties.Settings.Default.EwidencjaFiltrFP;
        private bool _filtrZNIP = Desktop2.Properties.Settings.Default.EwidencjaFiltrZNIP;
        private bool _filtrBezNIP = Desktop2.Properties.Settings.Default.EwidencjaFiltrBezNIP;
        /// <summary>
        /// The OSS flag is not read from or written to settings, so it starts false in every new
        /// instance.
        /// </summary>
        private bool _filtrOSS;
        /// <summary>
        /// Set while WczytajStanTypow runs, so that OnTypDokumentuChanged neither saves nor
        /// rebuilds during loading.
        /// </summary>
        private bool _wczytywanieTypow;
        
        /// <summary>
        /// The base class receives the unit of work factory, or the default one when null, plus the
        /// selector of the Dokumenty set that the grid lists.
        /// </summary>
        protected EwidencjaVATViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(
                unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(),
                x => x.Dokumenty)
        {
            this.ImportCommand = new DelegateCommand(this.OnShowImportCommand);
            this.WyszukajCommand = new DelegateCommand<SelectKotrahentMessage>(this.OnShowDialogCommandExecute);
            this.ClipboardCommand = new DelegateCommand(this.CopySelectionToClipboard, this.CanCopySelectionToClipboard);
            this.DokumentyImportViewModel = new DokumentyImportViewModel();
            this.WyszukiwarkaDokViewModel = new WyszukiwarkaDokViewModel();

            // Created here so that the selection-dependent code can read it before any row is
            // selected.
            this.SelectedEntities = new System.Collections.ObjectModel.ObservableCollection<Dokument>();

            // A string message sent with the "ShowWyszukaj" token opens the same search dialog as
            // WyszukajCommand.
            Messenger.Default.Register<string>(this, "ShowWyszukaj", _ => OnShowDialogCommandExecute(null));

            // Any exception from the folder sync is swallowed, so construction always continues
            // whether or not the sync succeeds.
            try { Importing.FktSyncService.SyncFolderIfFktMode(CreateUnitOfWork()); } catch { /* sync opcjonalny */ }
        }

        public ICommand ImportCommand { get; private set; }
        public ICommand WyszukajCommand { get; private set; }
        public ICommand ClipboardCommand { get; private set; }
        public System.Collections.ObjectModel.ObservableCollection<Dokument> SelectedEntities { get; private set; }
        
        protected DokumentyImportViewModel DokumentyImportViewModel { get; private set; }
        protected WyszukiwarkaDokViewModel WyszukiwarkaDokViewModel { get; private set; }

        // Zakres eksportu drukowanej ewidencji: zaznaczone wiersze, a gdy brak zaznaczenia –
        // wszystkie wiersze widoczne aktualnie w gridzie (po zastosowaniu bieżących filtrów).
        private List<Dokument> GetExportSource()
        {
            if (SelectedEntities == null || !SelectedEntities.Any())
                return Entities.ToList();
            return SelectedEntities.ToList();
        }

        public ICommand DrukujEwidencjeCommand => _DrukujEwidencjeCommand
            ?? (_DrukujEwidencjeCommand = new DelegateCommand(DrukujEwidencje));

        /// <summary>
        /// With no rows selected or visible, only an information message is shown and no report is
        /// built. CreateDocument runs before ShowPrintPreview so the preview opens on a generated
        /// document.
        /// </summary>
        public void DrukujEwidencje()
        {
            var zrodlo = GetExportSource();
            if (zrodlo.Count == 0)
            {
                MessageBoxService.ShowMessage(
                    Desktop2.Properties.Resources.EwidencjaVAT_BrakPozycjiDoWydruku,
                    Desktop2.Properties.Resources.EwidencjaVAT_DrukujEwidencje,
                    DevExpress.Mvvm.MessageButton.OK, DevExpress.Mvvm.MessageIcon.Information);
                return;
            }

            var raport = new Desktop2.Reports.EwidencjaVATReport(zrodlo);
            raport.CreateDocument();
            DevExpress.Xpf.Printing.PrintHelper.ShowPrintPreview(System.Windows.Application.Current.MainWindow, raport);
        }

        /// <summary>
        /// Shows an information message only. No file is produced here.
        /// </summary>
        public virtual void XLS()
        {
            MessageBoxService.ShowMessage(
                Desktop2.Properties.Resources.DokumentCollection_EksportXlsWPrzygotowaniu,
                Desktop2.Properties.Resources.MsgTytul_Informacja,
                DevExpress.Mvvm.MessageButton.OK, DevExpress.Mvvm.MessageIcon.Information);
        }

        /// <summary>
        /// Same as XLS: an information message, no export.
        /// </summary>
        public virtual void PDF()
        {
            MessageBoxService.ShowMessage(
                Desktop2.Properties.Resources.EwidencjaVAT_EksportPdfWKolejnymKroku,
                Desktop2.Properties.Resources.MsgTytul_Informacja,
                DevExpress.Mvvm.MessageButton.OK, DevExpress.Mvvm.MessageIcon.Information);
        }

        /// <summary>
        /// Eksport ewidencji sprzedaży/zakupu VAT do XML w formacie KIR.
        /// </summary>
        public virtual void KIR()
        {
            List<Dokument> zrodlo = GetExportSource();
            if (zrodlo.Count == 0)
            {
                MessageBoxService.ShowMessage(
                    Desktop2.Properties.Resources.EwidencjaVAT_BrakPozycjiDoEksportu,
                    Desktop2.Properties.Resources.Towar_EksportXml,
                    DevExpress.Mvvm.MessageButton.OK, DevExpress.Mvvm.MessageIcon.Information);
                return;
            }
            // When the export service returns false, the method returns without the confirmation.
            // The success message is formatted with the number of exported documents.
            if (!Exporting.StructuredXmlExportService.ExportEwidencjaVatKIR(zrodlo)) return;
            MessageBoxService.ShowMessage(
                string.Format(Desktop2.Properties.Resources.EwidencjaVAT_WyeksportowanoXml, zrodlo.Count),
                Desktop2.Properties.Resources.Towar_EksportXml,
                DevExpress.Mvvm.MessageButton.OK, DevExpress.Mvvm.MessageIcon.Information);
        }

        /// <summary>
        /// Eksport ewidencji do JPK_VAT.
        /// </summary>
        public virtual void JpkVat()
        {
            List<Dokument> zrodlo = GetExportSource();
            if (zrodlo.Count == 0)
            {
                MessageBoxService.ShowMessage(
                    Desktop2.Properties.Resources.EwidencjaVAT_BrakPozycjiDoEksportu,
                    Desktop2.Properties.Resources.EwidencjaVAT_EksportJpkVat,
                    DevExpress.Mvvm.MessageButton.OK, DevExpress.Mvvm.MessageIcon.Information);
                return;
            }
            // Same flow as KIR: no confirmation when the JPK export returns false, otherwise a
            // message with the document count.
            if (!Exporting.StructuredXmlExportService.ExportEwidencjaVatJpk(zrodlo)) return;
            MessageBoxService.ShowMessage(
                string.Format(Desktop2.Properties.Resources.EwidencjaVAT_WyeksportowanoJpkVat, zrodlo.Count),
                Desktop2.Properties.Resources.EwidencjaVAT_EksportJpkVat,
                DevExpress.Mvvm.MessageButton.OK, DevExpress.Mvvm.MessageIcon.Information);
        }

        /// <summary>
        /// Single-choice document filters, each comparing the type or category enum as an integer.
        /// Order matters: OnInitializeInRuntime selects the last entry, the match-all filter, as
        /// the starting FilterTypDokumentu.
        /// </summary>
        private static readonly IEnumerable<FilterExpressionInfo<Dokument>> filters = new[]
        {
            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.EwidencjaVAT_FakturaVat, x => (int)x.TypDokumentu.TypyDokumentowEnum == (int)FakturaData.TypyDokumentowEnum.FVSprzedaz),
            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.EwidencjaVAT_FakturaMp, x => (int)x.TypDokumentu.TypyDokumentowEnum == (int)FakturaData.TypyDokumentowEnum.Fmarza),
            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.EwidencjaVAT_Proforma, x => (int)x.TypDokumentu.TypyDokumentowEnum == (int)FakturaData.TypyDokumentowEnum.FVProforma),
            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.EwidencjaVAT_Korekta, x => (int)x.TypDokumentu.TypyDokumentowEnum == (int)FakturaData.TypyDokumentowEnum.FKorekta),
            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.EwidencjaVAT_Zaliczkowa, x => (int)x.TypDokumentu.TypyDokumentowEnum == (int)FakturaData.TypyDokumentowEnum.Fzaliczkowa),
            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.EwidencjaVAT_Koncowa, x => (int)x.TypDokumentu.TypyDokumentowEnum == (int)FakturaData.TypyDokumentowEnum.Fkoncowa),
            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.EwidencjaVAT_FakturaRR, x => (int)x.TypDokumentu.TypyDokumentowEnum == (int)FakturaData.TypyDokumentowEnum.FRR),
            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.EwidencjaVAT_Eksportowa, x => (int)x.TypDokumentu.TypyDokumentowEnum == (int)FakturaData.TypyDokumentowEnum.Feksportowa),
            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.Rachunek, x => (int)x.TypDokumentu.TypyDokumentowEnum == (int)FakturaData.TypyDokumentowEnum.Rachunek),
            
            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.Paragon, x => (int)x.TypDokumentu.TypyDokumentowEnum == (int)FakturaData.TypyDokumentowEnum.Paragon),
            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.EwidencjaVAT_Marza, x => (int)x.TypDokumentu.TypyDokumentowEnum == (int)FakturaData.TypyDokumentowEnum.Fwewnetrzna),
            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.EwidencjaVAT_Wewnetrzna, x => (int)x.TypDokumentu.TypyDokumentowEnum == (int)FakturaData.TypyDokumentowEnum.Fzbiorcza),
            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.EwidencjaVAT_FilterFakturaZbiorcza, x => (int)x.TypDokumentu.TypyDokumentowEnum == (int)FakturaData.TypyDokumentowEnum.Fzbiorcza),
            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.EwidencjaVAT_WDT, x => (int)x.TypDokumentu.TypyDokumentowEnum == (int)FakturaData.TypyDokumentowEnum.FWDT),
            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.EwidencjaVAT_WNT, x => (int)x.TypDokumentu.TypyDokumentowEnum == (int)FakturaData.TypyDokumentowEnum.FWNT),
            
            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.EwidencjaVAT_FilterKP, x => (int)x.TypDokumentu.TypyDokumentowEnum == (int)FakturaData.TypyDokumentowEnum.KP),
            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.EwidencjaVAT_FilterKW, x => (int)x.TypDokumentu.TypyDokumentowEnum == (int)FakturaData.TypyDokumentowEnum.KW),
            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.EwidencjaVAT_FilterWZ, x => (int)x.TypDokumentu.TypyDokumentowEnum == (int)FakturaData.TypyDokumentowEnum.WZ),
            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.EwidencjaVAT_FilterPZ, x => (int)x.TypDokumentu.TypyDokumentowEnum == (int)FakturaData.TypyDokumentowEnum.PZ),
            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.EwidencjaVAT_FilterMM, x => (int)x.TypDokumentu.TypyDokumentowEnum == (int)FakturaData.TypyDokumentowEnum.MM),

            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.EwidencjaVAT_FakturaZakupu, x => (int)x.TypDokumentu.TypyDokumentowEnum == (int)FakturaData.TypyDokumentowEnum.FVZakup),
            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.EwidencjaVAT_RachunekZakupu, x => (int)x.TypDokumentu.TypyDokumentowEnum == (int)FakturaData.TypyDokumentowEnum.RachunekZakupu),
            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.EwidencjaVAT_ParagonZakupu, x => (int)x.TypDokumentu.TypyDokumentowEnum == (int)FakturaData.TypyDokumentowEnum.ParagonZakupu),

            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.EwidencjaVAT_FilterZamowienieOdKlienta, x => (int)x.TypDokumentu.TypyDokumentowEnum == (int)FakturaData.TypyDokumentowEnum.ZamowienieOdKlienta),
            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.EwidencjaVAT_FilterZamowienieDlaDostawcy, x => (int)x.TypDokumentu.TypyDokumentowEnum == (int)FakturaData.TypyDokumentowEnum.ZamowienieDlaDostawcy),
            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.EwidencjaVAT_FilterZlecenieWewnetrzne, x => (int)x.TypDokumentu.TypyDokumentowEnum == (int)FakturaData.TypyDokumentowEnum.ZlecenieWewnetrzne),
            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.EwidencjaVAT_FilterOferta, x => (int)x.TypDokumentu.TypyDokumentowEnum == (int)FakturaData.TypyDokumentowEnum.Oferta),
            
            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.EwidencjaVAT_FilterDokumentySprzedazowe, x => (int)x.TypDokumentu.KategoriaDokumentow.KategorieDokumentowEnum == (int)KategorieDokumentowEnum.DokumentySprzedazowe), //0
            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.EwidencjaVAT_FilterDokumentyZakupowe, x => (int)x.TypDokumentu.KategoriaDokumentow.KategorieDokumentowEnum == (int)KategorieDokumentowEnum.DokumentyZakupowe), //1
            
            new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.EwidencjaVAT_FilterWszystkie, x => true)
        };
        public IEnumerable<FilterExpressionInfo<Dokument>> Filters { get { return filters; } }

        public IEnumerable<FilterExpressionInfo<Dokument>> FiltersWaluta
        {
            get {
                // Built on first read and cached in _filtersWaluta for the lifetime of the
                // instance.
                if (_filtersWaluta == null)
                    _filtersWaluta = BuildFiltryWaluty();
                return _filtersWaluta;
            }
        }

        /// <summary>
        /// The first entry always matches every document, and OnInitializeInRuntime selects it
        /// through First(). Each currency used by at least one document then adds one entry, sorted
        /// by name. An entry whose name is null is labelled "?".
        /// </summary>
        private IEnumerable<FilterExpressionInfo<Dokument>> BuildFiltryWaluty()
        {
            var lista = new List<FilterExpressionInfo<Dokument>>();
            lista.Add(new FilterExpressionInfo<Dokument>(Desktop2.Properties.Resources.EwidencjaVAT_FilterWszystkie, x => true));
            try
            {
                var walutyDb = CreateUnitOfWork().Dokumenty
                    .Where(d => d.WalutaID != null && d.Waluta != null)
                    .Select(d => new { d.WalutaID, Name = d.Waluta.Name })
                    .Distinct().OrderBy(w => w.Name)  
                    .ToList();
                foreach (var wal in walutyDb)
                {
                    // A local copy of the id, declared inside the loop, so that every lambda
                    // captures its own currency id rather than a shared one.
                    int? id = wal.WalutaID;
                    lista.Add(new FilterExpressionInfo<Dokument>(wal.Name ?? "?", x => x.WalutaID == id));
                }
            }
            catch { /* kontekst dostępny tylko w runtime — w czasie design-time pomijamy dynamiczne filtry */ }
            return lista;
        }
        
        public Expression<Func<Dokument, bool>> FilterTypDokumentu
        {
            get { return _FilterTypDokumentu; }
            // Every assignment triggers a full rebuild of the combined filter, including assigning
            // the same value again.
            set {
                            _FilterTypDokumentu = value;
                            setFilterExpression();
            }
        }
        
        public Expression<Func<Dokument, bool>> FilterWaluta
        {
            get { return _FilterWaluta; }
            set
            {
                _FilterWaluta = value;
                setFilterExpression();
            }
        }
        
        /// <summary>
        /// Labels and period values for the period selector. The last four labels are literal
        /// strings, not resources.
        /// </summary>
        private static readonly IEnumerable<OkresEwidencjiInfo> filtersOkres = new[]
        {
            new OkresEwidencjiInfo(Desktop2.Properties.Resources.EwidencjaVAT_FilterWszystkie, OkresEwidencji.Wszystkie),
            new OkresEwidencjiInfo(Desktop2.Properties.Resources.EwidencjaVAT_FilterDzisiaj, OkresEwidencji.Dzisiaj),
            new OkresEwidencjiInfo(Desktop2.Properties.Resources.EwidencjaVAT_FilterBiezacyTydzien, OkresEwidencji.BiezacyTydzien),
            new OkresEwidencjiInfo(Desktop2.Properties.Resources.EwidencjaVAT_FilterBiezacyMiesiac, OkresEwidencji.BiezacyMiesiac),
            new OkresEwidencjiInfo(Desktop2.Properties.Resources.EwidencjaVAT_FilterBiezacyRok, OkresEwidencji.BiezacyRok),
            new OkresEwidencjiInfo(Desktop2.Properties.Resources.EwidencjaVAT_FilterPoprzedniMiesiac, OkresEwidencji.PoprzedniMiesiac),
            new OkresEwidencjiInfo("Bieżący kwartał", OkresEwidencji.BiezacyKwartal),
            new OkresEwidencjiInfo("Poprzedni kwartał", OkresEwidencji.PoprzedniKwartal),
            new OkresEwidencjiInfo("Za dany miesiąc", OkresEwidencji.ZaDanyMiesiac),
            new OkresEwidencjiInfo("Za dany rok", OkresEwidencji.ZaDanyRok),
        };
        public IEnumerable<OkresEwidencjiInfo> FiltersOkres { get { return filtersOkres; } }
        
        // Selektory okresu rozliczeniowego
        public IEnumerable<int> MiesiaceOkresu => Enumerable.Range(1, 12);
        /// <summary>
        /// Years from 2000 up to the year after the current one, newest first. The count (Y - 2000)
        /// + 2 for current year Y yields exactly 2000 through Y+1.
        /// </summary>
        public IEnumerable<int> LataOkresu => Enumerable.Range(2000, (DateTime.Today.Year - 2000) + 2).Reverse();

        public OkresEwidencji SelectedOkres
        {
            get { return _selectedOkres; }
            // PokazWyborMiesiaca and PokazWyborRoku are computed from _selectedOkres, so their
            // change notifications are raised here before the filter is rebuilt.
            set
            {
                _selectedOkres = value;
                this.RaisePropertyChanged(x => x.PokazWyborMiesiaca);
                this.RaisePropertyChanged(x => x.PokazWyborRoku);
                setFilterExpression();
            }
        }

        public int OkresMiesiac
        {
            get { return _okresMiesiac; }
            // Used only when SelectedOkres is ZaDanyMiesiac, and BuildOkresExpression clamps it to
            // 1..12. It still triggers a rebuild for other periods.
            set { _okresMiesiac = value; setFilterExpression(); }
        }

        public int OkresRok
        {
            get { return _okresRok; }
            set { _okresRok = value; setFilterExpression(); }
        }

        public bool PokazWyborMiesiaca => _selectedOkres == OkresEwidencji.ZaDanyMiesiac;
        /// <summary>
        /// The year picker is shown for both the month and the year period, while the month picker
        /// is shown only for the month period.
        /// </summary>
        public bool PokazWyborRoku => _selectedOkres == OkresEwidencji.ZaDanyMiesiac || _selectedOkres == OkresEwidencji.ZaDanyRok;

        public bool FiltrujWgDatySprzedazy
        {
            get { return _filtrujWgDatySprzedazy; }
            // Switches both the period filter and the DataOd/DataDo filter between the sale date
            // (falling back to the issue date) and the issue date alone.
            set { _filtrujWgDatySprzedazy = value; setFilterExpression(); }
        }

        public DateTime? DataOd
        {
            get { return _DataOd; }
            // A date range is applied only when both DataOd and DataDo are set. One bound alone
            // adds no restriction.
            set { _DataOd = value; setFilterExpression(); }
        }

        public DateTime? DataDo
        {
            get { return _DataDo; }
            set { _DataDo = value; setFilterExpression(); }
        }

        // Filtry typów dokumentów — setter przelicza filtr i utrwala stan
        public bool SprzedazFakturaVat { get { return _sprzedazFakturaVat; } set { _sprzedazFakturaVat = value; OnTypDokumentuChanged(); } }
        public bool SprzedazFakturaMp { get { return _sprzedazFakturaMp; } set { _sprzedazFakturaMp = value; OnTypDokumentuChanged(); } }
        public bool SprzedazProforma { get { return _sprzedazProforma; } set { _sprzedazProforma = value; OnTypDokumentuChanged(); } }
        public bool SprzedazKorekta { get { return _sprzedazKorekta; } set { _sprzedazKorekta = value; OnTypDokumentuChanged(); } }
        public bool SprzedazZaliczkowa { get { return _sprzedazZaliczkowa; } set { _sprzedazZaliczkowa = value; OnTypDokumentuChanged(); } }
        public bool SprzedazKoncowa { get { return _sprzedazKoncowa; } set { _sprzedazKoncowa = value; OnTypDokumentuChanged(); } }
        public bool SprzedazRr { get { return _sprzedazRr; } set { _sprzedazRr = value; OnTypDokumentuChanged(); } }
        public bool SprzedazEksportowa { get { return _sprzedazEksportowa; } set { _sprzedazEksportowa = value; OnTypDokumentuChanged(); } }
        public bool SprzedazRachunek { get { return _sprzedazRachunek; } set { _sprzedazRachunek = value; OnTypDokumentuChanged(); } }
        public bool SprzedazParagon { get { return _sprzedazParagon; } set { _sprzedazParagon = value; OnTypDokumentuChanged(); } }
        public bool SprzedazCommercialInvoice { get { return _sprzedazCommercialInvoice; } set { _sprzedazCommercialInvoice = value; OnTypDokumentuChanged(); } }
        public bool SprzedazCommercialInvoiceProforma { get { return _sprzedazCommercialInvoiceProforma; } set { _sprzedazCommercialInvoiceProforma = value; OnTypDokumentuChanged(); } }
        public bool SprzedazMarza { get { return _sprzedazMarza; } set { _sprzedazMarza = value; OnTypDokumentuChanged(); } }
        public bool SprzedazWewnetrzna { get { return _sprzedazWewnetrzna; } set { _sprzedazWewnetrzna = value; OnTypDokumentuChanged(); } }
        public bool SprzedazWdt { get { return _sprzedazWdt; } set { _sprzedazWdt = value; OnTypDokumentuChanged(); } }
        public bool SprzedazWnt { get { return _sprzedazWnt; } set { _sprzedazWnt = value; OnTypDokumentuChanged(); } }

        public bool ZakupFaktura { get { return _zakupFaktura; } set { _zakupFaktura = value; OnTypDokumentuChanged(); } }
        public bool ZakupDowodWewnetrzny { get { return _zakupDowodWewnetrzny; } set { _zakupDowodWewnetrzny = value; OnTypDokumentuChanged(); } }
        public bool ZakupRachunek { get { return _zakupRachunek; } set { _zakupRachunek = value; OnTypDokumentuChanged(); } }
        public bool ZakupParagon { get { return _zakupParagon; } set { _zakupParagon = value; OnTypDokumentuChanged(); } }
        public bool ZakupRr { get { return _zakupRr; } set { _zakupRr = value; OnTypDokumentuChanged(); } }

        /// <summary>
        /// Each setter stores the flag in user settings before rebuilding the filter. FiltrOSS
        /// below is not stored.
        /// </summary>
        public bool FiltrFP { get { return _filtrFP; } set { _filtrFP = value; Desktop2.Properties.Settings.Default.EwidencjaFiltrFP = value; setFilterExpression(); } }
        public bool FiltrZNIP { get { return _filtrZNIP; } set { _filtrZNIP = value; Desktop2.Properties.Settings.Default.EwidencjaFiltrZNIP = value; setFilterExpression(); } }
        public bool FiltrBezNIP { get { return _filtrBezNIP; } set { _filtrBezNIP = value; Desktop2.Properties.Settings.Default.EwidencjaFiltrBezNIP = value; setFilterExpression(); } }
        public bool FiltrOSS { get { return _filtrOSS; } set { _filtrOSS = value; setFilterExpression(); } }

        private void OnTypDokumentuChanged()
        {
            // Skipped while saved state is being loaded. Otherwise the new checkbox state is saved
            // first and the filter rebuilt second.
            if (_wczytywanieTypow) return;
            ZapiszStanTypow();
            setFilterExpression();
        }

        private void ZapiszStanTypow()
        {
            // Exactly 21 flags in a fixed order, matching the indexes in WczytajStanTypow.
            // Changing the order or count here requires the same change there.
            var bits = new[] { _sprzedazFakturaVat, _sprzedazFakturaMp, _sprzedazProforma, _sprzedazKorekta, _sprzedazZaliczkowa, _sprzedazKoncowa, _sprzedazRr, _sprzedazEksportowa, _sprzedazRachunek, _sprzedazParagon, _sprzedazCommercialInvoice, _sprzedazCommercialInvoiceProforma, _sprzedazMarza, _sprzedazWewnetrzna, _sprzedazWdt, _sprzedazWnt, _zakupFaktura, _zakupDowodWewnetrzny, _zakupRachunek, _zakupParagon, _zakupRr };
            // Serialised as one character per flag. For example, everything checked except ZakupRr
            // gives twenty '1' characters followed by a '0'.
            Desktop2.Properties.Settings.Default.EwidencjaTypyDokumentow =
                new string(bits.Select(b => b ? '1' : '0').ToArray());
            Desktop2.Properties.Settings.Default.Save();
        }

        private void WczytajStanTypow()
        {
            var s = Desktop2.Properties.Settings.Default.EwidencjaTypyDokumentow;
            // A missing or shorter-than-21 string leaves the default checked state. Extra
            // characters beyond index 20 are ignored.
            if (string.IsNullOrEmpty(s) || s.Length < 21) return;
            _wczytywanieTypow = true;
            // Writes the backing fields directly, so no setter runs and no save or rebuild happens
            // here. Any character other than '1' reads as unchecked.
            _sprzedazFakturaVat = s[0] == '1'; _sprzedazFakturaMp = s[1] == '1'; _sprzedazProforma = s[2] == '1';
            _sprzedazKorekta = s[3] == '1'; _sprzedazZaliczkowa = s[4] == '1'; _sprzedazKoncowa = s[5] == '1';
            _sprzedazRr = s[6] == '1'; _sprzedazEksportowa = s[7] == '1'; _sprzedazRachunek = s[8] == '1';
            _sprzedazParagon = s[9] == '1'; _sprzedazCommercialInvoice = s[10] == '1'; _sprzedazCommercialInvoiceProforma = s[11] == '1';
            _sprzedazMarza = s[12] == '1'; _sprzedazWewnetrzna = s[13] == '1'; _sprzedazWdt = s[14] == '1'; _sprzedazWnt = s[15] == '1';
            _zakupFaktura = s[16] == '1'; _zakupDowodWewnetrzny = s[17] == '1'; _zakupRachunek = s[18] == '1'; _zakupParagon = s[19] == '1'; _zakupRr = s[20] == '1';
            _wczytywanieTypow = false;
        }

        /// <summary>
        /// Rebuilds the whole grid filter from current state: the type filter, currency, period,
        /// checkboxes, date range, settings flags, the FP, OSS and NIP flags, and the dialog search
        /// last. All parts must hold at once.
        /// </summary>
        private void setFilterExpression()
        {        
            allExpressions.Clear();

            if(_FilterTypDokumentu != null) allExpressions.Add(_FilterTypDokumentu);
            if (_FilterWaluta != null) allExpressions.Add(_FilterWaluta);
            
            // Filtr okresu rozliczeniowego
            var okresExpr = BuildOkresExpression();
            if (okresExpr != null) allExpressions.Add(okresExpr);

            // Filtr typów dokumentów (checkboxes)
            var typeExpr = BuildDocumentTypeExpression();
            if (typeExpr != null) allExpressions.Add(typeExpr);

            if (_DataOd != null && _DataDo != null)
            {
                // Both bounds are inclusive and compared as full DateTime values, on the sale date
                // (issue date when null) or on the issue date alone.
                if (_filtrujWgDatySprzedazy)
                    allExpressions.Add(x => (x.DataZakonczenia ?? x.DataWystawienia) <= _DataDo && (x.DataZakonczenia ?? x.DataWystawienia) >= _DataOd);
                else
                    allExpressions.Add(x => x.DataWystawienia <= _DataDo && x.DataWystawienia >= _DataOd);
            }

            // These four flags are read from settings at every rebuild. A change to them takes
            // effect at the next rebuild triggered by any filter input.
            if (Desktop2.Properties.Settings.Default.Rozliczone)
                allExpressions.Add(x => x.Pozostalo == 0);
            if (Desktop2.Properties.Settings.Default.Nierozliczone)
                allExpressions.Add(x => x.Pozostalo != 0);
            if (Desktop2.Properties.Settings.Default.Gotowkowe)
                allExpressions.Add(x => x.FormaPlatnosci != null && x.FormaPlatnosci.Name == Desktop2.Properties.Resources.EwidencjaVAT_FilterGotowka);
            if (Desktop2.Properties.Settings.Default.PlatnePrzelewem)
                allExpressions.Add(x => x.FormaPlatnosci != null && x.FormaPlatnosci.Name == Desktop2.Properties.Resources.EwidencjaVAT_FilterPrzelew);
            if (_filtrFP)
                allExpressions.Add(x => x.OznFP == true);
            if (_filtrOSS)
                allExpressions.Add(x => x.OznWSTO_EE == true);
            // FiltrZNIP and FiltrBezNIP are opposite conditions. With both on, their AND matches
            // no document.
            if (_filtrZNIP)
                allExpressions.Add(x => x.Kotrahent != null && x.Kotrahent.NIP != null && x.Kotrahent.NIP != "");
            if (_filtrBezNIP)
                allExpressions.Add(x => x.Kotrahent == null || x.Kotrahent.NIP == null || x.Kotrahent.NIP == "");

            if (_SearchExpression != null) allExpressions.Add(_SearchExpression);

            // With no parts at all, the filter is set to null rather than an always-true
            // predicate.
            if (allExpressions.Count == 0)
            {
                FilterExpression = null;
                return;
            }

            // Left fold into one lambda. Each step rebinds the accumulated body onto the next
            // expression's parameter, so the final lambda has a single parameter. Parts a, b and c
            // become ((a && b) && c).
            var combined = allExpressions[0];
            for (int i = 1; i < allExpressions.Count; i++)
            {
                var body = new SwapVisitor(combined.Parameters[0], allExpressions[i].Parameters[0]).Visit(combined.Body);
                combined = Expression.Lambda<Func<Dokument, bool>>(Expression.AndAlso(body, allExpressions[i].Body), allExpressions[i].Parameters);
            }

            // The combined predicate is handed to the base collection view model through
            // FilterExpression.
            FilterExpression = combined;
        }

        protected override void OnInitializeInRuntime()
        {
            base.OnInitializeInRuntime();
            // The saved checkbox state is loaded first, so the rebuilds triggered by the next two
            // assignments already use it.
            WczytajStanTypow();
            // Starts with the last static filter, which matches everything, and the first currency
            // entry, which also matches everything. Each assignment rebuilds the filter.
            FilterTypDokumentu = Filters.Last().Expression;
            FilterWaluta = FiltersWaluta.First().Expression;
        }

        private void ApplySearchExpression(Expression<Func<Dokument, bool>> searchExpression)
        {
            // Replaces any previous search. A null value removes the search part at the next
            // rebuild, which runs immediately.
            _SearchExpression = searchExpression;
            setFilterExpression();
        }

        /// <summary>
        /// Builds an OR over the checked document types. Checkboxes mapped to the same enum value
        /// contribute it only once.
        /// </summary>
        private Expression<Func<Dokument, bool>> BuildDocumentTypeExpression()
        {
            var selectedTypes = new List<FakturaData.TypyDokumentowEnum>();

            AddSelectedType(selectedTypes, SprzedazFakturaVat, FakturaData.TypyDokumentowEnum.FVSprzedaz);
            AddSelectedType(selectedTypes, SprzedazFakturaMp, FakturaData.TypyDokumentowEnum.Fmarza);
            AddSelectedType(selectedTypes, SprzedazProforma, FakturaData.TypyDokumentowEnum.FVProforma);
            AddSelectedType(selectedTypes, SprzedazKorekta, FakturaData.TypyDokumentowEnum.FKorekta);
            AddSelectedType(selectedTypes, SprzedazZaliczkowa, FakturaData.TypyDokumentowEnum.Fzaliczkowa);
            AddSelectedType(selectedTypes, SprzedazKoncowa, FakturaData.TypyDokumentowEnum.Fkoncowa);
            AddSelectedType(selectedTypes, SprzedazEksportowa, FakturaData.TypyDokumentowEnum.Feksportowa);
            AddSelectedType(selectedTypes, SprzedazRachunek, FakturaData.TypyDokumentowEnum.Rachunek);
            AddSelectedType(selectedTypes, SprzedazParagon, FakturaData.TypyDokumentowEnum.Paragon);
            AddSelectedType(selectedTypes, SprzedazCommercialInvoice, FakturaData.TypyDokumentowEnum.CommercialInvoice);
            AddSelectedType(selectedTypes, SprzedazCommercialInvoiceProforma, FakturaData.TypyDokumentowEnum.CommercialInvoiceProforma);
            AddSelectedType(selectedTypes, SprzedazMarza, FakturaData.TypyDokumentowEnum.Fwewnetrzna);
            AddSelectedType(selectedTypes, SprzedazWewnetrzna, FakturaData.TypyDokumentowEnum.Fzbiorcza);
            AddSelectedType(selectedTypes, SprzedazWdt, FakturaData.TypyDokumentowEnum.FWDT);
            AddSelectedType(selectedTypes, SprzedazWnt, FakturaData.TypyDokumentowEnum.FWNT);

            AddSelectedType(selectedTypes, ZakupFaktura, FakturaData.TypyDokumentowEnum.FVZakup);
            AddSelectedType(selectedTypes, ZakupDowodWewnetrzny, FakturaData.TypyDokumentowEnum.DowodWewnetrzny);
            AddSelectedType(selectedTypes, ZakupRachunek, FakturaData.TypyDokumentowEnum.RachunekZakupu);
            AddSelectedType(selectedTypes, ZakupParagon, FakturaData.TypyDokumentowEnum.ParagonZakupu);

            bool includeRr = ZakupRr;

            // With every box unchecked, the result is an always-false predicate, so the grid shows
            // no documents rather than all of them.
            if (selectedTypes.Count == 0 && !includeRr)
                return x => false;

            // The list and the flag are fresh locals captured by this lambda, so later checkbox
            // changes require a rebuild to take effect.
            return x =>
                selectedTypes.Contains(x.TypDokumentu.TypyDokumentowEnum) ||
                (includeRr && (int)x.TypDokumentu.TypyDokumentowEnum == 14); // IDFakturaRR
        }

        /// <summary>
        /// Adds the type only when its checkbox is on and the type is not already listed.
        /// </summary>
        private static void AddSelectedType(List<FakturaData.TypyDokumentowEnum> selectedTypes, bool include, FakturaData.TypyDokumentowEnum typ)
        {
            if (include && !selectedTypes.Contains(typ))
                selectedTypes.Add(typ);
        }

        /// <summary>
        /// Converts the selected period into an inclusive first day and last day, relative to today
        /// for the current and previous periods. It returns null for Wszystkie, or for any value
        /// without a case.
        /// </summary>
        private Expression<Func<Dokument, bool>> BuildOkresExpression()
        {
            DateTime od, doDaty;
            DateTime dzis = DateTime.Today;

            switch (_selectedOkres)
            {
                case OkresEwidencji.Dzisiaj:
                    od = dzis; doDaty = dzis;
                    break;
                case OkresEwidencji.BiezacyTydzien:
                    // DayOfWeek counts Sunday as 0, so the week runs Sunday to Saturday. On a
                    // Wednesday (3), od is three days earlier and doDaty six days after that.
                    od = dzis.AddDays(-(int)dzis.DayOfWeek);
                    doDaty = od.AddDays(6);
                    break;
                case OkresEwidencji.BiezacyMiesiac:
                    od = new DateTime(dzis.Year, dzis.Month, 1);
                    // The last day of the month is the first of the next month minus one day,
                    // which handles every month length and leap years.
                    doDaty = od.AddMonths(1).AddDays(-1);
                    break;
                case OkresEwidencji.PoprzedniMiesiac:
                    od = new DateTime(dzis.Year, dzis.Month, 1).AddMonths(-1);
                    doDaty = od.AddMonths(1).AddDays(-1);
                    break;
                case OkresEwidencji.BiezacyKwartal:
                    // First month of the current quarter. For August (8), ((8 - 1) / 3) * 3 + 1 =
                    // 2 * 3 + 1 = 7, giving July 1 to September 30.
                    int kwBiez = ((dzis.Month - 1) / 3) * 3 + 1;
                    od = new DateTime(dzis.Year, kwBiez, 1);
                    doDaty = od.AddMonths(3).AddDays(-1);
                    break;
                case OkresEwidencji.PoprzedniKwartal:
                    int kwPop = ((dzis.Month - 1) / 3) * 3 + 1;
                    var poczatekBiez = new DateTime(dzis.Year, kwPop, 1);
                    // Three months before the current quarter's start. In February, the current
                    // quarter starts January 1, so od becomes October 1 of the previous year
                    // through AddMonths.
                    od = poczatekBiez.AddMonths(-3);
                    doDaty = od.AddMonths(3).AddDays(-1);
                    break;
                case OkresEwidencji.BiezacyRok:
                    od = new DateTime(dzis.Year, 1, 1);
                    doDaty = new DateTime(dzis.Year, 12, 31);
                    break;
                case OkresEwidencji.ZaDanyMiesiac:
                    // Only the month is clamped to 1..12. The year is used as stored in _okresRok.
                    int m = Math.Min(Math.Max(_okresMiesiac, 1), 12);
                    int r = _okresRok;
                    od = new DateTime(r, m, 1);
                    doDaty = od.AddMonths(1).AddDays(-1);
                    break;
                case OkresEwidencji.ZaDanyRok:
                    od = new DateTime(_okresRok, 1, 1);
                    doDaty = new DateTime(_okresRok, 12, 31);
                    break;
                default:
                    return null;
            }

            // Górna granica wyłączna: dzień następujący po ostatnim dniu okresu
            var doGranica = doDaty.AddDays(1);
            // Same date choice as the DataOd/DataDo filter. The exclusive upper bound includes
            // every time of day on the last day.
            if (_filtrujWgDatySprzedazy)
                return x => (x.DataZakonczenia ?? x.DataWystawienia) >= od && (x.DataZakonczenia ?? x.DataWystawienia) < doGranica;
            return x => x.DataWystawienia >= od && x.DataWystawienia < doGranica;
        }

        // Zaokrąglenie kwoty do 2 miejsc po przecinku, gdy włączono je w ustawieniach ewidencji;
        // w przeciwnym razie wartość bez zmian.
        private static decimal RundaEwid(decimal wartosc)
            => Desktop2.Properties.Settings.Default.EwidencjaZaokraglaj ? Math.Round(wartosc, 2) : wartosc;

        /// <summary>
        /// Sums all positions of the document into net, VAT and gross. A null document or null
        /// position list gives zeros. For a correction, a position that has an original adds only
        /// the difference from that original. Adjustments follow in fixed order: advance scaling,
        /// then currency conversion, then halving VAT, each rounded when EwidencjaZaokraglaj is on.
        /// </summary>
        public static void ObliczKwotyEwidencji(Dokument dok, out decimal netto, out decimal vat, out decimal brutto)
        {
            netto = 0m; vat = 0m; brutto = 0m;
            if (dok == null || dok.PozycjeDokumentu == null) return;
            bool korekta = dok.TypDokumentu != null && dok.TypDokumentu.TypyDokumentowEnum == FakturaData.TypyDokumentowEnum.FKorekta;
            bool zaliczka = dok.TypDokumentu != null && dok.TypDokumentu.TypyDokumentowEnum == FakturaData.TypyDokumentowEnum.Fzaliczkowa;
            foreach (var p in dok.PozycjeDokumentu)
            {
                if (korekta && p.OryginalnaPozycja != null)
                {
                    netto += p.WartoscNetto - p.OryginalnaPozycja.WartoscNetto;
                    vat += p.KwotaVAT - p.OryginalnaPozycja.KwotaVAT;
                    brutto += p.WartoscBrutto - p.OryginalnaPozycja.WartoscBrutto;
                }
                else
                {
                    netto += p.WartoscNetto;
                    vat += p.KwotaVAT;
                    brutto += p.WartoscBrutto;
                }
            }
            // Faktura zaliczkowa: kwoty skalowane proporcją kwoty zapłaconej do sumy brutto pozycji.
            if (zaliczka && brutto != 0m)
            {
                decimal proporcja = dok.Zaplacono / brutto;
                netto = RundaEwid(netto * proporcja);
                vat = RundaEwid(vat * proporcja);
                brutto = RundaEwid(brutto * proporcja);
            }
            // Przeliczenie waluty kursem dokumentu, gdy dokument tego wymaga.
            if (dok.CzyPrzeliczycWalute && dok.PrzelicznikWaluty > 0)
            {
                netto = RundaEwid(netto * dok.PrzelicznikWaluty);
                vat = RundaEwid(vat * dok.PrzelicznikWaluty);
                brutto = RundaEwid(brutto * dok.PrzelicznikWaluty);
            }
            // Odliczenie 50% VAT.
            if (dok.Odliczenie50VAT)
                vat = RundaEwid(vat * 0.5m);
        }

        // Wariant „per stawka": wynik akumulowany per nazwa stawki z faktury.
        // Słownik wynik[stawka] = {netto, vat, brutto}.
        public static void ObliczKwotyEwidencjiPerStawka(Dokument dok, System.Collections.Generic.IDictionary<string, decimal[]> wynik)
        {
            if (dok == null || dok.PozycjeDokumentu == null || wynik == null) return;
            bool korekta = dok.TypDokumentu != null && dok.TypDokumentu.TypyDokumentowEnum == FakturaData.TypyDokumentowEnum.FKorekta;
            bool zaliczka = dok.TypDokumentu != null && dok.TypDokumentu.TypyDokumentowEnum == FakturaData.TypyDokumentowEnum.Fzaliczkowa;
            decimal bruttoSum = 0m;
            // The first pass computes the total gross, including correction differences. The
            // advance proportion has to be based on the whole document before any single position
            // can be scaled.
            foreach (var p in dok.PozycjeDokumentu)
                bruttoSum += korekta && p.OryginalnaPozycja != null ? p.WartoscBrutto - p.OryginalnaPozycja.WartoscBrutto : p.WartoscBrutto;
            // Each factor defaults to 1 when it does not apply, so the same multiplications below
            // work for every document type.
            decimal proporcja = zaliczka && bruttoSum != 0m ? dok.Zaplacono / bruttoSum : 1m;
            decimal kurs = dok.CzyPrzeliczycWalute && dok.PrzelicznikWaluty > 0 ? dok.PrzelicznikWaluty : 1m;
            decimal d50 = dok.Odliczenie50VAT ? 0.5m : 1m;
            foreach (var p in dok.PozycjeDokumentu)
            {
                decimal netto, vat, brutto;
                if (korekta && p.OryginalnaPozycja != null)
                {
                    netto = p.WartoscNetto - p.OryginalnaPozycja.WartoscNetto;
                    vat = p.KwotaVAT - p.OryginalnaPozycja.KwotaVAT;
                    brutto = p.WartoscBrutto - p.OryginalnaPozycja.WartoscBrutto;
                }
                else { netto = p.WartoscNetto; vat = p.KwotaVAT; brutto = p.WartoscBrutto; }
                // Zaliczka: wartości skalowane proporcją zapłaty
                if (zaliczka) { netto *= proporcja; vat *= proporcja; brutto *= proporcja; }
                // Rounding happens per position before summing, whereas ObliczKwotyEwidencji
                // rounds the totals. The two results can therefore differ slightly when rounding
                // is on.
                netto = RundaEwid(netto * kurs);
                vat = RundaEwid(vat * kurs * d50);
                brutto = RundaEwid(brutto * kurs);
                string stawka = p.StawkaNazwaZFaktury();
                // Positions with no rate name are collected under the key "?".
                if (string.IsNullOrEmpty(stawka)) stawka = "?";
                // Creates a three-element array of net, VAT and gross the first time a rate
                // appears, then adds to it.
                if (!wynik.TryGetValue(stawka, out var suma))
                    wynik[stawka] = suma = new decimal[3];
                suma[0] += netto; suma[1] += vat; suma[2] += brutto;
            }
        }

        /// <summary>
        /// Prefers the multi-selection, then the single focused row, otherwise returns an empty
        /// list.
        /// </summary>
        private List<Dokument> ZaznaczoneDokumenty()
        {
            if (SelectedEntities != null && SelectedEntities.Count > 0)
                return SelectedEntities.ToList();
            if (SelectedEntity != null)
                return new List<Dokument> { SelectedEntity };
            return new List<Dokument>();
        }

        // Odczytuje świeże dokumenty z bieżącego kontekstu i wywołuje akcję, a następnie SaveChanges
        private void ZastosujDoZaznaczonych(Action<Dokument> akcja)
        {
            // Does nothing without a selection. Each selected document is looked up again by
            // DokumentID in a new unit of work, and documents no longer found are skipped.
            var listaZaznaczonych = ZaznaczoneDokumenty();
            if (listaZaznaczonych.Count == 0) return;
            var ctx = CreateUnitOfWork();
            foreach (var sel in listaZaznaczonych)
            {
                var docCtx = ctx.Dokumenty.Where(x => x.DokumentID == sel.DokumentID).FirstOrDefault();
                if (docCtx != null)
                {
                    // The action runs on the database copy, which is saved, and on the displayed
                    // instance. For toggling actions, each copy flips from its own current value.
                    akcja(docCtx);
                    akcja(sel);
                }
            }
            // Everything is saved in one SaveChanges after all documents are processed. Refresh
            // then reloads the grid.
            ctx.SaveChanges();
            Refresh();
        }

        /// <summary>
        /// CanExecute re-reads the selection each time it is evaluated, so the command is enabled
        /// only while at least one document is selected.
        /// </summary>
        public ICommand Odlicz50Command => _Odlicz50Command ?? (_Odlicz50Command = new DelegateCommand(() =>
            ZastosujDoZaznaczonych(d => d.Odliczenie50VAT = true),
            () => ZaznaczoneDokumenty().Count > 0));

        public ICommand Reset100Command => _Reset100Command ?? (_Reset100Command = new DelegateCommand(() =>
            ZastosujDoZaznaczonych(d => d.Odliczenie50VAT = false),
            () => ZaznaczoneDokumenty().Count > 0));

        private ICommand _Odlicz50Command;
        private ICommand _Reset100Command;
        private ICommand _UstawGtuCommand;
        private ICommand _WyczyscGtuCommand;
        private ICommand _UstawProceduraCommand;
        private ICommand _WyczyscProceduryCommand;

        public ICommand UstawGtuCommand => _UstawGtuCommand ?? (_UstawGtuCommand = new DelegateCommand<object>(UstawGtu));

        private void UstawGtu(object parameter)
        {
            // A null parameter or a number outside 1..13 changes nothing. The number is parsed
            // with the invariant culture.
            if (parameter == null) return;
            int nr = Convert.ToInt32(parameter, System.Globalization.CultureInfo.InvariantCulture);
            if (nr < 1 || nr > 13) return;
            ZastosujDoZaznaczonych(d => UstawFlageGtu(d, nr));
        }

        /// <summary>
        /// Numbers 1 to 13 each flip the matching GTU flag. Running the command twice on a document
        /// restores its original state.
        /// </summary>
        private static void UstawFlageGtu(Dokument d, int nr)
        {
            switch (nr)
            {
                case 1: d.GTU_01 = !d.GTU_01; break;
                case 2: d.GTU_02 = !d.GTU_02; break;
                case 3: d.GTU_03 = !d.GTU_03; break;
                case 4: d.GTU_04 = !d.GTU_04; break;
                case 5: d.GTU_05 = !d.GTU_05; break;
                case 6: d.GTU_06 = !d.GTU_06; break;
                case 7: d.GTU_07 = !d.GTU_07; break;
                case 8: d.GTU_08 = !d.GTU_08; break;
                case 9: d.GTU_09 = !d.GTU_09; break;
                case 10: d.GTU_10 = !d.GTU_10; break;
                case 11: d.GTU_11 = !d.GTU_11; break;
                case 12: d.GTU_12 = !d.GTU_12; break;
                case 13: d.GTU_13 = !d.GTU_13; break;
            }
        }

        /// <summary>
        /// Unlike UstawGtuCommand, this command sets all thirteen flags to false instead of
        /// toggling them.
        /// </summary>
        public ICommand WyczyscGtuCommand => _WyczyscGtuCommand ?? (_WyczyscGtuCommand = new DelegateCommand(() =>
            ZastosujDoZaznaczonych(WyczyscWszystkieGtu),
            () => ZaznaczoneDokumenty().Count > 0));

        private static void WyczyscWszystkieGtu(Dokument d)
        {
            d.GTU_01 = d.GTU_02 = d.GTU_03 = d.GTU_04 = d.GTU_05 = false;
            d.GTU_06 = d.GTU_07 = d.GTU_08 = d.GTU_09 = d.GTU_10 = false;
            d.GTU_11 = d.GTU_12 = d.GTU_13 = false;
        }

        // UstawProceduraCommand przełącza oznaczenie procedury wskazane kodem w parametrze komendy,
        // WyczyscProceduryCommand zeruje wszystkie oznaczenia procedur zaznaczonych dokumentów.
        public ICommand UstawProceduraCommand => _UstawProceduraCommand ?? (_UstawProceduraCommand = new DelegateCommand<object>(UstawProcedura));

        private void UstawProcedura(object parameter)
        {
            // Only a non-empty string parameter is used. Any other parameter type is read as null
            // and ignored.
            var kod = parameter as string;
            if (string.IsNullOrEmpty(kod)) return;
            ZastosujDoZaznaczonych(d => UstawFlageProcedury(d, kod));
        }

        /// <summary>
        /// Each known code flips one procedure flag. An unknown code leaves the document unchanged,
        /// although the save and refresh still run.
        /// </summary>
        private static void UstawFlageProcedury(Dokument d, string kod)
        {
            switch (kod)
            {
                case "WSTO_EE":         d.OznWSTO_EE = !d.OznWSTO_EE; break;
                case "IED":             d.OznIED = !d.OznIED; break;
                case "TT_D":            d.OznTT_D = !d.OznTT_D; break;
                case "I_42":            d.OznI_42 = !d.OznI_42; break;
                case "I_63":            d.OznI_63 = !d.OznI_63; break;
                case "B_SPV":           d.OznB_SPV = !d.OznB_SPV; break;
                case "B_SPV_DOSTAWA":   d.OznB_SPV_DOSTAWA = !d.OznB_SPV_DOSTAWA; break;
                case "B_MPV_PROWIZJA":  d.OznB_MPV_PROWIZJA = !d.OznB_MPV_PROWIZJA; break;
            }
        }

        public ICommand WyczyscProceduryCommand => _WyczyscProceduryCommand ?? (_WyczyscProceduryCommand = new DelegateCommand(() =>
            ZastosujDoZaznaczonych(WyczyscWszystkieProcedury),
            () => ZaznaczoneDokumenty().Count > 0));

        private static void WyczyscWszystkieProcedury(Dokument d)
        {
            d.OznWSTO_EE = d.OznIED = d.OznTT_D = false;
            d.OznI_42 = d.OznI_63 = false;
            d.OznB_SPV = d.OznB_SPV_DOSTAWA = d.OznB_MPV_PROWIZJA = false;
        }

        // Tryb „Pokaż pozycje": włączenie przebudowuje PozycjeEwidencji wierszami z pozycji
        // aktualnie wyświetlanych dokumentów. Domyślnie wyłączony (poziom dokumentu).
        private bool _pokazPozycje;
        /// <summary>
        /// Turning the mode on rebuilds the rows from the documents currently shown. Turning it off
        /// leaves the existing rows in PozycjeEwidencji.
        /// </summary>
        public virtual bool PokazPozycje
        {
            get { return _pokazPozycje; }
            set
            {
                _pokazPozycje = value;
                if (value) PrzeliczPozycje();
                this.RaisePropertyChanged(x => x.PokazPozycje);
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<EwidencjaPozycjaRow> _pozycjeEwidencji;
        /// <summary>
        /// Created on first access and then reused. PrzeliczPozycje clears and refills it rather
        /// than replacing it, so bindings to the collection stay valid.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<EwidencjaPozycjaRow> PozycjeEwidencji
            => _pozycjeEwidencji ??= new System.Collections.ObjectModel.ObservableCollection<EwidencjaPozycjaRow>();

        public void PrzeliczPozycje()
        {
            // Lp counts from 1 across all documents, not per document. Documents without a
            // position list contribute no rows.
            PozycjeEwidencji.Clear();
            if (Entities == null) return;

            int lp = 0;
            foreach (var dok in Entities)
            {
                if (dok.PozycjeDokumentu == null) continue;

                // The GTU and procedure texts are built once per document and repeated on every
                // row of that document.
                string gtu = OpisGtu(dok);
                string procedura = OpisProcedury(dok);

                foreach (var poz in dok.PozycjeDokumentu)
                {
                    lp++;
                    // Rows show the raw position values. Correction differences, advance scaling,
                    // currency conversion and VAT halving from ObliczKwotyEwidencji are not
                    // applied here.
                    PozycjeEwidencji.Add(new EwidencjaPozycjaRow
                    {
                        Lp = lp,
                        NumerDokumentu = dok.NumerDokumentu,
                        Kontrahent = dok.NazwaNabywcyZFaktury(),
                        NazwaTowaru = poz.Towar != null ? poz.Towar.Name : string.Empty,
                        Stawka = poz.StawkaNazwaZFaktury(),
                        WartoscNetto = poz.WartoscNetto,
                        KwotaVAT = poz.KwotaVAT,
                        WartoscBrutto = poz.WartoscBrutto,
                        GTU = gtu,
                        Procedura = procedura,
                    });
                }
            }
        }

        /// <summary>
        /// Lists the set GTU flags in numeric order, separated by ", ". For example, GTU_02 and
        /// GTU_10 give "GTU_02, GTU_10". With no flags set the result is an empty string.
        /// </summary>
        private static string OpisGtu(Dokument d)
        {
            var sb = new System.Text.StringBuilder();
            void Dodaj(bool flaga, string nazwa)
            {
                if (!flaga) return;
                if (sb.Length > 0) sb.Append(", ");
                sb.Append(nazwa);
            }
            Dodaj(d.GTU_01, "GTU_01");
            Dodaj(d.GTU_02, "GTU_02");
            Dodaj(d.GTU_03, "GTU_03");
            Dodaj(d.GTU_04, "GTU_04");
            Dodaj(d.GTU_05, "GTU_05");
            Dodaj(d.GTU_06, "GTU_06");
            Dodaj(d.GTU_07, "GTU_07");
            Dodaj(d.GTU_08, "GTU_08");
            Dodaj(d.GTU_09, "GTU_09");
            Dodaj(d.GTU_10, "GTU_10");
            Dodaj(d.GTU_11, "GTU_11");
            Dodaj(d.GTU_12, "GTU_12");
            Dodaj(d.GTU_13, "GTU_13");
            return sb.ToString();
        }

        /// <summary>
        /// Same format as OpisGtu for the eight procedure flags, in a fixed order. With no flags
        /// set the result is an empty string.
        /// </summary>
        private static string OpisProcedury(Dokument d)
        {
            var sb = new System.Text.StringBuilder();
            void Dodaj(bool flaga, string nazwa)
            {
                if (!flaga) return;
                if (sb.Length > 0) sb.Append(", ");
                sb.Append(nazwa);
            }
            Dodaj(d.OznWSTO_EE, "WSTO_EE");
            Dodaj(d.OznIED, "IED");
            Dodaj(d.OznTT_D, "TT_D");
            Dodaj(d.OznI_42, "I_42");
            Dodaj(d.OznI_63, "I_63");
            Dodaj(d.OznB_SPV, "B_SPV");
            Dodaj(d.OznB_SPV_DOSTAWA, "B_SPV_DOSTAWA");
            Dodaj(d.OznB_MPV_PROWIZJA, "B_MPV_PROWIZJA");
            return sb.ToString();
        }
    }
}
