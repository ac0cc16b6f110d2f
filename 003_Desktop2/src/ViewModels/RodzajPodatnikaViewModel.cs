/*
 * Edits a single RodzajPodatnika record through the generic single-object base and exposes the
 * Podatnik records linked to it by RodzajPodatnikaID.
 */
using Desktop2.Common.ViewModel;
using DevExpress.Mvvm.POCO;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;

namespace Desktop2.ViewModels
{
    /// <summary>
    /// POCOViewModel dla encji RodzajPodatnika.
    /// </summary>
    public class RodzajPodatnikaViewModel : SingleObjectViewModel<RodzajPodatnika, int, IFakturaDBContextUnitOfWork>
    {
        public static RodzajPodatnikaViewModel Create(
            Common.DataModel.IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new RodzajPodatnikaViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// A null factory falls back to the default from UnitOfWorkSource. Besides the repository
        /// selector, the base also receives the Name property selector.
        /// </summary>
        protected RodzajPodatnikaViewModel(
            Common.DataModel.IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(),
                x => x.RodzajePodatnika, x => x.Name)
        {
        }

        public CollectionViewModel<Podatnik, int, IFakturaDBContextUnitOfWork> RodzajPodatnikaPodatnicyDetails
        {
            get
            {
                // Passes this property's own selector, the Podatnicy repository, the
                // RodzajPodatnikaID key selector and a setter that writes the key into a Podatnik.
                return GetDetailsCollectionViewModel((RodzajPodatnikaViewModel x) => x.RodzajPodatnikaPodatnicyDetails,
                    x => x.Podatnicy,
                    x => x.RodzajPodatnikaID,
                    (x, key) => x.RodzajPodatnikaID = key);
            }
        }
    }
}
