using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Desktop2.Common.DataModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;

namespace Desktop2.ViewModels
{
    public partial class LogViewModel: Desktop2.Common.ViewModel.SingleObjectViewModel<FakturaData.Log, int, Desktop2.FakturaDBContextDataModel.IFakturaDBContextUnitOfWork>
    {
        public static LogViewModel Create(Desktop2.Common.DataModel.IUnitOfWorkFactory<Desktop2.FakturaDBContextDataModel.IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new LogViewModel(unitOfWorkFactory));
        }

        protected LogViewModel(Desktop2.Common.DataModel.IUnitOfWorkFactory<Desktop2.FakturaDBContextDataModel.IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) : 
                base(unitOfWorkFactory ?? Desktop2.FakturaDBContextDataModel.UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Logi, x => x.Name)
        {
        }
    }
}
