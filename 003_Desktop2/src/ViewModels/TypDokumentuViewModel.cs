/*
 * Edits a single TypDokumentu from the TypyDokumentow set, resolving a missing factory through
 * UnitOfWorkSource, and exposes the Dokument rows linked to it as a details collection.
 */
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm.POCO;
using FakturaData;
using System.IO;
using System.Timers;
using System.Windows;
using System.Windows.Controls;


namespace Desktop2.ViewModels
{
    public class TypDokumentuViewModel : SingleObjectViewModel<TypDokumentu, int, IFakturaDBContextUnitOfWork>
    {
        public static TypDokumentuViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new TypDokumentuViewModel(unitOfWorkFactory));
        }

        protected TypDokumentuViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.TypyDokumentow, x => x.Name)
        {
        }

        #region Details ViewModels
        /// <summary>
        /// Passes GetDetailsCollectionViewModel this property itself, the Dokumenty set, the
        /// TypDokumentuID key selector and a setter that writes a key into TypDokumentuID, tying
        /// each Dokument to this TypDokumentu through that column.
        /// </summary>
        public CollectionViewModel<Dokument, int, IFakturaDBContextUnitOfWork> TypDokumentuDokumentyDetails
        {
            get { return GetDetailsCollectionViewModel(x => x.TypDokumentuDokumentyDetails, x => x.Dokumenty, x => x.TypDokumentuID, (x, key) => x.TypDokumentuID = key); }
        }
        #endregion
    }
}
