/*
 * Grid view model over the numbering schemes in the Numeracje set. A lazily built lookup of
 * numbering types feeds both the editor's type list and ChangeTypNumeracjiCommand. When the
 * command runs, it re-links the selected row's TypNumeracji to match its TypNumeracjiID, builds a
 * sample number through Calculations.CalculateDokumentNumber into PrzykladNumeracji, and saves the
 * row at once.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;

using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;

namespace Desktop2.ViewModels
{
    public class NumeracjaCollectionViewModel : CollectionViewModel<Numeracja, Int32, IFakturaDBContextUnitOfWork>
    {
        IEntitiesViewModel<TypNumeracji> _LookUpTypyNumeracji;
        public IEntitiesViewModel<TypNumeracji> LookUpTypyNumeracji
        {
            get
            {
                // The lookup is built on first read, from the same unit-of-work factory as the
                // grid, and then reused.
                if (_LookUpTypyNumeracji == null)
                    _LookUpTypyNumeracji = LookUpEntitiesViewModel<TypNumeracji, TypNumeracji, int, IFakturaDBContextUnitOfWork>.Create(UnitOfWorkFactory, (x) => x.TypyNumeracji);

                return _LookUpTypyNumeracji;
            }
        }

        public string PrzykladNumeracji { get; set; }

        public static NumeracjaCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new NumeracjaCollectionViewModel(unitOfWorkFactory));
        }

        protected NumeracjaCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Numeracje)
        {

        }

        private void SetPrzyklad(string value)
        {
            PrzykladNumeracji = "Przykład: " + value;
            // PrzykladNumeracji is a plain auto-property, so the change is announced by hand;
            // without this the bound preview would not refresh.
            this.RaisePropertyChanged(p => PrzykladNumeracji);
        }

        ICommand _ChangeTypNumeracjiCommand;
        public ICommand ChangeTypNumeracjiCommand
        {
            get
            {
                if (_ChangeTypNumeracjiCommand == null)
                    _ChangeTypNumeracjiCommand = new DelegateCommand(ChangeTypNumeracji);
                return _ChangeTypNumeracjiCommand;
            }
        }

        private void ChangeTypNumeracji()
        {
            // With no row selected there is nothing to preview or save.
            if (SelectedEntity == null)
                return;

            var typnumeracji = SelectedEntity.TypNumeracji;

            // Editing TypNumeracjiID in the grid can leave the navigation property pointing at the
            // old type, so it is resolved again by ID. If no lookup entry matches, the navigation
            // property becomes null.
            if (typnumeracji == null || typnumeracji.TypNumeracjiID != SelectedEntity.TypNumeracjiID)
            {
                typnumeracji = LookUpTypyNumeracji.Entities.FirstOrDefault(x => x.TypNumeracjiID == SelectedEntity.TypNumeracjiID);
                SelectedEntity.TypNumeracji = typnumeracji;
            } 
                

            // Only a resolved type produces a preview and a save. Otherwise the old preview text
            // stays and nothing is written.
            if (typnumeracji != null)
            {
                SetPrzyklad(Calculations.CalculateDokumentNumber(SelectedEntity.NumeracjaOD, typnumeracji.Format, typnumeracji.isShortYear));
                Save(SelectedEntity);
            }
        }
    }
}
