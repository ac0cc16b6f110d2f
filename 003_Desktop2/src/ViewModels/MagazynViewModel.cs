/*
 * Edits one warehouse record loaded from the Magazyny set and passes Name to the base class as its
 * display property. It also exposes a nested collection of the documents that belong to this
 * warehouse.
 */
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm.POCO;
using FakturaData;
using System.Linq.Expressions;

namespace Desktop2.ViewModels
{
    public class MagazynViewModel : SingleObjectViewModel<Magazyn, int, IFakturaDBContextUnitOfWork>
    {
        public static MagazynViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new MagazynViewModel(unitOfWorkFactory));
        }
        protected MagazynViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Magazyny, x => x.Name) { }

        public CollectionViewModel<Dokument, int, IFakturaDBContextUnitOfWork> MagazynDokumentyDetails
        {
            get
            {
                // The details collection is cached under MagazynDokumentyDetails and filtered to
                // the Dokumenty rows whose MagazynID matches this warehouse's key. The last lambda
                // stamps that key on each document created from the collection.
                return GetDetailsCollectionViewModel(x => x.MagazynDokumentyDetails, x => x.Dokumenty, x => x.MagazynID, (x, key) => { x.MagazynID = key; });
            }
        }
    }

}
