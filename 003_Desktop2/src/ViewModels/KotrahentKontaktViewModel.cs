/*
 * Edits a single KotrahentKontakt from KotrahentKontakty, passing the OsobaKontaktowaKlienta
 * selector to the SingleObjectViewModel base. Two lookup properties supply the Kotrahenci and
 * TypySpotkania collections for choosing the related contractor and meeting type. Both come from
 * the base GetLookUpEntitiesViewModel helper.
 */
using System.Linq.Expressions;
using Desktop2.Common.ViewModel;
using Desktop2.Common.DataModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;

namespace Desktop2.ViewModels
{
    public class KotrahentKontaktViewModel : SingleObjectViewModel<KotrahentKontakt, int, IFakturaDBContextUnitOfWork>
    {
        public static KotrahentKontaktViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null)
        {
            return DevExpress.Mvvm.POCO.ViewModelSource.Create<KotrahentKontaktViewModel>(() => new KotrahentKontaktViewModel(unitOfWorkFactory));
        }

        protected KotrahentKontaktViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.KotrahentKontakty, x => x.OsobaKontaktowaKlienta)
        {
        }

        public IEntitiesViewModel<Kotrahent> LookUpKotrahenci
        {
            get
            {
                // The first expression names this property itself and the second names the
                // unit-of-work collection behind the lookup.
                return GetLookUpEntitiesViewModel<KotrahentKontaktViewModel, Kotrahent, int>(x => x.LookUpKotrahenci, x => x.Kotrahenci);
            }
        }

        public IEntitiesViewModel<TypSpotkania> LookUpTypySpotkania
        {
            get
            {
                // Built the same way as LookUpKotrahenci, but over the TypySpotkania collection.
                return GetLookUpEntitiesViewModel<KotrahentKontaktViewModel, TypSpotkania, int>(x => x.LookUpTypySpotkania, x => x.TypySpotkania);
            }
        }
    }
}
