/*
 * Provides a view model for one SzablonEmail record, keyed by int, from the FakturaDBContext unit
 * of work. It follows the same creation path as the collection view model: Create hands
 * construction to ViewModelSource, and the constructor gives the SingleObjectViewModel base a
 * factory, the SzablonyEmail selector and a Temat selector.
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
    public class SzablonEmailViewModel : SingleObjectViewModel<SzablonEmail, int, IFakturaDBContextUnitOfWork>
    {
		public static SzablonEmailViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
		{
			// The protected constructor is reached only through this generated POCO subclass.
			return ViewModelSource.Create(() => new SzablonEmailViewModel(unitOfWorkFactory));
		}

        protected SzablonEmailViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base (unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.SzablonyEmail, x => x.Temat)
        {
        }
    }
}
