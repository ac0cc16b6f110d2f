/*
 * Builds the collection view model for the KPiR ledger on top of the event collection view model,
 * and runs FktSyncService.SyncFolderIfFktMode while it is being constructed. A failure of that
 * call is ignored. Also declares a row type that holds a name, an amount for the chosen range and
 * a running amount.
 */
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Common.DataModel;
using DevExpress.Data;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;

namespace Desktop2.ViewModels
{
    public class KPiRCollectionViewModel : ZdarzenieCollectionViewModel
    {
        public static KPiRCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            // ViewModelSource.Create builds the DevExpress POCO subclass, so callers reach the
            // protected constructor through this factory.
            return ViewModelSource.Create(() => new KPiRCollectionViewModel(unitOfWorkFactory));
        }
        protected KPiRCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) : base(unitOfWorkFactory)
        {
            // Every exception from the sync is swallowed, so a sync failure never stops the view
            // model from being built.
            try { Desktop2.Importing.FktSyncService.SyncFolderIfFktMode(CreateUnitOfWork(), false); } catch { }
        }
    }

    public class SumowanieKPiRWiersz
    {
        public string Nazwa { get; set; }
        public decimal KwotaZakres { get; set; }
        public decimal KwotaNarastajaco { get; set; }
    }
}
