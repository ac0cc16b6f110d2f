/*
 * Empty POCO view model with no state or behaviour of its own.
 */
using DevExpress.Mvvm.DataAnnotations;

namespace Desktop2.ViewModels
{
    [POCOViewModelAttribute]
    public class NewKreatorViewModel
    {
        public NewKreatorViewModel()
        {
        }
    }
}
