/*
 * Drives the edit screen for one NotaOdsetkowa on top of a generic single-object view model. A new
 * note is prefilled from the first KontaBankowe, TypyZobowiazania and Podatnicy rows. Every save
 * first goes through Sprawdzenie, which stops at the first failed check and shows a message.
 * Positions come from a details collection tied to the note by NotaOdsetkowaId. The print and
 * e-mail commands both build a NotaOdsetkowaReport whose object data source is bound to the
 * current Entity.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Helpers;
using Desktop2.Reports.NotaOdsetkowa;
using FakturaData;
using System;
using System.Linq;
using System.Windows;
using xapps = System.Windows.Application;

namespace Desktop2.ViewModels
{
    public class NotaOdsetkowaViewModel : SingleObjectViewModel<NotaOdsetkowa, int, IFakturaDBContextUnitOfWork>
    {
        public static NotaOdsetkowaViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new NotaOdsetkowaViewModel(unitOfWorkFactory));
        }
        /// <summary>
        /// When no factory is passed, the default from UnitOfWorkSource is used. The base also
        /// receives the NotyOdsetkowe repository selector and a selector for NumerNotyOdsetkowej.
        /// </summary>
        protected NotaOdsetkowaViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.NotyOdsetkowe, x => x.NumerNotyOdsetkowej)
        {
        }
        /// <summary>
        /// Each lookup comes from GetLookUpEntitiesViewModel, keyed by its own property expression
        /// and backed by the matching repository.
        /// </summary>
        public IEntitiesViewModel<Kotrahent> LookUpKotrahenci { get { return GetLookUpEntitiesViewModel(x => x.LookUpKotrahenci, x => x.Kotrahenci); } }
        public IEntitiesViewModel<Podatnik> LookUpPodatnicy { get { return GetLookUpEntitiesViewModel(x => x.LookUpPodatnicy, x => x.Podatnicy); } }
        public IEntitiesViewModel<KontoBankowe> LookUpKontaBankowe { get { return GetLookUpEntitiesViewModel(x => x.LookUpKontaBankowe, x => x.KontaBankowe); } }
        public IEntitiesViewModel<TypZobowiazania> LookUpTypyZobowiazania { get { return GetLookUpEntitiesViewModel(x => x.LookUpTypyZobowiazania, x => x.TypyZobowiazania); } }

        public CollectionViewModel<NotaOdsetkowaPozycja, int, IFakturaDBContextUnitOfWork> NotaOdsetkowaPozycjeDetails
        {
            get
            {
                // The collection holds only positions whose NotaOdsetkowaId equals this note's
                // key. The last lambda writes that key into positions created through the
                // collection.
                return GetDetailsCollectionViewModel(x => x.NotaOdsetkowaPozycjeDetails,
                    x => x.PozycjeNotyOdsetkowej,
                    x => x.NotaOdsetkowaId,
                    (x, id) => x.NotaOdsetkowaId = id);
            }
        }
        /// <summary>
        /// Each default takes whatever row FirstOrDefault returns first. If a table is empty, the
        /// matching id keeps the value base.CreateEntity gave it.
        /// </summary>
        protected override NotaOdsetkowa CreateEntity()
        {
            NotaOdsetkowa nota = base.CreateEntity();

            var kontoBankowe = UnitOfWork.KontaBankowe.FirstOrDefault();
            if (kontoBankowe != null)
            {
                nota.KontoBankoweId = kontoBankowe.KontoBankoweId;
            }
            // DateTime.Now gives local time, including the time of day.
            nota.DataWystawienia = DateTime.Now;
            var typZob = UnitOfWork.TypyZobowiazania.FirstOrDefault();
            if (typZob != null)
            {
                nota.TypZobowiazaniaId = typZob.TypZobowiazaniaId;
            }
            var podatnicy = UnitOfWork.Podatnicy.FirstOrDefault();
            if (podatnicy != null)
            {
                nota.PodatnikID = podatnicy.PodatnikID;
            }
            return nota;
        }

        /// <summary>
        /// When validation fails, base.SaveCore is never called, so nothing is saved and the caller
        /// gets false.
        /// </summary>
        protected override bool SaveCore()
        {
            if (!Sprawdzenie())
            {
                return false;
            }

            return base.SaveCore();
        }
        /// <summary>
        /// The checks run in a fixed order and return at the first failure, so the user sees one
        /// message at a time.
        /// </summary>
        private bool Sprawdzenie()
        {
            string numer = Entity.NumerNotyOdsetkowej;
            int id = Entity.NotaOdsetkowaId;
            if (!string.IsNullOrEmpty(numer))
            {
                // The note's own id is excluded so that re-saving a note does not clash with
                // itself. Example: if note 5 holds a number, saving note 5 passes, but note 7 with
                // the same number is refused. A null or empty number skips this check.
                if (UnitOfWork.NotyOdsetkowe.Any(x => x.NumerNotyOdsetkowej == numer && x.NotaOdsetkowaId != id))
                {
                    MessageBoxService.ShowMessage(Properties.Resources.NotaOdsetkowa_NumerZajety, Properties.Resources.NotaOdsetkowa, MessageButton.OK, MessageIcon.Information);
                    return false;
                }
            }
            // The loaded navigation property is used first. If it is null, the row is looked up by
            // PodatnikID. A missing row counts the same as a missing Name.
            Podatnik? wierzyciel = Entity.Podatnik ?? UnitOfWork.Podatnicy.FirstOrDefault(x => x.PodatnikID == Entity.PodatnikID);
            if (wierzyciel == null || string.IsNullOrWhiteSpace(wierzyciel.Name))
            {
                return Komunikat(Properties.Resources.NotaOdsetkowa_WierzycielBrakNazwy);
            }
            if (string.IsNullOrWhiteSpace(wierzyciel.Adress))
            {
                return Komunikat(Properties.Resources.NotaOdsetkowa_WierzycielBrakAdresu);
            }
            if (string.IsNullOrWhiteSpace(wierzyciel.Code))
            {
                return Komunikat(Properties.Resources.NotaOdsetkowa_WierzycielBrakKodu);
            }
            if (string.IsNullOrWhiteSpace(wierzyciel.City))
            {
                return Komunikat(Properties.Resources.NotaOdsetkowa_WierzycielBrakMiejscowosci);
            }
            if (string.IsNullOrWhiteSpace(wierzyciel.NIP))
            {
                return Komunikat(Properties.Resources.NotaOdsetkowa_WierzycielBrakNip);
            }
            // Kotrahent is resolved the same way, by KotrahentID, and its fields are checked in
            // the same order as for Podatnik.
            Kotrahent? dluznik = Entity.Kotrahent ?? UnitOfWork.Kotrahenci.FirstOrDefault(x => x.KotrahentID == Entity.KotrahentID);
            if (dluznik == null || string.IsNullOrWhiteSpace(dluznik.Name))
            {
                return Komunikat(Properties.Resources.NotaOdsetkowa_DluznikBrakNazwy);
            }
            if (string.IsNullOrWhiteSpace(dluznik.Adress))
            {
                return Komunikat(Properties.Resources.NotaOdsetkowa_DluznikBrakAdresu);
            }
            if (string.IsNullOrWhiteSpace(dluznik.Code))
            {
                return Komunikat(Properties.Resources.NotaOdsetkowa_DluznikBrakKodu);
            }
            if (string.IsNullOrWhiteSpace(dluznik.City))
            {
                return Komunikat(Properties.Resources.NotaOdsetkowa_DluznikBrakMiejscowosci);
            }
            if (string.IsNullOrWhiteSpace(dluznik.NIP))
            {
                return Komunikat(Properties.Resources.NotaOdsetkowa_DluznikBrakNip);
            }
            // New notes skip this check, so a first save can succeed before any position exists.
            // The query reads the repository, so only positions already stored count.
            if (!IsNew())
            {
                var c = UnitOfWork.PozycjeNotyOdsetkowej.Any(x => x.NotaOdsetkowaId == id);
                if (!c)
                {
                    return Komunikat(Properties.Resources.NotaOdsetkowa_DodajDokumenty);
                }
            }
            return true;
        }
        /// <summary>
        /// For a new entity, starting another one requires the current one to save successfully. A
        /// note that is already stored allows it at once.
        /// </summary>
        protected override bool CanCreateNewEntity()
        {
            if (!IsNew())
            {
                return true;
            }

            return SaveCore();
        }
        /// <summary>
        /// Always returns false, so validation branches can return its result directly after the
        /// message is shown.
        /// </summary>
        bool Komunikat(string tresc)
        {
            MessageBoxService.ShowMessage(tresc,
                Properties.Resources.NotaOdsetkowa,
                MessageButton.OK,
                MessageIcon.Information);

            return false;
        }
        /// <summary>
        /// The command is created on the first get and the same instance is reused afterwards.
        /// </summary>
        private System.Windows.Input.ICommand _DrukujNoteCommand;
        public System.Windows.Input.ICommand DrukujNoteCommand
        {
            get
            {
                if (_DrukujNoteCommand == null)
                {
                    _DrukujNoteCommand = new DelegateCommand(DrukujNote);
                }
                return _DrukujNoteCommand;
            }
        }
        void DrukujNote()
        {
            // DataSource is cast to ObjectDataSource and given the current Entity. The preview
            // window is owned by the application's main window.
            var report = new NotaOdsetkowaReport();
            (report.DataSource as DevExpress.DataAccess.ObjectBinding.ObjectDataSource).DataSource = Entity;
            DevExpress.Xpf.Printing.PrintHelper.ShowPrintPreview(xapps.Current.MainWindow, report);
        }

        /// <summary>
        /// The dialog service is resolved by the key "SendMail".
        /// </summary>
        protected IDialogService DialogServiceSendMail { get { return GetRequiredService<IDialogService>("SendMail"); } }
        private System.Windows.Input.ICommand _WyslijMailemCommand;
        public System.Windows.Input.ICommand WyslijMailemCommand
        {
            get
            {
                if (_WyslijMailemCommand == null)
                {
                    _WyslijMailemCommand = new DelegateCommand(WyslijMailem);
                }
                return _WyslijMailemCommand;
            }
        }
        async void WyslijMailem()
        {
            // Suma odsetek ze wszystkich pozycji noty — do pola SumaOdsetek szablonu
            decimal sumaOdsetek = Entity.Pozycje != null
                ? Entity.Pozycje.Sum(p => p.Odsetki)
                : 0m;
            // The template gets no payment term. Its amount is the summed Odsetki, which is 0 when
            // Pozycje is null. The bank account is passed as text produced by
            // KontoBankoweFormat.Opisz.
            var szablon = SzablonEmailService.PrzygotujProsty(
                FakturaData.SzablonEmailTyp.NotyOdsetkowe,
                "Nota odsetkowa",
                Entity.NumerNotyOdsetkowej,
                Entity.DataWystawienia,
                terminPlatnosci: null,
                firma: Entity.Podatnik,
                kontoOpis: FakturaData.KontoBankoweFormat.Opisz(Entity.KontoBankowe),
                kwota: sumaOdsetek);
            // The recipient is the Kotrahent's Email, or null when Kotrahent is not loaded. The
            // report is passed as a factory, so a new report bound to Entity is built each time
            // the helper calls it, and it is attached under the given file name.
            await WysylkaMailHelper.WyslijRaportMailem(
                DialogServiceSendMail,
                MessageBoxService,
                "Wysyłanie noty odsetkowej",
                szablon,
                "Nota odsetkowa nr " + Entity.NumerNotyOdsetkowej,
                "W załączniku przesyłamy notę odsetkową nr " + Entity.NumerNotyOdsetkowej + ".",
                Entity.Kotrahent?.Email,
                () =>
                {
                    var report = new NotaOdsetkowaReport();
                    (report.DataSource as DevExpress.DataAccess.ObjectBinding.ObjectDataSource).DataSource = Entity;
                    return report;
                },
                "nota_odsetkowa.pdf");
        }
    }
}
