using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;


namespace Desktop2.ViewModels
{
    public partial class LicencjonowanieViewModel: ViewModelBase
    {
        private System.Windows.Input.ICommand _DalejCommand;
        private System.Windows.Input.ICommand _WsteczCommand;
        private System.Windows.Input.ICommand _ZakupCommand;
        private System.Windows.Input.ICommand _PolitykaPrywatnosciCommand;
        private System.Windows.Input.ICommand _KontynuujDemoCommand;
    }
}
