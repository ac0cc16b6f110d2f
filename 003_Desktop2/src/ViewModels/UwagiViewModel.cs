/*
 * Edits a single document remark from the UwagiDokumentow set and uses its UwagiText as the
 * display text. Create goes through ViewModelSource, and a null factory falls back to
 * UnitOfWorkSource's default.
 */
using Desktop2.Common.ViewModel;
using FakturaData;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Common.DataModel;
using DevExpress.Mvvm.POCO;

namespace Desktop2.ViewModels
{
    public class UwagiViewModel : SingleObjectViewModel<Uwagi, int, IFakturaDBContextUnitOfWork>
    {
        public static UwagiViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new UwagiViewModel(unitOfWorkFactory));
        }
        protected UwagiViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.UwagiDokumentow, x => x.UwagiText)
        {
        }
    }
}
