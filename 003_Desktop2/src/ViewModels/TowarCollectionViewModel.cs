using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Windows.Input;
using DevExpress.Data;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using FakturaData;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Views.Common;
using Microsoft.Win32;
using System.Collections;
using Desktop2.Properties;

namespace Desktop2.ViewModels;

/// <summary>
/// Works over the Towary set of the unit of work, keyed by int; the constructor hands the base
/// class a projection that keeps only products whose SpozaCennika is false.
/// </summary>
public class TowarCollectionViewModel : CollectionViewModel<Towar, int, IFakturaDBContextUnitOfWork>
{
    #region CONSTRUCTORS

    /// <summary>
    /// Backing lists for the group and kind filter choices; the constructor fills them and
    /// FiltryChange refills a list when it is empty, replacing the instance, so bindings see the
    /// new list only after the change notification at the end of FiltryChange.
    /// </summary>
    public ObservableCollection<string> filtersGroups = new ObservableCollection<string>();
    public ObservableCollection<string> filtersRodzaj = new ObservableCollection<string>();

    public ObservableCollection<string> FiltersGroups
    {
        get { return filtersGroups; }
    }

    public ObservableCollection<string> FiltersRodzaj
    {
        get { return filtersRodzaj; }
    }

    /// <summary>
    /// Static, so it is shared by every instance: when true, a double-click on a row picks it into
    /// DialogSelectionResults and closes the window instead of opening the editor.
    /// </summary>
    public static bool IsDialogMode { get; set; }

    protected override void OnEntitiesAssigned(Func<Towar> getSelectedEntityCallback)
    {
        base.OnEntitiesAssigned(getSelectedEntityCallback);
        // Clears the selection after the base class assigns the entities, so the list opens with
        // nothing selected and every Can* check that tests SelectedEntity reports false until the
        // user picks a row.
        SelectedEntity = null;
    }

    protected override void OnSelectedEntityChanged()
    {
        base.OnSelectedEntityChanged();
        // DostepneZdjecie is computed from SelectedEntity and has no setter, so its change must be
        // announced here whenever the selection changes, or bindings keep showing the old value.
        this.RaisePropertyChanged(x => x.DostepneZdjecie);
    }

    /// <summary>
    /// True only when a product is selected and its Photo array holds at least one byte; a null
    /// array and an empty array both count as no photo.
    /// </summary>
    public bool DostepneZdjecie => SelectedEntity != null && SelectedEntity.Photo != null && SelectedEntity.Photo.Length > 0;

    /// <summary>
    /// Holds the name of a Towar net price property ("CenaNettoA", "CenaNettoB" or "CenaNettoC")
    /// for the current price level, set by FiltryChange; the setter raises no notification of its
    /// own, the RaisePropertiesChanged call at the end of FiltryChange does that.
    /// </summary>
    public string CenaNetto
    {
        get { return _CenaNetto; }
        set
        {
            _CenaNetto = value;
        }
    }

    public string CenaBrutto
    {
        get { return _CenaBrutto; }
        set
        {
            _CenaBrutto = value;
        }
    }

    public string _CenaNetto;
    public string _CenaBrutto;

    /// <summary>
    /// Stores the group in the settings and rebuilds the filter; the settings reach disk only when
    /// Save is called, as the kind setter does.
    /// </summary>
    public string SelectedGrupa
    {
        get { return _SelectedGrupa; }
        set
        {
            _SelectedGrupa = value;
            Properties.Settings.Default.FilterGrupaTowar = value;
            FiltryChange();
        }
    }

    /// <summary>
    /// Unlike the group and level setters, this one calls Save at once, which also persists any
    /// group or level change made before it.
    /// </summary>
    public string SelectedRodzaj
    {
        get { return _SelectedRodzaj; }
        set
        {
            _SelectedRodzaj = value;
            Properties.Settings.Default.FilterRodzajTowar = value;
            Properties.Settings.Default.Save();
            FiltryChange();
        }
    }

    /// <summary>
    /// The code filter is not stored in the settings, so it starts empty in each new instance; each
    /// change rebuilds the whole filter.
    /// </summary>
    public string KodFilter
    {
        get { return _KodFilter; }
        set
        {
            _KodFilter = value;
            FiltryChange();
        }
    }

    /// <summary>
    /// Backing fields of the filter properties; writing them directly skips both the settings
    /// update and FiltryChange.
    /// </summary>
    public string _SelectedGrupa, _SelectedRodzaj, _KodFilter, _SelectedPoziom;

    /// <summary>
    /// Price level as text, "0", "1" or "2", which FiltryChange maps to the A, B or C price
    /// properties; any other text leaves the previous property names in place.
    /// </summary>
    public string SelectedPoziom
    {
        get { return _SelectedPoziom; }
        set
        {
            _SelectedPoziom = value;
            Properties.Settings.Default.FilterSelectedPoziom = value;
            FiltryChange();
        }
    }

    protected override void OnInitializeInRuntime()
    {
        base.OnInitializeInRuntime();
        // Restores the last filters from the settings, putting defaults in for an empty setting:
        // all groups, goods and services, level "0". Each assignment goes through its setter, so
        // FiltryChange runs three times here and the kind assignment also saves the settings.
        if (Properties.Settings.Default.FilterGrupaTowar == "")
            SelectedGrupa = "Wszystkie";
        else
            SelectedGrupa = Properties.Settings.Default.FilterGrupaTowar;
        if (Properties.Settings.Default.FilterRodzajTowar == "")
            SelectedRodzaj = "Towary i Usługi";
        else
            SelectedRodzaj = Properties.Settings.Default.FilterRodzajTowar;
        if (Properties.Settings.Default.FilterSelectedPoziom == "")
            SelectedPoziom = "0";
        else
            SelectedPoziom = Properties.Settings.Default.FilterSelectedPoziom;
    }

    /// <summary>
    /// Text flag set by FiltryChange: "False" only for the Produkty kind, "True" for the other
    /// three kinds.
    /// </summary>
    public string ProduktVisible { get; set; }
    private void SetProduktVisible(string value)
    {
        ProduktVisible = value;
        this.RaisePropertyChanged(p => ProduktVisible);
    }

    /// <summary>
    /// Builds the list filter from the current group, kind and code filters and sets the price
    /// property names for the chosen level. Each active filter adds one lambda; the lambdas are
    /// joined with AndAlso into FilterExpression. If no lambda was added, the method returns before
    /// assigning, so FilterExpression keeps its previous value.
    /// </summary>
    private void FiltryChange()
    {
        // Refills a list only when it is empty, with the same entries the constructor adds; the
        // group names are read from GrupyTowarow in a new unit of work.
        if (FiltersGroups.Count == 0)
        {
            filtersGroups = new ObservableCollection<string>();
            filtersGroups.Add("Wszystkie");
            CreateUnitOfWork().GrupyTowarow.ToList().ForEach(grupa => { filtersGroups.Add(grupa.Name); });
        }

        if (FiltersRodzaj.Count == 0)
        {
            filtersRodzaj = new ObservableCollection<string>();
            filtersRodzaj.Add("Towary i Usługi");
            filtersRodzaj.Add("Towary");
            filtersRodzaj.Add("Usługi");
            filtersRodzaj.Add("Produkty");
        }

        // One predicate per active filter; each FilterExpressionInfo is built from a label and a
        // lambda, and only its Expression is kept.
        List<System.Linq.Expressions.Expression<Func<Towar, bool>>> expressions = new List<System.Linq.Expressions.Expression<Func<Towar, bool>>>();
        #region GROUP
        // A group missing from FiltersGroups adds no group predicate, so the rows are then not
        // narrowed by group; "Wszystkie" adds an always-true predicate, and any other name is
        // compared for equality with GrupaTowarow.Name.
        if (FiltersGroups.Contains(SelectedGrupa))
        {
            // Copied into a local so the lambda captures this value instead of reading the
            // property when the query later runs.
            string nazwaGrupy = SelectedGrupa;
            var filterExpression = new FilterExpressionInfo<Towar>("Nazwa5", x => true);
            if (SelectedGrupa != "Wszystkie")
            {
                filterExpression = new FilterExpressionInfo<Towar>("Nazwa5", x => x.GrupaTowarow.Name == nazwaGrupy);
            }
            expressions.Add(filterExpression.Expression);
        }
        #endregion

        #region RODZAJ
        // Kind mapping: "Towary i Usługi" keeps everything except Produkt, "Towary" keeps only
        // Towar, "Usługi" only Usluga and "Produkty" only Produkt; each branch also sets
        // ProduktVisible.
        if (FiltersRodzaj.Contains(SelectedRodzaj))
        {
            FilterExpressionInfo<Towar> filterExpression;
            if (SelectedRodzaj == "Towary i Usługi")
            {
                filterExpression = new FilterExpressionInfo<Towar>("Nazwa5", x => x.TypTowaruEnum != TypTowaruEnum.Produkt);
                SetProduktVisible("True");
            }
            else if (SelectedRodzaj == "Towary")
            {
                filterExpression = new FilterExpressionInfo<Towar>("Nazwa5", x => x.TypTowaruEnum == TypTowaruEnum.Towar);
                SetProduktVisible("True");
            }
            else if (SelectedRodzaj == "Usługi")
            {
                filterExpression = new FilterExpressionInfo<Towar>("Nazwa5", x => x.TypTowaruEnum == TypTowaruEnum.Usluga);
                SetProduktVisible("True");
            }
            else if (SelectedRodzaj == "Produkty")
            {
                filterExpression = new FilterExpressionInfo<Towar>("Nazwa5", x => x.TypTowaruEnum == TypTowaruEnum.Produkt);
                SetProduktVisible("False");
            }
            else
            {
                return;
            }
            expressions.Add(filterExpression.Expression);
        }
        #endregion

        #region KOD

        // Case-insensitive substring search: the filter text and both Symbol and KodEAN are
        // lowercased. With KodFilter "AB", a product whose Symbol is "XAB-1" matches because
        // "xab-1" contains "ab"; a product with both fields null never matches.
        if (!string.IsNullOrWhiteSpace(KodFilter))
        {
            string kod = KodFilter.ToLower();
            // && binds tighter than ||, so this reads (Symbol matches) or (KodEAN matches), and
            // each null check guards only its own ToLower.
            var filterExpressionKod = new FilterExpressionInfo<Towar>("Kod", x => x.Symbol != null && x.Symbol.ToLower().Contains(kod) || x.KodEAN != null && x.KodEAN.ToLower().Contains(kod));
            expressions.Add(filterExpressionKod.Expression);
        }
        #endregion
        #region Poziom cenowy
        // Picks the price property names exposed through CenaNetto and CenaBrutto; this part adds
        // no predicate and does not narrow the rows.
        if (SelectedPoziom != null)
        {
            if (SelectedPoziom == "0")
            {
                CenaNetto = "CenaNettoA";
                CenaBrutto = "CenaBruttoA";
            }
            else if (SelectedPoziom == "1")
            {
                CenaNetto = "CenaNettoB";
                CenaBrutto = "CenaBruttoB";
            }
            else if (SelectedPoziom == "2")
            {
                CenaNetto = "CenaNettoC";
                CenaBrutto = "CenaBruttoC";
            }
        }
        #endregion
        if (expressions.Count == 0)
        {
            return;
        }
        FilterExpression = expressions[0];
        // Folds the remaining predicates left to right: with group g, kind k and code c the result
        // is (g AndAlso k) AndAlso c. The body built so far is passed through SwapVisitor with its
        // own parameter and the next lambda's parameter, then joined to the next body and wrapped
        // in a lambda over that next lambda's parameter, so the finished tree has one parameter.
        if (expressions.Count > 1)
        {
            Expression<Func<Towar, bool>> r = FilterExpression;
            for (int i = 1; i < expressions.Count; ++i)
            {
                r = System.Linq.Expressions.Expression.Lambda<Func<Towar, bool>>(System.Linq.Expressions.Expression.AndAlso(new SwapVisitor(r.Parameters[0], expressions[i].Parameters[0]).Visit(r.Body), expressions[i].Body), expressions[i].Parameters);
            }
            FilterExpression = r;
        }
        // Raises change notifications for all properties, so bindings to CenaNetto, CenaBrutto,
        // ProduktVisible, the filter lists and the rest read the new values.
        this.RaisePropertiesChanged();
    }
    #endregion

    #region Factory
    /// <summary>
    /// Instances come from ViewModelSource.Create, which builds the DevExpress POCO runtime type;
    /// that type turns the public methods into commands and uses the matching Can* methods as their
    /// can-execute checks.
    /// </summary>
    public static TowarCollectionViewModel Create(
        IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
    {
        return ViewModelSource.Create(() => new TowarCollectionViewModel(unitOfWorkFactory));
    }

    /// <summary>
    /// Initializes a new instance of the TowarCollectionViewModel class.
    /// This constructor is declared protected to avoid undesired instance creation when using the ViewModelSource.Create method.
    /// If you need to create an instance of this type, please use the static Create method of the ViewModelSource class, instead.
    /// </summary>
    protected TowarCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        : this(unitOfWorkFactory, null)
    {
    }
    /// <summary>
    /// Initializes a new instance of the TowarCollectionViewModel class.
    /// This constructor is declared protected to avoid undesired instance creation when using the ViewModelSource.Create method.
    /// If you need to create an instance of this type, please use the static Create method of the ViewModelSource class, instead.
    /// </summary>
    protected TowarCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory, Action<Towar> newEntityInitializer)
        : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Towary, query => query.Where(t =>
        !t.SpozaCennika), newEntityInitializer)
    {
        // ImportCommand runs OnShowDialogCommandExecute, which shows the import format dialog.
        ImportCommand = new DelegateCommand(OnShowDialogCommandExecute);
        CennikImportViewModel = new CennikImportViewModel();

        // Fills the filter choices once at construction: "Wszystkie" first, then every group name
        // in the order GrupyTowarow returns them, and the four fixed kind texts that FiltryChange
        // compares against.
        filtersGroups = new ObservableCollection<string>();
        filtersGroups.Add("Wszystkie");
        CreateUnitOfWork().GrupyTowarow.ToList().ForEach(grupa => { filtersGroups.Add(grupa.Name); });

        filtersRodzaj = new ObservableCollection<string>();
        filtersRodzaj.Add("Towary i Usługi");
        filtersRodzaj.Add("Towary");
        filtersRodzaj.Add("Usługi");
        filtersRodzaj.Add("Produkty");
    }

    #endregion

    #region Przenos

    /// <summary>
    /// Resolved by the key "DialogServicePrzenies"; GetRequiredService throws when the view
    /// registers no service under that key.
    /// </summary>
    protected IDialogService DialogServicePrzenies
    {
        get { return this.GetRequiredService<IDialogService>("DialogServicePrzenies"); }
    }

    protected PrzeniesienieTowaruViewModel PrzeniesienieTowaruViewModel { get; private set; }

    /// <summary>
    /// Moves the selected product to another group and kind. The dialog view model is created once
    /// and reused, so its last choices are still filled in next time. Nothing changes when the
    /// dialog closes any other way, when nothing is selected, when the dialog lacks a group or
    /// kind, or when the product no longer exists.
    /// </summary>
    public virtual void PrzeniesTowar()
    {
        if (PrzeniesienieTowaruViewModel == null)
            PrzeniesienieTowaruViewModel = new PrzeniesienieTowaruViewModel();

        // The OK command's action does nothing; ShowDialog returns the UICommand that closed the
        // dialog, and the comparison below checks it by reference.
        UICommand okCommand = new UICommand()
        {
            Caption = AkceleratorHelper.CaptionAkceptacji("Przenieś"),
            Command = new DelegateCommand<CancelEventArgs>(x => { }, x => true),
            IsCancel = false,
            IsDefault = true
        };
        UICommand closeCommand = new UICommand()
        {
            Id = MessageBoxResult.Cancel,
            Caption = "Zamknij",
            IsCancel = true,
            IsDefault = false
        };

        if (DialogServicePrzenies.ShowDialog(new List<UICommand>() { closeCommand, okCommand }, "Przegrupowanie towarów i usług", PrzeniesienieTowaruViewModel) == okCommand)
        {
            if (SelectedEntity != null && PrzeniesienieTowaruViewModel.SelectedGrupa != null && PrzeniesienieTowaruViewModel.SelectedRodzaj != null)
            {
                // The product is reloaded by TowarID in a fresh unit of work, so the entities
                // loaded for the list are not edited directly; Refresh afterwards reloads the
                // list.
                IFakturaDBContextUnitOfWork unitOfWork = CreateUnitOfWork();
                int id = SelectedEntity.TowarID;
                Towar towar = unitOfWork.Towary.Where(x => x.TowarID == id).FirstOrDefault();
                if (towar == null)
                {
                    return;
                }
                var x = PrzeniesienieTowaruViewModel.SelectedGrupa.GrupaTowarowID;
                towar.GrupaTowarowID = x;
                // A kind other than the three listed leaves TypTowaruEnum as it was, while the
                // group still changes.
                if (PrzeniesienieTowaruViewModel.SelectedRodzaj == "Towary")
                {
                    towar.TypTowaruEnum = TypTowaruEnum.Towar;
                }
                else if (PrzeniesienieTowaruViewModel.SelectedRodzaj == "Usługi")
                {
                    towar.TypTowaruEnum = TypTowaruEnum.Usluga;
                }
                else if (PrzeniesienieTowaruViewModel.SelectedRodzaj == "Produkty")
                {
                    towar.TypTowaruEnum = TypTowaruEnum.Produkt;
                }
                unitOfWork.SaveChanges();
                Refresh();
            }
        }
    }

    #endregion

    #region Zmiana stawek

    protected IDialogService DialogServiceStawki
    {
        get { return this.GetRequiredService<IDialogService>("DialogServiceStawki"); }
    }

    protected ZmianaStawekVATViewModel ZmianaStawekVATViewModel { get; private set; }

    /// <summary>
    /// Applies one VAT rate to the products picked in the dialog and recomputes their prices. All
    /// changes go through one unit of work and are saved together after the loop, followed by
    /// Refresh; OK with no products picked does nothing.
    /// </summary>
    public virtual void ZmianaStawek()
    {
        if (ZmianaStawekVATViewModel == null)
            ZmianaStawekVATViewModel = new ZmianaStawekVATViewModel();

        UICommand okCommand = new UICommand()
        {
            Caption = AkceleratorHelper.CaptionAkceptacji("Zastosuj"),
            Command = new DelegateCommand<CancelEventArgs>(x => { }, x => true),
            IsCancel = false,
            IsDefault = true
        };
        UICommand closeCommand = new UICommand()
        {
            Id = MessageBoxResult.Cancel,
            Caption = "Zamknij",
            IsCancel = true,
            IsDefault = false
        };

        if (DialogServiceStawki.ShowDialog(new List<UICommand>() { closeCommand, okCommand }, "Grupowa zmiana stawek VAT", ZmianaStawekVATViewModel) == okCommand)
        {
            if (ZmianaStawekVATViewModel.SelectedTowary != null && ZmianaStawekVATViewModel.SelectedTowary.Count > 0)
            {
                IFakturaDBContextUnitOfWork unitOfWork = CreateUnitOfWork();
                foreach (TowaryZmiana towaryZmiana in ZmianaStawekVATViewModel.SelectedTowary)
                {
                    int id = towaryZmiana.TowarID;
                    Towar towar = unitOfWork.Towary.Where(x => x.TowarID == id).FirstOrDefault();
                    if (towar != null)
                    {
                        // The target rate is looked up by DocelowaID in the dialog's StawkiVAT
                        // list for each product; if it is not there, the method returns before
                        // SaveChanges, so no product of this run is saved.
                        StawkaVAT? stawka = ZmianaStawekVATViewModel.StawkiVAT.Where(x => x.StawkaVATID == ZmianaStawekVATViewModel.DocelowaID).FirstOrDefault();
                        if (stawka == null)
                        {
                            return;
                        }
                        towar.StawkaVATID = stawka.StawkaVATID;
                        // The method is chosen by comparing the dialog text with this exact
                        // string; any other text recomputes net from gross. At Wartosc 23, net
                        // 100.00 gives gross 100.00 + 100.00 × 0.23 = 123.00, and gross 123.00
                        // gives net 123.00 / 1.23 = 100.00. Levels A, B and C are each recomputed
                        // the same way.
                        if (ZmianaStawekVATViewModel.MetodaZmiany == "Oblicz cenę brutto na podstawie ceny netto (cena netto + stawka VAT = cena brutto)")
                        {
                            //cena bruto = cena netto + VAT
                            towar.CenaBruttoA = towar.CenaNettoA+(towar.CenaNettoA*Convert.ToDecimal(stawka.Wartosc/100));
                            towar.CenaBruttoB = towar.CenaNettoB+(towar.CenaNettoB*Convert.ToDecimal(stawka.Wartosc / 100));
                            towar.CenaBruttoC = towar.CenaNettoC+(towar.CenaNettoC*Convert.ToDecimal(stawka.Wartosc / 100));
                        }
                        else
                        {
                            //cena netto = cena brutto - VAT
                            towar.CenaNettoA = towar.CenaBruttoA/(1+Convert.ToDecimal(stawka.Wartosc / 100));
                            towar.CenaNettoB = towar.CenaBruttoB/(1+Convert.ToDecimal(stawka.Wartosc / 100));
                            towar.CenaNettoC = towar.CenaBruttoC/(1+Convert.ToDecimal(stawka.Wartosc / 100));
                        }
                    }
                }
                unitOfWork.SaveChanges();
                Refresh();
            }

        }
    }

    #endregion

    #region SpisZNatury

    /// <summary>
    /// Shows a print preview of SpisZNaturyReport; the report's DataSource is cast to
    /// ObjectDataSource and given this view model as its data.
    /// </summary>
    public virtual void SpisZNatury()
    {
        Reports.SpisZNaturyReport Spis = new Reports.SpisZNaturyReport();
        (Spis.DataSource as ObjectDataSource).DataSource = this;
        PrintHelper.ShowPrintPreview(System.Windows.Application.Current.MainWindow, Spis);
    }

    /// <summary>
    /// Builds a blank inventory sheet: 30 rows with only Lp set, "1" to "30", and a closing row
    /// whose Cena cell holds "Razem:". PustyArkusz and true go to the report in the positions where
    /// the filled sheet passes Wypelniony and its net-price answer.
    /// </summary>
    public virtual void SpisZNaturyPusty()
    {
        var wiersze = new System.Collections.Generic.List<Reports.SpisZNaturyReport.SpisZNaturyWiersz>();
        for (int i = 1; i <= 30; i++)
        {
            wiersze.Add(new Reports.SpisZNaturyReport.SpisZNaturyWiersz { Lp = i.ToString() });
        }
        wiersze.Add(new Reports.SpisZNaturyReport.SpisZNaturyWiersz { Cena = "Razem:" });
        var report = new Reports.SpisZNaturyReport(Reports.SpisZNaturyTryb.PustyArkusz, wiersze, true);
        PrintHelper.ShowPrintPreview(System.Windows.Application.Current.MainWindow, report);
    }

    /// <summary>
    /// Fills the inventory sheet from Entities after two Yes/No questions: net or gross prices, and
    /// whether to keep only positive quantities. An empty list shows a message and stops before
    /// either question.
    /// </summary>
    public virtual void SpisZNaturyWypelniony()
    {
        if (Entities == null || Entities.Count == 0)
        {
            MessageBoxService.ShowMessage(Resources.TowarCollection_SpisZNaturyBrakTowarow, Resources.TowarCollection_SpisZNatury, MessageButton.OK, MessageIcon.Information);
            return;
        }

        bool cenyNetto = MessageBoxService.ShowMessage(Resources.TowarCollection_SpisZNaturyCenyNettoPytanie, Resources.TowarCollection_SpisZNatury, MessageButton.YesNo, MessageIcon.Question) == MessageResult.Yes;

        bool tylkoDodatnie = MessageBoxService.ShowMessage(Resources.TowarCollection_SpisZNaturyTylkoDodatniePytanie, Resources.TowarCollection_SpisZNatury, MessageButton.YesNo, MessageIcon.Question) == MessageResult.Yes;

        var wiersze = new System.Collections.Generic.List<Reports.SpisZNaturyReport.SpisZNaturyWiersz>();
        decimal razemWartosc = 0;
        int lp = 1;

        foreach (FakturaData.Towar? towar in Entities)
        {
            if (towar == null)
            {
                continue;
            }
            // The quantity is the sum over all of the product's StanyMagazynowe when
            // EwidencjaStanu is set, otherwise 0, so untracked products are all left out when only
            // positive quantities are wanted.
            decimal ilosc = towar.EwidencjaStanu && towar.StanyMagazynowe != null
                ? towar.StanyMagazynowe.Sum(s => s.Ilosc)
                : 0;
            if (tylkoDodatnie && ilosc <= 0)
            {
                continue;
            }
            // Only price level A is used, net or gross by the first answer. Example: quantity 2.5
            // at 40.00 gives value 100.00, printed as "2.50", "40.00" and "100.00" with the
            // current culture's decimal separator.
            decimal cena = cenyNetto ? towar.CenaNettoA : towar.CenaBruttoA;
            decimal wartosc = ilosc * cena;
            razemWartosc += wartosc;
            wiersze.Add(new Reports.SpisZNaturyReport.SpisZNaturyWiersz
            {
                Lp = lp.ToString(),
                Nazwa = towar.Name,
                Symbol = towar.Symbol,
                Ilosc = ilosc.ToString("0.00"),
                Cena = cena.ToString("0.00"),
                Wartosc = wartosc.ToString("0.00")
            });
            // Lp counts only printed rows, so skipped products leave no gap in the numbering.
            lp++;
        }
        // The total row reuses the Cena column for the "Razem:" label and holds the sum of the
        // unrounded row values.
        wiersze.Add(new Reports.SpisZNaturyReport.SpisZNaturyWiersz { Cena = "Razem:", Wartosc = razemWartosc.ToString("0.00") });
        var report = new Reports.SpisZNaturyReport(Reports.SpisZNaturyTryb.Wypelniony, wiersze, cenyNetto);
        PrintHelper.ShowPrintPreview(System.Windows.Application.Current.MainWindow, report);
    }

    #endregion
    #region Klonuj

    /// <summary>
    /// Opens a new-product document for a fresh TowarCollectionViewModel; InitKlonuj fills the new
    /// entity from the product selected here, without prices, while KlonujZCena passes true so the
    /// prices are copied too.
    /// </summary>
    public virtual void Klonuj()
    {
        var documentManagerService = GetDocumentManagerService();
        TowarCollectionViewModel vm = TowarCollectionViewModel.Create();
        documentManagerService.ShowNewEntityDocument(vm, t => InitKlonuj(t), "");
    }
    /// <summary>
    /// Both clone commands need a selected product because InitKlonuj reads SelectedEntity when it
    /// fills the new entity.
    /// </summary>
    public bool CanKlonuj()
    {
        return SelectedEntity != null;
    }

    public virtual void KlonujZCena()
    {
        var documentManagerService = GetDocumentManagerService();
        TowarCollectionViewModel vm = TowarCollectionViewModel.Create();
        documentManagerService.ShowNewEntityDocument(vm, t => InitKlonuj(t, true), "");
    }
    public bool CanKlonujZCena()
    {
        return SelectedEntity != null;
    }

    #endregion

    #region CaznaczWszystko
    /// <summary>
    /// Sends the text "SelectAll" with the token "TowarCollectionSelectAll"; only recipients
    /// registered for that token get it, and this view model selects nothing itself.
    /// </summary>
    public void ZaznaczWszystko()
    {
        Messenger.Default.Send("SelectAll", "TowarCollectionSelectAll");
    }

    #endregion

    #region Drukmm

    /// <summary>
    /// Shows an information message only; no printout is made.
    /// </summary>
    public virtual void DrukMM()
    {
        MessageBoxService.ShowMessage(Resources.TowarCollection_DrukMMNiedostepny, Resources.TowarCollection_DrukMm, MessageButton.OK, MessageIcon.Information);
    }

    public bool CanDrukMM()
    {
        return SelectedEntity != null;
    }

    #endregion

    #region Zdjecie towaru

    protected IDialogService DialogServiceZdjecie
    {
        get { return this.GetRequiredService<IDialogService>("DialogServiceZdjecie"); }
    }

    /// <summary>
    /// With no selected product or an empty Photo it shows a message; otherwise the selected entity
    /// itself is the dialog's view model and the single button closes it.
    /// </summary>
    public virtual void PokazZdjecie()
    {
        if (SelectedEntity?.Photo == null || SelectedEntity.Photo.Length == 0)
        {
            MessageBoxService.ShowMessage(Resources.TowarCollection_BrakZdjecia, Resources.TowarCollection_ZdjecieTytul, MessageButton.OK, MessageIcon.Information);
            return;
        }
        UICommand zamknijCommand = new UICommand()
        {
            Caption = "Zamknij",
            IsCancel = true,
            IsDefault = true,
        };
        DialogServiceZdjecie.ShowDialog(new List<UICommand>() { zamknijCommand }, "Zdjęcie: " + SelectedEntity.Name, SelectedEntity);
    }
    public bool CanPokazZdjecie()
    {
        return SelectedEntity != null;
    }

    #endregion

    #region Zarzadzaj cechami

    /// <summary>
    /// Opens the base class editor for the selected product; nothing happens without a selection.
    /// </summary>
    public virtual void ZarzadzajCechami()
    {
        if (SelectedEntity != null)
        {
            Edit(SelectedEntity);
        }
    }
    public bool CanZarzadzajCechami()
    {
        return SelectedEntity != null;
    }
    #endregion
    #region Eksport do kasy
    /// <summary>
    /// Writes every product in Entities to a text file of three-line records: "#1", one
    /// tab-separated line, then "#". A cancelled save dialog writes nothing, and an existing file
    /// is overwritten, not appended to.
    /// </summary>
    public virtual void EksportDoKasy()
    {
        SaveFileDialog dialog = new SaveFileDialog
        {
            Filter = "Plik PLU (*.txt)|*.txt",
            FileName = "ZTOWAR.TXT",
            DefaultExt = ".txt"
        };
        if (dialog.ShowDialog() != true)
        {
            return;
        }
        // Code page 852 is not built into .NET Core; registering CodePagesEncodingProvider makes
        // Encoding.GetEncoding(852) available for the writer below.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        using (StreamWriter sw = new StreamWriter(dialog.FileName, false, Encoding.GetEncoding(852)))
        {
            foreach (Towar? towar in Entities)
            {
                string vat = MapVatCode(towar.StawkaVAT?.Name);
                // PadRight followed by Substring makes the name exactly 19 characters: "Mleko"
                // gets 14 trailing spaces, and a 25-character name is cut to its first 19; a null
                // name becomes 19 spaces.
                string name = (towar.Name ?? "").PadRight(19);
                if (name.Length > 19)
                {
                    name = name.Substring(0, 19);
                }
                // Net price of level A in hundredths, rounded by Math.Round's default to-even
                // rule: 12.345 gives 1234.5, which rounds to 1234, while 12.355 gives 1235.5,
                // which rounds to 1236.
                long priceAsLong = (long)Math.Round(towar.CenaNettoA * 100m);
                // The symbol is the PLU and appears twice on the record line; a product without a
                // symbol uses its TowarID instead, for example "57".
                string plu = towar.Symbol ?? towar.TowarID.ToString();
                sw.WriteLine("#1");
                sw.WriteLine("$" + plu + "\t" + name + "\t" + vat + "\t1\t0\tSZT\t0\t\t" + plu + "\t" + priceAsLong);
                sw.WriteLine("#");
            }
        }
        MessageBoxService.ShowMessage(Resources.TowarCollection_EksportKasaZakonczony, Resources.DokCollection_Eksport, MessageButton.OK, MessageIcon.Information);
    }

    /// <summary>
    /// Maps the VAT rate name to a one-letter code by exact text; any other name, null included,
    /// gets "A", the same letter as "23%".
    /// </summary>
    private static string MapVatCode(string? vat)
    {
        return vat switch
        {
            "23%" => "A",
            "8%" => "B",
            "0%" => "C",
            "5%" => "D",
            "zw" => "E",
            "22%" => "F",
            "7%" => "G",
            _ => "A"
        };
    }

    #endregion
    #region drukuj stany

    /// <summary>
    /// Same preview as SpisZNatury: the report gets this view model as the data of its
    /// ObjectDataSource.
    /// </summary>
    public virtual void DrukujStany()
    {
        Reports.SpisZNaturyReport Spis = new Reports.SpisZNaturyReport();
        (Spis.DataSource as ObjectDataSource).DataSource = this;
        PrintHelper.ShowPrintPreview(System.Windows.Application.Current.MainWindow, Spis);
    }
    #endregion
    #region Wyslij cennik

    protected IDialogService DialogServiceSendMailCennik
    {
        get { return this.GetRequiredService<IDialogService>("SendMailCennik"); }
    }

    protected SendMailViewModel SendMailCennikViewModel { get; private set; }

    /// <summary>
    /// Asks for the recipient and text of the price-list mail, then sends the file at xlsxPath as
    /// an attachment. The dialog view model is kept between calls, but its subject and body are
    /// reset to the fixed texts each time.
    /// </summary>
    public void WyslijCennikMail(string xlsxPath)
    {
        if (SendMailCennikViewModel == null)
        {
            SendMailCennikViewModel = new SendMailViewModel();
        }
        SendMailCennikViewModel.Temat = "Cennik towarów i usług";
        SendMailCennikViewModel.Tresc = "W załączniku przesyłamy aktualny cennik.";

        UICommand okCommand = new UICommand { Caption = "Wyślij", IsDefault = true, IsCancel = false, Command = new DelegateCommand<CancelEventArgs>(x =>
        {
            // Validation runs when Wyślij is clicked: if Weryfikuj fails, setting Cancel on the
            // event args keeps the dialog open so the data can be corrected.
            if (!SendMailViewModel.Weryfikuj(SendMailCennikViewModel, MessageBoxService, "Wyślij cennik") && x != null)
            {
                x.Cancel = true;
            }
        }, x => true) };
        UICommand anulujCommand = new UICommand { Id = MessageBoxResult.Cancel, Caption = "Anuluj", IsCancel = true };
        // Any close other than Wyślij, such as Anuluj, ends here without sending.
        if (DialogServiceSendMailCennik.ShowDialog(new List<UICommand> { okCommand, anulujCommand }, "Wyślij cennik", SendMailCennikViewModel) != okCommand)
        {
            return;
        }

        // The send is started without awaiting it; WyslijCennikPrzezSerwis is async void, so this
        // method returns before the mail goes out, and the outcome is reported by message boxes
        // from that method.
        WyslijCennikPrzezSerwis(xlsxPath);
    }

    /// <summary>
    /// Reads the attachment and sends the message through EmailService. A failure reading the file
    /// shows its message and nothing is sent; WyslijAsync gives null on success or an error text,
    /// which is shown.
    /// </summary>
    private async void WyslijCennikPrzezSerwis(string xlsxPath)
    {
        Helpers.WiadomoscEmail wiadomosc = new Helpers.WiadomoscEmail
        {
            Odbiorca = SendMailCennikViewModel.MailOdbiorcy,
            Temat = SendMailCennikViewModel.Temat,
            Tresc = SendMailCennikViewModel.Tresc,
            Html = false
        };
        try
        {
            wiadomosc.Zalaczniki.Add(new Helpers.ZalacznikEmail
            {
                Nazwa = Path.GetFileName(xlsxPath),
                Dane = File.ReadAllBytes(xlsxPath),
                TypMime = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet"
            });
        }
        catch (Exception ex)
        {
            MessageBoxService.ShowMessage(string.Format(Properties.Resources.TowarCollection_NieMoznaOdczytacPlikuCennika, ex.Message), Properties.Resources.Towar_WyslijCennik, MessageButton.OK, MessageIcon.Error);
            return;
        }
        string? blad = await Helpers.EmailService.WyslijAsync(wiadomosc);
        if (blad is not null)
        {
            MessageBoxService.ShowMessage(blad, Properties.Resources.KotrahentCollection_BladPolaczenia, MessageButton.OK, MessageIcon.Error);
        }
        else if (Properties.Settings.Default.MailIsDefault)
        {
            // On success a confirmation appears only when the MailIsDefault setting is true.
            MessageBoxService.ShowMessage(Properties.Resources.TowarCollection_CennikWyslany, Properties.Resources.Towar_WyslijCennik, MessageButton.OK, MessageIcon.Information);
        }
    }

    #endregion
    /// <summary>
    /// Copies name, unit, VAT rate, kind and PKWiU from the selected product into the new one, and
    /// with zCena all six net and gross prices as well. Symbol, EAN, group and stock are not
    /// copied, so the clone starts without them.
    /// </summary>
    private void InitKlonuj(Towar towar, bool zCena = false)
    {
        towar.Name = SelectedEntity.Name;
        towar.JednostkaMiaryID = SelectedEntity.JednostkaMiaryID;
        towar.StawkaVATID = SelectedEntity.StawkaVATID;
        towar.TypTowaruEnum = SelectedEntity.TypTowaruEnum;
        towar.PKWiU = SelectedEntity.PKWiU;
        if (zCena)
        {
            towar.CenaNettoA = SelectedEntity.CenaNettoA;
            towar.CenaNettoB = SelectedEntity.CenaNettoB;
            towar.CenaNettoC = SelectedEntity.CenaNettoC;
            towar.CenaBruttoA = SelectedEntity.CenaBruttoA;
            towar.CenaBruttoB = SelectedEntity.CenaBruttoB;
            towar.CenaBruttoC = SelectedEntity.CenaBruttoC;

        }
    }
    #region Grupa towarow

    /// <summary>
    /// Sends the text "GrupaTowarowCollectionView" with the token "ShowTowarGroups" to whichever
    /// recipient is registered for that token.
    /// </summary>
    public void Grupy()
    {
        Messenger.Default.Send("GrupaTowarowCollectionView", "ShowTowarGroups");
    }

    /// <summary>
    /// Creates the nested group view model with this view model's document manager and calls New,
    /// so the new-group editor opens through the same document manager as the product list.
    /// </summary>
    public void NowaGrupa()
    {
        TowarCollectionViewModel.NewTowarGroupCollectionViewModel grupy = TowarCollectionViewModel.NewTowarGroupCollectionViewModel.Create(GetDocumentManagerService());
        grupy.New();
    }

    /// <summary>
    /// Adds units of measure from the lines of miary.dat in the MDB file's folder and then from the
    /// distinct sztuk values of the cennik table, each only if no unit has that exact name. A
    /// missing miary.dat throws to the caller; any error in the MDB part is swallowed, so the units
    /// from the file stay saved.
    /// </summary>
    private void CreateAllJednostki(string fileName)
    {
        IFakturaDBContextUnitOfWork unitOfWork = CreateUnitOfWork();
        StreamReader sr = new StreamReader(Path.Combine(Path.GetDirectoryName(fileName), "miary.dat"), Encoding.GetEncoding(1250));
        string? line;

        // Each line is a whole unit name, compared without trimming.
        while ((line = sr.ReadLine()) != null)
        {
            if (unitOfWork.JednostkiMiary.Count((o => o.Name == line)) == 0)
            {
                JednostkaMiary grp = unitOfWork.JednostkiMiary.Create(true);
                grp.Name = line;
                unitOfWork.JednostkiMiary.Add(grp);
            }
        }
        sr.Close();
        unitOfWork.SaveChanges();

        try
        {
            DataTable grupyTable = Importing.MdbHelper.LoadTable(fileName, "Select DISTINCT sztuk from cennik");
            foreach (DataRow row in grupyTable.Rows)
            {
                var nazwaGrupy = row["sztuk"];
                // Empty cells come back as DBNull rather than null, and DBNull's ToString is
                // empty, so the empty-string test below is what skips them.
                if (nazwaGrupy != null)
                {
                    string nazwa = nazwaGrupy.ToString()!;
                    if (nazwa != "")
                    {
                        if (unitOfWork.JednostkiMiary.Count((o => o.Name == nazwa)) == 0)
                        {
                            JednostkaMiary jm = unitOfWork.JednostkiMiary.Create(true);
                            jm.Name = row["sztuk"].ToString()!;
                            unitOfWork.JednostkiMiary.Add(jm);
                        }
                    }
                }
            }
            unitOfWork.SaveChanges();
        }
        catch { }
    }

    /// <summary>
    /// Adds VAT rates from stawkivat.dat in the MDB file's folder. A line containing ';' sets the
    /// pending name from its first field, and a line without ';' is parsed as the rate value and
    /// creates a rate with that name unless one exists. Example: "23%;x" followed by "23" creates
    /// rate "23%" with Wartosc 23.
    /// </summary>
    private void CreateAllStawki(string fileName)
    {
        IFakturaDBContextUnitOfWork unitOfWork = CreateUnitOfWork();
        int lineNo = 0;
        string? line;
        StreamReader sr = new StreamReader(System.IO.Path.Combine(Path.GetDirectoryName(fileName), "stawkivat.dat"), System.Text.Encoding.GetEncoding(1250));

        string name = "";
        double vat = 0.0;

        while ((line = sr.ReadLine()) != null)
        {
            string[] pola = line.Split(';', StringSplitOptions.None);
            if (pola.Count() > 1)
            {
                name = pola[0];
            }
            else
            {
                vat = Convert.ToDouble(line);
                if (unitOfWork.StawkiVAT.Count((o => o.Name == name)) == 0)
                {
                    FakturaData.StawkaVAT stawka = unitOfWork.StawkiVAT.Create(true);
                    stawka.Name = name;
                    stawka.Wartosc = vat;
                    stawka.RodzajStawkiVATID = 1;
                    unitOfWork.StawkiVAT.Add(stawka);
                }
            }
            lineNo++;
        }
        sr.Close();
        unitOfWork.SaveChanges();
    }

    /// <summary>
    /// Adds product groups from gtowary.dat, then from the distinct wszystkie and nazwa_magazynu
    /// values of cennik, each only if no group has that exact name. Empty and "&lt;brak&gt;" values
    /// of wszystkie are left out, and warehouse names become groups as well.
    /// </summary>
    private void CreateAllGrupy(string fileName)
    {
        IFakturaDBContextUnitOfWork unitOfWork = CreateUnitOfWork();
        StreamReader sr = new StreamReader(System.IO.Path.Combine(Path.GetDirectoryName(fileName), "gtowary.dat"), System.Text.Encoding.GetEncoding(1250));
        string? line;

        while ((line = sr.ReadLine()) != null)
        {
            // A non-null result from ZnajdzDlaNazwyGrupy marks a GTU name, which the imports store
            // as a tag, so no group is created for it.
            if (Exporting.GtuKody.ZnajdzDlaNazwyGrupy(line) == null
                && unitOfWork.GrupyTowarow.Count((o => o.Name == line)) == 0)
            {
                GrupaTowarow grp = unitOfWork.GrupyTowarow.Create(true);
                grp.Name = line;
                unitOfWork.GrupyTowarow.Add(grp);
            }
        }
        sr.Close();
        unitOfWork.SaveChanges();

        try
        {
            DataTable grupyTable = Importing.MdbHelper.LoadTable(fileName, "Select DISTINCT wszystkie from cennik");
            int i = 0;
            foreach (DataRow row in grupyTable.Rows)
            {
                var nazwaGrupy = row["wszystkie"];
                if (nazwaGrupy != null)
                {
                    string nazwa = nazwaGrupy.ToString()!;
                    if (nazwa != "" && nazwa != "<brak>" && Exporting.GtuKody.ZnajdzDlaNazwyGrupy(nazwa) == null)
                    {
                        if (unitOfWork.GrupyTowarow.Count((o => o.Name == nazwa)) == 0)
                        {
                            GrupaTowarow gt = unitOfWork.GrupyTowarow.Create(true);
                            gt.Name = row["wszystkie"].ToString()!;
                            unitOfWork.GrupyTowarow.Add(gt);
                        }
                    }
                }
                i++;
            }

            // These names match the fallback group that ImportCennika takes from nazwa_magazynu
            // when a row has no usable wszystkie value.
            DataTable magazyneTable = Importing.MdbHelper.LoadTable(fileName, "Select DISTINCT nazwa_magazynu from cennik");
            foreach (DataRow row in magazyneTable.Rows)
            {
                string nazwaGrupy = row["nazwa_magazynu"]?.ToString() ?? "";
                {
                    if (nazwaGrupy != "")
                    {
                        if (unitOfWork.GrupyTowarow.Count((o => o.Name == nazwaGrupy)) == 0)
                        {
                            GrupaTowarow gt = unitOfWork.GrupyTowarow.Create(true);
                            gt.Name = nazwaGrupy;
                            unitOfWork.GrupyTowarow.Add(gt);
                        }
                    }
                }
            }
            unitOfWork.SaveChanges();
        }
        catch { }
    }

    /// <summary>
    /// Zaklada globalne Magazyn z pliku cennika (kolumna nazwa_magazynu) zanim
    /// TowarCollectionViewModel utworzy per-towar StanMagazynowy. Idempotentny:
    /// istniejace pominiete.
    /// </summary>
    private void CreateAllMagazyny(string fileName)
    {
        IFakturaDBContextUnitOfWork unitOfWork = CreateUnitOfWork();
        try
        {
            DataTable magazyneTable = Importing.MdbHelper.LoadTable(fileName, "Select DISTINCT nazwa_magazynu from cennik");
            foreach (DataRow row in magazyneTable.Rows)
            {
                // As in the other MDB readers, an empty cell reads as DBNull whose ToString is
                // empty, so the empty-string test skips it.
                if (row["nazwa_magazynu"] != null)
                {
                    string nazwaMagazynu = row["nazwa_magazynu"].ToString()!;
                    if (nazwaMagazynu != "")
                    {
                        if (unitOfWork.Magazyny.Count((o => o.Name == nazwaMagazynu)) == 0)
                        {
                            Magazyn m = unitOfWork.Magazyny.Create(true);
                            m.Name = nazwaMagazynu;
                            unitOfWork.Magazyny.Add(m);
                        }
                    }
                }
            }
            unitOfWork.SaveChanges();
        }
        catch { }
    }

    /// <summary>
    /// Importuje stany magazynowe z tabel ListaMagazynow i TabelaMagazynow pliku MDB.
    /// </summary>
    /// <returns>Liczba zaimportowanych rekordow (sum).</returns>
    public int ImportStanyMagazynowe(string fileName)
    {
        // One unit of work serves both phases; it is saved after phase 1, so the warehouse
        // dictionary built in phase 2 includes the warehouses just added.
        IFakturaDBContextUnitOfWork unitOfWork = CreateUnitOfWork();

        // Faza 1: lista magazynow - upsert po Name
        try
        {
            // Errors in phase 1 are swallowed, so a file without ListaMagazynow goes on to phase 2
            // with the warehouses already stored.
            DataTable magazynyMdb = Importing.MdbHelper.LoadTable(fileName, "Select * from ListaMagazynow");
            foreach (DataRow row in magazynyMdb.Rows)
            {
                string? nazwa = row["nazwa_magazynu"]?.ToString()?.Trim();
                if (string.IsNullOrWhiteSpace(nazwa)) continue;
                if (unitOfWork.Magazyny.Count(m => m.Name == nazwa) == 0)
                {
                    Magazyn m = unitOfWork.Magazyny.Create(true);
                    m.Name = nazwa;
                    unitOfWork.Magazyny.Add(m);
                }
            }
            unitOfWork.SaveChanges();
        }
        catch { }

        // Faza 2: TabelaMagazynow (wszystkie towary * magazyny)
        DataTable tabela;
        try
        {
            // A missing or empty TabelaMagazynow returns 0 without writing anything in phase 2.
            tabela = Importing.MdbHelper.LoadTable(fileName, "Select * from TabelaMagazynow");
        }
        catch { return 0; }

        if (tabela == null || tabela.Rows.Count == 0) return 0;

        // The quantity column is ilosc_towaru if present, else ilosc; with neither, or without
        // nazwa_magazynu, nothing is imported.
        string? qtyCol = tabela.Columns.Contains("ilosc_towaru") ? "ilosc_towaru"
                        : tabela.Columns.Contains("ilosc") ? "ilosc" : null;
        if (qtyCol == null || !tabela.Columns.Contains("nazwa_magazynu")) return 0;

        // Warehouses keyed by trimmed name, ignoring case, keeping the first of any duplicates: a
        // table value "glowny " then finds the warehouse named "Glowny".
        var magByName = unitOfWork.Magazyny.ToList()
            .Where(m => !string.IsNullOrWhiteSpace(m.Name))
            .GroupBy(m => m.Name.Trim(), StringComparer.OrdinalIgnoreCase)
            .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);

        int saved = 0;
        int skipped = 0;
        foreach (DataRow row in tabela.Rows)
        {
            try
            {
                // The product code is kod_kreskowy when present and not blank, else kod_towaru; it
                // is compared exactly with Towar.Symbol, which ImportCennika fills from
                // kod_kreskowy.
                string? kod = tabela.Columns.Contains("kod_kreskowy") ? row["kod_kreskowy"]?.ToString()?.Trim() : null;
                if (string.IsNullOrWhiteSpace(kod) && tabela.Columns.Contains("kod_towaru"))
                {
                    kod = row["kod_towaru"]?.ToString()?.Trim();
                }
                string? nazwaMag = row["nazwa_magazynu"]?.ToString()?.Trim();
                // Rows without a code, without a warehouse name, or naming an unknown warehouse
                // are counted as skipped.
                if (string.IsNullOrWhiteSpace(kod) || string.IsNullOrWhiteSpace(nazwaMag) || !magByName.TryGetValue(nazwaMag!, out Magazyn? magazyn))
                {
                    skipped++;
                    continue;
                }

                string kodLokalny = kod!;
                Towar? towar = unitOfWork.Towary.FirstOrDefault(x => x.Symbol == kodLokalny);
                if (towar == null)
                {
                    skipped++;
                    continue;
                }

                decimal ilosc = 0m;
                object? qty = row[qtyCol];
                if (qty != null && qty != DBNull.Value)
                {
                    // A quantity that does not parse leaves ilosc at 0, because TryParse sets its
                    // out value to 0 on failure.
                    decimal.TryParse(qty.ToString(), out ilosc);
                }

                // An existing stock row is always overwritten, even with 0; a new one is created
                // only for a non-zero quantity, and a zero row without an existing stock row
                // counts neither as saved nor as skipped.
                StanMagazynowy? sm = unitOfWork.StanyMagazynowe.FirstOrDefault(x => x.TowarID == towar.TowarID && x.MagazynID == magazyn.MagazynID);
                if (sm == null)
                {
                    if (ilosc == 0m) continue;
                    sm = unitOfWork.StanyMagazynowe.Create(true);
                    sm.TowarID = towar.TowarID;
                    sm.MagazynID = magazyn.MagazynID;
                    unitOfWork.StanyMagazynowe.Add(sm);
                }
                sm.Ilosc = ilosc;
                saved++;

                // Saves every 100 stored rows to keep the pending changes small; the same unit of
                // work is kept throughout.
                if (saved % 100 == 0) unitOfWork.SaveChanges();
            }
            catch (Exception ex)
            {
                try { App.LogStartup($"ImportStanyMagazynowe: blad wiersza: {ex.Message}"); } catch { }
            }
        }
        unitOfWork.SaveChanges();
        if (skipped > 0)
        {
            try { App.LogStartup($"ImportStanyMagazynowe: zapisano {saved}, pominieto {skipped} (brak kodu/magazynu/towaru w bazie)"); } catch { }
        }
        // Returns the number of stock rows written or updated.
        return saved;
    }


    /// <summary>
    /// Imports the MDB cennik table: reference data is created first, then one product is created
    /// or updated per row, saving every 100 products and starting a new unit of work, and stock
    /// levels are loaded last. Returns the number of rows stored; failed rows appear only in the
    /// log.
    /// </summary>
    public int ImportCennika(string fileName)
    {
        // Kazdy wiersz importujemy w osobnym try - bledny nie przerywa reszty.
        DataTable zrodlo;
        try
        {
            zrodlo = Importing.MdbHelper.LoadTable(fileName, "Select * from cennik");
        }
        catch (Importing.MdbEngineMissingException)
        {
            // A missing database engine shows its dialog through ShowAceMissingDialogOnce; any
            // other load error shows a warning with the exception's message, and both return 0.
            Importing.MdbHelper.ShowAceMissingDialogOnce();
            return 0;
        }
        catch (Exception ex)
        {
            Helpers.Komunikaty.Ostrzezenie(Resources.TowarCollection_ImportMdbNiePowiodlSie + ex.Message, Resources.TowarCollection_ImportNiedostepny);
            return 0;
        }
        IFakturaDBContextUnitOfWork unitOfWork = CreateUnitOfWork();
        int saved = 0;
        // Groups, units, warehouses and rates are created and saved first, each in its own unit of
        // work, so the name lookups below find them. Errors reading the .dat files are not caught
        // here and end the import.
        CreateAllGrupy(fileName);
        CreateAllJednostki(fileName);
        CreateAllMagazyny(fileName);
        CreateAllStawki(fileName);

        int total = zrodlo.Rows.Count;
        int errors = 0;

        // Zbior lokalnych obiektow Towar w aktualnym kontekscie.
        // Po kazdym SaveChanges czyscimy go razem z nowym kontekstem.
        var localTowary = new Dictionary<string, Towar>(StringComparer.OrdinalIgnoreCase);

        foreach (DataRow row in zrodlo.Rows)
        {
            try
            {
                // Skip null/puste wpisy które nie mają nic użytecznego
                string? nazwaCheck = row["nazwa_towaru"]?.ToString()?.Trim();
                string? kodCheck = row["kod_kreskowy"]?.ToString()?.Trim();
                // A row with neither name nor barcode is skipped without being counted.
                if (string.IsNullOrWhiteSpace(nazwaCheck) && string.IsNullOrWhiteSpace(kodCheck)) continue;

                string? grupaName = row["wszystkie"]?.ToString();
                // Group name resolution: a GTU name in wszystkie becomes a tag and no group; an
                // empty or "<brak>" name then falls back to nazwa_magazynu. Example: if wszystkie
                // is "<brak>" and no GTU name, nazwa_magazynu "Sklep" gives group "Sklep".
                string? grupaSelect = Exporting.GtuKody.ZnajdzDlaNazwyGrupy(grupaName);
                // Nazwy GTU to tagi, nie grupy towarow.
                if (grupaSelect != null)
                {
                    grupaName = null;
                }
                if (string.IsNullOrEmpty(grupaName) || grupaName == "<brak>")
                {
                    grupaName = row["nazwa_magazynu"]?.ToString() ?? "";
                }
                int grupaId = 0;
                if (!String.IsNullOrEmpty(grupaName))
                {
                    // grupaId stays 0 when the name is empty or no group has exactly that name.
                    grupaId = unitOfWork.GrupyTowarow.Where(g => g.Name == grupaName).FirstOrDefault()?.GrupaTowarowID ?? 0;
                }

                // Keys for products already handled in the current batch, such as "ABC1|4" for
                // barcode ABC1 in group 4 and "Mleko|4" for the name. A later row with the same
                // key updates the same object, which a database lookup would not find before it is
                // saved.
                string? kodPdotOrig = string.IsNullOrWhiteSpace(kodCheck) ? null : kodCheck + "|" + grupaId;
                string? nameOnlyKey = string.IsNullOrWhiteSpace(nazwaCheck) ? null : nazwaCheck + "|" + grupaId;
                Towar? towar = null;
                if (kodPdotOrig != null) localTowary.TryGetValue(kodPdotOrig, out towar);
                if (towar == null && nameOnlyKey != null) localTowary.TryGetValue(nameOnlyKey, out towar);
                // The database is searched only when the batch holds no match; when that also
                // fails, a new product is created.
                if (towar == null)
                {
                    towar = FindExistingTowarForImport(unitOfWork, nazwaCheck, kodCheck, grupaId) ?? unitOfWork.Towary.Create(true);
                }
                // A TowarID of 0 marks a product not yet in the database; it is added to Towary at
                // the end of the row.
                bool isNew = towar.TowarID == 0;
                if (kodPdotOrig != null) localTowary[kodPdotOrig] = towar;
                if (nameOnlyKey != null) localTowary[nameOnlyKey] = towar;
                // A product found through the ungrouped fallback of FindExistingTowarForImport is
                // moved into the row's group here.
                if (grupaId > 0)
                {
                    towar.GrupaTowarowID = grupaId;
                }
                // Tag GTU zachowany bez przypisywania grupy towarow.
                if (grupaSelect != null)
                {
                    towar.WszystkieTag = grupaSelect;
                }

                // The required columns are read without Columns.Contains, so a missing column
                // makes the indexer throw and the row is counted as an error; an empty cell gives
                // "" through DBNull's ToString.
                if (row["nazwa_towaru"] != null)
                {
                    towar.Name = row["nazwa_towaru"].ToString()!.Trim();
                }
                if (row["pkwiu"] != null)
                {
                    towar.PKWiU = row["pkwiu"].ToString();
                }
                if (row["sztuk"] != null)
                {
                    string nazwa = row["sztuk"].ToString()!;
                    if (nazwa != "")
                    {
                        if (unitOfWork.JednostkiMiary.Count((o => o.Name == nazwa)) == 0)
                        {
                            // A unit name not in the database ends the row with continue: the row
                            // is not counted and a new product is not added, though values set
                            // above stay on the object. VAT rate names below follow the same rule.
                            continue;
                        }
                        else
                        {
                            towar.JednostkaMiaryID = unitOfWork.JednostkiMiary.Where(x => x.Name == nazwa).FirstOrDefault()!.JednostkaMiaryID;
                        }
                    }
                }
                if (row["stawka_vat"] != null)
                {
                    string nazwa = row["stawka_vat"].ToString()!;
                    if (nazwa != "")
                    {
                        if (unitOfWork.StawkiVAT.Count((o => o.Name == nazwa)) == 0)
                        {
                            continue;
                        }
                        else
                        {
                            towar.StawkaVATID = unitOfWork.StawkiVAT.Where(x => x.Name == nazwa).FirstOrDefault()!.StawkaVATID;
                        }
                    }
                }
                if (row["kod_kreskowy"] != null)
                {
                    // Symbol always gets the trimmed barcode; KodEAN is set only when WygladaNaEAN
                    // accepts it, so a code such as "ABC1" fills Symbol alone.
                    towar.Symbol = kodCheck!;
                    // Kod kreskowy trafia do pola EAN tylko przy poprawnej dlugosci i sumie kontrolnej.
                    if (WygladaNaEAN(kodCheck))
                    {
                        towar.KodEAN = kodCheck!;
                    }
                }

                // The towar flag accepts a bool, text that parses as a bool, or an integer where
                // only 1 means true: "1" and "True" give true, while "0" and "tak" give false.
                if (zrodlo.Columns.Contains("towar") && row["towar"] != DBNull.Value)
                {
                    bool towarVal = false;
                    object? towarRaw = row["towar"];
                    if (towarRaw is bool b) towarVal = b;
                    else if (bool.TryParse(row["towar"].ToString(), out bool tparsed)) towarVal = tparsed;
                    else if (int.TryParse(row["towar"].ToString(), out int tint)) towarVal = tint == 1;
                    towar.isTowar = towarVal;
                }

                // Ilosc z kolumny ilosc trafia do stanu magazynu wskazanego w nazwa_magazynu.
                if (row["nazwa_magazynu"] != null
                    && row["ilosc"] != null
                    && !DBNull.Value.Equals(row["ilosc"]))
                {
                    string magazynName = row["nazwa_magazynu"].ToString()!;
                    if (magazynName != "")
                    {
                        // Stock is set only for a warehouse with exactly that name, which
                        // CreateAllMagazyny has created from the same column.
                        int magID = unitOfWork.Magazyny.Where(x => x.Name == magazynName).FirstOrDefault()?.MagazynID ?? 0;
                        if (magID != 0)
                        {
                            // The product's stock row for this warehouse is reused when present. A
                            // zero or unparseable quantity leaves a new stock row unattached,
                            // while an existing one is still set to 0.
                            StanMagazynowy? istniejacySM = towar.StanyMagazynowe.FirstOrDefault(x => x.MagazynID == magID);
                            StanMagazynowy sm = istniejacySM ?? unitOfWork.StanyMagazynowe.Create(true);
                            if (decimal.TryParse(row["ilosc"].ToString(), out decimal ilosc))
                            {
                                sm.Ilosc = ilosc;
                            }
                            else
                            {
                                sm.Ilosc = 0;
                            }
                            if (sm.Ilosc != 0) // nie przyjmujemy pozycji z ilością 0, żeby nie śmieciły w magazynie
                            {
                                sm.MagazynID = magID;
                                if (sm.StanMagazynowyID == 0 && !towar.StanyMagazynowe.Contains(sm))
                                {
                                    towar.StanyMagazynowe.Add(sm);
                                }
                            }
                        }
                    }
                }

                // Each price is parsed with the current culture; text that does not parse keeps
                // the product's previous price.
                if (row["cena_netto_1"] != null)
                {
                    if (decimal.TryParse(row["cena_netto_1"].ToString(), out decimal cena))
                        towar.CenaNettoA = cena;
                }
                if (row["cena_netto_2"] != null)
                {
                    if (decimal.TryParse(row["cena_netto_2"].ToString(), out decimal cena))
                        towar.CenaNettoB = cena;
                }
                if (row["cena_netto_3"] != null)
                {
                    if (decimal.TryParse(row["cena_netto_3"].ToString(), out decimal cena))
                        towar.CenaNettoC = cena;
                }

                if (row["cena_brutto_1"] != null)
                {
                    if (decimal.TryParse(row["cena_brutto_1"].ToString(), out decimal cena))
                        towar.CenaBruttoA = cena;
                }
                if (row["cena_brutto_2"] != null)
                {
                    if (decimal.TryParse(row["cena_brutto_2"].ToString(), out decimal cena))
                        towar.CenaBruttoB = cena;
                }
                if (row["cena_brutto_3"] != null)
                {
                    if (decimal.TryParse(row["cena_brutto_3"].ToString(), out decimal cena))
                        towar.CenaBruttoC = cena;
                }

                // dodatkowe kolumny: cechy, nr faktury, dostawca, daty, link
                if (zrodlo.Columns.Contains("cechy_towaru") && row["cechy_towaru"] != DBNull.Value)
                {
                    towar.CechyTowaru = row["cechy_towaru"].ToString();
                }
                if (zrodlo.Columns.Contains("nr_fakt_dostawcy") && row["nr_fakt_dostawcy"] != DBNull.Value)
                {
                    towar.NrFakturyZakupu = row["nr_fakt_dostawcy"].ToString();
                }
                if (zrodlo.Columns.Contains("dostawca") && row["dostawca"] != DBNull.Value)
                {
                    towar.Dostawca = row["dostawca"].ToString();
                }
                if (zrodlo.Columns.Contains("data_przyjscia") && row["data_przyjscia"] != DBNull.Value && DateTime.TryParse(row["data_przyjscia"].ToString(), out DateTime dp))
                {
                    towar.DataPrzyjscia = dp;
                }
                if (zrodlo.Columns.Contains("data_wyjscia") && row["data_wyjscia"] != DBNull.Value && DateTime.TryParse(row["data_wyjscia"].ToString(), out DateTime dw))
                {
                    towar.DataWyjscia = dw;
                }
                if (zrodlo.Columns.Contains("link") && row["link"] != DBNull.Value)
                {
                    towar.LinkZdjecia = row["link"].ToString();
                }

                if (isNew)
                {
                    unitOfWork.Towary.Add(towar);
                }
                saved++;

                // Zapis co 100 wierszy i nowy kontekst.
                if (saved % 100 == 0)
                {
                    unitOfWork.SaveChanges();
                    unitOfWork = CreateUnitOfWork();
                    localTowary.Clear();
                }
            }
            catch (Exception rowEx)
            {
                // After a failing row the pending batch is saved if possible and work continues in
                // a new unit of work with the batch keys cleared, so one bad row does not stop the
                // rest.
                errors++;
                try
                {
                    string? nazwaTowaru = row["nazwa_towaru"]?.ToString();
                    App.LogStartup($"ImportCennika: blad wiersza [{nazwaTowaru ?? "?"}]: {rowEx.Message}");
                }
                catch { }
                // Nowy kontekst po bledzie
                try { unitOfWork.SaveChanges(); } catch { }
                try { unitOfWork = CreateUnitOfWork(); localTowary.Clear(); } catch { }
            }
        }
        // Final save
        try
        {
            unitOfWork.SaveChanges();
            Refresh();
            // Sends an EntityMessage for Towar with key 0 and type Changed to tell listeners that
            // products changed.
            Messenger.Default.Send(new EntityMessage<FakturaData.Towar, int>(0, EntityMessageType.Changed));
        }
        catch (Exception ex)
        {
            try { App.LogStartup($"ImportCennika: blad koncowego zapisu: {ex.Message}"); } catch { }
        }

        // Stany importowane na koncu, po zapisaniu towarow.
        try
        {
            // Stock has to wait for the products to be saved because ImportStanyMagazynowe finds
            // them by Symbol in the database; its quantities overwrite those set from cennik for
            // the same product and warehouse.
            ImportStanyMagazynowe(fileName);
        }
        catch (Exception exSM)
        {
            try { App.LogStartup($"ImportCennika: ImportStanyMagazynowe: {exSM.Message}"); } catch { }
        }

        if (errors > 0)
        {
            try { App.LogStartup($"ImportCennika: zaimportowano {saved} z {total} wierszy, bledow: {errors}"); } catch { }
        }
        // The count covers products only; the stock rows written by ImportStanyMagazynowe are not
        // included.
        return saved;
    }

    /// <summary>
    /// Weryfikuje czy kod kreskowy jest EAN-em (8 lub 13 cyfr, poprawna suma kontrolna).
    /// </summary>
    private static bool WygladaNaEAN(string? wartosc)
    {
        // Accepts 8 or 13 digits after trimming. Weights start at 3 on the digit left of the check
        // digit and alternate 3, 1 leftwards; the check digit must equal (10 − sum mod 10) mod 10.
        // For "12345670": 7·3 + 6 + 5·3 + 4 + 3·3 + 2 + 1·3 = 60, giving 0, which matches the last
        // digit.
        string token = (wartosc ?? string.Empty).Trim();
        if (token.Length != 8 && token.Length != 13)
        {
            return false;
        }
        foreach (char znak in token)
        {
            if (znak is < '0' or > '9')
            {
                return false;
            }
        }
        int suma = 0;
        int waga = 3;
        for (int i = token.Length - 2; i >= 0; i--)
        {
            suma += (token[i] - '0') * waga;
            waga = waga == 3 ? 1 : 3;
        }
        int kontrola = (10 - (suma % 10)) % 10;
        return kontrola == (token[token.Length - 1] - '0');
    }

    /// <summary>
    /// Finds the stored product that a price-list row should update, matching the trimmed symbol
    /// before the name. With no group (grupaId 0 or less) only ungrouped products count; with a
    /// group it tries symbol then name in that group, then symbol then name among ungrouped
    /// products. Example: row ABC1 in group 4 with a stored ungrouped ABC1 returns that product.
    /// Returns null when nothing matches.
    /// </summary>
    private static Towar? FindExistingTowarForImport(IFakturaDBContextUnitOfWork unitOfWork, string? nazwaTowaru, string? kodKreskowy, int grupaId)
    {
        string symbol = (kodKreskowy ?? string.Empty).Trim();
        string name = (nazwaTowaru ?? string.Empty).Trim();

        if (grupaId <= 0)
        {
            if (!string.IsNullOrWhiteSpace(symbol))
            {
                Towar? bySymbol = unitOfWork.Towary.FirstOrDefault(x => x.Symbol == symbol && (x.GrupaTowarowID == null || x.GrupaTowarowID == 0));
                if (bySymbol != null) return bySymbol;
            }

            if (!string.IsNullOrWhiteSpace(name))
            {
                Towar? byName = unitOfWork.Towary.FirstOrDefault(x => x.Name == name && (x.GrupaTowarowID == null || x.GrupaTowarowID == 0));
                if (byName != null) return byName;
            }
            return null;
        }

        if (!string.IsNullOrWhiteSpace(symbol))
        {
            Towar? bySymbolGroup = unitOfWork.Towary.FirstOrDefault(x => x.Symbol == symbol && x.GrupaTowarowID == grupaId);
            if (bySymbolGroup != null) return bySymbolGroup;
        }

        if (!string.IsNullOrWhiteSpace(name))
        {
            Towar? byNameGroup = unitOfWork.Towary.FirstOrDefault(x => x.Name == name && x.GrupaTowarowID == grupaId);
            if (byNameGroup != null) return byNameGroup;
        }

        if (grupaId > 0)
        {
            if (!string.IsNullOrWhiteSpace(symbol))
            {
                Towar? legacyBySymbol = unitOfWork.Towary.FirstOrDefault(x => x.Symbol == symbol && (x.GrupaTowarowID == null || x.GrupaTowarowID == 0));
                if (legacyBySymbol != null) return legacyBySymbol;
            }
            if (!string.IsNullOrWhiteSpace(name))
            {
                Towar? legacyByName = unitOfWork.Towary.FirstOrDefault(x => x.Name == name && (x.GrupaTowarowID == null || x.GrupaTowarowID == 0));
                if (legacyByName != null) return legacyByName;
            }
        }

        return null;
    }

    /// <summary>
    /// Passes the aliases, in the order given, to ManualImportParsers.FirstValue.
    /// </summary>
    private static string? GetTowarRecordValue(Importing.ManualImportRecord record, params string[] aliases)
    {
        return Importing.ManualImportParsers.FirstValue(record, aliases);
    }

    /// <summary>
    /// Trims the text and turns empty or whitespace-only text into null: "  Mleko " gives "Mleko",
    /// "   " gives null.
    /// </summary>
    private static string? NormalizeText(string? value)
    {
        string? trimmed = value?.Trim();
        return string.IsNullOrWhiteSpace(trimmed) ? null : trimmed;
    }

    /// <summary>
    /// Adds a unit "szt." only when there are no units at all, and a rate "23%" with value 23 only
    /// when there are no rates, then saves. It runs again on each new unit of work in
    /// ImportTowaryRecords.
    /// </summary>
    private void EnsureDefaultsForManualTowarImport(IFakturaDBContextUnitOfWork unitOfWork)
    {
        if (!unitOfWork.JednostkiMiary.Any())
        {
            JednostkaMiary jm = unitOfWork.JednostkiMiary.Create(true);
            jm.Name = "szt.";
            unitOfWork.JednostkiMiary.Add(jm);
        }
        if (!unitOfWork.StawkiVAT.Any())
        {
            FakturaData.StawkaVAT vat = unitOfWork.StawkiVAT.Create(true);
            vat.Name = "23%";
            vat.Wartosc = 23;
            vat.RodzajStawkiVATID = 1;
            unitOfWork.StawkiVAT.Add(vat);
        }
        unitOfWork.SaveChanges();
    }

    /// <summary>
    /// Turns parsed records into products and returns a report of imported and skipped counts with
    /// error texts. Each record is handled in its own try, and the work is saved in batches of 100,
    /// each batch in a new unit of work. Missing units, rates, groups and warehouses are created on
    /// the way and saved at once so that their IDs can be assigned.
    /// </summary>
    private Importing.ManualImportReport ImportTowaryRecords(IEnumerable<Importing.ManualImportRecord> records, string sourceLabel)
    {
        Importing.ManualImportReport report = new Importing.ManualImportReport();
        IFakturaDBContextUnitOfWork unitOfWork = CreateUnitOfWork();
        EnsureDefaultsForManualTowarImport(unitOfWork);

        foreach (Importing.ManualImportRecord record in records)
        {
            try
            {
                string? nazwa = NormalizeText(GetTowarRecordValue(record, "nazwa", "nazwatowaru", "name", "towar", "produkt", "col1"));
                string? symbol = NormalizeText(GetTowarRecordValue(record, "symbol", "kod", "indeks", "index", "col2"));
                string? ean = NormalizeText(GetTowarRecordValue(record, "kodean", "ean", "kodkreskowy", "barcode"));
                // A record with only an EAN uses it as the symbol too; a record with neither name
                // nor symbol is skipped.
                if (string.IsNullOrWhiteSpace(symbol) && !string.IsNullOrWhiteSpace(ean))
                {
                    symbol = ean;
                }
                if (string.IsNullOrWhiteSpace(nazwa) && string.IsNullOrWhiteSpace(symbol))
                {
                    report.SkippedCount++;
                    continue;
                }

                // An existing product is matched by symbol, then by name, whatever its group.
                // A new product is added once, at the end of the record: the saves of a new unit,
                // rate, group or warehouse below must not write it half-built.
                Towar towar = (symbol == null ? null : unitOfWork.Towary.FirstOrDefault(x => x.Symbol == symbol))
                    ?? (nazwa == null ? null : unitOfWork.Towary.FirstOrDefault(x => x.Name == nazwa))
                    ?? unitOfWork.Towary.Create(false);
                bool isNew = towar.TowarID == 0;
                if (!string.IsNullOrWhiteSpace(nazwa))
                {
                    towar.Name = nazwa;
                }
                if (!string.IsNullOrWhiteSpace(symbol))
                {
                    towar.Symbol = symbol;
                }
                if (!string.IsNullOrWhiteSpace(ean))
                {
                    towar.KodEAN = ean;
                }
                // These text fields are assigned even when the record lacks them, so such a record
                // clears the values of an existing product.
                towar.PKWiU = NormalizeText(GetTowarRecordValue(record, "pkwiu", "pkwiuim", "col3"));
                towar.CechyTowaru = NormalizeText(GetTowarRecordValue(record, "cechy", "cechytowaru"));
                towar.NrFakturyZakupu = NormalizeText(GetTowarRecordValue(record, "nrfakturyzakupu", "fakturazakupu"));
                towar.Dostawca = NormalizeText(GetTowarRecordValue(record, "dostawca", "supplier"));
                towar.LinkZdjecia = NormalizeText(GetTowarRecordValue(record, "link", "linkzdjecia", "photo"));

                // A missing or unparseable flag means a good (towar); the kind becomes Towar or
                // Usluga from the flag, never Produkt, so a matched Produkt is changed as well.
                bool? typTowaru = Importing.ManualImportParsers.ParseBool(GetTowarRecordValue(record, "istowar", "towar", "produkttyp"));
                towar.isTowar = typTowaru ?? true;
                towar.TypTowaruEnum = towar.isTowar ? TypTowaruEnum.Towar : TypTowaruEnum.Usluga;

                decimal? netto1 = Importing.ManualImportParsers.ParseDecimal(GetTowarRecordValue(record, "cenanettoa", "cenanetto1", "cenanetto", "netprice"));
                decimal? netto2 = Importing.ManualImportParsers.ParseDecimal(GetTowarRecordValue(record, "cenanettob", "cenanetto2"));
                decimal? netto3 = Importing.ManualImportParsers.ParseDecimal(GetTowarRecordValue(record, "cenanettoc", "cenanetto3"));
                decimal? brutto1 = Importing.ManualImportParsers.ParseDecimal(GetTowarRecordValue(record, "cenabruttoa", "cenabrutto1", "cenabrutto", "grossprice"));
                decimal? brutto2 = Importing.ManualImportParsers.ParseDecimal(GetTowarRecordValue(record, "cenabruttob", "cenabrutto2"));
                decimal? brutto3 = Importing.ManualImportParsers.ParseDecimal(GetTowarRecordValue(record, "cenabruttoc", "cenabrutto3"));

                if (netto1.HasValue) towar.CenaNettoA = netto1.Value;
                if (netto2.HasValue) towar.CenaNettoB = netto2.Value;
                if (netto3.HasValue) towar.CenaNettoC = netto3.Value;
                if (brutto1.HasValue) towar.CenaBruttoA = brutto1.Value;
                if (brutto2.HasValue) towar.CenaBruttoB = brutto2.Value;
                if (brutto3.HasValue) towar.CenaBruttoC = brutto3.Value;

                // The unit defaults to "szt." and is created when no unit has exactly that name.
                string? jednostkaName = NormalizeText(GetTowarRecordValue(record, "jednostka", "jm", "sztuk", "unit"));
                if (string.IsNullOrWhiteSpace(jednostkaName))
                {
                    jednostkaName = "szt.";
                }
                JednostkaMiary? jednostka = unitOfWork.JednostkiMiary.FirstOrDefault(x => x.Name == jednostkaName);
                if (jednostka == null)
                {
                    jednostka = unitOfWork.JednostkiMiary.Create(true);
                    jednostka.Name = jednostkaName;
                    unitOfWork.JednostkiMiary.Add(jednostka);
                    unitOfWork.SaveChanges();
                }
                towar.JednostkaMiaryID = jednostka.JednostkaMiaryID;

                string? stawkaName = NormalizeText(GetTowarRecordValue(record, "stawkavat", "vat", "vatrate"));
                if (string.IsNullOrWhiteSpace(stawkaName))
                {
                    stawkaName = "23%";
                }
                FakturaData.StawkaVAT? stawka = unitOfWork.StawkiVAT.FirstOrDefault(x => x.Name == stawkaName);
                if (stawka == null)
                {
                    // A rate name not in the database is created: its value is parsed after
                    // removing "%", 23 when ParseDecimal gives null, and "%" is appended to the
                    // name if missing. Example: "8" creates rate "8%" with Wartosc 8.
                    decimal stawkaWartosc = Importing.ManualImportParsers.ParseDecimal(stawkaName!.Replace("%", string.Empty)) ?? 23m;
                    stawka = unitOfWork.StawkiVAT.Create(true);
                    stawka.Name = stawkaName!.Contains("%") ? stawkaName : stawkaName + "%";
                    stawka.Wartosc = Convert.ToDouble(stawkaWartosc);
                    stawka.RodzajStawkiVATID = 1;
                    unitOfWork.StawkiVAT.Add(stawka);
                    unitOfWork.SaveChanges();
                }
                towar.StawkaVATID = stawka.StawkaVATID;
                // A price missing from the row is computed from the other one and the row's rate,
                // as the goods editor does.
                if (netto1.HasValue && !brutto1.HasValue) towar.CenaBruttoA = Calculations.WyliczBrutto(netto1.Value, stawka.Wartosc);
                if (netto2.HasValue && !brutto2.HasValue) towar.CenaBruttoB = Calculations.WyliczBrutto(netto2.Value, stawka.Wartosc);
                if (netto3.HasValue && !brutto3.HasValue) towar.CenaBruttoC = Calculations.WyliczBrutto(netto3.Value, stawka.Wartosc);
                if (brutto1.HasValue && !netto1.HasValue) towar.CenaNettoA = Calculations.WyliczNetto(brutto1.Value, stawka.Wartosc);
                if (brutto2.HasValue && !netto2.HasValue) towar.CenaNettoB = Calculations.WyliczNetto(brutto2.Value, stawka.Wartosc);
                if (brutto3.HasValue && !netto3.HasValue) towar.CenaNettoC = Calculations.WyliczNetto(brutto3.Value, stawka.Wartosc);

                // A GTU name becomes WszystkieTag; empty and "<brak>" names leave the group
                // unchanged; any other name is found or created and assigned.
                string? grupaName = NormalizeText(GetTowarRecordValue(record, "grupa", "wszystkie", "group"));
                string? grupaSelect = Exporting.GtuKody.ZnajdzDlaNazwyGrupy(grupaName);
                // Nazwy GTU to tagi, nie grupy towarow.
                if (grupaSelect != null)
                {
                    towar.WszystkieTag = grupaSelect;
                    grupaName = null;
                }
                if (!string.IsNullOrWhiteSpace(grupaName) && grupaName != "<brak>")
                {
                    GrupaTowarow? grupa = unitOfWork.GrupyTowarow.FirstOrDefault(x => x.Name == grupaName);
                    if (grupa == null)
                    {
                        grupa = unitOfWork.GrupyTowarow.Create(true);
                        grupa.Name = grupaName!;
                        unitOfWork.GrupyTowarow.Add(grupa);
                        unitOfWork.SaveChanges();
                    }
                    towar.GrupaTowarowID = grupa.GrupaTowarowID;
                }

                string? magazynName = NormalizeText(GetTowarRecordValue(record, "magazyn", "nazwamagazynu", "warehouse"));
                decimal? ilosc = Importing.ManualImportParsers.ParseDecimal(GetTowarRecordValue(record, "ilosc", "quantity", "stock"));
                // Stock is set only when both warehouse and quantity are given: the product's row
                // for that warehouse is updated, otherwise a new row is attached, and unlike the
                // MDB import a quantity of 0 is stored too.
                if (!string.IsNullOrWhiteSpace(magazynName) && ilosc.HasValue)
                {
                    Magazyn? magazyn = unitOfWork.Magazyny.FirstOrDefault(x => x.Name == magazynName);
                    if (magazyn == null)
                    {
                        magazyn = unitOfWork.Magazyny.Create(true);
                        magazyn.Name = magazynName!;
                        unitOfWork.Magazyny.Add(magazyn);
                        unitOfWork.SaveChanges();
                    }
                    StanMagazynowy? stan = towar.StanyMagazynowe.FirstOrDefault(x => x.MagazynID == magazyn.MagazynID) ?? unitOfWork.StanyMagazynowe.Create(false);
                    stan.MagazynID = magazyn.MagazynID;
                    stan.Ilosc = ilosc.Value;
                    if (stan.StanMagazynowyID == 0 && !towar.StanyMagazynowe.Contains(stan))
                    {
                        towar.StanyMagazynowe.Add(stan);
                    }
                }

                // Dates are assigned only when they parse, so a record without a date keeps the
                // stored one.
                if (Importing.ManualImportParsers.ParseDate(GetTowarRecordValue(record, "dataprzyjscia", "receivedate")).HasValue)
                    towar.DataPrzyjscia = Importing.ManualImportParsers.ParseDate(GetTowarRecordValue(record, "dataprzyjscia", "receivedate"));
                if (Importing.ManualImportParsers.ParseDate(GetTowarRecordValue(record, "datawyjscia", "releasedate")).HasValue)
                    towar.DataWyjscia = Importing.ManualImportParsers.ParseDate(GetTowarRecordValue(record, "datawyjscia", "releasedate"));

                if (isNew)
                {
                    unitOfWork.Towary.Add(towar);
                }

                report.ImportedCount++;
                // Every 100 imported records the batch is saved and a new unit of work starts,
                // with the defaults check repeated on it.
                if (report.ImportedCount % 100 == 0)
                {
                    unitOfWork.SaveChanges();
                    unitOfWork = CreateUnitOfWork();
                    EnsureDefaultsForManualTowarImport(unitOfWork);
                }
            }
            catch (Exception ex)
            {
                // A failing record counts as skipped, and its message is prefixed with the source
                // label, the file name for file imports.
                report.SkippedCount++;
                report.Errors.Add($"{sourceLabel}: {ex.Message}");
            }
        }

        unitOfWork.SaveChanges();
        Refresh();
        return report;
    }

    /// <summary>
    /// Uses the warning icon when the report has errors and the information icon otherwise.
    /// </summary>
    private void ShowTowarImportReport(Importing.ManualImportReport report)
    {
        MessageBoxService.ShowMessage(report.ToMessage(Resources.TowarCollection_PozycjiCennika), Resources.TowarCollection_ImportCennika, MessageButton.OK, report.HasErrors ? MessageIcon.Warning : MessageIcon.Information);
    }

    /// <summary>
    /// Picks the parser for the option chosen in the import dialog, then imports and shows the
    /// report. The MDB option runs ImportFromMDB and returns without a report; a cancelled file
    /// dialog or an unsupported option stops without importing. Any exception, the MDB path
    /// included, is shown as an error message.
    /// </summary>
    private void ImportManualTowary(ManualImportOption option)
    {

        List<Importing.ManualImportRecord>? records = null;
        string sourceLabel = option.ToString();

        try
        {
            switch (option)
            {
                case ManualImportOption.Faktura:
                    // Import z pliku MDB.
                    ImportFromMDB();
                    return;
                // CSV and XMLCSV share the delimited parser and the default header list.
                case ManualImportOption.CSV:
                case ManualImportOption.XMLCSV:
                    {
                        string? path = OpenImportFile(Resources.TowarCollection_FiltrCsv, ".csv");
                        if (string.IsNullOrWhiteSpace(path)) return;
                        records = Importing.ManualImportParsers.ParseDelimitedFile(path!, ManualTowarDefaultHeaders);
                        sourceLabel = Path.GetFileName(path);
                        break;
                    }
                case ManualImportOption.XLSX:
                    {
                        string? path = OpenImportFile("Plik Excel (*.xlsx)|*.xlsx", ".xlsx");
                        if (string.IsNullOrWhiteSpace(path)) return;
                        records = Importing.ManualImportParsers.ParseXlsxFile(path!, ManualTowarDefaultHeaders);
                        sourceLabel = Path.GetFileName(path);
                        break;
                    }
                case ManualImportOption.XML:
                    {
                        string? path = OpenImportFile(Resources.TowarCollection_FiltrXml, ".xml");
                        if (string.IsNullOrWhiteSpace(path)) return;
                        // The XML parser is given these element names as candidates for product
                        // records.
                        records = Importing.ManualImportParsers.ParseXmlFile(path!, "towar", "towary", "produkt", "produkty", "record");
                        sourceLabel = Path.GetFileName(path);
                        break;
                    }
                default:
                    MessageBoxService.ShowMessage(Resources.TowarCollection_WybranyFormatImportuCennikaNieJestObslugiwany, Resources.TowarCollection_ImportCennika, MessageButton.OK, MessageIcon.Warning);
                    return;
            }

            // An empty or missing record list stops with a warning before any unit of work is
            // created.
            if (records == null || records.Count == 0)
            {
                MessageBoxService.ShowMessage(Resources.TowarCollection_NieZnalezionoDanychDoImportu, Resources.TowarCollection_ImportCennika, MessageButton.OK, MessageIcon.Warning);
                return;
            }

            Importing.ManualImportReport report = ImportTowaryRecords(records, sourceLabel);
            ShowTowarImportReport(report);
        }
        catch (Exception ex)
        {
            MessageBoxService.ShowMessage(Resources.TowarCollection_ImportCennikaNiePowiodlSie + "\n\n" + Resources.TowarCollection_Szczegoly + ": " + ex.Message, Resources.TowarCollection_ImportCennika, MessageButton.OK, MessageIcon.Error);
        }
    }

    /// <summary>
    /// Returns the chosen path, or null when the dialog is cancelled.
    /// </summary>
    private static string? OpenImportFile(string filter, string defaultExtension)
    {
        OpenFileDialog dialog = new OpenFileDialog
        {
            DefaultExt = defaultExtension,
            Filter = filter
        };
        return dialog.ShowDialog() == true ? dialog.FileName : null;
    }

    /// <summary>
    /// Header names passed to the delimited and XLSX parsers; each is the first alias
    /// ImportTowaryRecords looks up for its field, so columns under these names are picked up.
    /// </summary>
    private static readonly string[] ManualTowarDefaultHeaders = new[]
    {
        "nazwa",
        "symbol",
        "pkwiu",
        "jednostka",
        "stawkavat",
        "cenanettoa",
        "cenabruttoa",
        "grupa",
        "ilosc"
    };

    /// <summary>
    /// Unkeyed IDialogService, used by the import format dialog.
    /// </summary>
    protected IDialogService DialogService
    {
        get { return this.GetRequiredService<IDialogService>(); }
    }
    public ICommand ImportCommand { get; private set; }
    protected CennikImportViewModel CennikImportViewModel { get; private set; }
    /// <summary>
    /// Shows the import format dialog with a view model kept between calls, so the last chosen
    /// option is still selected; OK starts ImportManualTowary with CurrentOption.
    /// </summary>
    private void OnShowDialogCommandExecute()
    {
        if (CennikImportViewModel == null)
            CennikImportViewModel = new CennikImportViewModel();

        UICommand okCommand = new UICommand()
        {
            Caption = AkceleratorHelper.CaptionAkceptacji(Resources.Importuj),
            Command = new DelegateCommand<CancelEventArgs>(x => { }, x => true),
            IsCancel = false,
            IsDefault = true
        };
        UICommand closeCommand = new UICommand()
        {
            Id = MessageBoxResult.Cancel,
            Caption = Resources.Anuluj,
            IsCancel = true,
            IsDefault = false
        };
        if (DialogService.ShowDialog(new List<UICommand>() { okCommand, closeCommand }, Properties.Resources.TowarCollection_ImportCennika, CennikImportViewModel) == okCommand)
        {
            ImportManualTowary(CennikImportViewModel.CurrentOption);
        }
    }

    /// <summary>
    /// Runs the CSV import path directly, as if CSV had been chosen in the dialog.
    /// </summary>
    private void ImportFromCSV()
    {
        ImportManualTowary(ManualImportOption.CSV);
    }

    /// <summary>
    /// Asks for the MDB file and runs ImportCennika; the returned count is not shown.
    /// </summary>
    private void ImportFromMDB()
    {
        string? fileName = OpenImportFile(Properties.Resources.TowarCollection_CennikMdb, ".mdb");
        if (string.IsNullOrWhiteSpace(fileName)) return;

        this.ImportCennika(fileName);
    }

    #region wstaw z zamówienia PW
    /// <summary>
    /// Closes the picker window; CanWstaw enables it only when the static DialogSelectionResults
    /// holds at least one product.
    /// </summary>
    public void Wstaw(Towar wiersz)
    {
        this.ZamknijOkno();
    }
    public bool CanWstaw(Towar wiersz)
    {
        return DialogSelectionResults != null && DialogSelectionResults.Count > 0;
    }
    /// <summary>
    /// Outside dialog mode a double-click opens the editor. In dialog mode the clicked row becomes
    /// the selection only when nothing was selected before; an existing selection is kept as it is,
    /// and the window closes.
    /// </summary>
    public void DwuklikWiersza(Towar wiersz)
    {
        if (!IsDialogMode)
        {
            Edit(wiersz);
            return;
        }
        if (wiersz == null)
        {
            return;
        }
        if (DialogSelectionResults == null || DialogSelectionResults.Count == 0)
        {
            DialogSelectionResults = new List<Towar> { wiersz };
        }
        this.ZamknijOkno();
    }
    /// <summary>
    /// Closes the hosting window through ICurrentWindowService when the view provides one,
    /// otherwise through the base class Close.
    /// </summary>
    private void ZamknijOkno()
    {
        ICurrentWindowService? current = this.GetService<ICurrentWindowService>();
        if (current != null)
        {
            current.Close();
            return;
        }
        this.Close();
    }

    /// <summary>
    /// Static and shared by every instance, so a selection outlives the window that made it until
    /// the list is replaced.
    /// </summary>
    public static List<Towar> DialogSelectionResults { get; set; } = new List<Towar>();

    #endregion wstaw z zamówienia PW
    #endregion

    #region NewTowarGroupCollectionViewModel nested class

    /// <summary>
    /// Group list view model whose documents open through a document manager supplied by its
    /// creator, used by NowaGrupa.
    /// </summary>
    public class NewTowarGroupCollectionViewModel : GrupaTowarowCollectionViewModel
    {
        DevExpress.Mvvm.IDocumentManagerService Serice { get; set; }
        public static NewTowarGroupCollectionViewModel Create(DevExpress.Mvvm.IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new NewTowarGroupCollectionViewModel(service, unitOfWorkFactory));
        }

        /// <summary>
        /// Initializes a new instance of the NewTowarGroupCollectionViewModel class.
        /// This constructor is declared protected to avoid undesired instance creation when using the ViewModelSource.Create method.
        /// If you need to create an instance of this type, please use the static Create method of the ViewModelSource class, instead.
        /// </summary>
        protected NewTowarGroupCollectionViewModel(DevExpress.Mvvm.IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory)
        {
            this.Serice = service;
        }

        /// <summary>
        /// Returns the service given at construction instead of the view model's own, so documents
        /// this view model opens go through the product list's document manager.
        /// </summary>
        protected override DevExpress.Mvvm.IDocumentManagerService GetDocumentManagerService()
        {
            return this.Serice;
        }
    }
    #endregion
}
