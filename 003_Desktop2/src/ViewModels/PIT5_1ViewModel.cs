/*
 * Empty view model marked for DevExpress POCO generation, with no state or commands.
 */
using DevExpress.Mvvm.DataAnnotations;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;

namespace Desktop2.ViewModels {
    [POCOViewModel]
    public class PIT5_1ViewModel {
        public PIT5_1ViewModel() {
        }
    }
}
