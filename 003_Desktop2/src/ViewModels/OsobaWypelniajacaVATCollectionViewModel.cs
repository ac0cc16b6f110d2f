/*
 * Grid view model over the OsobyWypelniajaceVAT set. It relies on the generic collection behaviour
 * and only names the set. It falls back to the shared unit-of-work factory when none is passed.
 */
using System;
using DevExpress.Mvvm.POCO;
using FakturaData;

using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;

namespace Desktop2.ViewModels
{
    public class OsobaWypelniajacaVATCollectionViewModel : CollectionViewModel<OsobaWypelniajacaVAT, Int32, IFakturaDBContextUnitOfWork>
    {
        public static OsobaWypelniajacaVATCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new OsobaWypelniajacaVATCollectionViewModel(unitOfWorkFactory));
        }

        protected OsobaWypelniajacaVATCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.OsobyWypelniajaceVAT)
        {

        }
    }
}
