/*
 * Lists the UmowaKupnaSprzedazy records from the UmowyKupnaSprzedazy set through the generic
 * collection base class. When no unit-of-work factory is given, it uses the one from
 * UnitOfWorkSource.GetUnitOfWorkFactory().
 */
using DevExpress.Mvvm.POCO;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;

namespace Desktop2.ViewModels
{
    /// <summary>Lista.</summary>
    public class UmowaKupnaSprzedazyCollectionViewModel : CollectionViewModel<UmowaKupnaSprzedazy, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>Metoda wytwórcza.</summary>
        /// <param name="unitOfWorkFactory">Źródło bazy dancyh.</param>
        /// <returns>Widok modelu.</returns>
        public static UmowaKupnaSprzedazyCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            // ViewModelSource.Create makes a DevExpress POCO-generated instance, so this factory
            // method is the entry point rather than the protected constructor.
            return ViewModelSource.Create(() => new UmowaKupnaSprzedazyCollectionViewModel(unitOfWorkFactory));
        }

        /// <summary>Konstruktor.</summary>
        /// <param name="unitOfWorkFactory">Źródło bazy dancyh.</param>
        protected UmowaKupnaSprzedazyCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.UmowyKupnaSprzedazy)
        {
        }
    }
}
