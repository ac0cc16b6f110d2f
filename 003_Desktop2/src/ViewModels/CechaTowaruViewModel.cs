/*
 * Edits one CechaTowaru entity from the CechyTowarow set, and exposes two detail views tied to it.
 * One adds or removes the Towar items linked through the Towary navigation. The other is a
 * WartoscCechy collection filtered by CechaTowaruID, whose new rows receive the parent key.
 */
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;
using System.Linq.Expressions;

namespace Desktop2.ViewModels
{
    public class CechaTowaruViewModel : SingleObjectViewModel<CechaTowaru, int, IFakturaDBContextUnitOfWork>
    {
        public static CechaTowaruViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new CechaTowaruViewModel(unitOfWorkFactory));
        }
        protected CechaTowaruViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) : 
            base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.CechyTowarow, x => x.Name)
        {
        }

        protected override void RefreshLookUpCollections(bool raisePropertyChanged)
        {
            base.RefreshLookUpCollections(raisePropertyChanged);
            // The detail view model is rebuilt after every lookup refresh, so it always wraps the
            // entity that is currently loaded rather than an earlier instance.
            TowaryDetailEntities = this.CreateAddRemoveDetailEntitiesViewModel(x => x.Towary, x => x.Towary);
        }

        public virtual AddRemoveDetailEntitiesViewModel<CechaTowaru, int, Towar, int, IFakturaDBContextUnitOfWork> TowaryDetailEntities
        {
            get;
            protected set;
        }

        /// <summary>
        /// The key selector x.CechaTowaruID filters the values to this entity, and the last lambda
        /// writes the parent key into a value added in the detail view.
        /// </summary>
        public CollectionViewModel<WartoscCechy, int, IFakturaDBContextUnitOfWork> CechaTowaruWartosciCechyDetails => GetDetailsCollectionViewModel(x => x.CechaTowaruWartosciCechyDetails, x => x.WartosciCechy, x => x.CechaTowaruID, (x, key) => x.CechaTowaruID = key);
    }
}
