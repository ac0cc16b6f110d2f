/*
 * Edits one TypNumeracji and, on request, renders a sample number from its current Format:
 * ChangeFormatCommand runs ChangeFormat, which fills PrzykladNumeracji and notifies bindings.
 */
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;
using System.IO;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Desktop2.ViewModels
{
    public class TypNumeracjiViewModel : SingleObjectViewModel<TypNumeracji, int, IFakturaDBContextUnitOfWork>
    {
        public static TypNumeracjiViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new TypNumeracjiViewModel(unitOfWorkFactory));
        }

        protected TypNumeracjiViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.TypyNumeracji, x => x.Name)
        {
        }
        /// <summary>
        /// Not virtual, so the POCO proxy adds no change notification for it; ChangeFormat raises
        /// the event explicitly.
        /// </summary>
        public string PrzykladNumeracji { get; set; }
        ICommand _ChangeFormatCommand;
        /// <summary>
        /// Created lazily on first read and then reused, so every binding gets the same command
        /// instance.
        /// </summary>
        public ICommand ChangeFormatCommand
        {
            get
            {
                if (_ChangeFormatCommand == null)
                    _ChangeFormatCommand = new DelegateCommand(ChangeFormat);
                return _ChangeFormatCommand;
            }
        }
        void ChangeFormat()
        {
            // With no entity or an empty Format the preview keeps its previous text; otherwise it
            // is built for sequence number 1 with the entity's isShortYear flag and the fixed
            // argument "FV".
            if (Entity != null)
                if (!string.IsNullOrEmpty(Entity.Format))
                {
                    PrzykladNumeracji = "Przykład: " + Calculations.CalculateDokumentNumber(1, Entity.Format, Entity.isShortYear, "FV");
                    this.RaisePropertyChanged(p => p.PrzykladNumeracji);
                }
        }
    }
}
