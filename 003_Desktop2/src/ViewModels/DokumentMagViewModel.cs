/*
 * Edits one DokumentMag record through a DevExpress POCO view model built on
 * SingleObjectViewModel, and adds two collection view models that open their editors through a
 * document manager service passed in from outside. Position rows reported through PozycjaUpdated
 * wait in ChangedPozycja, which also enables saving, and are attached to the entity only inside
 * SaveCore before the base save runs. When the document type changes, the number is computed from
 * the Numeracja row for the type and the highest NumerAsInt already stored. The document type also
 * sets two string properties that show or hide parts of the view, and ChangeKotrahent copies
 * Kotrahent fields into flat strings for display.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace Desktop2.ViewModels
{
    /// <summary>
    /// Holds state shared by its commands: ChangedPozycja for rows not yet saved, CurrentNumber
    /// left by the last number calculation, and the visibility strings read by the view.
    /// </summary>
    public class DokumentMagViewModel : SingleObjectViewModel<DokumentMag,int,IFakturaDBContextUnitOfWork>
    {
        public static DokumentMagViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            // A null factory is passed on as is and replaced in the constructor by
            // UnitOfWorkSource's default factory.
            return ViewModelSource.Create(() => new DokumentMagViewModel(unitOfWorkFactory));
        }
        
        /// <summary>
        /// Rows edited in the grid but not yet attached to Entity; PozycjaUpdated adds each row at
        /// most once by List.Contains, and SaveCore empties the list after moving the rows into
        /// Entity.PozycjeDokumentuMag.
        /// </summary>
        public List<PozycjaDokumentuMag> ChangedPozycja = new List<PozycjaDokumentuMag>();

        /// <summary>
        /// The constructor replaces this initial empty collection with a list built once by ToList,
        /// so goods added to the database later appear only in a new instance.
        /// </summary>
        public ObservableCollection<Towar> _towary = new ObservableCollection<Towar>();

        /// <summary>
        /// Creates a new instance of DokumentMagViewModel.
        /// It is declared protected to avoid undesired instantiation via the 'new' operator.
        /// Instead, use the static 'Create' method to create a view model with an underlying POCO object.
        /// If you intend to use construction injection, you need to declare a public constructor.
        /// </summary>
        protected DokumentMagViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.DokumentyMag, x => x.NumerDokumentu)
        {
            // Any DokumentMag message sent through the default messenger reloads this view model,
            // whichever document it carries, because the handler ignores the payload.
            Messenger.Default.Register<DokumentMag>(this, d=>this.Reload());

            // Loads every Towar whose TypTowaruEnum is not Usluga, using this view model's unit of
            // work.
            _towary = new ObservableCollection<Towar>(UnitOfWork.Towary.Where(x => x.TypTowaruEnum != FakturaData.TypTowaruEnum.Usluga).ToList());
            // Placeholder shown until ChangeKotrahent copies real values; the other Kotrahent
            // strings stay null until then.
            KotrahentName = "nie wybrano";
        }

        public IEntitiesViewModel<Kotrahent> LookUpKotrahenci
        {
            get { return GetLookUpEntitiesViewModel(x => x.LookUpKotrahenci, x => x.Kotrahenci); }
        }
        public IEntitiesViewModel<Magazyn> LookUpMagazyny {
            get { return GetLookUpEntitiesViewModel(x => x.LookUpMagazyny, x => x.Magazyny); }
        }
        public IEntitiesViewModel<TypDokumentu> LookUpTypyDokumentow
        {
            // The third argument filters the lookup query, so only types whose KategoriaDokumentow
            // is DokumentyMagazynowe are offered.
            get { return GetLookUpEntitiesViewModel(x => x.LookUpTypyDokumentow, x => x.TypyDokumentow, x => x.Where(y=>y.KategoriaDokumentow.KategorieDokumentowEnum==KategorieDokumentowEnum.DokumentyMagazynowe)); }
        }
        public CollectionViewModel<PozycjaDokumentuMag, int, IFakturaDBContextUnitOfWork> DokumentMagPozycjeDokumentuMagDetails {
            // Details grid of positions whose DokumentMagID equals this entity's key; the last
            // lambda stamps that key on rows created in the grid.
            get { return GetDetailsCollectionViewModel(x => x.DokumentMagPozycjeDokumentuMagDetails, x => x.PozycjeDokumentuMag, x => x.DokumentMagID, (x, key) => x.DokumentMagID = key); }
        }
        public ObservableCollection<Towar> Towary {
            get
            {
                return _towary;
            }
            protected set
            {
                _towary = value;
            }
        }
        public string KotrahentName { get; set; }
        public string KotrahentAdres { get; set; }
        public string KotrahentCityCode { get; set; }
        public string KotrahentNIP { get; set; }

        public void TowarChanged(PozycjaDokumentuMag pozycja)
        {
            Towar towar = UnitOfWork.Towary.Where(x => x.TowarID == pozycja.TowarID).FirstOrDefault();
        }


        /// <summary>
        /// Joins postal code and city with one space, so Code "00-000" and City "X" give "00-000
        /// X". Nothing changes when no entity or Kotrahent is loaded. RaisePropertiesChanged with
        /// no names refreshes every binding, which these plain auto-properties need.
        /// </summary>
        public virtual void ChangeKotrahent()
        {
            if (Entity != null && Entity.Kotrahent != null)
            {
                KotrahentName = Entity.Kotrahent.Name;
                KotrahentAdres = Entity.Kotrahent.Adress;
                KotrahentCityCode = Entity.Kotrahent.Code + " " + Entity.Kotrahent.City;
                KotrahentNIP = Entity.Kotrahent.NIP;
                this.RaisePropertiesChanged();
            }
        }

        /// <summary>
        /// The row gets the entity's key at once, so for a new document it holds the key the entity
        /// has before saving. Entity change is raised on every call, even for a row already
        /// recorded, so bindings to the entity refresh.
        /// </summary>
        public void PozycjaUpdated(PozycjaDokumentuMag pozycja)
        {
            if (!ChangedPozycja.Contains(pozycja))
            {
                pozycja.DokumentMagID = Entity.DokumentMagID;
                ChangedPozycja.Add(pozycja);
            }
            this.RaisePropertyChanged(x => x.Entity);
        }

        public override bool CanSave()
        {
            // Saving is allowed when positions are pending even if the base sees no change to the
            // entity itself.
            return ChangedPozycja.Count > 0 || base.CanSave();
        }

        ICommand _ShowNumeracjaCommand;
        public ICommand ShowNumeracjaCommand
        {
            get
            {
                // Created on first read and cached, so the view always receives the same command
                // instance; the other commands below follow the same pattern.
                if (_ShowNumeracjaCommand == null)
                    _ShowNumeracjaCommand = new DelegateCommand(() => ShowNumeracja());
                return _ShowNumeracjaCommand;
            }
        }
        /// <summary>
        /// Opens the numbering of the document's type, as the cash document's editor does.
        /// </summary>
        void ShowNumeracja()
        {
            // Nothing opens without a type or without a number. The Numeracja lookup uses a
            // separate context disposed right after, and only the first match for the type enum is
            // opened.
            if (Entity.TypDokumentu != null && Entity.NumerDokumentu != null)
            {
                TypyDokumentowEnum typ = Entity.TypDokumentu.TypyDokumentowEnum;
                using (FakturaDBContext context = new FakturaDBContext())
                {
                    var num = context.Numeracje.Where(x => x.TypDokumentu.TypyDokumentowEnum == typ).FirstOrDefault();
                    if (num != null)
                        this.DlaEdytora().ShowExistingEntityDocument<Numeracja, int>(this, num.NumeracjaID);
                }
            }
        }
        ICommand _CalculateDokumentNumberCommand;
        public ICommand CalculateDokumentNumberCommand
        {
            get
            {
                if (_CalculateDokumentNumberCommand == null)
                    _CalculateDokumentNumberCommand = new DelegateCommand(() => CalculateDokumentNumber());
                return _CalculateDokumentNumberCommand;
            }
        }

        ICommand _ZmianaTypuCommand;
        public ICommand ZmianaTypuCommand
        {
            get
            {
                if (_ZmianaTypuCommand == null)
                    _ZmianaTypuCommand = new DelegateCommand(() => ZmianaTypu());
                return _ZmianaTypuCommand;
            }
        }
        void ZmianaTypu()
        {
            // Recomputes the number first, then collapses both panels before showing the one that
            // fits: MM shows the Magazyn panel, RW and PW share the RW panel. Collapsing first
            // keeps a panel from staying visible after switching away from its type.
            CalculateDokumentNumber();
            SetMagazynVisible("Collapsed");
            SetRWvisible("Collapsed");
            if (Entity != null && Entity.TypDokumentu != null && Entity.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.MM)
                SetMagazynVisible("Visible");
            if (Entity != null && Entity.TypDokumentu != null && Entity.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.RW)
                SetRWvisible("visible");
            if (Entity != null && Entity.TypDokumentu != null && Entity.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.PW)
                SetRWvisible("visible");
            this.RaisePropertyChanged(x => x.Entity);
        }
        ICommand _AddNewMagazynCommand;
        public ICommand AddNewMagazynCommand
        {
            get
            {
                if (_AddNewMagazynCommand == null)
                    _AddNewMagazynCommand = new DelegateCommand(() => AddNewMagazyn());
                return _AddNewMagazynCommand;
            }
        }


        ICommand _AddNewKotrahentCommand;
        public ICommand AddNewKotrahentCommand
        {
            get
            {
                if (_AddNewKotrahentCommand == null)
                    _AddNewKotrahentCommand = new DelegateCommand(() => AddKotrahentMagazyn());
                return _AddNewKotrahentCommand;
            }
        }

        void AddKotrahentMagazyn()
        {
            // The collection view model is bound to this editor's document service, so New opens
            // the Kotrahent editor from this view.
            NewKotrahentCollectionViewModel.Create(DocumentServices.DlaEdytora(this)).New();
        }
        void AddNewMagazyn()
        {
            NewMagazynCollectionViewModel.Create(DocumentServices.DlaEdytora(this)).New();
        }

        protected override void OnParameterChanged(object parameter)
        {

            base.OnParameterChanged(parameter);
            // Defaults apply only to new documents: issue date set to now, and MagazynDocelowyID
            // and PodatnikID fixed at 1.
            if (Entity != null && IsNew())
            {
                Entity.DataWystawienia = DateTime.Now;
                Entity.MagazynDocelowyID = 1;
                Entity.PodatnikID = 1;
                this.RaisePropertyChanged(x => x.Entity);
            }
            // Panels are only switched on here, never collapsed, so for other types the visibility
            // strings keep their current values.
            if (Entity != null && Entity.TypDokumentu != null && Entity.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.MM)
            {
                SetMagazynVisible("Visible");
            }
            if (Entity != null && Entity.TypDokumentu != null && Entity.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.RW)
            {
                SetRWvisible("visible");
                // As the defaults above, these dates are stamped only for new documents.
                if (IsNew())
                {
                    Entity.DataPobrania = DateTime.Now;
                    Entity.DataZwrotu = DateTime.Now;
                    this.RaisePropertyChanged(x => x.Entity);
                }
            }
            if (Entity != null && Entity.TypDokumentu != null && Entity.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.PW)
            {
                SetRWvisible("visible");
                if (IsNew())
                {
                    Entity.DataPobrania = DateTime.Now;
                    Entity.DataZwrotu = DateTime.Now;
                    this.RaisePropertyChanged(x => x.Entity);
                }
            }
        }

        protected override bool SaveCore()
        {
            // The save stops with whatever WeryfikacjaBlad returns for the TypDokumentuID field
            // when no type is chosen.
            if (Entity.TypDokumentu == null)
                return WeryfikacjaBlad("Brak wypełnionego pola: Typ dokumentu", nameof(DokumentMag.TypDokumentuID));
            // For every type except MM the source warehouse ID is set equal to the target one.
            if (Entity.TypDokumentu.TypyDokumentowEnum!=TypyDokumentowEnum.MM)
                Entity.MagazynZrodlowyID = Entity.MagazynDocelowyID;
            // With no Podatnik rows the save is refused whatever the answer; Yes also opens a new
            // Podatnik editor, after which the user must save again.
            if (UnitOfWork.Podatnicy.Count() == 0)
            {
                if (MessageBoxService.ShowMessage(Desktop2.Properties.Resources.DokumentMag_BrakDanychPlatnika, Desktop2.Properties.Resources.DokumentView_BrakPlatnika, MessageButton.YesNoCancel) == MessageResult.Yes)
                {
                    NewPodatnikCollectionViewModel.Create(DocumentServices.DlaEdytora(this)).New();
                    return false;
                }
                else
                    return false;
            }
            // PodatnikID is set to 1 on every save, whatever value was set before.
            Entity.PodatnikID = 1;
            // Pending rows get the current key and join the entity's collection so the base save
            // stores them with it; clearing afterwards keeps a second save from adding them twice.
            if (ChangedPozycja.Count > 0)
            {
                foreach (var p in ChangedPozycja)
                {
                    p.DokumentMagID = Entity.DokumentMagID;
                    Entity.PozycjeDokumentuMag.Add(p);
                }
                ChangedPozycja.Clear();
            }
            return base.SaveCore();
        }

        /// <summary>
        /// Written by the number calculation and copied into NumerAsInt; it keeps the last computed
        /// value between calls.
        /// </summary>
        public int CurrentNumber { get; set; } = 0;
        /// <summary>
        /// Next value is one more than the highest NumerAsInt stored for this type enum and year,
        /// limited to the issue month when ResetujMiesiecznie is set, and never below NumeracjaOD.
        /// Stored maximum 41 with NumeracjaOD 1 gives 42; stored maximum 5 with NumeracjaOD 10
        /// gives 10. Returns null when no Numeracja matches the entity's TypDokumentuID, and
        /// returns the year and month used through the ref arguments.
        /// </summary>
        private string CalculateDokumentNumber(int TypDokumentuID, ref int year, ref int month)
        {
            string Format = "";
            // A separate context, disposed in finally, reads stored rows only, not unsaved changes
            // in this view model's unit of work.
            FakturaDBContext localbase = new FakturaDBContext();
            try
            {
                int MiesiacDok = DateTime.Now.Month;
                int RokDok = DateTime.Now.Year;
                Numeracja numeracja = localbase.Numeracje.Include(x => x.TypNumeracji).Where(x => x.TypDokumentuID == Entity.TypDokumentuID).FirstOrDefault();
                if (numeracja == null) return null;
                if (Entity != null)
                {
                    MiesiacDok = Entity.DataWystawienia.Month;
                    RokDok = Entity.DataWystawienia.Year;
                }
                TypyDokumentowEnum dokumentMag = Entity.TypDokumentu.TypyDokumentowEnum;
                int LastValue = 1;
                bool resetMies = numeracja.ResetujMiesiecznie;
                // With isShortYear only the last two digits are compared, so a year ending in 25
                // is matched as 25.
                int RokZapisany = numeracja.TypNumeracji.isShortYear ? RokDok % 100 : RokDok;

                // The (int?) cast makes Max return null instead of throwing when no rows match;
                // when resetMies is false the second Where keeps every month.
                int? LastValueNull = localbase.DokumentyMag.Where(x => x.TypDokumentu.TypyDokumentowEnum == dokumentMag && x.NumerRoku == RokZapisany).Where(d => !resetMies || d.NumerMiesiaca == MiesiacDok).Max(d => (int?)d.NumerAsInt);
                if (LastValueNull != null)
                {
                    LastValue = (int)LastValueNull + 1;
                }

                int OdNumerem = numeracja.NumeracjaOD;
                CurrentNumber = OdNumerem;
                if (LastValue > OdNumerem)
                {
                    CurrentNumber = LastValue;
                }

                Format = numeracja.TypNumeracji.Format;
                if (numeracja.TypNumeracji.isShortYear)
                {
                    // The two-digit year passed to the formatter and returned through year equals
                    // RokZapisany, so stored NumerRoku matches later queries.
                    RokDok = Convert.ToInt16(Entity.DataWystawienia.ToString("yy"));
                }
                year = RokDok;
                month = MiesiacDok;
                // Calculations.CalculateDokumentNumber builds the text from counter, format, year
                // and month; the last argument is passed as null.
                string DokumentNumber = Calculations.CalculateDokumentNumber(CurrentNumber, Format, RokDok, MiesiacDok, null);

                return DokumentNumber;
            }
            finally
            {
                localbase.Dispose();
            }
        }

        private void CalculateDokumentNumber()
        {
            // Only new documents with a type get a number, so editing an existing document never
            // renumbers it; when no Numeracja exists the entity stays as it was.
            if (Entity.TypDokumentu != null && IsNew())
            {
                int miesiac = 0;
                int rok = 0;
                string nr = CalculateDokumentNumber(Entity.TypDokumentuID, ref rok, ref miesiac);
                if (nr == null) return;
                Entity.NumerDokumentu = nr;
                // Storing NumerAsInt, NumerMiesiaca and NumerRoku lets the next calculation's Max
                // query count this document once saved.
                Entity.NumerAsInt = CurrentNumber;
                Entity.NumerMiesiaca = miesiac;
                Entity.NumerRoku = rok;

                this.RaisePropertyChanged(x => x.Entity);
            }
        }

        /// <summary>
        /// Visibility name held as a string for the RW panel binding; SetRWvisible raises the
        /// change because this plain auto-property does not notify by itself.
        /// </summary>
        public string isRWVisible { get; set; }

        private void SetRWvisible(string value)
        {
            isRWVisible = value;
            this.RaisePropertyChanged(x => x.isRWVisible);
        }

        /// <summary>
        /// Same scheme as isRWVisible, for the panel shown only for MM documents.
        /// </summary>
        public string Magazynvisible { get; set; }

        private void SetMagazynVisible(string value)
        {
            Magazynvisible = value;
            this.RaisePropertyChanged(x => x.Magazynvisible);
        }
    }

    /// <summary>
    /// Kotrahent list whose editors open through the service given at creation, so the DokumentMag
    /// editor can open a new Kotrahent from its own view.
    /// </summary>
    public class NewKotrahentCollectionViewModel : KotrahentCollectionViewModel
    {
        IDocumentManagerService Serice { get; set; }
        public static new NewKotrahentCollectionViewModel Create(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new NewKotrahentCollectionViewModel(service, unitOfWorkFactory));
        }

        protected NewKotrahentCollectionViewModel(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory)
        {
            this.Serice = service;
        }
        /// <summary>
        /// Returning the injected service is what routes document opening away from the service the
        /// base would use.
        /// </summary>
        protected override IDocumentManagerService GetDocumentManagerService()
        {
            return Serice;
        }


    }

    /// <summary>
    /// Same pattern as NewKotrahentCollectionViewModel, applied to Numeracja rows.
    /// </summary>
    public class NewNumeracjaCollectionViewModel : NumeracjaCollectionViewModel
    {
        IDocumentManagerService Serice { get; set; }
        public static new NewNumeracjaCollectionViewModel Create(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new NewNumeracjaCollectionViewModel(service, unitOfWorkFactory));
        }

        protected NewNumeracjaCollectionViewModel(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory)
        {
            this.Serice = service;
        }
        protected override IDocumentManagerService GetDocumentManagerService()
        {
            return Serice;
        }


    }
}
