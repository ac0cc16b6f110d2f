/*
 * Edit screen state for one Towar record, on top of the generic single-object view model that
 * loads, validates and saves it through the Faktura unit of work. When a record arrives,
 * OnParameterChanged copies its feature relation and linked items into the editable SelectedItems
 * and SelectedTowary. SaveCore writes them back into the entity, together with the item type and
 * the autonumber setting, before the base save runs. Price tiers A, B and C keep net and gross
 * prices in step through Calculations and the VAT rate, and margin and discount percentages link
 * tier B and tier C to tier A. Exchange rates load in the background the first time the currency
 * tab opens, and PrzeliczWalute turns foreign prices into tier net prices.
 */
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.Exporting;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Helpers;
using Desktop2.Properties;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using FakturaData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Desktop2.ViewModels
{
    /// <summary>
    /// The key type is int, and entities come from the Towary repository of
    /// IFakturaDBContextUnitOfWork.
    /// </summary>
    public class TowarViewModel : SingleObjectViewModel<Towar, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Holds CechaTowaruID values as boxed ints, not feature objects, because SaveCore casts
        /// each element back to int.
        /// </summary>
        private List<object> selectedItems;
        public List<object> SelectedItems 
        {
            get { return selectedItems; }
            set 
            { 
                selectedItems = value;
                this.RaisePropertyChanged(x => x.SelectedItems);
            }
        }

        /// <summary>
        /// Each command is created on first read of its property and then cached in its field.
        /// </summary>
        private ICommand? _AddNewGroupCommand;
        private ICommand? _AddNewStawkaCommand;
        private ICommand? _AddNewJednostkaCommand;
        private ICommand? _CalculateNettoCommand;
        private ICommand? _CalculateBruttoCommand;

        /// <summary>
        /// Starts empty and is replaced as a whole by the background rate load in
        /// OnTabIndexChanged.
        /// </summary>
        public ObservableCollection<DataItem> Waluty { get; set; }

        /// <summary>
        /// Kolekcja wszystkich dostępnych cech towarów.
        /// </summary>
        public ObservableCollection<CechaTowaru> ListaCech { get => new ObservableCollection<CechaTowaru>(UnitOfWork.CechyTowarow.ToList()); }

        /// <summary>
        /// Each read runs a new query, so a new collection is built every time. Raising Towary, as
        /// OdswiezPowiazania does, makes bindings fetch current data.
        /// </summary>
        public ObservableCollection<Towar> Towary { get => new ObservableCollection<Towar>(UnitOfWork.Towary.Where(x=>x.TypTowaruEnum != TypTowaruEnum.Produkt).ToList()); }

        /// <summary>
        /// Working copy of the linked items, edited in memory and written to Entity.Towary only by
        /// SaveCore.
        /// </summary>
        public ObservableCollection<Towar> SelectedTowary { get; set; }

        /// <summary>
        /// Goes through ViewModelSource so the DevExpress POCO runtime adds change notification and
        /// the TabIndex callback to the virtual members.
        /// </summary>
        public static TowarViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new TowarViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// The "&lt;brak&gt;" entry is always first, before the codes from GtuKody.Lista.
        /// </summary>
        public ObservableCollection<String> GrupyGtu { get; } =
            new ObservableCollection<String>(new[] { "<brak>" }.Concat(GtuKody.Lista));

        /// <summary>
        /// Without a factory, the one from UnitOfWorkSource is used. The base receives the Towary
        /// repository selector and the Name property selector.
        /// </summary>
        protected TowarViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Towary, x => x.Name)
        {
            this.SelectedItems = new List<object>();
            this.SelectedTowary = new ObservableCollection<Towar>();
            this.Waluty = new ObservableCollection<DataItem>();
        }

        /// <summary>
        /// Each lookup is obtained through the base helper, keyed by its own property expression
        /// and the repository it lists.
        /// </summary>
        public IEntitiesViewModel<GrupaTowarow> LookUpGrupyTowarow
        {
            get { return this.GetLookUpEntitiesViewModel(x => x.LookUpGrupyTowarow, x => x.GrupyTowarow); }
        }

        public IEntitiesViewModel<JednostkaMiary> LookUpJednostkiMiary
        {
            get { return this.GetLookUpEntitiesViewModel(x => x.LookUpJednostkiMiary, x => x.JednostkiMiary); }
        }
        public IEntitiesViewModel<CechaTowaru> LookUpCechyTowaru
        {
            get { return this.GetLookUpEntitiesViewModel(x => x.LookUpCechyTowaru, x => x.CechyTowarow); }
        }
        public IEntitiesViewModel<StawkaVAT> LookUpStawkiVAT
        {
            get { return this.GetLookUpEntitiesViewModel(x => x.LookUpStawkiVAT, x => x.StawkiVAT); }
        }

        /// <summary>
        /// Lists only the rows whose TowarID matches this record, and a row added here gets TowarID
        /// set to the record key. The two properties below work the same way.
        /// </summary>
        public CollectionViewModel<PozycjaDokumentu, int, IFakturaDBContextUnitOfWork> TowarPozycjeDokumentuDetails
        {
            get { return this.GetDetailsCollectionViewModel(x => x.TowarPozycjeDokumentuDetails, x => x.PozycjeDokumentu, x => x.TowarID, (x, key) => x.TowarID = key); }
        }

        public CollectionViewModel<PozycjaDokumentuMag, int, IFakturaDBContextUnitOfWork> TowarPozycjeDokumentuMagDetails
        {
            get { return this.GetDetailsCollectionViewModel(x => x.TowarPozycjeDokumentuMagDetails, x => x.PozycjeDokumentuMag, x => x.TowarID, (x, key) => x.TowarID = key); }
        }

        public CollectionViewModel<StanMagazynowy, int, IFakturaDBContextUnitOfWork> TowarStanyMagazynoweDetails
        {
            get { return this.GetDetailsCollectionViewModel(x => x.TowarStanyMagazynoweDetails, x => x.StanyMagazynowe, x => x.TowarID, (x, key) => x.TowarID = key); }
        }
        /// <summary>
        /// The base call runs first, so Entity already holds the record for the new parameter when
        /// the selections are rebuilt.
        /// </summary>
        protected override void OnParameterChanged(object parameter)
        {
            base.OnParameterChanged(parameter);

            // New collections stop the previous record's selections from carrying over when the
            // same view model opens another record.
            SelectedItems = new List<object>();
            SelectedTowary = new ObservableCollection<Towar>();

            // A link is kept only if its feature still exists in ListaCech. Links to features that
            // have disappeared are left out of the selection.
            if (this.Entity.CechyTowarowRelacja != null && this.Entity.CechyTowarowRelacja.Count > 0)
            {
                foreach (var cecha in this.Entity.CechyTowarowRelacja)
                {
                    int cechaId = cecha.CechaTowaruID;
                    var cechaItem = this.ListaCech.Where(x => x.CechaTowaruID == cechaId).FirstOrDefault();
                    if (cechaItem != null)
                    {
                        // Adds the id rather than the feature object, as the SaveCore cast
                        // requires.
                        SelectedItems.Add(cechaItem.CechaTowaruID);
                    }
                }
                this.RaisePropertyChanged(x => x.SelectedItems);
            }
            
            // The product panel is visible only when the filter setting is exactly "Produkty". Any
            // other value shows the goods and services panel.
            if (Settings.Default.FilterRodzajTowar == "Produkty")
            {
                SetProduktVisible("Visible");
                SetTowarUslugavisible("Collapsed");
            }
            else
            {
                SetProduktVisible("Collapsed");
                SetTowarUslugavisible("Visible");
            }

            // Relies on the Towary query, which is repeated once for every linked item.
            if (this.Entity.Towary != null && this.Entity.Towary.Count > 0)
            {
                foreach (var towar in this.Entity.Towary)
                {
                    int towarID = towar.TowarID;
                    // Towary excludes Produkt items, so a linked item of that type is not put into
                    // SelectedTowary. A save that replaces the links therefore drops that link.
                    var towarItem = this.Towary.Where(x => x.TowarID == towarID).FirstOrDefault();
                    if (towarItem != null)
                    {
                        SelectedTowary.Add(towarItem);
                    }
                }
                this.RaisePropertyChanged(x => x.SelectedTowary);
                // Entity is raised as well, so bindings on the record refresh after loading.
                this.RaisePropertyChanged(x => x.Entity);
            }
        }
        
        /// <summary>
        /// Only re-raises Entity, so bindings that depend on the feature list read the record
        /// again.
        /// </summary>
        public virtual void ListaCechChange()
        {
            this.RaisePropertyChanged(x => x.Entity);
        }

        /// <summary>
        /// The relations, the autonumber setting and the type are all written before base.SaveCore,
        /// so the base save stores them together.
        /// </summary>
        protected override bool SaveCore()
        {
            // The feature selection replaces the stored feature relation completely, so an empty
            // one removes all features.
            if (this.Entity != null && this.SelectedItems != null && (this.SelectedItems.Count > 0 || this.Entity.CechyTowarowRelacja?.Count > 0))
            {
                // Features are looked up again in the unit of work, so the relation holds tracked
                // entities rather than copies from ListaCech.
                Entity.CechyTowarowRelacja.Clear();
                foreach (var cecha in this.SelectedItems)
                {
                    // Throws if an element is not a boxed int, which is why OnParameterChanged
                    // stores ids.
                    int cechaID = (int)cecha;
                    var cechaItem = UnitOfWork.CechyTowarow.Where(x => x.CechaTowaruID == cechaID).FirstOrDefault();
                    if (cechaItem != null)
                    {
                        Entity.CechyTowarowRelacja.Add(cechaItem);
                    }
                }
            }

            // The stored counter only moves forward, so cancelling an edit does not use up a
            // number. Example: stored 41, this record 42, so after the save the stored value is
            // 42.
            if (Settings.Default.Autonumer && this.AutoNumerLiczba > Settings.Default.AutoNumerLiczba)
            {
                Settings.Default.AutoNumerLiczba = this.AutoNumerLiczba;
                Settings.Default.Save();
            }

            // The type comes from the list filter setting, not from the record. Outside the
            // product list, isTowar chooses between Towar and Usluga.
            if(Settings.Default.FilterRodzajTowar == "Produkty")
            {
                Entity.TypTowaruEnum = TypTowaruEnum.Produkt;
            }
            else
            {
                Entity.TypTowaruEnum = (Entity.isTowar) ? TypTowaruEnum.Towar : TypTowaruEnum.Usluga;
            }
            
            // Same rule as features: SelectedTowary replaces the existing links, so an empty one
            // removes them all.
            if(this.SelectedTowary != null && (this.SelectedTowary.Count > 0 || Entity.Towary?.Count > 0))
            {
                // Each item is fetched again by TowarID from the unit of work, and ids it no
                // longer has are skipped.
                Entity.Towary.Clear();
                foreach(var item in this.SelectedTowary)
                {
                    int towarID = item.TowarID;
                    var towarItem = UnitOfWork.Towary.Where(x => x.TowarID == towarID).FirstOrDefault();
                    if (towarItem != null)
                    {
                        Entity.Towary.Add(towarItem);
                    }
                }
            }                        
            // Returns the base result. The relation changes and the setting write above happen
            // even if that save fails.
            return base.SaveCore();
        }
        
        /// <summary>
        /// The three add commands each open an editor for a new group, VAT rate or unit, and set up
        /// its document service through DocumentServices.DlaEdytora(this).
        /// </summary>
        public ICommand AddNewGroupCommand { get => _AddNewGroupCommand ?? (_AddNewGroupCommand = new DelegateCommand(AddNewGroup)); }
        private void AddNewGroup()
        {            
            var viewModel = NewTowarGroupCollectionViewModel.Create(DocumentServices.DlaEdytora(this));            
            viewModel.New();            
        }

        public ICommand AddNewStawkaCommand { get => _AddNewStawkaCommand ?? (_AddNewStawkaCommand = new DelegateCommand(AddNewStawka)); }
        private void AddNewStawka()
        {
            var viewModel = NewStawkaCollectionViewModel.Create(DocumentServices.DlaEdytora(this));
            viewModel.New();
        }

        public ICommand AddNewJednostkaCommand { get => _AddNewJednostkaCommand ?? (_AddNewJednostkaCommand = new DelegateCommand(AddNewJednostka)); }
        private void AddNewJednostka()
        {
            var viewModel = NewJednostkaCollectionViewModel.Create(DocumentServices.DlaEdytora(this));
            viewModel.New();
        }
        /// <summary>
        /// Both price commands pass the command parameter on as the tier letter.
        /// </summary>
        public ICommand CalculateNettoCommand { get => _CalculateNettoCommand ?? (_CalculateNettoCommand = new DelegateCommand<object>(CalculateNetto)); }
        
        public ICommand CalculateBruttoCommand { get => _CalculateBruttoCommand ?? (_CalculateBruttoCommand = new DelegateCommand<object>(CalculateBrutto)); }

        /// <summary>
        /// Plain properties with no change callback. MarzaChange and UpustChange must be called
        /// explicitly after they are set.
        /// </summary>
        public float Marza { get; set; }
        public float Upust { get; set; }
        // Set while ObliczMarze/ObliczUpust write the percentage, so its field's change leaves B and C as typed.
        private bool obliczanieProcentu;

        public bool WalutaChecked { get; set; }
        public DataItem SelectedWaluta { get; set; }
        /// <summary>
        /// Foreign-currency prices, held only on the view model and never stored in the entity.
        /// </summary>
        public decimal CenaNettoAKurs { get; set; }
        public decimal CenaNettoBKurs { get; set; }
        public decimal CenaNettoCKurs { get; set; }
        public decimal CenaBruttoAKurs { get; set; }
        public decimal CenaBruttoBKurs { get; set; }
        public decimal CenaBruttoCKurs { get; set; }
        /// <summary>
        /// Virtual, so the POCO runtime calls OnTabIndexChanged whenever the value changes.
        /// </summary>
        public virtual int TabIndex { get; set; }

        private bool _walutyZaladowane;
        /// <summary>
        /// Loads rates only the first time tab 1 is shown. The flag is set before the task starts,
        /// so a second switch during loading does not start another load.
        /// </summary>
        protected void OnTabIndexChanged()
        {
            if (TabIndex != 1 || _walutyZaladowane) return;
            _walutyZaladowane = true;

            Task.Run(() =>
            {
                var date = DateTime.Now;
                ObservableCollection<DataItem> data = null;
                // Tries today and then up to four earlier days, five requests in all, because a
                // day can have no published table.
                for (int i = 0; i < 5; i++)
                {
                    DataItem.GetDataStatus status;
                    data = DataItem.GetData(date.Year.ToString(), date.ToString("MM"), date.ToString("dd"), "kurs średni", out status);
                    // Stops early when the network is unavailable, because going back further in
                    // time would not help.
                    if (status == DataItem.GetDataStatus.BrakSieci || (data != null && data.Count > 0)) break;
                    date = date.AddDays(-1);
                }
                return data;
            }).ContinueWith(t =>
            {
                // The continuation runs on the synchronization context captured here, so Waluty is
                // replaced on the UI thread.
                if (t.Status == TaskStatus.RanToCompletion && t.Result != null && t.Result.Count > 0)
                {
                    Waluty = t.Result;
                    this.RaisePropertyChanged(x => x.Waluty);
                }
                else
                {
                    // Clears the flag after a failed or empty load, so the next switch to tab 1
                    // tries again.
                    _walutyZaladowane = false;
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Converts the foreign net prices into the stored tier net prices using the PLN entry of
        /// Waluty as the base.
        /// </summary>
        public virtual void PrzeliczWalute()
        {
            // Conversion requires a tier A foreign price. Tiers B and C are converted only when
            // their foreign price is non-zero, otherwise the stored prices are kept.
            if (SelectedWaluta != null && CenaNettoAKurs != 0)
            {
                DataItem selectedWaluta = SelectedWaluta;
                DataItem podstawaWaluta = Waluty.Where(x => x.Symbol == "PLN").FirstOrDefault();

                // Rate per unit of the chosen currency divided by rate per unit of PLN. Example:
                // KursSredni 30 with Przelicznik 100, against PLN at 1 with Przelicznik 1, gives
                // 0.30, so a foreign price of 50 becomes 15.
                decimal przelicznik = (Convert.ToDecimal(selectedWaluta.KursSredni) * Convert.ToInt32(podstawaWaluta.Przelicznik)) /
                    (Convert.ToInt32(selectedWaluta.Przelicznik) * Convert.ToDecimal(podstawaWaluta.KursSredni));

                this.Entity.CenaNettoA = przelicznik * CenaNettoAKurs;
                if (CenaNettoBKurs != 0)
                    this.Entity.CenaNettoB = przelicznik * CenaNettoBKurs;
                if (CenaNettoCKurs != 0)
                    this.Entity.CenaNettoC = przelicznik * CenaNettoCKurs;

                this.RaisePropertyChanged(x => x.Entity);
                // Returns to tab 0. That calls OnTabIndexChanged, which exits at once because the
                // index is not 1.
                TabIndex = 0;
                this.RaisePropertyChanged(x => x.TabIndex);
            }
        }

        /// <summary>
        /// Sets tier B net to A plus Marza percent of A, then updates B gross. Example: A 100 and
        /// Marza 25 give B 125.
        /// </summary>
        public virtual void MarzaChange()
        {
            if (this.Entity != null && !obliczanieProcentu)
            {
                // When A is zero, nothing is calculated. The warning appears only if a non-zero
                // margin was entered, so clearing the field stays silent.
                if (this.Entity.CenaNettoA == 0)
                {
                    if(this.Marza != 0)
                    {
                        this.GetRequiredService<IMessageBoxService>().ShowMessage(Resources.Towar_CenaNettoAZero, Resources.Towar_WeryfikacjaDanychTytul, MessageButton.OK, MessageIcon.Warning);
                    }
                    return;
                }                


                this.Entity.CenaNettoB = this.Entity.CenaNettoA + (this.Entity.CenaNettoA * Convert.ToDecimal(this.Marza / 100));

                // Updates only tier B gross. Tier A and tier C gross prices are left unchanged.
                CalculateBrutto("B");
                this.RaisePropertyChanged(x => x.Entity);
            }
        }

        /// <summary>
        /// Tier C equivalent of MarzaChange, with the percentage subtracted. Example: A 200 and
        /// Upust 10 give C 180.
        /// </summary>
        public virtual void UpustChange()
        {
            if (this.Entity != null && !obliczanieProcentu)
            {
                if (this.Entity.CenaNettoA == 0)
                {
                    if (this.Upust != 0)
                    {                        
                        this.GetRequiredService<IMessageBoxService>().ShowMessage(Resources.Towar_CenaNettoAZero, Resources.Towar_WeryfikacjaDanychTytul, MessageButton.OK, MessageIcon.Warning);
                    }
                    return;
                }                

                this.Entity.CenaNettoC = this.Entity.CenaNettoA - (this.Entity.CenaNettoA * Convert.ToDecimal(this.Upust / 100));

                CalculateBrutto("C");
                this.RaisePropertyChanged(x => x.Entity);
            }
        }

        /// <summary>
        /// Reverse of MarzaChange: works out the percentage from the current A and B, rounded to
        /// two places. Example: A 80 and B 100 give 25.
        /// </summary>
        public virtual void ObliczMarze()
        {            
            if (this.Entity == null) return;
            if (this.Entity.CenaNettoA == 0)
            {
                PokazBladCenyZero();
                return;
            }
            

            obliczanieProcentu = true;
            this.Marza = (float)Math.Round(((this.Entity.CenaNettoB - this.Entity.CenaNettoA) * 100 / this.Entity.CenaNettoA), 2);
            this.RaisePropertyChanged(x => x.Marza);
            obliczanieProcentu = false;
        }

        /// <summary>
        /// Reverse of UpustChange. Example: A 80 and C 60 give an Upust of 25.
        /// </summary>
        public virtual void ObliczUpust()
        {            
            if (this.Entity == null) return;
            if (this.Entity.CenaNettoA == 0)
            {
                PokazBladCenyZero();
                return;
            }

            obliczanieProcentu = true;
            this.Upust = (float)Math.Round(((this.Entity.CenaNettoA - this.Entity.CenaNettoC) * 100 / this.Entity.CenaNettoA), 2);
            this.RaisePropertyChanged(x => x.Upust);
            obliczanieProcentu = false;
        }

        private void PokazBladCenyZero()
        {
            this.GetRequiredService<IMessageBoxService>().ShowMessage(Resources.Towar_CenaNettoAZero, Resources.Towar_WeryfikacjaDanychTytul, MessageButton.OK, MessageIcon.Warning);
        }

        /// <summary>
        /// The tier letter is taken from obj.ToString(). Values other than "A", "B" or "C", or a
        /// missing VAT rate, change nothing.
        /// </summary>
        private void CalculateBrutto(object obj)
        {
            decimal oldA = this.Entity.CenaBruttoA;
            decimal oldB = this.Entity.CenaBruttoB;
            decimal oldC = this.Entity.CenaBruttoC;


            if (Entity.StawkaVAT != null)
            {
                if (obj.ToString() == "A")
                {
                    this.Entity.CenaBruttoA = Calculations.WyliczBrutto(this.Entity.CenaNettoA, this.Entity.StawkaVAT.Wartosc);
                }
                else if (obj.ToString() == "B")
                {
                    this.Entity.CenaBruttoB = Calculations.WyliczBrutto(this.Entity.CenaNettoB, this.Entity.StawkaVAT.Wartosc);
                }
                else if (obj.ToString() == "C")
                {
                    this.Entity.CenaBruttoC = Calculations.WyliczBrutto(this.Entity.CenaNettoC, this.Entity.StawkaVAT.Wartosc);
                }

                // Raises Entity only when a gross price actually changed, which avoids extra
                // refreshes when the same value is recalculated.
                if (oldA != this.Entity.CenaBruttoA || oldB != this.Entity.CenaBruttoB || oldC != this.Entity.CenaBruttoC)
                {
                    this.RaisePropertyChanged(x => x.Entity);
                }
            }
        }

        /// <summary>
        /// A missing purchase price counts as 0, and the record is changed and raised only when the
        /// result differs.
        /// </summary>
        public virtual void CalculateBruttoZakup()
        {
            if (this.Entity == null || this.Entity.StawkaVAT == null) return;
            var wynik = Calculations.WyliczBrutto(this.Entity.CenaZakupu ?? 0, this.Entity.StawkaVAT.Wartosc);
            var poprzedni = this.Entity.CenaZakupuBrutto;
            if (poprzedni != wynik)
            {
                this.Entity.CenaZakupuBrutto = wynik;
                this.RaisePropertyChanged(x => x.Entity);
            }
        }

        /// <summary>
        /// Same tier choice as CalculateBrutto, but the result goes into the view model's foreign
        /// gross properties, and each one is raised separately.
        /// </summary>
        public virtual void CalculateBruttoKurs(object obj)
        {
            if (Entity.StawkaVAT != null)
            {
                if (obj.ToString() == "A")
                {
                    this.CenaBruttoAKurs = Calculations.WyliczBrutto(this.CenaNettoAKurs, this.Entity.StawkaVAT.Wartosc);
                    this.RaisePropertyChanged(x => x.CenaBruttoAKurs);
                }
                else if (obj.ToString() == "B")
                {
                    this.CenaBruttoBKurs = Calculations.WyliczBrutto(this.CenaNettoBKurs, this.Entity.StawkaVAT.Wartosc);
                    this.RaisePropertyChanged(x => x.CenaBruttoBKurs);
                }
                else if (obj.ToString() == "C")
                {
                    this.CenaBruttoCKurs = Calculations.WyliczBrutto(this.CenaNettoCKurs, this.Entity.StawkaVAT.Wartosc);
                    this.RaisePropertyChanged(x => x.CenaBruttoCKurs);
                }
            }
        }

        /// <summary>
        /// Reverse of CalculateBrutto: works out the net price from the gross price. Entity is
        /// raised even when nothing changed, as long as a VAT rate is set.
        /// </summary>
        private void CalculateNetto(object obj)
        {
            if (Entity.StawkaVAT != null)
            {
                if (obj.ToString() == "A")
                {
                    this.Entity.CenaNettoA = Calculations.WyliczNetto(this.Entity.CenaBruttoA, this.Entity.StawkaVAT.Wartosc);
                }
                else if (obj.ToString() == "B")
                {
                    this.Entity.CenaNettoB = Calculations.WyliczNetto(this.Entity.CenaBruttoB, this.Entity.StawkaVAT.Wartosc);
                }
                else if (obj.ToString() == "C")
                {
                    this.Entity.CenaNettoC = Calculations.WyliczNetto(this.Entity.CenaBruttoC, this.Entity.StawkaVAT.Wartosc);
                }

                this.RaisePropertyChanged(x => x.Entity);
            }
        }

        /// <summary>
        /// Proposes the stored counter plus one, formatted as at least five digits with leading
        /// zeros. Example: 41 gives "00042", and larger numbers simply get more digits.
        /// </summary>
        public virtual void AutoNumerChange()
        {            
            if (Settings.Default.Autonumer)
            {
                this.AutoNumerLiczba = Settings.Default.AutoNumerLiczba + 1;
                this.Entity.Symbol = string.Format("{0:D5}", AutoNumerLiczba);
                this.RaisePropertyChanged(x => x.Entity);
            }
        }

        public int AutoNumerLiczba { get; set; }

        /// <summary>
        /// Same numbering as AutoNumerChange, applied to each new record. The counter setting only
        /// advances when the record is saved.
        /// </summary>
        protected override Towar CreateEntity()
        {
            var towar = base.CreateEntity();            
            if(Settings.Default.Autonumer)
            {
                this.AutoNumerLiczba = Settings.Default.AutoNumerLiczba + 1;
                towar.Symbol = string.Format("{0:D5}", AutoNumerLiczba);
            }
            return towar;
        }

        /// <summary>
        /// Under FeatureGate.IsProOnly an empty or whitespace Symbol fails validation, with the
        /// Symbol field named. The base checks run only after this check passes.
        /// </summary>
        protected override bool WeryfikacjaDanych()
        {
            if (FeatureGate.IsProOnly)
            {
                if (Entity == null || string.IsNullOrWhiteSpace(Entity.Symbol))
                {
                    return WeryfikacjaBlad("Brak wypełnionego pola: Symbol", "Symbol");
                }
            }

            return base.WeryfikacjaDanych();
        }

        /// <summary>
        /// Reads false when there is no record, and the setter ignores writes that would not change
        /// isTowar.
        /// </summary>
        public virtual bool IsTowarRodzaj
        {
            get => this.Entity != null && this.Entity.isTowar;
            set
            {
                if (this.Entity == null || this.Entity.isTowar == value) return;
                this.Entity.isTowar = value;
                // CNEnabled is derived from isTowar, so it is raised here when the type changes.
                this.RaisePropertyChanged(x => x.CNEnabled);
            }
        }
        public bool CNEnabled => this.Entity != null && this.Entity.isTowar;

        /// <summary>
        /// Holds WPF visibility names as strings, set only through SetProduktVisible and
        /// SetTowarUslugavisible from OnParameterChanged.
        /// </summary>
        public string ProduktVisible { get; set; }

        private void SetProduktVisible(string value)
        {
            ProduktVisible = value;
            this.RaisePropertyChanged(p => ProduktVisible);
        }

        public string TowarUslugavisible { get; set; }

        private void SetTowarUslugavisible(string value)
        {
            TowarUslugavisible = value;
            this.RaisePropertyChanged(p => TowarUslugavisible);
        }
        public virtual void UsunPowiazanie(object wiersz)
        {
            // Matched by TowarID rather than by reference, so any row object for the same item
            // removes it. The link itself changes only on save. Removing the last item empties the
            // selection, which SaveCore treats as removing all stored links.
            if (wiersz is not Towar selectedTowar || this.SelectedTowary == null)
                return;

            var towarDoUsuniecia = this.SelectedTowary.FirstOrDefault(x => x.TowarID == selectedTowar.TowarID);

            if (towarDoUsuniecia != null)
            {
                this.SelectedTowary.Remove(towarDoUsuniecia);
                this.RaisePropertyChanged(x => x.SelectedTowary);
            }
        }
        /// <summary>
        /// Only raises Towary, so bindings run its query again and show the current items.
        /// </summary>
        public virtual void OdswiezPowiazania()
        {
            this.RaisePropertyChanged(x => x.Towary);
        }
        

    }
    
}
