/*
 * Lists the vehicles of the Samochody set for a grid, with loading, editing and deleting all
 * coming from the CollectionViewModel base. Create builds the DevExpress POCO proxy, since the
 * constructor is protected.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;
using static FakturaData.Enums;

namespace Desktop2.ViewModels
{
    public class SamochodCollectionViewModel
       : CollectionViewModel<Samochod, int, IFakturaDBContextUnitOfWork>
    {
        public static SamochodCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(
                () => new SamochodCollectionViewModel(unitOfWorkFactory)
            );
        }

        /// <summary>
        /// A null factory falls back to the default from UnitOfWorkSource; the constructor adds no
        /// behaviour of its own.
        /// </summary>
        protected SamochodCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null)
            : base(unitOfWorkFactory
                  ?? UnitOfWorkSource.GetUnitOfWorkFactory(),
                  x => x.Samochody)
        {

        }
    }
}
