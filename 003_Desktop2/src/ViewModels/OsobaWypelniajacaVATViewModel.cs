/*
 * Edit form view model for a single OsobaWypelniajacaVAT record. It loads and saves through the
 * unit of work's OsobyWypelniajaceVAT set, and it exposes the Podatnik records linked to that
 * person by OsobaWypelniajacaVATID.
 */
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm.POCO;
using System.Linq.Expressions;

namespace Desktop2.ViewModels {
    public class OsobaWypelniajacaVATViewModel : SingleObjectViewModel<FakturaData.OsobaWypelniajacaVAT, int, IFakturaDBContextUnitOfWork> {
        /// <summary>
        /// Builds the instance through ViewModelSource so that DevExpress can generate its POCO
        /// subclass. A null factory falls through to the constructor's default.
        /// </summary>
        public static new OsobaWypelniajacaVATViewModel Create(Common.DataModel.IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) {
            return ViewModelSource.Create(() => new OsobaWypelniajacaVATViewModel(unitOfWorkFactory));
        }
        /// <summary>
        /// With no factory given, it uses the one from UnitOfWorkSource.GetUnitOfWorkFactory().
        /// </summary>
        protected OsobaWypelniajacaVATViewModel(Common.DataModel.IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.OsobyWypelniajaceVAT, x => x.Imie) {
        }
        public CollectionViewModel<FakturaData.Podatnik, int, IFakturaDBContextUnitOfWork> OsobaWypelniajacaVATPodatnicyDetails {
            get {
                // Lists only the Podatnicy whose OsobaWypelniajacaVATID matches this record's key.
                // The setter lambda writes that key into a new Podatnik, so the new record stays
                // attached to this person.
                return GetDetailsCollectionViewModel(x => x.OsobaWypelniajacaVATPodatnicyDetails, uow => uow.Podatnicy, x => x.OsobaWypelniajacaVATID, (x, key) => x.OsobaWypelniajacaVATID = key);
            }
        }
    }
}
