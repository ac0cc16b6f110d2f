/*
 * Edits a single TypZobowiazania record from the TypyZobowiazania set through the generic
 * single-object base class. It passes Name as the second selector. A null factory falls back to
 * UnitOfWorkSource.GetUnitOfWorkFactory().
 */
using DevExpress.Mvvm.POCO;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;

namespace Desktop2.ViewModels
{
    /// <summary>Podgląd.</summary>
    public class TypZobowiazaniaViewModel : SingleObjectViewModel<TypZobowiazania, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>Metoda wytwórcza.</summary>
        /// <param name="unitOfWorkFactory">Źródło bazy dancyh.</param>
        /// <returns>Widok modelu.</returns>
        public static TypZobowiazaniaViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            // The instance comes from DevExpress POCO generation, which is why construction goes
            // through this method and not the protected constructor.
            return ViewModelSource.Create(() => new TypZobowiazaniaViewModel(unitOfWorkFactory));
        }

        /// <summary>Konstruktor.</summary>
        /// <param name="unitOfWorkFactory">Źródło bazy dancyh.</param>
        protected TypZobowiazaniaViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.TypyZobowiazania, x => x.Name)
        {
        }
    }
}
