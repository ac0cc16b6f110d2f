/*
 * Holds the editing state for a single Dokument, built on a generic single-object base that reads
 * and writes the Dokumenty repository through an int-keyed unit of work. The constructor
 * subscribes to Messenger broadcasts so that changes made elsewhere reload the document, refresh
 * the recipient lookups or refresh the taxpayer shown in the preview. It also creates the
 * exchange-rate and mail helper view models and sets the starting visibility of optional sections.
 * Lookup properties hand the view filtered lists of related entities (payment forms, contractors,
 * document types, currencies and so on). The fields below hold column settings, filter values,
 * flags and counters.
 */
using DevExpress.Data;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Properties;
using DevExpress.Mvvm;
using FakturaData;
using Microsoft.Web.WebView2.Core;
using Desktop2.Reports;

namespace Desktop2.ViewModels
{
    public partial class DokumentViewModel : SingleObjectViewModel<Dokument, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Gates LookUpDokumenty: while this is false that property returns null instead of
        /// building a lookup over all documents.
        /// </summary>
        internal bool LookUpDokumentyWlaczony;
        private bool _wypelnianiePolNabywcy = false;

        /// <summary>
        /// The constructor is protected, so this is how instances are made. ViewModelSource.Create
        /// builds a DevExpress POCO proxy around the instance. A null factory is passed on, and the
        /// constructor then falls back to UnitOfWorkSource.
        /// </summary>
        public static DokumentViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new DokumentViewModel(unitOfWorkFactory));
        }

        public string DokumentNaglowek { get; set; } = Resources.DokumentExt_DokumentNr;
        /// <summary>
        /// Holds 28 entries: "ALL", "123", then the letters A to Z. The default letter filter below
        /// starts at the "ALL" entry.
        /// </summary>
        public List<string> KotrahentAlfabet { get; } = new List<string> { "ALL", "123", "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };

        private ObservableCollection<string> _kotrahentFiltrGrupy;
        /// <summary>
        /// The group filter starts at the literal "(wszystkie)" and the letter filter at "ALL", so
        /// the contractor list begins unfiltered by either.
        /// </summary>
        private string _kotrahentFiltrGrupa = "(wszystkie)";
        private string _kotrahentFiltrLitera = "ALL";
        private ObservableCollection<Kotrahent> _kotrahentFiltrowani;

        /// <summary>
        /// Every column starts out visible.
        /// </summary>
        public bool CenaNettoColumnVisible { get; set; } = true;
        public bool KolumnaPkwiuVisible { get; set; } = true;
        public bool KolumnaJmVisible { get; set; } = true;
        public bool KolumnaKwotaVatVisible { get; set; } = true;
        public bool KolumnaWartoscNettoVisible { get; set; } = true;

        /// <summary>
        /// Header texts come from Resources, except the before-discount header, which is a fixed
        /// Polish literal.
        /// </summary>
        public string KolumnaNazwaHeader { get; set; } = Resources.NazwaTowaruLubUslugi;
        public string KolumnaJmHeader { get; set; } = Resources.Jm;
        public string KolumnaIloscHeader { get; set; } = Resources.Ilosc;
        public string KolumnaRabatHeader { get; set; } = Resources.Rabat;
        public string KolumnaCenaNettoHeader { get; set; } = Resources.CenaNetto;
        public string KolumnaCenaBruttoHeader { get; set; } = Resources.TowarCollection_CenaBrutto;
        public string KolumnaWartoscNettoHeader { get; set; } = Resources.WartoscNetto;
        public string KolumnaVatHeader { get; set; } = Resources.VAT;
        public string KolumnaKwotaVatHeader { get; set; } = Resources.KwotaVAT;
        public string KolumnaWartoscBruttoHeader { get; set; } = Resources.WartzVAT;
        public string KolumnaWartoscPrzedRabatemHeader { get; set; } = "Wartość przed rabatem";

        public string DataZakonczeniaLabel { get; set; } = Resources.LblDataDostawyWykUslugi;

        /// <summary>
        /// These two hold visibility as strings ("Collapsed", "Visible"), unlike the
        /// Visibility-typed properties set in the constructor.
        /// </summary>
        public string RRPolaVisible { get; set; } = "Collapsed";

        public string FaksVisible { get; set; } = "Visible";

        public string KontrahentGroupHeader { get; set; } = "Nabywca";
        
        public string SposobRozliczeniaLabel { get; set; } = Resources.LblSposobRozliczenia;

        /// <summary>
        /// A null factory is replaced by UnitOfWorkSource's default. The base also receives the
        /// selector for the Dokumenty repository and an expression that picks NumerDokumentu from
        /// the entity.
        /// </summary>
        protected DokumentViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Dokumenty, x => x.NumerDokumentu)
        {
            // Dzięki wykorzystaniu Messengera element nie musi być zespolony w dokumentem.
            Messenger.Default.Register(this, new Action<Dokument>(d => Reload()));
            // Every handler ignores the message contents and only uses its type. A Dokument
            // message reloads the entity, an OdbiorcaDokumentu entity message refreshes the
            // recipient lookups, and a Podatnik entity message refreshes the taxpayer in the
            // preview.
            Messenger.Default.Register(this, new Action<EntityMessage<OdbiorcaDokumentu, int>>(m => OdswiezLookupyOdbiorcow()));
            Messenger.Default.Register(this, new Action<EntityMessage<Podatnik, int>>(m => OdswiezPodatnikaWPodgladzie()));

            KursyWalutCommand = new DelegateCommand(OnShowDialogCommandExecute);
            KursyWalutViewModel = new KursyWalutViewModel();

            ZaplaconoTekst = Resources.Zaplacono;

            SendMailViewModel = new SendMailViewModel();
            PreviewStyles = BuildPreviewStyles();
            // PreviewStyles is built before PreviewStyleId is assigned. The saved StylWydruku
            // setting goes through NormalizeStyleId rather than being used as stored.
            PreviewStyleId = Reports.StylWydrukuFactory.NormalizeStyleId(Settings.Default.StylWydruku);
            // At start, quick mode, shipping data and offer sections are collapsed, while the bank
            // account section is shown.
            QuickModeVisibility = Visibility.Collapsed;
            KontoBankoweVisibility = Visibility.Visible;
            DaneWysylkiVisibility = Visibility.Collapsed;
            OfertaVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Each lookup passes GetLookUpEntitiesViewModel an expression naming the property itself
        /// plus the repository to read from, and in some cases a query filter.
        /// </summary>
        public IEntitiesViewModel<FormaPlatnosci> LookUpFormyPlatnosci => GetLookUpEntitiesViewModel(x => x.LookUpFormyPlatnosci, x => x.FormyPlatnosci);
        public IEntitiesViewModel<Kotrahent> LookUpKotrahenci => GetLookUpEntitiesViewModel(x => x.LookUpKotrahenci, x => x.Kotrahenci);
        public IEntitiesViewModel<Uwagi> LookUpUwagi => GetLookUpEntitiesViewModel(x => x.LookUpUwagi, x => x.UwagiDokumentow);
        public IEntitiesViewModel<DodatkowyTekst> LookUpDodatkoweTeksty => GetLookUpEntitiesViewModel(x => x.LookUpDodatkoweTeksty, x => x.DodatkoweTeksty);
        public IEntitiesViewModel<Magazyn> LookUpMagazyny => GetLookUpEntitiesViewModel(x => x.LookUpMagazyny, x => x.Magazyny);
        public IEntitiesViewModel<SposobRozliczenia> LookUpSposobyRozliczenia => GetLookUpEntitiesViewModel(x => x.LookUpSposobyRozliczenia, x => x.SposobyRozliczenia);

        /// <summary>
        /// The sales variant filters by GlobalVar.KategoriaDok, read when the query is built, so it
        /// follows whatever category is set globally. The purchase and order variants use fixed
        /// categories, and the "Wszystkie" variant is unfiltered.
        /// </summary>
        public IEntitiesViewModel<TypDokumentu> LookUpTypyDokumentowSprzedaz => GetLookUpEntitiesViewModel(x => x.LookUpTypyDokumentowSprzedaz, x => x.TypyDokumentow,
            x => x.Where(y => y.KategoriaDokumentow.KategorieDokumentowEnum == GlobalVar.KategoriaDok));
        public IEntitiesViewModel<TypDokumentu> LookUpTypyDokumentowZakup => GetLookUpEntitiesViewModel(x => x.LookUpTypyDokumentowZakup, x =>
            x.TypyDokumentow, x => x.Where(y => y.KategoriaDokumentow.KategorieDokumentowEnum == KategorieDokumentowEnum.DokumentyZakupowe));
        public IEntitiesViewModel<TypDokumentu> LookUpTypyDokumentowZamowienia => GetLookUpEntitiesViewModel(x => x.LookUpTypyDokumentowZamowienia, x =>
            x.TypyDokumentow, x => x.Where(y => y.KategoriaDokumentow.KategorieDokumentowEnum == KategorieDokumentowEnum.DokumentyZamowienia));
        public IEntitiesViewModel<TypDokumentu> LookUpTypyDokumentowWszystkie => GetLookUpEntitiesViewModel(x => x.LookUpTypyDokumentowWszystkie, x => x.TypyDokumentow);

        public IEntitiesViewModel<Waluta> LookUpWaluty => GetLookUpEntitiesViewModel(x => x.LookUpWaluty, x => x.Waluty);
        public IEntitiesViewModel<WersjaJezykowa> LookUpWersjeJezykowe => GetLookUpEntitiesViewModel(x => x.LookUpWersjeJezykowe, x => x.WersjeJezykowe);

        public IEntitiesViewModel<KrajPrzeznaczenia> LookUpKrajePrzeznaczenia => GetLookUpEntitiesViewModel(x => x.LookUpKrajePrzeznaczenia, x => x.KrajePrzeznaczenia);
        public IEntitiesViewModel<Kraj> LookUpKraje => GetLookUpEntitiesViewModel(x => x.LookUpKraje, x => x.Kraje);
        public IEntitiesViewModel<WarunekDostawy> LookUpWarunkiDostawy => GetLookUpEntitiesViewModel(x => x.LookUpWarunkiDostawy, x => x.WarunkiDostawy);
        public IEntitiesViewModel<RodzajTransportu> LookUpRodzajeTransportu => GetLookUpEntitiesViewModel(x => x.LookUpRodzajeTransportu, x => x.RodzajeTransportu);
        public IEntitiesViewModel<RodzajTransakcji> LookUpRodzajeTransakcji => GetLookUpEntitiesViewModel(x => x.LookUpRodzajeTransakcji, x => x.RodzajeTransakcji);

        public IEntitiesViewModel<TerminZaplaty> LookUpTerminyZaplaty => GetLookUpEntitiesViewModel(x => x.LookUpTerminyZaplaty, x => x.TerminyZaplaty);
        /// <summary>
        /// Returns null while LookUpDokumentyWlaczony is false, so a bound editor has no item
        /// source.
        /// </summary>
        public IEntitiesViewModel<Dokument> LookUpDokumenty => LookUpDokumentyWlaczony ? GetLookUpEntitiesViewModel(x => x.LookUpDokumenty, x => x.Dokumenty) : null;
        public IEntitiesViewModel<KontoBankowe> LookUpKontaBankowe => GetLookUpEntitiesViewModel(x => x.LookUpKontaBankowe, x => x.KontaBankowe);
        /// <summary>
        /// Recipients and issuers share the OdbiorcyDokumentu repository and are told apart only by
        /// isOdbiorca (true for recipients, false for issuers).
        /// </summary>
        public IEntitiesViewModel<OdbiorcaDokumentu> LookUpOdbiorcy => GetLookUpEntitiesViewModel(x => x.LookUpOdbiorcy, x => x.OdbiorcyDokumentu, x => x.Where(y => y.isOdbiorca == true));
        public IEntitiesViewModel<OdbiorcaDokumentu> LookUpWystawcy => GetLookUpEntitiesViewModel(x => x.LookUpWystawcy, x => x.OdbiorcyDokumentu, x => x.Where(y => y.isOdbiorca == false));

        /// <summary>
        /// Property names are taken with nameof, so these strings follow any rename of the Dokument
        /// properties.
        /// </summary>
        internal const string PoleSposobZaplaty = nameof(Dokument.FormaPlatnosciID);
        internal const string PoleNabywca = nameof(Dokument.KotrahentID);
        internal const string PolePozycje = nameof(Dokument.Pozycje);
        internal const string PoleNumerDokumentu = nameof(Dokument.NumerDokumentu);
        internal const string PoleTypDokumentu = nameof(Dokument.TypDokumentuID);
        internal const string PoleNIPNabywcy = nameof(Dokument.NIPFirmy);

        private ICommand _ChangePlatnikCommand;
        private ICommand _AddNewMagazynCommand;
        private ICommand _AddNewKotrahentCommand;
        private ICommand _AddNewTerminZaplatyCommand;
        private ICommand _AddNewWalutaCommand;
        private ICommand _AddNewSposobPlatnosciCommand;
        private ICommand _ChangeDokumentTypeCommand;
        private ICommand _WystawWZDlaDokumentuCommand;

        /// <summary>
        /// Static, so these counters are shared by every DokumentViewModel instance and start at
        /// zero once per process.
        /// </summary>
        private static int _perfLicznikApplyTyp = 0;
        private static int _perfLicznikEntityChanged = 0;
        private static int _perfLicznikRefreshStyles = 0;

        private bool _inicjalizacjaDokumentu = false;
        private bool _suppressPreviewStyleChangedCallback;
        private ObservableCollection<StawkaVAT> _stawkiVATLista;
        private bool? _czyPodatnikZwolniony;
        private ObservableCollection<JednostkaMiary> _jednostkiMiaryLista;
        private ObservableCollection<string> _nazwyTowarowLista;
        private ICommand _ChangeSposobSprzedazyCommand;
        private ICommand _OdswiezWidocznoscDrukujRabatCommand;
        private ICommand _ChangeWersjaJezykowaCommand;
        private TypyDokumentowEnum? _typDlaSposobowRozliczenia;
        private bool _sposobyLookupHooked = false;
        private List<object> _proceduryJpkEditValue;
        private bool _syncProceduryJpk;
        private System.Collections.Specialized.INotifyCollectionChanged _sposobyPodpietaKolekcja;
        private bool _sposobyOdswiezenieZaplanowane;

        /// <summary>
        /// Public preview style id, fixed at 9.
        /// </summary>
        public const int KSeFPreviewStyleId = 9;
        /// <summary>
        /// A .NET custom numeric format with a group separator, at least one integer digit and
        /// exactly two decimals. For example, 1234.5 becomes "1,234.50" under invariant culture,
        /// while the separators themselves follow the formatting culture.
        /// </summary>
        private const string FormatSumyPaska = "#,##0.00";
    }
}
