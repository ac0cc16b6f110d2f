// Stand-in for the DevExpress MVVM framework (DevExpress.Mvvm): document (tab, window) contracts,
// written for Desktop2 from its callers. Not DevExpress code. No WPF types in these signatures
// (see BindableBase.cs).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DevExpress.Mvvm {
    /// <summary>One open document: a view with its view model, shown as a tab or window.</summary>
    public interface IDocument {
        object Id { get; set; }
        object Title { get; set; }
        object Content { get; }
        /// <summary>When false, closing hides the document, and Show brings the same one back.</summary>
        bool DestroyOnClose { get; set; }
        void Show();
        void Close(bool force = true);
    }

    /// <summary>A view model that knows the document showing it and is asked before it closes.</summary>
    public interface IDocumentContent {
        IDocumentOwner DocumentOwner { get; set; }
        object Title { get; }
        void OnClose(CancelEventArgs e);
        void OnDestroy();
    }

    public interface IDocumentOwner {
        void Close(IDocumentContent documentContent, bool force = true);
    }

    public class ActiveDocumentChangedEventArgs : EventArgs {
        public ActiveDocumentChangedEventArgs(IDocument oldDocument, IDocument newDocument) {
            OldDocument = oldDocument;
            NewDocument = newDocument;
        }
        public IDocument OldDocument { get; private set; }
        public IDocument NewDocument { get; private set; }
    }
    public delegate void ActiveDocumentChangedEventHandler(object sender, ActiveDocumentChangedEventArgs e);

    public interface IDocumentManagerService {
        /// <summary>
        /// Creates a document with the view named documentType. With viewModel null the view's own
        /// view model is used; parameter and parentViewModel are passed to it.
        /// </summary>
        IDocument CreateDocument(string documentType, object viewModel, object parameter, object parentViewModel);
        IDocument ActiveDocument { get; set; }
        IEnumerable<IDocument> Documents { get; }
        event ActiveDocumentChangedEventHandler ActiveDocumentChanged;
    }

    public static class DocumentManagerServiceExtensions {
        public static IDocument CreateDocument(this IDocumentManagerService service, string documentType, object parameter, object parentViewModel) {
            return service.CreateDocument(documentType, null, parameter, parentViewModel);
        }
        public static IDocument CreateDocument(this IDocumentManagerService service, string documentType, object viewModel) {
            return service.CreateDocument(documentType, viewModel, null, null);
        }
        public static IDocument FindDocumentById(this IDocumentManagerService service, object id) {
            return service.Documents.FirstOrDefault(x => Equals(x.Id, id));
        }
        /// <summary>The document with this Id; without one, the callback creates it and it gets the Id.</summary>
        public static IDocument FindDocumentByIdOrCreate(this IDocumentManagerService service, object id, Func<IDocumentManagerService, IDocument> createDocumentCallback) {
            IDocument document = service.FindDocumentById(id);
            if(document == null) {
                document = createDocumentCallback(service);
                document.Id = id;
            }
            return document;
        }
    }
}
