/*
 * Edits a single currency. The static Create wraps construction in a DevExpress POCO proxy, and
 * the base receives the Waluty set and the Name selector.
 */
using DevExpress.Mvvm.POCO;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Helpers;
using FakturaData;
using DevExpress.Mvvm;

namespace Desktop2.ViewModels;

public class WalutaViewModel : SingleObjectViewModel<Waluta, int, IFakturaDBContextUnitOfWork>
{
    public static WalutaViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
    {
        return ViewModelSource.Create(() => new WalutaViewModel(unitOfWorkFactory));
    }
    /// <summary>
    /// A null factory falls back to the default unit-of-work source.
    /// </summary>
    protected WalutaViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Waluty, x => x.Name) { }
}
