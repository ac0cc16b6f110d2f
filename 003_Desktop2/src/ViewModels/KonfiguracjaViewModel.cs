/*
 * A minimal document-content view model that only stores its owner. It supplies no title and does
 * nothing on close or destroy, so it never cancels closing.
 */
using DevExpress.Mvvm.DataAnnotations;

using DevExpress.Mvvm;
using DevExpress.Mvvm.UI;
using System.ComponentModel;

namespace Desktop2.ViewModels
{
    [POCOViewModel]
    public class KonfiguracjaViewModel : ViewModelBase, IDocumentContent
    {
        protected IDocumentOwner DocumentOwner { get; private set; }
        object IDocumentContent.Title { get { return null; } }
        void IDocumentContent.OnClose(CancelEventArgs e) { }
        void IDocumentContent.OnDestroy() { }
        IDocumentOwner IDocumentContent.DocumentOwner
        {
            get { return DocumentOwner; }
            set { DocumentOwner = value; }
        }
    }
}
