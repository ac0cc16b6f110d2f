/*
 * Adds a handler to the translation grid's collection view model that saves the row currently
 * selected.
 */
using Desktop2.Common;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;
using DevExpress.Xpf.Grid;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DevExpress.Mvvm.UI;
using System.Linq.Expressions;

namespace Desktop2.ViewModels
{
    [POCOViewModel]
    public partial class LocalizedStringsForPrintingCollectionViewModel : CollectionViewModel<LocalizedStringsForPrinting, int, IFakturaDBContextUnitOfWork>
    {
        public virtual void TlumaczeniaChange()
        {
            // Saves only SelectedEntity, so other edited rows are not saved by this call.
            Save(SelectedEntity);
        }
    }
}
