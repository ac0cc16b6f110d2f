/*
 * Lists DeklaracjaVIUD records from the DeklaracjeVIUD set through the shared CollectionViewModel
 * base, using the factory passed to Create or, when that is null, the one from UnitOfWorkSource.
 */
using DevExpress.Mvvm.POCO;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;

namespace Desktop2.ViewModels
{
	public class DeklaracjaVIUDCollectionViewModel : CollectionViewModel<DeklaracjaVIUD, int, IFakturaDBContextUnitOfWork>
	{
		public static DeklaracjaVIUDCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
		{
			return ViewModelSource.Create(() => new DeklaracjaVIUDCollectionViewModel(unitOfWorkFactory));
		}

		protected DeklaracjaVIUDCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
			: base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.DeklaracjeVIUD)
		{
		}
	}
}
