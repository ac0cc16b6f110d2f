/*
 * Lists RodzajPodatnika records from the RodzajePodatnika repository on top of the generic
 * collection view model base.
 */
using Desktop2.Common.ViewModel;
using DevExpress.Mvvm.POCO;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;

namespace Desktop2.ViewModels
{
    /// <summary>
    /// POCOViewModel dla kolekcji RodzajPodatnika.
    /// </summary>
    public class RodzajPodatnikaCollectionViewModel : CollectionViewModel<RodzajPodatnika, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Goes through ViewModelSource so the POCO subclass is created; the factory may be null.
        /// </summary>
        public static RodzajPodatnikaCollectionViewModel Create(
            Common.DataModel.IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new RodzajPodatnikaCollectionViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// A null factory falls back to UnitOfWorkSource's default factory, and the lambda picks
        /// the RodzajePodatnika repository from each unit of work.
        /// </summary>
        protected RodzajPodatnikaCollectionViewModel(
            Common.DataModel.IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(),
                x => x.RodzajePodatnika)
        {
        }
    }
}
