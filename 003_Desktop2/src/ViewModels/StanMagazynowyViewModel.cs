/*
 * Single-entity view model for one StanMagazynowy record. It adds two lookup collections, Magazyny
 * and Towary, that the base class supplies for choosing related entities.
 */
using DevExpress.Mvvm.POCO;
using FakturaData;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;

namespace Desktop2.ViewModels;
public class StanMagazynowyViewModel : SingleObjectViewModel<StanMagazynowy, int, IFakturaDBContextUnitOfWork>
{
    public static StanMagazynowyViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
    {
        return ViewModelSource.Create(() => new StanMagazynowyViewModel(unitOfWorkFactory));
    }

    /// <summary>
    /// Unlike SposobRozliczeniaViewModel, the base receives StanMagazynowyID here rather than a
    /// name property.
    /// </summary>
    protected StanMagazynowyViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.StanyMagazynowe, x => x.StanMagazynowyID)
    {
    }

    /// <summary>
    /// The getter asks the base for the lookup each time it runs. The first lambda names this
    /// property, and the second selects the Magazyny repository.
    /// </summary>
    public IEntitiesViewModel<Magazyn> LookUpMagazyny
    {
        get { return GetLookUpEntitiesViewModel<StanMagazynowyViewModel, Magazyn, int>(x => x.LookUpMagazyny, x => x.Magazyny); }
    }

    /// <summary>
    /// Same pattern for the Towar lookup, taken from the Towary repository.
    /// </summary>
    public IEntitiesViewModel<Towar> LookUpTowary
    {
        get { return GetLookUpEntitiesViewModel<StanMagazynowyViewModel, Towar, int>(x => x.LookUpTowary, x => x.Towary); }
    }
}
