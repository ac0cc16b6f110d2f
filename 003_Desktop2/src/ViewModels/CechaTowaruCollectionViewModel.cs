/*
 * Lists CechaTowaru entities from the CechyTowarow set through the generic collection view model.
 * Callers build instances with Create, which goes through ViewModelSource so the generated POCO
 * subclass is used.
 */
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;
using System.Linq.Expressions;

namespace Desktop2.ViewModels
{
    public class CechaTowaruCollectionViewModel : CollectionViewModel<CechaTowaru, int, IFakturaDBContextUnitOfWork>
    {
        public static CechaTowaruCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new CechaTowaruCollectionViewModel(unitOfWorkFactory));
        }
        /// <summary>
        /// Without an explicit factory, the default one from UnitOfWorkSource is used.
        /// </summary>
        protected CechaTowaruCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) : 
            base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.CechyTowarow)
        {
        }
    }
}
