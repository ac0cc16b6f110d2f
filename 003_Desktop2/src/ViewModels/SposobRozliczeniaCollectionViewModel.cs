/*
 * Collection view model for SposobRozliczenia entities keyed by int, reading them through the
 * FakturaDB unit of work. Create wraps the protected constructor in a DevExpress POCO proxy.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;



namespace Desktop2.ViewModels
{
    public class SposobRozliczeniaCollectionViewModel : CollectionViewModel<SposobRozliczenia, int, IFakturaDBContextUnitOfWork>
    {
        public static SposobRozliczeniaCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new SposobRozliczeniaCollectionViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// A null factory falls back to UnitOfWorkSource.GetUnitOfWorkFactory(), and the lambda
        /// selects the SposobyRozliczenia repository from each unit of work the base creates.
        /// </summary>
        protected SposobRozliczeniaCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.SposobyRozliczenia)
        {
        }
    }
}
