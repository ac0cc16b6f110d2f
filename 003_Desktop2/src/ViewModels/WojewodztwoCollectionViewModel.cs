/*
 * Lists all Wojewodztwo records from the Wojewodztwa repository, using the generic
 * CollectionViewModel for loading and editing. It adds nothing beyond the factory setup.
 */
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using FakturaData;
using Desktop2;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using System.Windows;

namespace Desktop2.ViewModels
{
    public class WojewodztwoCollectionViewModel : CollectionViewModel<
        Wojewodztwo, int, IFakturaDBContextUnitOfWork>
    {
        public static WojewodztwoCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            // ViewModelSource.Create builds the POCO proxy that the DevExpress MVVM framework
            // expects instead of a plain instance.
            return ViewModelSource.Create(() => new WojewodztwoCollectionViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// A null factory falls back to the default one from UnitOfWorkSource.
        /// </summary>
        protected WojewodztwoCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Wojewodztwa) { }

    }
}
