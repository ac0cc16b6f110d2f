/*
 * Edits a single DodatkowyTekst record from the DodatkoweTeksty set and adds nothing to
 * SingleObjectViewModel beyond Create, which builds it through DevExpress ViewModelSource, and the
 * fallback to UnitOfWorkSource when no factory is given.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;
using Desktop2.Properties;

namespace Desktop2.ViewModels
{	
	public class DodatkowyTekstViewModel : SingleObjectViewModel<DodatkowyTekst, int, IFakturaDBContextUnitOfWork>
	{
		public static DodatkowyTekstViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
		{
			return ViewModelSource.Create(() => new DodatkowyTekstViewModel(unitOfWorkFactory));
		}

		protected DodatkowyTekstViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
			: base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.DodatkoweTeksty, x => x.Text)
		{
		}
	}
}
