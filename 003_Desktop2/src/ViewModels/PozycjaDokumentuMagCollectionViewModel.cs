/*
 * Collection view model for the PozycjeDokumentuMag set of warehouse document lines, keyed by int.
 * Create builds instances through ViewModelSource.Create, so DevExpress POCO can add its generated
 * behaviour around the protected constructor.
 */
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;

namespace Desktop2.ViewModels
{
    public class PozycjaDokumentuMagCollectionViewModel : CollectionViewModel<PozycjaDokumentuMag, int, IFakturaDBContextUnitOfWork>
    {
        public static PozycjaDokumentuMagCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
           return ViewModelSource.Create(() => new PozycjaDokumentuMagCollectionViewModel(unitOfWorkFactory));
        }


        /// <summary>
        /// With no factory passed, the one from UnitOfWorkSource.GetUnitOfWorkFactory is used.
        /// </summary>
        protected PozycjaDokumentuMagCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.PozycjeDokumentuMag)
        {
        }

        
    }
}
