/*
 * Edits one feature value and offers the list of product features to pick from.
 */
using DevExpress.Mvvm.POCO;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Helpers;
using FakturaData;
using DevExpress.Mvvm;
using System.Linq.Expressions;

namespace Desktop2.ViewModels;

public class WartoscCechyViewModel : SingleObjectViewModel<WartoscCechy, int, IFakturaDBContextUnitOfWork>
{
    public static WartoscCechyViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
    {
        return ViewModelSource.Create(() => new WartoscCechyViewModel(unitOfWorkFactory));
    }
    /// <summary>
    /// A null factory uses UnitOfWorkSource's default, and the base gets the WartosciCechy set and
    /// the Name selector.
    /// </summary>
    protected WartoscCechyViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.WartosciCechy, x => x.Name) { }
    /// <summary>
    /// The lookup is built through the base from the CechyTowarow set, keyed by this property's own
    /// expression.
    /// </summary>
    public IEntitiesViewModel<CechaTowaru> LookUpCechyTowarow { get { return GetLookUpEntitiesViewModel((WartoscCechyViewModel x) => x.LookUpCechyTowarow, (IFakturaDBContextUnitOfWork x) => x.CechyTowarow); } }
}
