/*
 * Lists tax office records from the UrzedySkarbowe set of the unit of work, and all list behaviour
 * comes from the generic collection base. Create builds the instance through ViewModelSource, and
 * a null factory argument falls back to UnitOfWorkSource's default factory.
 */
using Desktop2.Common.ViewModel;
using FakturaData;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Common.DataModel;
using DevExpress.Mvvm.POCO;

namespace Desktop2.ViewModels
{
     public class UrzadSkarbowyCollectionViewModel : CollectionViewModel<UrzadSkarbowy, int, IFakturaDBContextUnitOfWork>
     {
          public static UrzadSkarbowyCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
          {
               return ViewModelSource.Create(() => new UrzadSkarbowyCollectionViewModel(unitOfWorkFactory));
          }
          protected UrzadSkarbowyCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
               : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.UrzedySkarbowe)
          {
          }
     }
}
