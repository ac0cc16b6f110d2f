/*
 * Lists DodatkowyTekst records from the DodatkoweTeksty set through the shared CollectionViewModel
 * base; a null factory falls back to UnitOfWorkSource, and Create builds the instance through
 * DevExpress ViewModelSource instead of the protected constructor.
 */
using DevExpress.Mvvm.POCO;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;

namespace Desktop2.ViewModels
{
	public class DodatkoweTekstyCollectionViewModel : CollectionViewModel<DodatkowyTekst, int, IFakturaDBContextUnitOfWork>
	{
		public static DodatkoweTekstyCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
		{
			return ViewModelSource.Create(() => new DodatkoweTekstyCollectionViewModel(unitOfWorkFactory));
		}

		protected DodatkoweTekstyCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
			: base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.DodatkoweTeksty)
		{
		}
	}
}
