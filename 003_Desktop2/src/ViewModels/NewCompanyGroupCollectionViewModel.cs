/*
 * Makes the group collection view model use a document manager service passed in by the caller
 * instead of the one the base class would otherwise obtain. Create builds the instance through
 * ViewModelSource.Create, the DevExpress POCO factory. The constructor stores the service, and the
 * GetDocumentManagerService override hands it back to the base class.
 */
using Desktop2.Common.DataModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using System.Windows;

namespace Desktop2.ViewModels
{
    public class NewCompanyGroupCollectionViewModel : KotrahentGrupaCollectionViewModel
    {
        /// <summary>
        /// Use this instead of the protected constructor so the DevExpress POCO view model is
        /// generated; unitOfWorkFactory is passed through to the base class unchanged.
        /// </summary>
        public static NewCompanyGroupCollectionViewModel Create(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) =>
            ViewModelSource.Create(() => new NewCompanyGroupCollectionViewModel(service, unitOfWorkFactory));
        
        protected NewCompanyGroupCollectionViewModel(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) : base(unitOfWorkFactory)
        {

            Serice = service;

        }
        
        private IDocumentManagerService Serice { get; set; }
        /// <summary>
        /// Returns the stored service as it is, so it returns null if null was passed in.
        /// </summary>
        protected override IDocumentManagerService GetDocumentManagerService() => Serice;

    }
    
}
