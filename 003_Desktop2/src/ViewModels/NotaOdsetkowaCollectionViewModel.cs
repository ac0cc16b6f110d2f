/*
 * Lists interest notes and offers two actions that open separate documents through the document
 * manager service: a list of interest-rate types and an interest calculator.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using FakturaData;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;

namespace Desktop2.ViewModels
{
    public class NotaOdsetkowaCollectionViewModel : CollectionViewModel<NotaOdsetkowa, int, IFakturaDBContextUnitOfWork>
    {
        public static NotaOdsetkowaCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) {
            return ViewModelSource.Create(() => new NotaOdsetkowaCollectionViewModel(unitOfWorkFactory));
        }

        protected NotaOdsetkowaCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.NotyOdsetkowe) {
        }

        /// <summary>
        /// Both actions return without doing anything when no document manager service is
        /// available. The document key must match a view registered with that service, and this
        /// collection is passed as the parent view model.
        /// </summary>
        public void Stawki() {
            var service = GetDocumentManagerService();
            if (service == null) return;
            var document = service.CreateDocument("TypZobowiazaniaCollectionView", null, this);
            document.Title = "Stawki odsetek";
            document.Show();
        }

        public void KalkulatorOdsetkowy() {
            var service = GetDocumentManagerService();
            if (service == null) return;
            var document = service.CreateDocument("KalkulatorOdsetkowy", null, this);
            document.Title = "Kalkulator odsetkowy";
            document.Show();
        }
    }
}
