using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Desktop2.Common.DataModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;

namespace Desktop2.ViewModels
{
    public partial class LogCollectionViewModel: Desktop2.Common.ViewModel.CollectionViewModel<FakturaData.Log, int, Desktop2.FakturaDBContextDataModel.IFakturaDBContextUnitOfWork>
    {
        public static LogCollectionViewModel Create(Desktop2.Common.DataModel.IUnitOfWorkFactory<Desktop2.FakturaDBContextDataModel.IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new LogCollectionViewModel(unitOfWorkFactory));
        }

        protected LogCollectionViewModel(Desktop2.Common.DataModel.IUnitOfWorkFactory<Desktop2.FakturaDBContextDataModel.IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) : 
                base(unitOfWorkFactory ?? Desktop2.FakturaDBContextDataModel.UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Logi, 
                null, null, null, false)
        {
        }
    }
}
