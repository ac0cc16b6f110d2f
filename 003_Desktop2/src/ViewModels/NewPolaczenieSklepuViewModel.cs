/*
 * Builds a shop-connection collection view model on top of PolaczenieSklepuCollectionViewModel
 * whose document manager service is the one handed to Create. The constructor stores it, and the
 * GetDocumentManagerService override returns it to the base class.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Desktop2.Common.DataModel;

using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;



namespace Desktop2.ViewModels
{
    public class NewPolaczenieSklepuViewModel : PolaczenieSklepuCollectionViewModel
    {
        /// <summary>
        /// Set once in the constructor and returned as is by GetDocumentManagerService, so a null
        /// service passed to Create stays null.
        /// </summary>
        IDocumentManagerService Serice { get; set; }
        public static NewPolaczenieSklepuViewModel Create(IDocumentManagerService service,
            IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            // ViewModelSource.Create builds the DevExpress POCO proxy, so instances should come
            // from this method rather than the protected constructor.
            return ViewModelSource.Create(() => new NewPolaczenieSklepuViewModel(service, unitOfWorkFactory));
        }
        protected NewPolaczenieSklepuViewModel(IDocumentManagerService service,
            IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) : base(unitOfWorkFactory)
        {
            Serice = service;
        }
        protected override IDocumentManagerService GetDocumentManagerService()
        {
            return Serice;
        }
    }
}
