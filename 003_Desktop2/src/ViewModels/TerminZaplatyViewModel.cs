/*
 * Edits one payment term from TerminyZaplaty, using Name as its display text, and exposes the
 * documents that use that term as a details collection.
 */
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using FakturaData;

namespace Desktop2.ViewModels
{
    public class TerminZaplatyViewModel : SingleObjectViewModel<TerminZaplaty, int, IFakturaDBContextUnitOfWork>
    {
        
        public static TerminZaplatyViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new TerminZaplatyViewModel(unitOfWorkFactory));
        }

        protected TerminZaplatyViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.TerminyZaplaty, x=>x.Name)
        {
               
        } 

        public CollectionViewModel<Dokument, int, IFakturaDBContextUnitOfWork> TerminZaplatyDokumentyDetails
        {
            // The details list shows Dokumenty whose TerminZaplatyID equals this term's key. The
            // last lambda writes that key onto documents created from the details list, which
            // links them to this term.
            get { return GetDetailsCollectionViewModel(x => x.TerminZaplatyDokumentyDetails, x=>x.Dokumenty, x=>x.TerminZaplatyID, (x, key)=>x.TerminZaplatyID = key); }
        }
        
    }
}
