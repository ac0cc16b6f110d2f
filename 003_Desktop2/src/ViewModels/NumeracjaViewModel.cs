/*
 * Detail editor for one numbering scheme, bound to the Numeracje set with NumeracjaOD passed as
 * the base class's property selector. It exposes lookups of document types and numbering types.
 * ChangeTypNumeracjiCommand only refreshes the sample-number preview. Unlike the grid version, it
 * neither re-resolves the type by ID nor saves.
 */
using System;
using System.Windows.Input;
using DevExpress.Mvvm.POCO;
using FakturaData;

using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm;
using System.Linq.Expressions;

namespace Desktop2.ViewModels
{
    public class NumeracjaViewModel : SingleObjectViewModel<Numeracja, Int32, IFakturaDBContextUnitOfWork>
    {
        public IEntitiesViewModel<TypDokumentu> LookUpTypyDokumentow
        {
            // The first expression names this property for the base helper, and the second picks
            // the repository the lookup reads from.
            get { return GetLookUpEntitiesViewModel((NumeracjaViewModel x) => x.LookUpTypyDokumentow, (x) => x.TypyDokumentow); }
        }

        public IEntitiesViewModel<TypNumeracji> LookUpTypyNumeracji
        {
            get { return GetLookUpEntitiesViewModel((NumeracjaViewModel x) => x.LookUpTypyNumeracji, (x) => x.TypyNumeracji); }
        }

        public string PrzykladNumeracji { get; set; }

        public static NumeracjaViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new NumeracjaViewModel(unitOfWorkFactory));
        }

        protected NumeracjaViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Numeracje, x => x.NumeracjaOD)
        {
        }

        private void SetPrzyklad(string value)
        {
            PrzykladNumeracji = "Przykład: " + value;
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
            // The entity's current navigation property is used as it stands. If it is null, the
            // preview keeps its previous text.
            if (Entity.TypNumeracji != null)
            {
                // Nothing is saved here; the change is persisted through the editor's own save.
                SetPrzyklad(Calculations.CalculateDokumentNumber(Entity.NumeracjaOD, Entity.TypNumeracji.Format, Entity.TypNumeracji.isShortYear));
            }
        }
    }
}
