/*
 * Single-record editor for a document party over the OdbiorcyDokumentu set, created through
 * ViewModelSource so the DevExpress POCO proxy is used.
 */
using System;
using DevExpress.Mvvm.POCO;
using FakturaData;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;

namespace Desktop2.ViewModels
{
    public class OdbiorcaDokumentuViewModel : SingleObjectViewModel<OdbiorcaDokumentu, Int32, IFakturaDBContextUnitOfWork>
    {
        public static OdbiorcaDokumentuViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new OdbiorcaDokumentuViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// With no factory given, the shared one from UnitOfWorkSource is used. Name is passed as
        /// the base class's property selector.
        /// </summary>
        protected OdbiorcaDokumentuViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.OdbiorcyDokumentu, x => x.Name)
        {
        }
    }
}
