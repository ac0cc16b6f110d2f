/*
 * A contact collection view model whose GetDocumentManagerService returns the service passed to
 * Create. Documents it opens therefore go to the caller's service. Create builds the instance
 * through ViewModelSource.Create, as DevExpress POCO view models need, and the constructor is
 * protected.
 */
using Desktop2.Common.DataModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;

namespace Desktop2.ViewModels
{
    public class NewKotrahentKontaktCollectionViewModel : KotrahentKontaktCollectionViewModel
    {
        private IDocumentManagerService Serice { get; set; }
        public static NewKotrahentKontaktCollectionViewModel Create(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new NewKotrahentKontaktCollectionViewModel(service, unitOfWorkFactory));
        }
        protected NewKotrahentKontaktCollectionViewModel(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory)
        {
            Serice = service;
        }

        protected override IDocumentManagerService GetDocumentManagerService() => Serice;
    }
}
