/*
 * Presents the GrupyKotrahentow set of KotrahentGrupa entities, keyed by int, as a list view model
 * on the shared CollectionViewModel base. Create builds it through ViewModelSource so the
 * DevExpress POCO proxy is used, and falls back to the factory from UnitOfWorkSource when none is
 * given.
 */
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;
using Desktop2.Common.DataModel;

namespace Desktop2.ViewModels
{
    public class KotrahentGrupaCollectionViewModel : CollectionViewModel<KotrahentGrupa, int, IFakturaDBContextUnitOfWork>
    {
        public static KotrahentGrupaCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null)
        {
            return DevExpress.Mvvm.POCO.ViewModelSource.Create<KotrahentGrupaCollectionViewModel>(() => new KotrahentGrupaCollectionViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// Protected so that instances come from Create and are therefore POCO proxies.
        /// </summary>
        protected KotrahentGrupaCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.GrupyKotrahentow)
        {
        }
    }
}
