/*
 * A FormaPlatnosciCollectionViewModel variant that takes its IDocumentManagerService at creation.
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
    public class NewFormaPlatnosciCollectionViewModel : FormaPlatnosciCollectionViewModel
    {
        IDocumentManagerService Serice { get; set; }
        /// <summary>
        /// The service is captured by the factory lambda and stored before the instance is used.
        /// </summary>
        public static NewFormaPlatnosciCollectionViewModel Create(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new NewFormaPlatnosciCollectionViewModel(service, unitOfWorkFactory));
        }

        protected NewFormaPlatnosciCollectionViewModel(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null) : base(unitOfWorkFactory)
        {
            Serice = service;
        }
        /// <summary>
        /// Returns whatever was passed in, including null, with no fallback to the base
        /// implementation.
        /// </summary>
        protected override IDocumentManagerService GetDocumentManagerService()
        {
            return Serice;
        }

    }
}
