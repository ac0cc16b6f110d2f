/*
 * Provides list and single-record view models for FakturaData.GrupaTowarow, both reading the
 * GrupyTowarow repository of an IFakturaDBContextUnitOfWork; the single-record model also exposes
 * the Towar entities assigned to the group through GrupaTowarowID.
 */
using Desktop2.FakturaDBContextDataModel;
using System.Linq.Expressions;
using Desktop2.Common.ViewModel;
using Desktop2.Common.DataModel;

namespace Desktop2.ViewModels
{
    public class GrupaTowarowCollectionViewModel : CollectionViewModel<FakturaData.GrupaTowarow, int, IFakturaDBContextUnitOfWork>
    {
        public static GrupaTowarowCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            // ViewModelSource.Create is the only way in, since the constructor is protected; it
            // returns the DevExpress POCO runtime subclass.
            return DevExpress.Mvvm.POCO.ViewModelSource.Create(() => new GrupaTowarowCollectionViewModel(unitOfWorkFactory));
        }

        protected GrupaTowarowCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.GrupyTowarow)
        {
        }
    }

    public class GrupaTowarowViewModel : SingleObjectViewModel<FakturaData.GrupaTowarow, int, IFakturaDBContextUnitOfWork>
    {
        public static GrupaTowarowViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return DevExpress.Mvvm.POCO.ViewModelSource.Create(() => new GrupaTowarowViewModel(unitOfWorkFactory));
        }

        protected GrupaTowarowViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.GrupyTowarow, x => x.Name)
        {
        }

        public CollectionViewModel<FakturaData.Towar, int, IFakturaDBContextUnitOfWork> GrupaTowarowTowaryDetails
        {
            // Lists Towary whose GrupaTowarowID matches this group's key, and the setter lambda
            // stamps that key onto any Towar added through the list.
            get { return GetDetailsCollectionViewModel(x => x.GrupaTowarowTowaryDetails, x => x.Towary, x => x.GrupaTowarowID, (x, key) => x.GrupaTowarowID = key); }
        }
    }
}
