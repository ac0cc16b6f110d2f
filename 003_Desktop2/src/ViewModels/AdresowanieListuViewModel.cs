/*
 * Prints an address layout for the selected contractors as a single AdresowanieListu report.
 * Selection works as in the envelope view: a SelectKotrahenciMessage fills the static Wybrane ID
 * list, and OnEntitiesAssigned maps those IDs onto the loaded Entities. Position offsets and the
 * font-size ID are read from settings in the constructor and saved on each print.
 */
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Reports;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Desktop2.ViewModels
{
    public class AdresowanieListuViewModel : CollectionViewModel<Kotrahent, int, IFakturaDBContextUnitOfWork>
    {
        public static AdresowanieListuViewModel Create(Common.DataModel.IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new AdresowanieListuViewModel(unitOfWorkFactory));
        }
        /// <summary>
        /// Rebuilds SelectedEntities from Wybrane whenever entities are assigned. Unknown IDs are
        /// skipped, and a null Wybrane leaves the selection untouched.
        /// </summary>
        protected override void OnEntitiesAssigned(Func<Kotrahent> getSelectedEntityCallback)
        {
            base.OnEntitiesAssigned(getSelectedEntityCallback);
            if(Wybrane != null)
            {
                SelectedEntities.Clear();
                foreach (var kontrID in Wybrane)
                {
                    var kontrahent = Entities.Where(x => x.KotrahentID == kontrID).FirstOrDefault();
                    if (kontrahent != null)
                    {
                        SelectedEntities.Add(kontrahent);
                    }
                }
            }
        }
        /// <summary>
        /// A null factory falls back to the default source. A saved font-size ID of 0 is ignored.
        /// </summary>
        protected AdresowanieListuViewModel(Common.DataModel.IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Kotrahenci)
        {
            SelectedEntities = new ObservableCollection<Kotrahent>();
            Messenger.Default.Register<SelectKotrahenciMessage>(this, x => onExternalShow(x));

            var settings = Properties.Settings.Default;
            PozycjaX = settings.AdrListPozX;
            PozycjaY = settings.AdrListPozY;

            if (settings.AdrListRozmiarID != 0)
                SelectedRozmiar = settings.AdrListRozmiarID;
        }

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
        /// Static, so it is shared by all instances of this class and kept until the next message
        /// arrives.
        /// </summary>
        public static ObservableCollection<int> Wybrane
        {
            get;
            set;
        }  
        
        public List<RozmiarCzcionki> RozmiaryCzcionek
        {
            get
            {
                return CreateUnitOfWork().RozmiaryCzcionek.ToList();
            }
        }

        public int SelectedRozmiar
        {
            get; 
            set;
        }

        public float PozycjaX
        {
            get; 
            set;
        }

        public float PozycjaY
        {
            get; set;
        }

        public ObservableCollection<Kotrahent> SelectedEntities
        {
            get;
            set;
        }



        public void Drukuj()
        {
            // The report's object data source receives this view model itself, not a single
            // contractor.
            var report = new AdresowanieListu();
            (report.DataSource as DevExpress.DataAccess.ObjectBinding.ObjectDataSource).DataSource = this;

            // There is no fallback size here, so a missing size row leaves the default value 0.
            report.Rozmiar = RozmiaryCzcionek.Where(x => x.RozmiarCzcionkiID == SelectedRozmiar).Select(x => x.Rozmiar).FirstOrDefault();
            report.PozycjaX = PozycjaX;
            report.PozycjaY = PozycjaY;

            // Settings are saved on every print, including when nothing is selected.
            var settings = Properties.Settings.Default;
            settings.AdrListPozX = PozycjaX;
            settings.AdrListPozY = PozycjaY;
            settings.AdrListRozmiarID = SelectedRozmiar;
            settings.Save();

            DevExpress.Xpf.Printing.PrintHelper.ShowPrintPreview(System.Windows.Application.Current.MainWindow, report);
        }
    }
}
