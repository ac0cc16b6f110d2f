namespace Desktop2.ViewModels
{
    using Desktop2.Common.DataModel;
    using Desktop2.FakturaDBContextDataModel;
    using System.Linq.Expressions;
    using DevExpress.Mvvm;
    using DevExpress.Mvvm.POCO;
    using Desktop2.Common.ViewModel;
    using FakturaData;

    /// <summary>
    /// Represents the POCO view model for collections of the 'Kraj' entity. This is a POCO class.
    ///
    /// It exposes an 'Entities' property which provides items per page and performs automatic refresh on run-time property changes, based on the POCO convention.
    /// In addition it exposes 'Current', 'Selected' and 'Focused' properties to support the Master-Detail scenario.
    /// </summary>
    public class KrajCollectionViewModel : CollectionViewModel<Kraj, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Represents the POCO view model for collections of the 'Kraj' entity. This is a POCO class.
        ///
        /// It exposes an 'Entities' property which provides items per page and performs automatic refresh on run-time property changes, based on the POCO convention.
        /// In addition it exposes 'Current', 'Selected' and 'Focused' properties to support the Master-Detail scenario.
        /// </summary>
        /// <param name="unitOfWorkFactory">DxMvvmUnitOfWorkFactory implementation which provides the services required by this object.</param>
        /// <returns>A <see cref="KrajCollectionViewModel"/> instance injected with required services.</returns>
        public static KrajCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null)
        {
            // Instances must come from Create, not the constructor. ViewModelSource.Create builds
            // a runtime descendant that adds the property change notifications and commands the
            // POCO convention relies on; an object made with new lacks them. When no factory is
            // passed, the default one from UnitOfWorkSource is used, so tests can inject their
            // own.
            return ViewModelSource.Create(() => new KrajCollectionViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// Represents the POCO view model for collections of the 'Kraj' entity. This is a POCO class.
        ///
        /// It exposes an 'Entities' property which provides items per page and performs automatic refresh on run-time property changes, based on the POCO convention.
        /// In addition it exposes 'Current', 'Selected' and 'Focused' properties to support the Master-Detail scenario.
        /// </summary>
        /// <param name="unitOfWorkFactory">DxMvvmUnitOfWorkFactory implementation which provides the services required by this object.</param>
        protected KrajCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Kraje)
        {
        }
    }
}
