/*
 * Edits a single debit note through a unit of work. A new note is pre-filled with defaults from
 * the first bank account and first taxpayer. Saving passes through a validation step that shows a
 * message box for the first rule that fails. Two commands print the note or send it by email, and
 * both build a fresh NotaObciazeniowaReport bound to the in-memory Entity. The lookup properties
 * feed the contractor, taxpayer and bank-account choices, and the details collection holds the
 * note's line items linked by NotaObciazeniowaId.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Core;
using DevExpress.XtraReports.Parameters;
using FakturaData;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.Helpers;
using Desktop2.Properties;
using Desktop2.Reports.NotaObciazeniowa;
using System;
using System.Linq;
using System.Windows.Input;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Xpf.Printing;

namespace Desktop2.ViewModels
{
    public class NotaObciazeniowaViewModel :  SingleObjectViewModel<NotaObciazeniowa, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Creation goes through ViewModelSource so that the POCO view model gets the services the
        /// class uses (MessageBoxService, dialog and document services), and a null factory falls
        /// back to the default UnitOfWorkSource factory.
        /// </summary>
        public static NotaObciazeniowaViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) {
            return ViewModelSource.Create(() => new NotaObciazeniowaViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// The base receives the note set to load from and the note-number selector for the entity.
        /// </summary>
        protected NotaObciazeniowaViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.NotyObciazeniowe, x => x.NumerNotyObciazeniowej) {
        }

        /// <summary>
        /// Each lookup is cached by the base under the property named in the first expression, so
        /// repeated reads of these getters reuse one view model.
        /// </summary>
        public IEntitiesViewModel<Kotrahent> LookUpKotrahenci { get { return GetLookUpEntitiesViewModel(x => x.LookUpKotrahenci, x => x.Kotrahenci); } }
        public IEntitiesViewModel<Podatnik> LookUpPodatnicy { get { return GetLookUpEntitiesViewModel(x => x.LookUpPodatnicy, x => x.Podatnicy); } }
        public IEntitiesViewModel<KontoBankowe> LookUpKontaBankowe { get { return GetLookUpEntitiesViewModel(x => x.LookUpKontaBankowe, x => x.KontaBankowe); } }

        //Pozycje Dokumentu
        public CollectionViewModel<NotaObciazeniowaPozycja, int, IFakturaDBContextUnitOfWork> NotaObciazeniowaPozycjeDetails { get { return GetDetailsCollectionViewModel(x => x.NotaObciazeniowaPozycjeDetails, x => x.PozycjeNotyObciazeniowej, prop => prop.NotaObciazeniowaId, (x, key) => x.NotaObciazeniowaId = key); } }

        /// <summary>
        /// A new note takes the first bank account and the first taxpayer found, if any, and that
        /// taxpayer's place of issue. Otherwise those keys stay unset and Sprawdzenie catches a
        /// missing issuer on save. The due date starts equal to the issue date.
        /// </summary>
        protected override NotaObciazeniowa CreateEntity() {
			var item = base.CreateEntity();
			var entity = UnitOfWork.KontaBankowe.FirstOrDefault();
			if (entity != null) {
				item.KontoBankoweId = entity.KontoBankoweId;
			}
			// The two DateTime.Now calls are separate, so the issue and due dates can differ by a
			// few ticks.
			item.DataWystawienia = DateTime.Now;
            item.TerminPlatnosci = DateTime.Now;
			var podatnik = UnitOfWork.Podatnicy.FirstOrDefault();
			if (podatnik != null) {
				item.PodatnikID = podatnik.PodatnikID;
				item.MiejsceWystawienia = podatnik.MiejscowoscWystawiania;
			}
			return item;
		}

        /// <summary>
        /// Validation runs before the base save, and a false result leaves the entity unsaved with
        /// a message already shown to the user.
        /// </summary>
        protected override bool SaveCore()
        {
            if (!Sprawdzenie())
                return false;
            return base.SaveCore();
        }

        /// <summary>
        /// The checks run in order and stop at the first failure: non-blank number, number unique
        /// among other notes, issuer with a name, recipient with a name, and, for an existing note
        /// only, at least one line item.
        /// </summary>
        private bool Sprawdzenie()
        {
            var numer = Entity.NumerNotyObciazeniowej;
            var id = Entity.NotaObciazeniowaId;
            if (string.IsNullOrWhiteSpace(numer))
                return Komunikat(Resources.NotaObciazeniowa_UzupelnijNumer);
            // The note's own id is excluded so that re-saving an existing note does not collide
            // with its own stored number.
            if (UnitOfWork.NotyObciazeniowe.Any(x => x.NumerNotyObciazeniowej == numer && x.NotaObciazeniowaId != id))
            {
                MessageBoxService.ShowMessage(Resources.NotaObciazeniowa_NumerZajety, Resources.NotaObciazeniowa, MessageButton.OK, MessageIcon.Information);
                return false;
            }
            // The navigation property is preferred, and the key lookup covers a note where only
            // PodatnikID is set, as CreateEntity does.
            var podatnik = Entity.Podatnik ?? UnitOfWork.Podatnicy.FirstOrDefault(x => x.PodatnikID == Entity.PodatnikID);
            if (podatnik == null || string.IsNullOrWhiteSpace(podatnik.Name))
                return Komunikat(Resources.NotaObciazeniowa_PodajWystawce);
            var kontrahent = Entity.Kotrahent ?? UnitOfWork.Kotrahenci.FirstOrDefault(x => x.KotrahentID == Entity.KotrahentID);
            if (kontrahent == null || string.IsNullOrWhiteSpace(kontrahent.Name))
                return Komunikat(Resources.NotaObciazeniowa_PodajOdbiorce);
            // Line items are linked by NotaObciazeniowaId, so a new note may be saved with no
            // items and the item check applies from the next save on.
            if (!IsNew()) {
                if (!UnitOfWork.PozycjeNotyObciazeniowej.Any(x => x.NotaObciazeniowaId == id))
                    return Komunikat(Resources.NotaObciazeniowa_DodajPozycje);
            }
            return true;        
        }

        /// <summary>
        /// Always returns false, which lets a failing check show its message and end validation in
        /// a single return statement.
        /// </summary>
        private bool Komunikat(string tresc) {
            MessageBoxService.ShowMessage(tresc, Resources.NotaObciazeniowa, MessageButton.OK, MessageIcon.Information);
            return false;
        }

        private ICommand _DrukujNoteCommand;
        /// <summary>
        /// Polecenie 'Drukuj Note obciazeniowa'
        /// </summary>
        public ICommand DrukujNoteCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned
                // afterwards.
                if (_DrukujNoteCommand == null) _DrukujNoteCommand = new DelegateCommand(DrukujNote);
                return _DrukujNoteCommand;
            }
        }

        private void DrukujNote()
        {
            var report = new NotaObciazeniowaReport();
            ((report.DataSource as ObjectDataSource).DataSource) = Entity;
            // The preview window is owned by the application's main window.
            PrintHelper.ShowPrintPreview(System.Windows.Application.Current.MainWindow, report);
        }

        private ICommand _WyslijMailemCommand;
        /// <summary>
        /// Klucz: SendMail
        /// </summary>
        protected IDialogService DialogServiceSendMail { get { return this.GetRequiredService<IDialogService>("SendMail"); } }

        /// <summary>
        /// Polecenie 'Wyslij Mailem'
        /// </summary>
        public ICommand WyslijMailemCommand
        {
            get
            {
                if (_WyslijMailemCommand == null) _WyslijMailemCommand = new DelegateCommand(WyslijMailem);
                return _WyslijMailemCommand;
            }
        }

        /// <summary>
        /// The amount due is the sum of the items' Kwota, or 0 when Pozycje is null; for example,
        /// items of 100.00 and 23.50 give 123.50. The recipient address is the contractor's Email,
        /// or null when no contractor is set. The report is supplied as a factory, so a new report
        /// bound to the current Entity is built only when the helper asks for it.
        /// </summary>
        private async void WyslijMailem()
        {
            var kwotaDoZaplaty = Entity.Pozycje != null
                ? Entity.Pozycje.Sum(p => p.Kwota)
                : 0m;
            var szablon = SzablonEmailService.PrzygotujProsty(
                SzablonEmailTyp.NotyKsiegowe,
                "Nota księgowa",
                Entity.NumerNotyObciazeniowej,
                Entity.DataWystawienia,
                Entity.TerminPlatnosci,
                kwotaDoZaplaty,
                Entity.Podatnik,
                KontoBankoweFormat.Opisz(Entity.KontoBankowe));
            await WysylkaMailHelper.WyslijRaportMailem(
                DialogServiceSendMail,
                MessageBoxService,
                "Wysyłanie noty księgowej",
                szablon,
                "Nota księgowa nr " + Entity.NumerNotyObciazeniowej,
                "W załączniku przesyłamy notę księgową (obciążeniową) nr " + Entity.NumerNotyObciazeniowej + ".",
                Entity.Kotrahent != null ? Entity.Kotrahent.Email : null,
                () =>
                {
                    var r = new NotaObciazeniowaReport();
                    ((r.DataSource as ObjectDataSource).DataSource) = Entity;
                    return r;
                },
                "nota_ksiegowa.pdf");
        }
    }
}
