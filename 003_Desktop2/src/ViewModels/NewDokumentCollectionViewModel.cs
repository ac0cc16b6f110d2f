/*
 * A DokumentCollectionViewModel whose document manager service is passed in through Create rather
 * than looked up. GetDocumentManagerService is overridden to return that stored instance.
 */
using DevExpress.Mvvm.POCO;
using FakturaData;
using DevExpress.Mvvm;
using Desktop2.Common.DataModel;
using Desktop2.FakturaDBContextDataModel;

namespace Desktop2.ViewModels
{
    public class NewDokumentCollectionViewModel : DokumentCollectionViewModel
    {
        /// <summary>
        /// Set once in the constructor and read only by GetDocumentManagerService.
        /// </summary>
        private IDocumentManagerService Serice { get; set; }

        public static NewDokumentCollectionViewModel Create(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new NewDokumentCollectionViewModel(service, unitOfWorkFactory));
        }

        /// <summary>
        /// The unit of work factory is passed to the base unchanged, null included.
        /// </summary>
        protected NewDokumentCollectionViewModel(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory)
        {
            Serice = service;
        }

        protected override IDocumentManagerService GetDocumentManagerService()
        {
            return Serice;
        }
    }
}
