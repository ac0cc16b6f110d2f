/*
 * A KotrahentGrupaCollectionViewModel variant that takes its IDocumentManagerService at creation.
 * Documents this collection opens then go through the caller's service instead of the one the base
 * would use.
 */
using Desktop2.Common.DataModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;

namespace Desktop2.ViewModels
{
    public class NewGroupCollectionViewModel : KotrahentGrupaCollectionViewModel
    {
        IDocumentManagerService Serice { get; set; }
        /// <summary>
        /// The service is captured by the factory lambda and stored in Serice.
        /// </summary>
        public static NewGroupCollectionViewModel Create(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new NewGroupCollectionViewModel(service, unitOfWorkFactory));
        }

        protected NewGroupCollectionViewModel(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null) : base(unitOfWorkFactory)
        {
            Serice = service;
        }
        /// <summary>
        /// Returns the stored service unchanged, with no fallback to the base implementation.
        /// </summary>
        protected override IDocumentManagerService GetDocumentManagerService()
        {
            return Serice;
        }

    }
}
