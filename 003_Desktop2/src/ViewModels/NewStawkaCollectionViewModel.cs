/*
 * A variant of StawkaVATCollectionViewModel that receives an IDocumentManagerService when created,
 * stores it in Serice and hands it out from GetDocumentManagerService, so base-class code asking
 * for a document manager uses it.
 */
using DevExpress.Mvvm.POCO;
using DevExpress.Mvvm;
using Desktop2.Common.DataModel;
using Desktop2.FakturaDBContextDataModel;

namespace Desktop2.ViewModels
{
    public class NewStawkaCollectionViewModel : StawkaVATCollectionViewModel
    {
        IDocumentManagerService Serice { get; set; }
        /// <summary>
        /// Hides the base Create; ViewModelSource.Create produces the DevExpress POCO proxy, so
        /// callers go through here rather than the protected constructor.
        /// </summary>
        public static new NewStawkaCollectionViewModel Create(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new NewStawkaCollectionViewModel(service, unitOfWorkFactory));
        }
        protected NewStawkaCollectionViewModel(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) : base(unitOfWorkFactory)
        {
            Serice = service;
        }
        protected override IDocumentManagerService GetDocumentManagerService()
        {
            return Serice;
        }
    }
}
