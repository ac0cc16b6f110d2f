using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Desktop2.Common.DataModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;

namespace Desktop2.ViewModels
{
    [POCOViewModel()]
    public partial class LocalizedStringsForPrintingViewModel: Desktop2.Common.ViewModel.SingleObjectViewModel<FakturaData.LocalizedStringsForPrinting, int, Desktop2.FakturaDBContextDataModel.IFakturaDBContextUnitOfWork>
    {
        public static LocalizedStringsForPrintingViewModel Create(Desktop2.Common.DataModel.IUnitOfWorkFactory<Desktop2.FakturaDBContextDataModel.IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new LocalizedStringsForPrintingViewModel(unitOfWorkFactory));
        }

        protected LocalizedStringsForPrintingViewModel(Desktop2.Common.DataModel.IUnitOfWorkFactory<Desktop2.FakturaDBContextDataModel.IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) : 
                base(unitOfWorkFactory ?? Desktop2.FakturaDBContextDataModel.UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.LokalizowaneStringi, x => x.Identyfikator)
        {
        }
    }
}
