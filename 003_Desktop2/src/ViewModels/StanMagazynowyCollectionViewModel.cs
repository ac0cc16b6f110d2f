/*
 * Collection view model for StanMagazynowy entities keyed by int, loaded from the StanyMagazynowe
 * repository of the FakturaDB unit of work. Instances come from Create as POCO proxies.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;



namespace Desktop2.ViewModels
{
    public class StanMagazynowyCollectionViewModel : CollectionViewModel<StanMagazynowy, int, IFakturaDBContextUnitOfWork>
    {
        public static StanMagazynowyCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new StanMagazynowyCollectionViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// A null factory is replaced by UnitOfWorkSource.GetUnitOfWorkFactory() before reaching
        /// the base constructor.
        /// </summary>
        protected StanMagazynowyCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.StanyMagazynowe)
        {
        }
    }
}
