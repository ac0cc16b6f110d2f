/*
 * Lists, edits, prints and e-mails corrective notes (NotaKorygujaca). The single-note view model
 * gives a new note a number and issue date, refuses to save a number another note already holds,
 * and advances the stored settings counter only after a new note is saved. Printing and mailing
 * both bind a NotaKorygujacaMain report to the note through its ObjectDataSource.
 */
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Helpers;
using Desktop2.Properties;
using Desktop2.Reports;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Printing;
using FakturaData;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Desktop2.ViewModels
{
    public class NotaKorygujacaCollectionViewModel : CollectionViewModel<NotaKorygujaca, int, IFakturaDBContextUnitOfWork>
    {
        public static NotaKorygujacaCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new NotaKorygujacaCollectionViewModel(unitOfWorkFactory));
        }

        protected NotaKorygujacaCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.NotyKorygujace)
        {
        }

        /// <summary>
        /// Binds a fresh report to the selected note and shows its print preview, owned by the main
        /// window; with no selection it does nothing.
        /// </summary>
        public void Drukuj()
        {
            if (SelectedEntity == null) return;
            var r = new NotaKorygujacaMain();
            (r.DataSource as DevExpress.DataAccess.ObjectBinding.ObjectDataSource).DataSource = SelectedEntity;
            PrintHelper.ShowPrintPreview(Application.Current.MainWindow, r);
        }

        /// <summary>
        /// Under the DevExpress POCO convention this acts as the can-execute check for the command
        /// generated from Drukuj, which disables printing while no row is selected.
        /// </summary>
        public bool CanDrukuj()
        {
            return SelectedEntity != null;
        }
    }


    public class NotaKorygujacaViewModel : SingleObjectViewModel<NotaKorygujaca, int, IFakturaDBContextUnitOfWork>
    {
        public static NotaKorygujacaViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new NotaKorygujacaViewModel(unitOfWorkFactory));
        }
        protected NotaKorygujacaViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.NotyKorygujace, x => x.NumerNoty) { }

        public IEntitiesViewModel<Dokument> LookUpDokumenty
        {
            get { return GetLookUpEntitiesViewModel(x => x.LookUpDokumenty, x => x.Dokumenty); }
        }
        public IEntitiesViewModel<Kotrahent> LookUpKotrahenci
        {
            get { return GetLookUpEntitiesViewModel(x => x.LookUpKotrahenci, x => x.Kotrahenci); }
        }

        protected override void OnParameterChanged(object parameter)
        {
            base.OnParameterChanged(parameter);
            // Only a new entity gets these defaults, so opening an existing note never overwrites
            // its stored number or date.
            if (Entity != null && IsNew())
            {
                // The counter is only read here and is advanced in SaveCore, so a note that is
                // never saved does not use up a number.
                var numer = Properties.Settings.Default.NotaKorygujacaNumer;
                Entity.NumerNoty = GenerujNumerNoty(numer, DateTime.Now);
                Entity.Datawystawienia = DateTime.Now;

                // Raised so bindings to Entity re-read the number and date assigned above.
                this.RaisePropertyChanged(x => x.Entity);
            }
        }

        /// <summary>
        /// Generuje numer noty korygujacej na podstawie wzorca z Settings.
        /// Dostepne tagi: N = sekwacyjny, RR = rok 2 cyfry, RRRR = rok 4 cyfry, MM = miesiac.
        /// </summary>
        public static string GenerujNumerNoty(int numer, DateTime data)
        {
            // The settings pattern picks the layout. For counter 7, N/RR with a year ending in 05
            // gives 7/05, and N/MM/RRRR in month 3 gives 7/03/ followed by the four-digit year.
            // Any other value, including null, falls back to counter/four-digit year.
            switch (Properties.Settings.Default.FormatNumeracjiNotaKor)
            {
                case "N/RR":
                    return numer + "/" + (data.Year % 100).ToString("00");
                case "N/MM/RRRR":
                    return numer + "/" + data.Month.ToString("00") + "/" + data.Year;
                default:
                    return numer + "/" + data.Year;
            }
        }

        protected override bool SaveCore()
        {
            // A null or empty number skips the uniqueness check and goes straight to the base
            // save.
            if (Entity != null && !string.IsNullOrEmpty(Entity.NumerNoty))
            {
                var numer = Entity.NumerNoty;
                var id = Entity.NotaKorygujacaId;
                // Excluding the note's own id lets an existing note be resaved with its unchanged
                // number. A match on any other note shows a message and cancels the save by
                // returning false.
                if (UnitOfWork.NotyKorygujace.Any(x => x.NumerNoty == numer && x.NotaKorygujacaId != id))
                {
                    MessageBoxService.ShowMessage(Resources.NotaKorygujaca_NumerZajety, Resources.NotaKorygujaca,
                        MessageButton.OK, MessageIcon.Information);
                    return false;
                }
            }
            // Captured before the base save so that the counter step below still knows the note
            // started out new.
            var isNew = IsNew();
            var success = base.SaveCore();
            if (success && isNew)
            {
                // The counter advances by one only after a successful save of a new note, and it
                // is persisted at once, so the next new note is numbered from it.
                Properties.Settings.Default.NotaKorygujacaNumer = Properties.Settings.Default.NotaKorygujacaNumer + 1;
                Properties.Settings.Default.Save();
            }
            return success;
        }

        ICommand _DrukujCommand;
        public ICommand DrukujCommand
        {
            get
            {
                if (_DrukujCommand == null)
                    _DrukujCommand = new DelegateCommand(DrukujNote);
                return _DrukujCommand;
            }
        }
        private void DrukujNote()
        {
            var r = new NotaKorygujacaMain();
            (r.DataSource as DevExpress.DataAccess.ObjectBinding.ObjectDataSource).DataSource = Entity;
            PrintHelper.ShowPrintPreview(Application.Current.MainWindow, r);
        }

        protected IDialogService DialogServiceSendMail { get { return GetRequiredService<IDialogService>("SendMail"); } }

        ICommand _WyslijMailemCommand;
        public ICommand WyslijMailemCommand
        {
            get
            {
                if (_WyslijMailemCommand == null)
                    _WyslijMailemCommand = new DelegateCommand(WyslijMailem);
                return _WyslijMailemCommand;
            }
        }
        private async void WyslijMailem()
        {
            // Prefers the recipient contractor's e-mail; when that is missing or blank, an address
            // is looked up from the note's document.
            var email = Entity.OdbiorcaNotyKotrahent?.Email;
            if (string.IsNullOrWhiteSpace(email))
                email = Helpers.EmailService.AdresDlaDokumentu(Entity.Dokument);

            var szablon = SzablonEmailService.PrzygotujProsty(
                SzablonEmailTyp.NotyKsiegowe,
                "Nota korygująca", Entity.NumerNoty, Entity.Datawystawienia, null, null,
                Entity.Dokument?.Podatnik, null);

            // Hands the helper a lambda that builds a new report bound to the current note,
            // together with the file name nota_korygujaca.pdf.
            await WysylkaMailHelper.WyslijRaportMailem(
                DialogServiceSendMail, MessageBoxService, "Wysyłanie noty korygującej",
                szablon,
                "Nota korygująca nr " + Entity.NumerNoty,
                "W załączniku przesyłamy notę korygującą nr " + Entity.NumerNoty + ".",
                email,
                () => {
                    var r = new Reports.NotaKorygujacaMain();
                    (r.DataSource as DevExpress.DataAccess.ObjectBinding.ObjectDataSource).DataSource = Entity;
                    return r;
                },
                "nota_korygujaca.pdf");
        }
    }
}
