/*
 * List view model over the unit of work's Podatnicy set.
 */
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm.POCO;

namespace Desktop2.ViewModels {
    public class PodatnikCollectionViewModel : CollectionViewModel<FakturaData.Podatnik, int, IFakturaDBContextUnitOfWork> {
        /// <summary>
        /// Created via ViewModelSource to get DevExpress's POCO subclass.
        /// </summary>
        public static new PodatnikCollectionViewModel Create(Common.DataModel.IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) {
            return ViewModelSource.Create(() => new PodatnikCollectionViewModel(unitOfWorkFactory));
        }
        /// <summary>
        /// A null factory is replaced by UnitOfWorkSource's default.
        /// </summary>
        protected PodatnikCollectionViewModel(Common.DataModel.IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Podatnicy) {
        }
    }
}
