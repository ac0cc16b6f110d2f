/*
 * A payment-term collection view model that returns the document manager service passed in at
 * creation from GetDocumentManagerService, replacing the base class's own lookup. All other
 * behaviour comes from TerminZaplatyCollectionViewModel.
 */
using Desktop2.Common.DataModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;

namespace Desktop2.ViewModels;

public class NewTerminZaplatyCollectionViewModel : TerminZaplatyCollectionViewModel
{
    IDocumentManagerService Serice { get; set; }

    public static NewTerminZaplatyCollectionViewModel Create(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
    {
        return ViewModelSource.Create(() => new NewTerminZaplatyCollectionViewModel(service, unitOfWorkFactory));
    }

    protected NewTerminZaplatyCollectionViewModel(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) : base(unitOfWorkFactory)
    {
        Serice = service;
    }

    /// <summary>
    /// Returns the stored service as it was given, so a null passed to Create comes back here as
    /// null.
    /// </summary>
    protected override IDocumentManagerService GetDocumentManagerService()
    {
        return Serice;
    }
}
