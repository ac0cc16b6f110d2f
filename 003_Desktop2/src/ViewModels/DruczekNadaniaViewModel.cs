using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Reports;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using DevExpress.XtraReports.UI;
using FakturaData;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Desktop2.ViewModels
{
    /// <summary>
    /// Model widoku dla modułu wysyłki
    /// </summary>
    public class DruczekNadaniaViewModel : CollectionViewModel<Kotrahent, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Metoda Factory służąca do tworzenia VM
        /// </summary>
        /// <param name="unitOfWorkFactory">Fabryka kontekstu dostępu do bazy</param>
        /// <returns>Model widoku</returns>
        public static DruczekNadaniaViewModel Create(Common.DataModel.IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new DruczekNadaniaViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// Konstruktor VM
        /// </summary>
        /// <param name="unitOfWorkFactory">Fabryka kontekstu dostępu do bazy</param>
        protected DruczekNadaniaViewModel(Common.DataModel.IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Kotrahenci)
        {
            SelectedEntities = new ObservableCollection<Kotrahent>();
            // Only the customer IDs are taken from the message. Selection happens in
            // OnEntitiesAssigned. This view model stores no print settings.
            Messenger.Default.Register<SelectKotrahenciMessage>(this, x => onExternalShow(x));

        }

        /// <summary>
        /// Replaces Wybrane with the message's IDs in their order. Any earlier list is discarded.
        /// </summary>
        private void onExternalShow(SelectKotrahenciMessage sel)
        {
            Wybrane = new ObservableCollection<int>();
            foreach (var kont in sel.Kotrahenci)
            {
                int kotrID = kont.KotrahentID;
                Wybrane.Add(kotrID);
            }
        }

        /// <summary>
        /// Czy priorytetowa?
        /// </summary>
        public bool Priorytet
        {
            get; set;
        }

        /// <summary>
        /// Potwierdzenie odbioru
        /// </summary>
        public bool PotwierdzenieOdbioru
        {
            get; set;
        }

        /// <summary>
        /// Potwierdzenie doręczenia
        /// </summary>
        public bool PotwierdzenieDoreczenia
        {
            get; set;
        }

        /// <summary>
        /// Numer telefonu dla SMS
        /// </summary>
        public string SMS
        {
            get; set;
        }

        /// <summary>
        /// Adres e-mail dla powiadomień
        /// </summary>
        public string Email
        {
            get; set;
        }

        /// <summary>
        /// Zaznaczone wiersze
        /// </summary>
        public ObservableCollection<Kotrahent> SelectedEntities
        {
            get;
            set;
        }


        /// <summary>
        /// Static, so every instance of this class reads the list set by the last message.
        /// </summary>
        public static ObservableCollection<int> Wybrane
        {
            get;
            set;
        }


        /// <summary>
        /// Metoda drukuje (po wcześniejszym podglądzie) druczek nadania dla wybranych kontrachentów
        /// </summary>
        public void Drukuj()
        {
            // The report binds to this view model. The delivery options, SMS, Email and
            // SelectedEntities are read from it when the document is built.
            var report = new DruczekNadaniaReport();
            (report.DataSource as DevExpress.DataAccess.ObjectBinding.ObjectDataSource).DataSource = this;
            DevExpress.Xpf.Printing.PrintHelper.ShowPrintPreview(System.Windows.Application.Current.MainWindow, report);
        }
        /// <summary>
        /// Obsługa powiadomienia ustawienia dostępnych adresatów
        /// </summary>
        /// <param name="getSelectedEntityCallback"></param>
        protected override void OnEntitiesAssigned(Func<Kotrahent> getSelectedEntityCallback)
        {
            base.OnEntitiesAssigned(getSelectedEntityCallback);

           // Null until the first message arrives. Until then the selection is left as it is.
           if(Wybrane != null)
            {
                SelectedEntities.Clear();
                foreach (var kontrID in Wybrane)
                {
                    // IDs not among the loaded Entities are skipped. A repeated ID adds the same
                    // customer twice.
                    var kontrahent = Entities.Where(x => x.KotrahentID == kontrID).FirstOrDefault();
                    if(kontrahent != null)
                    {
                        SelectedEntities.Add(kontrahent);
                    }
                }
            }
        }
    }
}
