/*
 * Edits one Wojewodztwo record through SingleObjectViewModel, with Name handed to the base as the
 * display selector. It also exposes the Podatnik records that belong to it as a details
 * collection.
 */
using DevExpress.Mvvm.POCO;
using FakturaData;
using Desktop2;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Reports;
using System.Windows;

namespace Desktop2.ViewModels
{
    public class WojewodztwoViewModel : SingleObjectViewModel<Wojewodztwo, int, IFakturaDBContextUnitOfWork>
    {
        public static WojewodztwoViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new WojewodztwoViewModel(unitOfWorkFactory));
        }

        protected WojewodztwoViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Wojewodztwa, x => x.Name) { }

        /// <summary>
        /// Shows only Podatnicy whose WojewodztwoID equals this record's key. The setter lambda
        /// stamps that key onto Podatnik rows added in the details view, so they stay linked to
        /// this record.
        /// </summary>
        public CollectionViewModel<Podatnik, int, IFakturaDBContextUnitOfWork> WojewodztwoPodatnicyDetails { get { return GetDetailsCollectionViewModel(x => x.WojewodztwoPodatnicyDetails, x => x.Podatnicy, 
            x => x.WojewodztwoID, (x, key) => x.WojewodztwoID = key); } }
    }
}
