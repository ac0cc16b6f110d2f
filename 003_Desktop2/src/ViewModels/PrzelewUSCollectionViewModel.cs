/*
 * Lists, filters, creates, edits, prints and bulk-deletes bank transfers of three kinds (ordinary,
 * US and ZUS) on top of the generic collection view model, which loads PrzelewyUS through a unit
 * of work. Each "new" command opens the same entity document and passes an initializer that looks
 * up the matching RodzajPrzelewu row and fills account numbers from the first Podatnik record.
 * Before a document or print preview opens, the static GlobalVar flags are set so that exactly one
 * of them names the transfer kind. Two independent filters, by kind and by date, are merged into
 * the base FilterExpression whenever either one changes.
 */
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Helpers;
using Desktop2.Reports;
using Desktop2.Views;
using FakturaData;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;

namespace Desktop2.ViewModels
{
    public class PrzelewUSCollectionViewModel : CollectionViewModel<PrzelewUS, int, IFakturaDBContextUnitOfWork>
    {
        private ICommand _NowyZwyklyCommand;
        private ICommand _NowyUSCommand;
        private ICommand _NowyZUSCommand;

        /// <summary>
        /// ViewModelSource.Create builds a DevExpress POCO descendant of this class at run time,
        /// which adds change notification and service access; that is why the constructor is
        /// protected and callers go through this factory.
        /// </summary>
        public static PrzelewUSCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new PrzelewUSCollectionViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// A null factory falls back to the shared UnitOfWorkSource factory, and the selector x
        /// =&gt; x.PrzelewyUS tells the base class which repository the collection reads and edits.
        /// </summary>
        protected PrzelewUSCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.PrzelewyUS)
        {
        }

        /// <summary>
        /// The command is created on the first read and cached in the field, so every binding gets
        /// the same instance; the other commands below follow the same pattern.
        /// </summary>
        public ICommand NowyZwyklyCommand
        {
            get
            {
                if(_NowyZwyklyCommand == null)
                    _NowyZwyklyCommand = new DelegateCommand(NowyZwykly);
                return _NowyZwyklyCommand;
            }
        }

        /// <summary>
        /// A fresh collection view model is handed to the document as its parent, and InitZwykly is
        /// passed along to fill the new entity. The flags are set before the document is shown.
        /// </summary>
        private void NowyZwykly()
        {
            var documentManagerService = this.GetDocumentManagerService();
            var viewModel = PrzelewUSCollectionViewModel.Create();
            GlobalVar.isZwyklyPrzelew = true;
            GlobalVar.isUSPrzelew = false;
            GlobalVar.isZUSPrzelew = false;
            documentManagerService.ShowNewEntityDocument(viewModel, InitZwykly);
        }

        private void InitZwykly(PrzelewUS przelew)
        {
            // Looks up the RodzajPrzelewu row whose enum is Zwykly and stores only its key on the
            // new entity.
            przelew.RodzajPrzelewuID = this.CreateUnitOfWork().RodzajePrzelewow
                .Where(x => x.RodzajPrzelewuEnum == RodzajPrzelewuEnum.Zwykly).FirstOrDefault().RodzajPrzelewuID; 
        }

        public ICommand NowyUSCommand
        {
            get
            {
                if (_NowyUSCommand == null)
                    _NowyUSCommand = new DelegateCommand(NowyUS);
                return _NowyUSCommand;
            }
        }

        private void NowyUS()
        {
            var documentManagerService = this.GetDocumentManagerService();
            var viewModel = PrzelewUSCollectionViewModel.Create();
            GlobalVar.isZwyklyPrzelew = false;
            GlobalVar.isUSPrzelew = true;
            GlobalVar.isZUSPrzelew = false;
            documentManagerService.ShowNewEntityDocument(viewModel, InitUS);
        }

        /// <summary>
        /// Both lookups share one unit of work. The kind key is always set, while the tax
        /// micro-account is copied only when the first Podatnik exists and its
        /// MikrorachunekPodatkowy is not blank; otherwise NumerRachunkuUS keeps its default.
        /// </summary>
        private void InitUS(PrzelewUS przelew)
        {
            var uow = this.CreateUnitOfWork();

            przelew.RodzajPrzelewuID = uow.RodzajePrzelewow
                .Where(x => x.RodzajPrzelewuEnum == RodzajPrzelewuEnum.US).FirstOrDefault().RodzajPrzelewuID;

            var podatnik = uow.Podatnicy.FirstOrDefault();
            if (podatnik != null && !string.IsNullOrWhiteSpace(podatnik.MikrorachunekPodatkowy))
            {
                przelew.NumerRachunkuUS = podatnik.MikrorachunekPodatkowy;
            }
        }

        public ICommand NowyZUSCommand
        {
            get
            {
                if (_NowyZUSCommand == null)
                    _NowyZUSCommand = new DelegateCommand(NowyZUS);
                return _NowyZUSCommand;
            }
        }

        /// <summary>
        /// Unlike the other two "new" paths, this one checks the company data first: with no
        /// Podatnik, or a blank NRS, it shows an information message and opens no document.
        /// </summary>
        private void NowyZUS()
        {
            var podatnik = this.CreateUnitOfWork().Podatnicy.FirstOrDefault();
            if (podatnik == null || string.IsNullOrWhiteSpace(podatnik.NRS))
            {
                Komunikaty.Informacja("Uzupełnij indywidualny rachunek składkowy ZUS (NRS) w danych firmy.", "Przelew ZUS");
                return;
            }

            var documentManagerService = this.GetDocumentManagerService();
            var viewModel = PrzelewUSCollectionViewModel.Create();
            GlobalVar.isZwyklyPrzelew = false;
            GlobalVar.isUSPrzelew = false;
            GlobalVar.isZUSPrzelew = true;
            documentManagerService.ShowNewEntityDocument(viewModel, InitZUS);
        }

        private void InitZUS(PrzelewUS przelew)
        {
            // InitZUS opens its own unit of work, separate from the one NowyZUS used for its
            // check. It copies NRS into NumerRachunku, which becomes null if no Podatnik is found.
            var uow = this.CreateUnitOfWork();

            przelew.RodzajPrzelewuID = uow.RodzajePrzelewow
                .Where(x => x.RodzajPrzelewuEnum == RodzajPrzelewuEnum.ZUS).FirstOrDefault().RodzajPrzelewuID;

            var podatnik = uow.Podatnicy.FirstOrDefault();
            przelew.NumerRachunku = podatnik?.NRS;
        }

        /// <summary>
        /// Filters by transfer kind through the RodzajPrzelewu navigation. "Wszystkie" must stay
        /// the last entry, because OnInitializeInRuntime picks it with Last().
        /// </summary>
        private static readonly IEnumerable<FilterExpressionInfo<PrzelewUS>> filtersTypy = new[]
        {
            new FilterExpressionInfo<PrzelewUS>("Zwykle", x => x.RodzajPrzelewu.RodzajPrzelewuEnum == RodzajPrzelewuEnum.Zwykly),
            new FilterExpressionInfo<PrzelewUS>("Do ZUS", x => x.RodzajPrzelewu.RodzajPrzelewuEnum == RodzajPrzelewuEnum.ZUS),
            new FilterExpressionInfo<PrzelewUS>("Do US", x => x.RodzajPrzelewu.RodzajPrzelewuEnum == RodzajPrzelewuEnum.US),
            new FilterExpressionInfo<PrzelewUS>("Wszystkie", x => true)
        };

        public IEnumerable<FilterExpressionInfo<PrzelewUS>> FiltersTypy
        {
            get { return filtersTypy; }
        }

        /// <summary>
        /// All three static dates are computed once, when the type is first initialized, and are
        /// not recalculated on later use.
        /// </summary>
        private static DateTime poprzedniMiesiac = DateTime.Now.AddMonths(-1);
        /// <summary>
        /// DayOfWeek counts from Sunday = 0, so on a Wednesday (3) this steps back 3 days to
        /// Sunday. It starts at midnight because it starts from Today, not Now.
        /// </summary>
        private static DateTime startOfWeek = DateTime.Today.AddDays(-1 * (double)DateTime.Today.DayOfWeek);
        /// <summary>
        /// Seven days after startOfWeek: the following Sunday, at midnight (excluded).
        /// </summary>
        private static DateTime endOfWeek = startOfWeek.AddDays(7);

        /// <summary>
        /// Date filters on DataPrzelewu. "Wszystkie" must stay first, because OnInitializeInRuntime
        /// picks it with First().
        /// </summary>
        private static readonly List<FilterExpressionInfo<PrzelewUS>> filtersTimePrzelew = new List<FilterExpressionInfo<PrzelewUS>>()
        {
            new FilterExpressionInfo<PrzelewUS>("Wszystkie", x => true),
            new FilterExpressionInfo<PrzelewUS>("Dzisiaj", x => (x.DataPrzelewu.Day) == (DateTime.Now.Day) && (x.DataPrzelewu.Month) == (DateTime.Now.Month) &&  (x.DataPrzelewu.Year) == (DateTime.Now.Year)),
            new FilterExpressionInfo<PrzelewUS>("Biezacy tydzien", x => x.DataPrzelewu >= startOfWeek && x.DataPrzelewu < endOfWeek),
            new FilterExpressionInfo<PrzelewUS>("Biezacy miesiac", x => (x.DataPrzelewu.Month) == (DateTime.Now.Month) && (x.DataPrzelewu.Year) == (DateTime.Now.Year)),
            new FilterExpressionInfo<PrzelewUS>("Biezacy rok", x => (x.DataPrzelewu.Year) == (DateTime.Now.Year)),
            new FilterExpressionInfo<PrzelewUS>("Poprzedni miesiac", x => (x.DataPrzelewu.Month) == poprzedniMiesiac.Month && (x.DataPrzelewu.Year) == poprzedniMiesiac.Year)
        };

        public List<FilterExpressionInfo<PrzelewUS>> FiltersTimePrzelew
        {
            get { return filtersTimePrzelew; }
        }

        private Expression<Func<PrzelewUS, bool>> _FilterTimePrzelew;
        /// <summary>
        /// Setting either filter property rebuilds the combined FilterExpression at once. The two
        /// properties are independent, and each keeps its last value.
        /// </summary>
        public Expression<Func<PrzelewUS, bool>> FilterTimePrzelew
        {
            get { return _FilterTimePrzelew; }
            set
            {
                _FilterTimePrzelew = value;
                this.setFilterExpressionPrzelew();
            }
        }

        private Expression<Func<PrzelewUS, bool>> _FilterTyp;
        public Expression<Func<PrzelewUS, bool>> FilterTyp
        {
            get { return _FilterTyp; }
            set
            {
                _FilterTyp = value;
                this.setFilterExpressionPrzelew();
            }
        }

        /// <summary>
        /// Collects the non-null filters, kind first and date second. If both are null it returns
        /// without touching FilterExpression, so the previous filter stays in force. With a single
        /// filter, that filter is used as it is.
        /// </summary>
        private void setFilterExpressionPrzelew()
        {
            List<Expression<Func<PrzelewUS, bool>>> filters = new List<Expression<Func<PrzelewUS, bool>>>();
            if (_FilterTyp != null)
            {
                filters.Add(_FilterTyp);
            }
            if (_FilterTimePrzelew != null)
            {
                filters.Add(_FilterTimePrzelew);
            }

            if (filters.Count == 0)
            {
                return;
            }

            // For each further filter, the accumulated body is visited with SwapVisitor built from
            // the two lambdas' parameters. It is then joined to the next body with AndAlso and
            // wrapped in a lambda over the next filter's parameter. For example, "Do US" plus
            // "Dzisiaj" yields one lambda testing both conditions.
            Expression<Func<PrzelewUS, bool>> expression = filters[0];
            for (int i = 1; i < filters.Count; i++)
            {
                expression = System.Linq.Expressions.Expression.Lambda<Func<PrzelewUS, bool>>(
                    System.Linq.Expressions.Expression.AndAlso(
                        new SwapVisitor(expression.Parameters[0], filters[i].Parameters[0]).Visit(expression.Body),
                        filters[i].Body
                    ), filters[i].Parameters);
            }

            this.FilterExpression = expression;
        }

        /// <summary>
        /// Sets the kind filter first, which applies it alone because the date filter is still
        /// null. Setting the date filter then merges both. Both defaults are "Wszystkie" (x =&gt;
        /// true), so at start every transfer is listed.
        /// </summary>
        protected override void OnInitializeInRuntime()
        {
            base.OnInitializeInRuntime();
            this.FilterTyp = FiltersTypy.Last().Expression;
            this.FilterTimePrzelew = FiltersTimePrzelew.First().Expression;
        }

        /// <summary>
        /// Sets the three flags from the entity's kind before the base class opens the edit
        /// document, just as the "new" commands do. A kind outside the three cases leaves the flags
        /// as they were.
        /// </summary>
        public override void Edit(PrzelewUS projectionEntity)
        {
            switch (projectionEntity.RodzajPrzelewu.RodzajPrzelewuEnum)
            {
                case RodzajPrzelewuEnum.Zwykly:
                    GlobalVar.isZwyklyPrzelew = true;
                    GlobalVar.isUSPrzelew = false;
                    GlobalVar.isZUSPrzelew = false;
                    break;
                case RodzajPrzelewuEnum.US:
                    GlobalVar.isZwyklyPrzelew = false;
                    GlobalVar.isUSPrzelew = true;
                    GlobalVar.isZUSPrzelew = false;
                    break;
                case RodzajPrzelewuEnum.ZUS:
                    GlobalVar.isZwyklyPrzelew = false;
                    GlobalVar.isUSPrzelew = false;
                    GlobalVar.isZUSPrzelew = true;
                    break;
            }
            base.Edit(projectionEntity);
        }

        #region NowyPrzelewZwyklyDialogCommand
        private ICommand _NowyPrzelewZwyklyDialogCommand;
        /// <summary>
        /// Otwiera modalne okno "Nowy przelew zwykly".
        /// </summary>
        public ICommand NowyPrzelewZwyklyDialogCommand
        {
            get
            {
                if (_NowyPrzelewZwyklyDialogCommand == null)
                    _NowyPrzelewZwyklyDialogCommand = new DelegateCommand(NowyPrzelewZwyklyDialog);
                return _NowyPrzelewZwyklyDialogCommand;
            }
        }

        /// <summary>
        /// ShowDialog blocks until the modal window closes, and the window is owned by the main
        /// window. Refresh then reloads the collection so a transfer saved in the dialog appears in
        /// the list.
        /// </summary>
        private void NowyPrzelewZwyklyDialog()
        {
            var vm = PrzelewZwyklyViewModel.Create();
            var okno = new PrzelewZwyklyView(vm)
            {
                Owner = Application.Current.MainWindow
            };
            okno.ShowDialog();
            this.Refresh();
        }
        #endregion

        #region DrukSeryjnyCommand
        private ICommand _DrukSeryjnyCommand;
        /// <summary>
        /// Otwiera okno drukowania seryjnego przelewów zwykłych na podstawie aktualnego filtra.
        /// </summary>
        public ICommand DrukSeryjnyCommand
        {
            get
            {
                if (_DrukSeryjnyCommand == null)
                    _DrukSeryjnyCommand = new DelegateCommand(DrukSeryjny);
                return _DrukSeryjnyCommand;
            }
        }

        /// <summary>
        /// Takes from the loaded Entities only the ordinary transfers whose RodzajPrzelewu is
        /// present. If none remain, it shows a message and no print window opens.
        /// </summary>
        private void DrukSeryjny()
        {
            var lista = Entities
                .Where(p => p.RodzajPrzelewu != null
                         && p.RodzajPrzelewu.RodzajPrzelewuEnum == RodzajPrzelewuEnum.Zwykly)
                .ToList();
            if (lista.Count == 0)
            {
                Komunikaty.Informacja("Brak przelewow zwyklych do wydruku seryjnego.", "Druk seryjny");
                return;
            }
            var okno = new DrukSeryjnyPrzelewowView(lista)
            {
                Owner = Application.Current.MainWindow
            };
            okno.ShowDialog();
        }
        #endregion

        #region WyczyscRejestrCommand
        private ICommand _WyczyscRejestrCommand;
        /// <summary>
        /// Usuwa wszystkie przelewy z rejestru (po potwierdzeniu).
        /// </summary>
        public ICommand WyczyscRejestrCommand
        {
            get
            {
                if (_WyczyscRejestrCommand == null)
                    _WyczyscRejestrCommand = new DelegateCommand(WyczyscRejestr);
                return _WyczyscRejestrCommand;
            }
        }

        /// <summary>
        /// Proceeds only on an explicit Yes. No is the default button, so pressing Enter or closing
        /// the box cancels.
        /// </summary>
        private void WyczyscRejestr()
        {
            if (Komunikaty.Pokaz("Czy na pewno wyczyścić rejestr przelewów?", "Wyczyść rejestr",
                System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question,
                domyslny: System.Windows.MessageBoxResult.No) != System.Windows.MessageBoxResult.Yes)
                return;

            var uow = CreateUnitOfWork();
            // ToList loads every row before removing, so the set is not enumerated while it
            // changes. One SaveChanges commits all the deletions together, and Refresh then
            // reloads the now empty list.
            foreach (var item in uow.PrzelewyUS.ToList())
                uow.PrzelewyUS.Remove(item);
            uow.SaveChanges();

            this.Refresh();
        }
        #endregion

        #region DrukujPrzelewCommand
        private ICommand _DrukujPrzelewCommand;
        /// <summary>
        /// Generuje i otwiera podgląd wydruku dla aktualnie wybranego przelewu.
        /// </summary>
        public ICommand DrukujPrzelewCommand
        {
            get
            {
                if (_DrukujPrzelewCommand == null)
                    _DrukujPrzelewCommand = new DelegateCommand(DrukujPrzelew);
                return _DrukujPrzelewCommand;
            }
        }

        /// <summary>
        /// Prints the SelectedEntity; with nothing selected, it shows a message and returns. Each
        /// kind sets the flags and opens a print preview owned by the main window, with a different
        /// report for each kind.
        /// </summary>
        private void DrukujPrzelew()
        {
            var przelew = SelectedEntity;
            if (przelew == null)
            {
                Komunikaty.Informacja("Zaznacz przelew do wydruku.", "Drukuj przelew");
                return;
            }

            switch (przelew.RodzajPrzelewu.RodzajPrzelewuEnum)
            {
                case RodzajPrzelewuEnum.US:
                {
                    GlobalVar.isZwyklyPrzelew = false;
                    GlobalVar.isUSPrzelew = true;
                    GlobalVar.isZUSPrzelew = false;
                    // The US report receives plain strings, and each optional lookup (identifier
                    // type, year, period, form symbol) becomes an empty string when it is null.
                    // The period supplies both its Symbol and its Numer.
                    var raport = new PrzelewUSReport();
                    raport.NazwaUrzedu = przelew.NazwaIAdresUS;
                    raport.NumerKontaUrzedu = przelew.NumerRachunkuUS;
                    raport.Kwota = przelew.Kwota.ToString();
                    raport.NumerKonta = przelew.NumerRachunku;
                    raport.NazwaPodatnika = przelew.NazwaPodatnika;
                    raport.Adres = przelew.AdresPodatnika;
                    raport.IdentyfikatorText = przelew.Identyfikator;
                    raport.TypIdentyfikatora = przelew.TypIdentyfikatora != null ? przelew.TypIdentyfikatora.Symbol : "";
                    raport.RokText = przelew.NumerRoku != null ? przelew.NumerRoku.Symbol : "";
                    raport.TypOkresu = przelew.IdentyfikatorOkresu != null ? przelew.IdentyfikatorOkresu.Symbol : "";
                    raport.Okres = przelew.IdentyfikatorOkresu != null ? przelew.IdentyfikatorOkresu.Numer : "";
                    raport.SymbolFormularza = przelew.SymbolFormularza != null ? przelew.SymbolFormularza.Symbol : "";
                    raport.IdentyfikacjaZobText = przelew.IdentyfikatorZobowiazania;
                    DevExpress.Xpf.Printing.PrintHelper.ShowPrintPreview(Application.Current.MainWindow, raport);
                    break;
                }
                case RodzajPrzelewuEnum.Zwykly:
                {
                    GlobalVar.isZwyklyPrzelew = true;
                    GlobalVar.isUSPrzelew = false;
                    GlobalVar.isZUSPrzelew = false;
                    var raport = new PrzelewZwyklyReport();
                    raport.NazwaOdbiorcy = przelew.NazwaOdbiorcy;
                    raport.AdresOdbiorcy = przelew.AdresOdbiorcy;
                    raport.BankOdbiorcy = przelew.BankOdbiorcy;
                    raport.NumerRachunkuOdbiorcy = przelew.NumerRachunkuOdbiorcy;
                    raport.Kwota = przelew.Kwota.ToString();
                    raport.NazwaZleceniodawcy = przelew.NazwaZleceniodawcy;
                    raport.AdresZleceniodawcy = przelew.AdresZleceniodawcy;
                    raport.BankZleceniodawcy = przelew.BankZleceniodawcy;
                    raport.NumerRachunkuZleceniodawcy = przelew.NumerRachunkuZleceniodawcy;
                    raport.Tytulem = przelew.Tytulem;
                    raport.DataPrzelewu = przelew.DataPrzelewu;
                    DevExpress.Xpf.Printing.PrintHelper.ShowPrintPreview(Application.Current.MainWindow, raport);
                    break;
                }
                case RodzajPrzelewuEnum.ZUS:
                {
                    GlobalVar.isZwyklyPrzelew = false;
                    GlobalVar.isUSPrzelew = false;
                    GlobalVar.isZUSPrzelew = true;
                    // The ZUS report is not filled field by field. Its ObjectDataSource is pointed
                    // at a wrapper around the entity, so the report's bindings read the values
                    // through the Entity property.
                    var raport = new PrzelewZUSReport();
                    var binding = raport.DataSource as DevExpress.DataAccess.ObjectBinding.ObjectDataSource;
                    binding.DataSource = new PrzelewZUSDataSource(przelew);
                    DevExpress.Xpf.Printing.PrintHelper.ShowPrintPreview(Application.Current.MainWindow, raport);
                    break;
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Wraps a single transfer so that an object data source has one object to bind to. Entity can
    /// only be set by the constructor.
    /// </summary>
    public class PrzelewZUSDataSource
    {
        public PrzelewZUSDataSource(PrzelewUS entity)
        {
            Entity = entity;
        }

        public PrzelewUS Entity { get; private set; }
    }
}
