/*
 * Single-entity view model for one SposobRozliczenia with an int key, built through the FakturaDB
 * unit of work. Create returns a DevExpress POCO proxy.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;


namespace Desktop2.ViewModels
{
    public class SposobRozliczeniaViewModel : SingleObjectViewModel<SposobRozliczenia, int, IFakturaDBContextUnitOfWork>
    {
        public static SposobRozliczeniaViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new SposobRozliczeniaViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// Without a factory UnitOfWorkSource supplies the default one. Besides the
        /// SposobyRozliczenia repository selector, the base receives the entity's Name.
        /// </summary>
        protected SposobRozliczeniaViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.SposobyRozliczenia, x => x.Name)
        {
        }
    }
}
