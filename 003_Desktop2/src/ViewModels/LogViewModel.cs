using Desktop2.Common;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using DevExpress.Xpf.Grid;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DevExpress.Mvvm.UI;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Helpers;
using FakturaData;

namespace Desktop2.ViewModels
{
    [POCOViewModel]
    public partial class LogViewModel : SingleObjectViewModel<Log, int, IFakturaDBContextUnitOfWork>
    {
    }
}
