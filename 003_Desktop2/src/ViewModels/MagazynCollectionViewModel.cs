/*
 * Lists warehouse (Magazyn) records for a collection view. It reads them through the Magazyny set
 * of the unit of work, built by the factory passed in or, when none is given, by the default
 * factory from UnitOfWorkSource.
 */
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm.POCO;
using FakturaData;
using System.Linq.Expressions;

namespace Desktop2.ViewModels
{
    public class MagazynCollectionViewModel : CollectionViewModel<Magazyn, int, IFakturaDBContextUnitOfWork>
    {
        public static MagazynCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new MagazynCollectionViewModel(unitOfWorkFactory));
        }
        protected MagazynCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Magazyny) { }
    }
}
