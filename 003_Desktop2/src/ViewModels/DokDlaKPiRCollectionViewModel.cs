/*
 * Shows the full Dokumenty set through the shared collection base class, with no filter and no
 * extra state of its own. It can only be built through Create, which wraps the constructor in
 * ViewModelSource, and a missing unit-of-work factory is replaced by the default one from
 * UnitOfWorkSource.
 */
using DevExpress.Mvvm.POCO;
using Desktop2.Common.ViewModel;
using Desktop2.Common.DataModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;
using System.Collections.ObjectModel;
using System.Linq.Expressions;

namespace Desktop2.ViewModels
{
    /// <summary>
    /// ViewModel for DokDlaKPiR Collection
    /// </summary>
    public class DokDlaKPiRCollectionViewModel : CollectionViewModel<Dokument, int, IFakturaDBContextUnitOfWork>
    {
        public static DokDlaKPiRCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new DokDlaKPiRCollectionViewModel(unitOfWorkFactory));
        }
        protected DokDlaKPiRCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) : base(unitOfWorkFactory ??
                UnitOfWorkSource.GetUnitOfWorkFactory(), (x) => x.Dokumenty)
        {
        }
    }
}
