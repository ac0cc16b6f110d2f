using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;
using System.Linq;

namespace Desktop2.ViewModels;

public class WalutaCollectionViewModel : CollectionViewModel<Waluta, int, IFakturaDBContextUnitOfWork>
{
    protected override void OnInitializeInRuntime()
    {
        base.OnInitializeInRuntime();
        // Any "SlownikiZmienione" string message reloads this list, so dictionary changes made on
        // other screens show up here.
        Messenger.Default.Register<string>(this, "SlownikiZmienione", x => { this.Refresh(); });
    }


    /// <summary>
    /// Replaces every currency with the SlownikiDomyslne.Waluty entries. Removals and additions go
    /// through one unit of work and are saved by a single SaveChanges.
    /// </summary>
    public int WykonajResetDoDomyslnych()
    {
        IFakturaDBContextUnitOfWork unitOfWork = CreateUnitOfWork();
        // ToList takes a snapshot first, so the loop does not enumerate the set it is removing
        // from.
        foreach (Waluta item in unitOfWork.Waluty.ToList())
        {
            unitOfWork.Waluty.Remove(item);
        }

        foreach ((string Name, string Culture) item in SlownikiDomyslne.Waluty)
        {
            string name = item.Name;
            string culture = item.Culture;
            unitOfWork.Waluty.Add(new Waluta() { Name = name, CultureInfo = culture });
        }

        unitOfWork.SaveChanges();
        return 0;
    }

    public static WalutaCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
    {
        return ViewModelSource.Create(() => new WalutaCollectionViewModel(unitOfWorkFactory));
    }
    protected WalutaCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Waluty) { }
}
