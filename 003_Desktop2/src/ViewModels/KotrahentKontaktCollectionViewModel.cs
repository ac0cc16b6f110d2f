/*
 * Presents the KotrahentKontakty set of KotrahentKontakt entities, keyed by int, as a list view
 * model on CollectionViewModel. Create goes through ViewModelSource to get the POCO proxy, and
 * uses the UnitOfWorkSource factory when none is supplied.
 */
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;
using Desktop2.Common.DataModel;

namespace Desktop2.ViewModels
{
    public class KotrahentKontaktCollectionViewModel : CollectionViewModel<KotrahentKontakt, int, IFakturaDBContextUnitOfWork>
    {
        public static KotrahentKontaktCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null)
        {
            return DevExpress.Mvvm.POCO.ViewModelSource.Create<KotrahentKontaktCollectionViewModel>(() => new KotrahentKontaktCollectionViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// Protected so that instances come from Create and are therefore POCO proxies.
        /// </summary>
        protected KotrahentKontaktCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null) : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.KotrahentKontakty)
        {
        }
    }
}
