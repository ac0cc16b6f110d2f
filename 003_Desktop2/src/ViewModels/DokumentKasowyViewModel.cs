/*
 * Edits a single DokumentKasowy (cash document) through the FakturaDBContext unit of work. A new
 * entity gets today's date and a default type in CreateEntity. Its number is assigned either by
 * Numeruj, when an initializer parameter arrives, or by the CalculateDokumentNumber command, which
 * reads the highest existing number from a fresh context. The NazwaFirmy, Adresfirmy, KodFirmy and
 * MiejscowoscFirmy fields hold contractor data that is either typed by hand or copied from the
 * linked Kotrahent. At save time SaveCore turns those fields into a new Kotrahent when none is
 * linked, then splits Kasa into Przychod and Rozchod before the base save runs.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using DevExpress.XtraReports.UI;
using System;
using System.Linq;
using System.Windows.Input;
using Microsoft.EntityFrameworkCore;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Reports;
using FakturaData;

namespace Desktop2.ViewModels
{
    public class DokumentKasowyViewModel:SingleObjectViewModel<DokumentKasowy,int,IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Goes through ViewModelSource so callers get the DevExpress POCO proxy, which adds
        /// commands for the public parameterless methods such as ShowNumeracja and EditKotrahent.
        /// </summary>
        public static DokumentKasowyViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(()=> new DokumentKasowyViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// A null factory falls back to UnitOfWorkSource's default. The two lambdas tell the base
        /// to use the DokumentyKasowe set and the NumerDokumentu property.
        /// </summary>
        protected DokumentKasowyViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) : 
            base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.DokumentyKasowe, x => x.NumerDokumentu)
        {

        }
        /// <summary>
        /// Lookup over every contractor, for the contractor picker.
        /// </summary>
        public IEntitiesViewModel<Kotrahent> LookUpKotrahenci
        {
            get
            {
                return this.GetLookUpEntitiesViewModel(x => x.LookUpKotrahenci, x => x.Kotrahenci);
            }
        }

        /// <summary>
        /// Offers only document types whose category is DokumentyKasowe, so the type picker cannot
        /// select a sales or other non-cash type.
        /// </summary>
        public IEntitiesViewModel<TypDokumentu> LookUpTypyDokumentow
        {
            get
            {
                return this.GetLookUpEntitiesViewModel(x => x.LookUpTypyDokumentow, x => x.TypyDokumentow,
                                                        x => x.Where(y => y.KategoriaDokumentow.KategorieDokumentowEnum == KategorieDokumentowEnum.DokumentyKasowe));
            }
        }

        /// <summary>
        /// Editable contractor fields. They are filled by ChangeKotrahent or typed by hand, and
        /// SaveCore reads them to create a contractor when the entity has none.
        /// </summary>
        public string NazwaFirmy { get; set; }
        public string Adresfirmy { get; set; }
        public string KodFirmy { get; set; }
        public string MiejscowoscFirmy { get; set; }

        /// <summary>
        /// Created on first read and then reused, so bindings always get the same command instance.
        /// </summary>
        ICommand addNewKotrahentCommand;
        public ICommand AddNewKotrahentCommand
        {
            get
            {
                if (addNewKotrahentCommand == null)
                {
                    addNewKotrahentCommand = new DelegateCommand(AddKotrahent);
                }
                return addNewKotrahentCommand;
            }
        }

       
        /// <summary>
        /// Opens new-contractor entry through NewKotrahentCollectionViewModel, built with this view
        /// model's DlaEdytora().
        /// </summary>
        void AddKotrahent()
        {
            NewKotrahentCollectionViewModel.Create(this.DlaEdytora()).New();
        }

        ICommand printDokumentCommand;
        public ICommand PrintDokumentCommand
        {
            get
            {
                if (printDokumentCommand == null)
                {
                    printDokumentCommand = new DelegateCommand(PrintDokument);
                }
                return printDokumentCommand;
            }
        }

        /// <summary>
        /// Binds the current Entity as the data of the report's ObjectDataSource, builds the pages,
        /// then shows the preview owned by the main window. The report's DataSource must be an
        /// ObjectDataSource for the assignment to work.
        /// </summary>
        void PrintDokument()
        {
            var report = new DokKasowyMain();

            ((report.DataSource as DevExpress.DataAccess.ObjectBinding.ObjectDataSource).DataSource) = Entity;
            report.CreateDocument();

            DevExpress.Xpf.Printing.PrintHelper.ShowPrintPreview(System.Windows.Application.Current.MainWindow, report);
        }

        ICommand calculateDokumentNumberCommand;
        public ICommand CalculateDokumentNumberCommand
        {
            get
            {
                if (calculateDokumentNumberCommand == null)
                {
                    calculateDokumentNumberCommand = new DelegateCommand(CalculateDokumentNumber);
                }
                return calculateDokumentNumberCommand;
            }
        }


        /// <summary>
        /// Sequence number produced by the most recent numbering, whichever path ran. It is copied
        /// into NumerAsInt.
        /// </summary>
        public int CurrentNumber { get; set; } = 0;
        /// <summary>
        /// Computes the next number for the entity's type. It takes the highest NumerAsInt among
        /// saved cash documents of the same type enum and stored year, filtered also by month when
        /// ResetujMiesiecznie is set, adds one, and never goes below NumeracjaOD. Example: existing
        /// maximum 7 and NumeracjaOD 1 give 8; no documents and NumeracjaOD 100 give 100. Returns
        /// null when the type has no numbering rule.
        /// </summary>
        string CalculateDokumentNumber(int TypDokumentuID, ref int year, ref int month)
        {
            int numerOD;
            string format = "";
            // A separate context reads only what is already stored in the database; documents that
            // are pending in this view model's unit of work are not counted.
            using (FakturaDBContext context = new FakturaDBContext())
            {
                int mies = Entity.DataWystawienia.Month;
                int rok = Entity.DataWystawienia.Year;
                var numer = context.Numeracje.Include(x => x.TypNumeracji).FirstOrDefault(x => x.TypDokumentuID == Entity.TypDokumentuID);
                if (numer == null) return null;
                TypyDokumentowEnum typ = Entity.TypDokumentu.TypyDokumentowEnum;
                int maxCurrentNumber = 1;
                bool resetMies = numer.ResetujMiesiecznie;
                // NumerRoku is stored as a two-digit year when the format uses short years (2024
                // becomes 24), so the filter must compare in the same form.
                int rokZapisany = numer.TypNumeracji.isShortYear ? Convert.ToInt16(Entity.DataWystawienia.ToString("yy")) : rok;

                // The filter matches on the type enum rather than the type ID, so all types
                // sharing an enum value share one sequence.
                int? newMax = context.DokumentyKasowe.Where(d => d.TypDokumentu.TypyDokumentowEnum ==typ
                                                                && d.NumerRoku == rokZapisany)
                                                            .Where(d=> !resetMies || d.NumerMiesiaca == mies)
                                                            .Max(d=>(int?)d.NumerAsInt);

                if (newMax != null)
                {
                    maxCurrentNumber = (int)newMax+1;
                }

                numerOD = numer.NumeracjaOD;
                CurrentNumber = numerOD;
                if (maxCurrentNumber > numerOD)
                {
                    CurrentNumber = maxCurrentNumber;
                }

                format = numer.TypNumeracji.Format;
                // The year sent to the formatter and returned through the ref parameter is also
                // two-digit, matching what is stored in NumerRoku.
                if (numer.TypNumeracji.isShortYear)
                {
                    rok = Convert.ToInt16(Entity.DataWystawienia.ToString("yy"));
                }

                year = rok;
                month = mies;
                return Calculations.CalculateDokumentNumber(CurrentNumber, format, rok, mies);
            }
        }

        /// <summary>
        /// Runs only for an unsaved entity with a type, so an existing document keeps its number.
        /// When there is no numbering rule, the entity is left unchanged. Raising Entity makes the
        /// bound fields show the new number, month and year.
        /// </summary>
        void CalculateDokumentNumber()
        {
            if (Entity.TypDokumentu != null && IsNew())
            {
                int mies=0, rok=0;
                string nr = CalculateDokumentNumber(Entity.TypDokumentuID, ref rok, ref mies);
                if (nr == null) return;
                Entity.NumerDokumentu = nr;
                Entity.NumerAsInt = CurrentNumber;
                Entity.NumerMiesiaca = mies;
                Entity.NumerRoku = rok;
                this.RaisePropertyChanged(x => x.Entity);

            }
        }

        /// <summary>
        /// The type comes from the user setting when it is non-zero, otherwise from the first
        /// cash-category type.
        /// </summary>
        protected override DokumentKasowy CreateEntity()
        {
            var e = base.CreateEntity();
            // DataWystawienia drives numbering: its month and year select the sequence and appear
            // in the formatted number.
            e.DataWystawienia = DateTime.Now;
            if (Desktop2.Properties.Settings.Default.TypDokKasowy != 0)
            {
                e.TypDokumentuID = Desktop2.Properties.Settings.Default.TypDokKasowy;
            }
            else
            {
                e.TypDokumentuID = UnitOfWork.TypyDokumentow.Where(x => x.KategoriaDokumentow.KategorieDokumentowEnum == KategorieDokumentowEnum.DokumentyKasowe).FirstOrDefault().TypDokumentuID;
            }
            return e;
        }

        /// <summary>
        /// A new document is numbered after its initializer ran, because the initializer may set
        /// another type than the setting's (New KW/BP/BW from the menu): each type has its own
        /// sequence. The Calculations overload hands back the sequence number through
        /// maxCurrentNumber.
        /// </summary>
        protected override void OnParameterChanged(object parameter)
        {
            base.OnParameterChanged(parameter);
            if (parameter is Action<DokumentKasowy> && Entity != null)
                Numeruj(Entity);
        }

        /// <summary>
        /// Numbers through the unit of work's type data and the Calculations overload that takes
        /// date and type. It stores the formatted number, sequence number, month and year on the
        /// entity and mirrors the sequence number into CurrentNumber.
        /// </summary>
        void Numeruj(DokumentKasowy e)
        {
            var typd = UnitOfWork.TypyDokumentow.Where(x=> x.TypDokumentuID == e.TypDokumentuID).FirstOrDefault();
            int mies=0, rok=0;
            int maxCurrentNumber = 0;

                e.NumerDokumentu = Calculations.CalculateDokumentNumber(e.DataWystawienia, 
                                                                                e.TypDokumentuID, 
                                                                                typd.TypyDokumentowEnum, ref rok, ref mies, ref maxCurrentNumber);
            
           e.NumerAsInt = maxCurrentNumber;
            e.NumerMiesiaca = mies;
            e.NumerRoku = rok;
            CurrentNumber = maxCurrentNumber;
        }


        /// <summary>
        /// Does nothing until the document has both a type and a number. It opens the first
        /// numbering rule whose type shares this document's type enum; when no rule matches,
        /// nothing opens.
        /// </summary>
        public virtual void ShowNumeracja()
        {
            if (Entity.TypDokumentu!=null && Entity.NumerDokumentu != null)
            {
                TypyDokumentowEnum typ = Entity.TypDokumentu.TypyDokumentowEnum;
                int id = -1;
                using (FakturaDBContext context = new FakturaDBContext())
                {
                    var num = context.Numeracje.Where(x => x.TypDokumentu.TypyDokumentowEnum == typ).FirstOrDefault();
                    if (num != null)
                    {
                        id = num.NumeracjaID;
                        this.DlaEdytora().ShowExistingEntityDocument<Numeracja,int>(this, id);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the linked contractor's name, address, postal code and city into the editable
        /// fields. It then raises change notifications for all properties and for Entity so the
        /// form refreshes.
        /// </summary>
        public virtual void ChangeKotrahent()
        {
            if (Entity != null && Entity.Kotrahent!=null)
            {
                this.NazwaFirmy = Entity.Kotrahent.Name;
                this.Adresfirmy = Entity.Kotrahent.Adress;
                this.KodFirmy = Entity.Kotrahent.Code;
                this.MiejscowoscFirmy = Entity.Kotrahent.City;
            this.RaisePropertiesChanged();
                this.RaisePropertyChanged(x => x.Entity);
            }
        }

        public virtual void EditKotrahent()
        {
            if (Entity != null && Entity.Kotrahent != null)
            {
                var id = Entity.KotrahentID;

                // The Kotrahent check above is what guards the use of KotrahentID.Value here.
                this.DlaEdytora().ShowExistingEntityDocument<Kotrahent, int>(this, id.Value);
            }
        }

        /// <summary>
        /// Acts only on a six-character code such as "12-345", which is searched as "12345". It
        /// reads XLS/Kody.xls from the application folder, compares column 1 of each row, and sets
        /// the city from column 0 of the first match. A missing file or no match leaves the city
        /// unchanged.
        /// </summary>
        public virtual void FindKodPocztowy()
        {
            if (KodFirmy!=null && KodFirmy.Length == 6)
            {
                string fileName = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XLS", "Kody.xls");
                if (System.IO.File.Exists(fileName))
                {
                    var dt = DaneHelper.GetDataFromExcel(fileName);
                    var kod = KodFirmy.Replace("-", "");
                    foreach (System.Data.DataRow row in dt.Rows)
                    {
                        if (row[1]!=null && row[1].ToString()==kod)
                        {
                            MiejscowoscFirmy = row[0].ToString();
                            this.RaisePropertyChanged(x => x.MiejscowoscFirmy);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same call as AddKotrahent.
        /// </summary>
        void AddNewKotrahent()
        {
            NewKotrahentCollectionViewModel.Create(this.DlaEdytora()).New();
        }

        /// <summary>
        /// Fails when no contractor is linked (null or non-positive ID) and no name has been typed,
        /// reporting the error against the KotrahentID field. Otherwise the base checks decide.
        /// </summary>
        protected override bool WeryfikacjaDanych()
        {
            if (Entity == null) return false;
            if ((Entity.KotrahentID ?? 0) <= 0 && string.IsNullOrWhiteSpace(NazwaFirmy))
            {
                return WeryfikacjaBlad("Brak wype\u0142nionego pola: Kontrahent", $"KotrahentID");
            }



            return base.WeryfikacjaDanych();
        }
        protected override bool SaveCore()
        {
            // With no contractor linked, a non-null NazwaFirmy is turned into a new contractor
            // with price level 1 and attached to the entity. A null name leaves the entity without
            // a contractor.
            if (Entity.KotrahentID == 0 || Entity.Kotrahent ==null)
            {
                if (NazwaFirmy != null)
                {
                    Kotrahent firma = this.UnitOfWork.Kotrahenci.Create(true);
                    firma.Name = NazwaFirmy;
                    firma.Adress = this.Adresfirmy;
                    firma.Code = this.KodFirmy;
                    firma.City = this.MiejscowoscFirmy;
                    firma.PoziomCenowyID = 1;
                    Entity.Kotrahent = firma;

                }

            }

            // Kasa goes into exactly one of Przychod and Rozchod, chosen by document type: KP and
            // BW are inflows, as in the cash list. The other side is set to zero.
            var Typ = this.Entity.TypDokumentu.TypyDokumentowEnum;
            // Example: a KW with Kasa 150 saves Rozchod 150 and Przychod 0.
            if (Typ == TypyDokumentowEnum.KP || Typ == TypyDokumentowEnum.BW)
            {
                Entity.Przychod = Entity.Kasa;
                Entity.Rozchod = 0m;
            }
            else
            {
                Entity.Rozchod = Entity.Kasa ;
                Entity.Przychod = 0m;
            }

            // Every saved cash document gets PodatnikID 1.
            Entity.PodatnikID = 1;

            return base.SaveCore();

           
        }

    }
}
