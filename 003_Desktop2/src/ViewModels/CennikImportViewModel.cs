/*
 * Holds the manual-import option chosen in the view and exposes a command that raises a
 * property-changed notification when run, so bindings can react to the current choice.
 */
using System.Windows.Input;

using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;

namespace Desktop2.ViewModels
{
    [POCOViewModel]
    public class CennikImportViewModel : ViewModelBase
    {
        public ManualImportOption CurrentOption { get; set; } = ManualImportOption.Faktura;

        ICommand _ChangeCommand;
        public ICommand ChangeCommand
        {
            get
            {
                if (_ChangeCommand == null)
                {
                    // Built on the first read and then reused, so every binding gets the same
                    // command instance.
                    _ChangeCommand = new DelegateCommand(Change);
                }
                return _ChangeCommand;
            }
        }

        void Change()
        {
            RaisePropertyChanged();
        }
    }
}
