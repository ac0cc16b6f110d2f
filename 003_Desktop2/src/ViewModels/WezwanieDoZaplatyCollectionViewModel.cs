/*
 * Lists payment demands from the WezwaniaDoZaplaty set, and Create wraps construction in a
 * DevExpress POCO proxy.
 */
using DevExpress.Mvvm.POCO;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;
using System.Linq.Expressions;

namespace Desktop2.ViewModels;

public class WezwanieDoZaplatyCollectionViewModel : CollectionViewModel<WezwanieDoZaplaty, int, IFakturaDBContextUnitOfWork>
{
    public static WezwanieDoZaplatyCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
    {
        return ViewModelSource.Create(() => new WezwanieDoZaplatyCollectionViewModel(unitOfWorkFactory));
    }
    /// <summary>
    /// Passing no factory uses UnitOfWorkSource.GetUnitOfWorkFactory(), and the selector tells the
    /// base which set to show.
    /// </summary>
    protected WezwanieDoZaplatyCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.WezwaniaDoZaplaty) { }
}
