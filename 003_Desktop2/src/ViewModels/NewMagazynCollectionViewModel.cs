/*
 * A warehouse collection view model that uses a document manager service supplied by the caller
 * instead of one it resolves itself. This lets another view model open a warehouse editor in its
 * own host.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using Desktop2.Common.DataModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;

namespace Desktop2.ViewModels
{
    public class NewMagazynCollectionViewModel : MagazynCollectionViewModel
    {
        private IDocumentManagerService Serice { get; set; }

        public static NewMagazynCollectionViewModel Create(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new NewMagazynCollectionViewModel(service, unitOfWorkFactory));
        }

        protected NewMagazynCollectionViewModel(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory)
        {
            Serice = service;
        }

        /// <summary>
        /// Every document the base class opens goes through the service that was passed to Create.
        /// </summary>
        protected override IDocumentManagerService GetDocumentManagerService()
        {
            return Serice;
        }
    }
}
