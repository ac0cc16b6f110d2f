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
    /// Represents the view model for a single 'Kraj' entity. This is a POCO class.
    /// </summary>
    public class KrajViewModel : SingleObjectViewModel<Kraj, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Represents the view model for a single 'Kraj' entity. This is a POCO class.
        /// </summary>
        /// <param name="unitOfWorkFactory">DxMvvmUnitOfWorkFactory implementation which provides the services required by this object.</param>
        /// <returns>An <see cref="KrajViewModel"/> instance injected with required services.</returns>
        public static KrajViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null)
        {
            // Instances must come from Create, not new, so that ViewModelSource can generate the
            // descendant with notifications and commands. Without a factory argument, the default
            // from UnitOfWorkSource is used.
            return ViewModelSource.Create(() => new KrajViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// Represents the view model for a single 'Kraj' entity. This is a POCO class.
        /// </summary>
        /// <param name="unitOfWorkFactory">DxMvvmUnitOfWorkFactory implementation which provides the services required by this object.</param>
        protected KrajViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Kraje, x => x.Name)
        {
        }

        /// <summary>
        /// Represents the master-detail scenario for 'Podatnicy' with the 'KrajID' foreign key property.
        /// This property can be used in DevExpress GridControl.
        /// </summary>
        public CollectionViewModel<Podatnik, int, IFakturaDBContextUnitOfWork> KrajPodatnicyDetails { get { return GetDetailsCollectionViewModel(x => x.KrajPodatnicyDetails, x => x.Podatnicy, x => x.KrajID, (x, key) => x.KrajID = key); } }
    }
}
