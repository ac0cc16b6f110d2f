/*
 * Lists currencies and can reset them to the built-in defaults. The list reloads whenever a
 * "SlownikiZmienione" message arrives. WykonajResetDoDomyslnych returns how many currencies
 * survived because documents still point at them.
 */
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
        // Any string message sent with this token triggers a reload, and the string itself is
        // ignored.
        Messenger.Default.Register<string>(this, "SlownikiZmienione", x => { this.Refresh(); });
    }


    /// <summary>
    /// Replaces every unused currency with the SlownikiDomyslne.Waluty entries (used ones are kept
    /// and counted as skipped). Removals and additions go through one unit of work and are saved
    /// by a single SaveChanges.
    /// </summary>
    public int WykonajResetDoDomyslnych()
    {
        IFakturaDBContextUnitOfWork unitOfWork = CreateUnitOfWork();
        var zachowane = new System.Collections.Generic.List<string>();
        // A materialized copy is iterated, so entities can be removed from the set inside the
        // loop.
        foreach (Waluta item in unitOfWork.Waluty.ToList())
        {
            int id = item.WalutaID;
            if (unitOfWork.Dokumenty.Any(x => x.WalutaID == id))
                zachowane.Add(item.Name);
            else
                unitOfWork.Waluty.Remove(item);
        }

        foreach ((string Name, string Culture) item in SlownikiDomyslne.Waluty)
        {
            string name = item.Name;
            string culture = item.Culture;
            // Kept currencies are matched by exact name. If a used currency has the same name as a
            // default, the default is skipped, so no duplicate is added. A used currency absent
            // from the defaults also stays. With 2 used out of 5 existing currencies, the method
            // returns 2.
            if (zachowane.Contains(name))
                continue;
            unitOfWork.Waluty.Add(new Waluta() { Name = name, CultureInfo = culture });
        }

        unitOfWork.SaveChanges();
        return zachowane.Count;
    }

    public static WalutaCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
    {
        return ViewModelSource.Create(() => new WalutaCollectionViewModel(unitOfWorkFactory));
    }
    protected WalutaCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Waluty) { }
}
