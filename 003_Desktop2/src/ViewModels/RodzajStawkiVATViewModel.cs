/*
 * Edit form for one VAT-rate kind, loaded from the RodzajeStawekVAT set and titled by its Name. It
 * also gives a detail grid of the StawkaVAT rows that belong to this kind. A null factory falls
 * back to the default unit-of-work source.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;

namespace Desktop2.ViewModels;

public class RodzajStawkiVATViewModel
    : SingleObjectViewModel<RodzajStawkiVAT, int, IFakturaDBContextUnitOfWork>
{
    public static RodzajStawkiVATViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null)
    {
        return ViewModelSource.Create(() => new RodzajStawkiVATViewModel(unitOfWorkFactory));
    }

    protected RodzajStawkiVATViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null)
        : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.RodzajeStawekVAT, x => x.Name) { }

    #region Collections
    /// <summary>
    /// Child rows are those whose RodzajStawkiVATID matches this entity's key, and new rows get
    /// that key through the setter lambda.
    /// </summary>
    public CollectionViewModel<StawkaVAT, int, IFakturaDBContextUnitOfWork> RodzajStawkiVATStawkiVATDetails
    {
        get
        {
            return GetDetailsCollectionViewModel<RodzajStawkiVATViewModel, StawkaVAT, int, int>(x => x.RodzajStawkiVATStawkiVATDetails, x => x.StawkiVAT, x => x.RodzajStawkiVATID, (x, key) => x.RodzajStawkiVATID = key);
        }
    }
    #endregion
}
