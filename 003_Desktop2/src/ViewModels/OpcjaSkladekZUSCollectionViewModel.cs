/*
 * Grid view model over the OpcjeSkladekZUS set. It adds nothing to the generic collection
 * behaviour beyond choosing that set.
 */
using System;
using DevExpress.Mvvm.POCO;
using FakturaData;

using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;


namespace Desktop2.ViewModels
{
    public class OpcjaSkladekZUSCollectionViewModel : CollectionViewModel<OpcjaSkladekZUS, Int32, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Creation goes through ViewModelSource, so callers get the DevExpress POCO proxy rather
        /// than a bare instance.
        /// </summary>
        public static OpcjaSkladekZUSCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new OpcjaSkladekZUSCollectionViewModel(unitOfWorkFactory));
        }

        protected OpcjaSkladekZUSCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.OpcjeSkladekZUS)
        {

        }
    }
}
