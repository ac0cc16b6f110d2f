/*
 * Edits a single VAT rate. It exposes the rate kinds for choosing RodzajStawki and a detail list
 * of products that use the rate. Delete refuses while document positions or products still
 * reference the rate, showing the usage counts instead.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Helpers;
using Desktop2.Properties;
using System.Collections.Generic;

namespace Desktop2.ViewModels {
    public class StawkaVATViewModel : Desktop2.Common.ViewModel.SingleObjectViewModel<StawkaVAT, int, IFakturaDBContextUnitOfWork> {
        public static StawkaVATViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) {
            return ViewModelSource.Create(() => new StawkaVATViewModel(unitOfWorkFactory));
        }
        protected StawkaVATViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.StawkiVAT, x => x.Name) {
        }

        public IEntitiesViewModel<RodzajStawkiVAT> LookUpRodzajeStawekVAT {
            get {
                // Gives the editor the RodzajeStawekVAT collection to pick the rate's kind from.
                return this.GetLookUpEntitiesViewModel((StawkaVATViewModel x) => x.LookUpRodzajeStawekVAT, x => x.RodzajeStawekVAT);
            }
        }

        public CollectionViewModel<Towar, int, IFakturaDBContextUnitOfWork> StawkaVATTowaryDetails {
            get {
                // The detail list is filtered by the products' StawkaVATID. The last lambda writes
                // this rate's key into products created from the detail view.
                return this.GetDetailsCollectionViewModel((StawkaVATViewModel x) => x.StawkaVATTowaryDetails, x => x.Towary, x => x.StawkaVATID, (x, key) => x.StawkaVATID = key);
            }
        }

        // Blokuje usuniecie stawki jesli jest wskazana w istniejacych dokumentach
        // lub towarach.
        public override void Delete() {
            // Counts come from the navigation collections of the loaded Entity, not from a fresh
            // reload, and a null collection counts as zero.
            int countOfDokCeny = Entity.PozycjeDokumentow != null ? Entity.PozycjeDokumentow.Count : 0;
            int countOfTowar   = Entity.Towary              != null ? Entity.Towary.Count              : 0;

            if (countOfDokCeny > 0 || countOfTowar > 0) {
                List<string> messages = [];
                if (countOfDokCeny > 0)
                    messages.Add(string.Format(Resources.JednostkaMiaryCollection_NaDokumentach, countOfDokCeny));
                if (countOfTowar > 0)
                    messages.Add(string.Format(Resources.JednostkaMiaryCollection_PrzyTowarach, countOfTowar));
                string message = string.Format(Resources.StawkaVATCollection_NieMoznaUsunacUzywana, Entity.Name, string.Join(", ", messages));
                // The message is shown with default caption and buttons, and the method returns
                // without deleting.
                MessageBoxService.ShowMessage(message);
                return;
            }

            // Reached only when neither collection has entries.
            base.Delete();
        }
    }
}
