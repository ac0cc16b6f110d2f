/*
 * Holds a document manager service supplied by the caller and returns it from
 * GetDocumentManagerService, replacing the base class lookup, so documents opened by this
 * ZUS-options collection go through that manager. Create builds it through ViewModelSource so the
 * DevExpress POCO runtime can extend it.
 */
using Desktop2.Common.ViewModel;
using Desktop2.Common.DataModel;
using FakturaData;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;

namespace Desktop2.ViewModels
{
    [POCOViewModel]
    public class NewOpcjaSkladekZUSCollectionViewModel : OpcjaSkladekZUSCollectionViewModel
    {
        /// <summary>
        /// Set once in the constructor; a null service passed to Create is stored and returned as
        /// is.
        /// </summary>
        IDocumentManagerService Serice { get; set; }

        public static NewOpcjaSkladekZUSCollectionViewModel Create(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new NewOpcjaSkladekZUSCollectionViewModel(service, unitOfWorkFactory));
        }
        protected NewOpcjaSkladekZUSCollectionViewModel(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) : base(unitOfWorkFactory)
        {
            Serice = service;
        }

        protected override DevExpress.Mvvm.IDocumentManagerService GetDocumentManagerService()
        {
            return Serice;
        }
    }
}
