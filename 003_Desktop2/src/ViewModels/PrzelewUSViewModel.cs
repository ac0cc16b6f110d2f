/*
 * Edits a single transfer record that can be an ordinary transfer, a tax-office (US) transfer or a
 * ZUS transfer, with the kind held in three static flags on GlobalVar. The flags decide which
 * panels the view shows through the three Visibility properties, which defaults CreateEntity fills
 * in, and which report Drukuj builds and previews. When an existing record is loaded,
 * OnParameterChanged resets the flags from the record's own kind and raises change notifications
 * so the bound panels refresh. The lookup properties supply the related tables the editor picks
 * values from.
 */
using System;
using System.Linq;
using System.Windows.Input;
using FakturaData;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm.POCO;
using DevExpress.XtraReports.UI;
using Desktop2.Reports;
using System.Windows;
using DevExpress.Xpf.Printing;

namespace Desktop2.ViewModels
{
    public class PrzelewUSViewModel : SingleObjectViewModel<PrzelewUS, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Each of the three getters reads its static flag on every get, so a binding only updates
        /// when a change notification is raised for it. Collapsed, rather than Hidden, means the
        /// hidden panel takes no layout space.
        /// </summary>
        public Visibility isZwyklyvisible 
        {
            get 
            {
                if (GlobalVar.isZwyklyPrzelew)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }
        public Visibility isUSVisible
        {
            get
            {
                if (GlobalVar.isUSPrzelew)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }
        public Visibility isZUSVisible
        {
            get
            {
                if (GlobalVar.isZUSPrzelew)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Instances come through ViewModelSource so the POCO proxy is generated, which the
        /// RaisePropertyChanged calls in OnParameterChanged rely on. A null factory falls back to
        /// the default one from UnitOfWorkSource.
        /// </summary>
        public static PrzelewUSViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new PrzelewUSViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// The base class is given the PrzelewyUS collection to load and save from, and a selector
        /// that picks NazwaPodatnika from the entity.
        /// </summary>
        protected PrzelewUSViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.PrzelewyUS, x => x.NazwaPodatnika)
        {
        }

        /// <summary>
        /// Each lookup pairs its own property expression with the unit-of-work collection it lists.
        /// </summary>
        public IEntitiesViewModel<IdentyfikatorOkresu> LookUpIdentyfikatoryOkresu { get { return GetLookUpEntitiesViewModel(x => x.LookUpIdentyfikatoryOkresu, x => x.IdentyfikatoryOkresu); } }

        public IEntitiesViewModel<SymbolFormularza> LookUpSymboleFormularza { get { return GetLookUpEntitiesViewModel(x => x.LookUpSymboleFormularza, x => x.SymboleFormularza); } }

        public IEntitiesViewModel<NumerRoku> LookUpRoki { get { return GetLookUpEntitiesViewModel(x => x.LookUpRoki, x => x.NumeryRokow); } }

        public IEntitiesViewModel<TypIdentyfikatora> LookUpTypyIdentyfikatora { get { return GetLookUpEntitiesViewModel(x => x.LookUpTypyIdentyfikatora, x => x.TypyIdentyfikatora); } }

        public IEntitiesViewModel<TypZUSPrzelew> LookUpTypyZUS { get { return GetLookUpEntitiesViewModel(x => x.LookUpTypyZUS, x => x.TypyZUSPrzelew); } }
        public IEntitiesViewModel<TypWplatyZUS> LookUpTypyWplatyZUS { get { return GetLookUpEntitiesViewModel(x => x.LookUpTypyWplatyZUS, x => x.TypyWplatyZUS); } }
        public IEntitiesViewModel<TypPrzelewu> LookUpTypyPrzelewow { get { return GetLookUpEntitiesViewModel(x => x.LookUpTypyPrzelewow, x => x.TypyPrzelewow); } }

        private ICommand _DrukujCommand;
        public ICommand DrukujCommand
        {
            get
            {
                // The command is built on first access and the same instance is returned on every
                // later access.
                if (_DrukujCommand == null)
                {
                    _DrukujCommand = new DevExpress.Mvvm.DelegateCommand(Drukuj);
                }
                return _DrukujCommand;
            }
        }

        private void Drukuj()
        {
#pragma warning disable CA1416
            // The three checks are separate ifs, not else-ifs, so each flag that is true opens its
            // own preview in turn.
            if (GlobalVar.isUSPrzelew)
            {
                PrzelewUSReport usReport = new PrzelewUSReport();
                usReport.NazwaUrzedu = this.Entity.NazwaIAdresUS;
                usReport.NumerKontaUrzedu = this.Entity.NumerRachunkuUS;
                usReport.Kwota = this.Entity.Kwota.ToString();
                usReport.NumerKonta = this.Entity.NumerRachunku;
                usReport.NazwaPodatnika = this.Entity.NazwaPodatnika;
                usReport.Adres = this.Entity.AdresPodatnika;
                usReport.IdentyfikatorText = this.Entity.Identyfikator;
                // Lookup-backed fields pass only their Symbol to the report, and the period passes
                // both its Symbol and its Numer.
                usReport.TypIdentyfikatora = this.Entity.TypIdentyfikatora.Symbol;
                usReport.RokText = this.Entity.NumerRoku.Symbol;
                usReport.TypOkresu = this.Entity.IdentyfikatorOkresu.Symbol;
                usReport.Okres = this.Entity.IdentyfikatorOkresu.Numer;
                usReport.SymbolFormularza = this.Entity.SymbolFormularza.Symbol;
                usReport.IdentyfikacjaZobText = this.Entity.IdentyfikatorZobowiazania;
                // The preview is owned by the application's main window.
                PrintHelper.ShowPrintPreview(System.Windows.Application.Current.MainWindow, usReport);
            }
            if (GlobalVar.isZwyklyPrzelew)
            {
                PrzelewZwyklyReport zwyklyReport = new PrzelewZwyklyReport();
                zwyklyReport.NazwaOdbiorcy = this.Entity.NazwaOdbiorcy;
                zwyklyReport.AdresOdbiorcy = this.Entity.AdresOdbiorcy;
                zwyklyReport.BankOdbiorcy = this.Entity.BankOdbiorcy;
                zwyklyReport.NumerRachunkuOdbiorcy = this.Entity.NumerRachunkuOdbiorcy;
                zwyklyReport.Kwota = this.Entity.Kwota.ToString();
                zwyklyReport.NazwaZleceniodawcy = this.Entity.NazwaZleceniodawcy;
                zwyklyReport.AdresZleceniodawcy = this.Entity.AdresZleceniodawcy;
                zwyklyReport.BankZleceniodawcy = this.Entity.BankZleceniodawcy;
                zwyklyReport.NumerRachunkuZleceniodawcy = this.Entity.NumerRachunkuZleceniodawcy;
                zwyklyReport.Tytulem = this.Entity.Tytulem;
                zwyklyReport.DataPrzelewu = this.Entity.DataPrzelewu;
                PrintHelper.ShowPrintPreview(System.Windows.Application.Current.MainWindow, zwyklyReport);
            }
            if (GlobalVar.isZUSPrzelew)
            {
                // Unlike the other two reports, this one gets no copied fields: its
                // ObjectDataSource is pointed at this view model, so the report's bindings read
                // the view model's properties directly.
                PrzelewZUSReport zusReport = new PrzelewZUSReport();
                var dataSource = zusReport.DataSource as DevExpress.DataAccess.ObjectBinding.ObjectDataSource;
                dataSource.DataSource = this;
                PrintHelper.ShowPrintPreview(System.Windows.Application.Current.MainWindow, zusReport);
            }
#pragma warning restore CA1416

        }

        /// <summary>
        /// A new record starts from the base entity with today's date and time, then takes defaults
        /// from the first taxpayer row and, for ordinary transfers, from a bank account. Which
        /// defaults apply depends on the flags already set when the record is created.
        /// </summary>
        protected override PrzelewUS CreateEntity()
        {
            PrzelewUS PrzelewUS = base.CreateEntity();
            PrzelewUS.DataPrzelewu = DateTime.Now;
            var Podatnik = UnitOfWork.Podatnicy.
                FirstOrDefault();
            // US and ZUS transfers share the taxpayer fields and use the NIP as the identifier.
            if (GlobalVar.isUSPrzelew || GlobalVar.isZUSPrzelew)
            {
                if (Podatnik != null)
                {
                    PrzelewUS.NazwaPodatnika = Podatnik.Name;
                    PrzelewUS.AdresPodatnika = Podatnik.Adress;
                    PrzelewUS.Identyfikator = Podatnik.NIP;
                }
            }
            if (GlobalVar.isZwyklyPrzelew)
            {
                if (Podatnik != null)
                {
                    PrzelewUS.NazwaZleceniodawcy = Podatnik.Name;
                    // The sender address joins street, postcode and city, e.g. "Polna 1", "00-001"
                    // and "Warszawa" give "Polna 1, 00-001 Warszawa".
                    PrzelewUS.AdresZleceniodawcy = Podatnik.Adress + ", " + Podatnik.Code + " " + Podatnik.City;
                }
                // An account marked Domyslne wins; otherwise the first account of any kind is
                // used; with no accounts the sender account number stays as the base entity left
                // it.
                var konto = UnitOfWork.KontaBankowe.Where(k => k.Domyslne).FirstOrDefault()
                   ?? UnitOfWork.KontaBankowe.FirstOrDefault();
                if (konto != null)
                {
                    // A non-blank number is formatted by KontoBankoweFormat.Sformatuj; a blank one
                    // falls back to the account's combined NazwaiNumerKonta text.
                    PrzelewUS.NumerRachunkuZleceniodawcy = !string.IsNullOrWhiteSpace(konto.NumerKonta)
                    ? KontoBankoweFormat.Sformatuj(konto.NumerKonta) : konto.NazwaiNumerKonta;
                }
            }
            return PrzelewUS;
        }

        /// <summary>
        /// The base call loads the entity for the given parameter first, so Entity is current
        /// before the checks below. New records are skipped, so they keep whatever flags were set
        /// before the editor opened.
        /// </summary>
        protected override void OnParameterChanged(object parameter)
        {
            base.OnParameterChanged(parameter);
            if (Entity != null && !IsNew())
            {
                // Each known kind sets exactly one flag and clears the other two; a kind matching
                // none of the three leaves the flags as they were, but the notifications below are
                // still raised.
                if (Entity.RodzajPrzelewu.RodzajPrzelewuEnum == RodzajPrzelewuEnum.Zwykly)
                {
                    GlobalVar.isZwyklyPrzelew = true;
                    GlobalVar.isUSPrzelew = false;
                    GlobalVar.isZUSPrzelew = false;
                }
                if (Entity.RodzajPrzelewu.RodzajPrzelewuEnum == RodzajPrzelewuEnum.US)
                {
                    GlobalVar.isZwyklyPrzelew = false;
                    GlobalVar.isUSPrzelew = true;
                    GlobalVar.isZUSPrzelew = false;
                }
                if (Entity.RodzajPrzelewu.RodzajPrzelewuEnum == RodzajPrzelewuEnum.ZUS)
                {
                    GlobalVar.isZwyklyPrzelew = false;
                    GlobalVar.isUSPrzelew = false;
                    GlobalVar.isZUSPrzelew = true;
                }
                // The visibility properties read the flags, so their bindings re-read them after
                // the flags have switched.
                POCOViewModelExtensions.RaisePropertyChanged(this, x => x.isZwyklyvisible);
                POCOViewModelExtensions.RaisePropertyChanged(this, x => x.isUSVisible);
                POCOViewModelExtensions.RaisePropertyChanged(this, x => x.isZUSVisible);
            }
        }
    }
}
