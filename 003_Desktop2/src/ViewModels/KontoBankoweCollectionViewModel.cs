/*
 * Lists bank accounts through the generic collection base, bound to the KontaBankowe set of the
 * unit of work.
 */
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm.POCO;
using FakturaData;
namespace Desktop2.ViewModels
{
    public class KontoBankoweCollectionViewModel : CollectionViewModel<KontoBankowe, int, IFakturaDBContextUnitOfWork>
    {
        public static KontoBankoweCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new KontoBankoweCollectionViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// Without a factory argument, the default one from UnitOfWorkSource is used. Create goes
        /// through ViewModelSource, so it returns the generated POCO subtype rather than this class
        /// directly.
        /// </summary>
        protected KontoBankoweCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.KontaBankowe)
        {
        }
    }
}
