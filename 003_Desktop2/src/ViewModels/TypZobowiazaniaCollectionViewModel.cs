/*
 * Lists the TypZobowiazania records from the unit of work's TypyZobowiazania set. The generic
 * collection base class does the work and is given that set's selector. When no factory is passed,
 * the constructor falls back to UnitOfWorkSource.GetUnitOfWorkFactory().
 */
using DevExpress.Mvvm.POCO;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;

namespace Desktop2.ViewModels
{
    /// <summary>Lista.</summary>
    public class TypZobowiazaniaCollectionViewModel : CollectionViewModel<TypZobowiazania, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>Metoda wytwórcza.</summary>
        /// <param name="unitOfWorkFactory">Źródło bazy dancyh.</param>
        /// <returns>Widok modelu.</returns>
        public static TypZobowiazaniaCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            // ViewModelSource.Create builds the instance through DevExpress POCO generation, so
            // callers use this method and the constructor stays protected.
            return ViewModelSource.Create(() => new TypZobowiazaniaCollectionViewModel(unitOfWorkFactory));
        }

        /// <summary>Konstruktor.</summary>
        /// <param name="unitOfWorkFactory">Źródło bazy dancyh.</param>
        protected TypZobowiazaniaCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.TypyZobowiazania)
        {
        }
    }
}
