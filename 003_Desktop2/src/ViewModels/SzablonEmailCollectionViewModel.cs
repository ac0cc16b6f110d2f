/*
 * Wraps the SzablonyEmail set of the FakturaDBContext unit of work, keyed by int, in a collection
 * view model. Callers go through the static Create method, which hands construction to DevExpress
 * ViewModelSource; the constructor passes a unit-of-work factory and the set selector to the
 * CollectionViewModel base.
 */
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using DevExpress.Mvvm.DataAnnotations;
using FakturaData;
using Desktop2.Properties;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Common.DataModel;

namespace Desktop2.ViewModels
{
    public class SzablonEmailCollectionViewModel : CollectionViewModel<SzablonEmail, int, IFakturaDBContextUnitOfWork>
    {
		public static SzablonEmailCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
		{
			// ViewModelSource builds a runtime POCO subclass of this type, which is why the
			// constructor is protected and only called here.
			return ViewModelSource.Create(() => new SzablonEmailCollectionViewModel(unitOfWorkFactory));
		}

        protected SzablonEmailCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base (unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.SzablonyEmail)
        {
        }
    }
}
