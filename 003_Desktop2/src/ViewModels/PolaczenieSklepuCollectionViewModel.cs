/*
 * Lists PolaczenieSklepu entities keyed by int from the PolaczeniaSklepow set of the unit of work,
 * built through ViewModelSource so the POCO runtime can add notifications and commands.
 */
using Desktop2.Common.ViewModel;
using FakturaData;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Common.DataModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using System.Linq.Expressions;

namespace Desktop2.ViewModels
{
    [POCOViewModel]
	public class PolaczenieSklepuCollectionViewModel : CollectionViewModel<PolaczenieSklepu, int, FakturaDBContextDataModel.IFakturaDBContextUnitOfWork>
	{
        public static PolaczenieSklepuCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new PolaczenieSklepuCollectionViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// A null factory falls back to UnitOfWorkSource.GetUnitOfWorkFactory(), so callers may
        /// omit it.
        /// </summary>
        protected PolaczenieSklepuCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.PolaczeniaSklepow)
        {
        }
    }
}
