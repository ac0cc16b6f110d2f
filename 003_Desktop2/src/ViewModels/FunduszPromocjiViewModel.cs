/*
 * Provides a list view model and a single-record view model for FakturaData.FunduszPromocji, both
 * backed by the FunduszePromocji repository of an IFakturaDBContextUnitOfWork; the single-record
 * model also exposes the PozycjaDokumentu rows linked to it by FunduszPromocjiID.
 */
using Desktop2.FakturaDBContextDataModel;
using System.Linq.Expressions;
using Desktop2.Common.ViewModel;
using Desktop2.Common.DataModel;

namespace Desktop2.ViewModels
{
    public class FunduszPromocjiCollectionViewModel : CollectionViewModel<FakturaData.FunduszPromocji, int, IFakturaDBContextUnitOfWork>
    {
        public static FunduszPromocjiCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            // The constructor is protected, so callers go through ViewModelSource.Create, which
            // builds the DevExpress POCO runtime subclass.
            return DevExpress.Mvvm.POCO.ViewModelSource.Create(() => new FunduszPromocjiCollectionViewModel(unitOfWorkFactory));
        }

        protected FunduszPromocjiCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.FunduszePromocji)
        {
        }
    }

    public class FunduszPromocjiViewModel : SingleObjectViewModel<FakturaData.FunduszPromocji, int, IFakturaDBContextUnitOfWork>
    {
        public static FunduszPromocjiViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return DevExpress.Mvvm.POCO.ViewModelSource.Create(() => new FunduszPromocjiViewModel(unitOfWorkFactory));
        }

        protected FunduszPromocjiViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.FunduszePromocji, x => x.Name)
        {
        }

        public CollectionViewModel<FakturaData.PozycjaDokumentu, int, IFakturaDBContextUnitOfWork> FunduszPromocjiPozycjeDokumentuDetails
        {
            // Rows come from PozycjeDokumentu filtered on FunduszPromocjiID; the last lambda
            // writes this record's key into that field, tying new rows to it.
            get { return GetDetailsCollectionViewModel(x => x.FunduszPromocjiPozycjeDokumentuDetails, x => x.PozycjeDokumentu, x => x.FunduszPromocjiID, (x, key) => x.FunduszPromocjiID = key); }
        }
    }
}
