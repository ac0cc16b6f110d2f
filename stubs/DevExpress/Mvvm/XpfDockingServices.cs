// Stand-in for the DevExpress WPF suite's MVVM service in DevExpress.Xpf.Docking
// (dxdo:TabbedDocumentUIService), written for Desktop2 from its callers. Not DevExpress code.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Docking.Base;

namespace DevExpress.Xpf.Docking {
    /// <summary>
    /// Opens each document as a tab (DocumentPanel) of the DocumentGroup it is attached to; the
    /// tab activated in the DockLayoutManager becomes the active document.
    /// </summary>
    public class TabbedDocumentUIService : ServiceBase, IDocumentManagerService, IDocumentOwner {
        readonly List<Zakladka> dokumenty = new List<Zakladka>();
        DockLayoutManager menedzer;
        IDocument aktywny;

        public IEnumerable<IDocument> Documents { get { return dokumenty.ToList(); } }
        public IDocument ActiveDocument {
            get { return aktywny; }
            set {
                if(aktywny == value)
                    return;
                IDocument stary = aktywny;
                aktywny = value;
                ActiveDocumentChanged?.Invoke(this, new ActiveDocumentChangedEventArgs(stary, value));
            }
        }
        public event ActiveDocumentChangedEventHandler ActiveDocumentChanged;

        DocumentGroup Grupa { get { return (DocumentGroup)AssociatedObject; } }

        public IDocument CreateDocument(string documentType, object viewModel, object parameter, object parentViewModel) {
            FrameworkElement widok = ViewHelper.CreateView(documentType);
            object model = ViewHelper.InitializeView(widok, viewModel, parameter, parentViewModel);
            var dokument = new Zakladka(this, new DocumentPanel { Content = widok }, model);
            dokumenty.Add(dokument);
            return dokument;
        }

        void IDocumentOwner.Close(IDocumentContent documentContent, bool force) {
            dokumenty.FirstOrDefault(x => x.Content == documentContent)?.Close(force);
        }

        /// <summary>The DockLayoutManager above the group, found once the view is in place.</summary>
        DockLayoutManager Menedzer() {
            if(menedzer == null) {
                DependencyObject element = Grupa;
                while(element != null && !(element is DockLayoutManager))
                    element = LogicalTreeHelper.GetParent(element);
                menedzer = element as DockLayoutManager;
                if(menedzer != null) {
                    menedzer.DockItemActivated += (s, e) => {
                        Zakladka z = dokumenty.FirstOrDefault(x => x.Panel == e.Item);
                        if(z != null)
                            ActiveDocument = z;
                    };
                    menedzer.DockItemClosed += (s, e) => dokumenty.FirstOrDefault(x => x.Panel == e.Item)?.PoZamknieciu();
                }
            }
            return menedzer;
        }

        class Zakladka : IDocument {
            readonly TabbedDocumentUIService usluga;

            public Zakladka(TabbedDocumentUIService usluga, DocumentPanel panel, object model) {
                this.usluga = usluga;
                Panel = panel;
                Content = model;
                DestroyOnClose = true;
                if(model is IDocumentContent zawartosc) {
                    zawartosc.DocumentOwner = usluga;
                    Title = zawartosc.Title;
                }
            }

            public DocumentPanel Panel { get; private set; }
            public object Id { get; set; }
            public object Title {
                get { return Panel.Caption; }
                set { Panel.Caption = value; }
            }
            public object Content { get; private set; }
            public bool DestroyOnClose { get; set; }

            public void Show() {
                if(!usluga.Grupa.Items.Contains(Panel))
                    usluga.Grupa.Items.Add(Panel);
                DockLayoutManager menedzer = usluga.Menedzer();
                if(menedzer != null) {
                    menedzer.DockController.Restore(Panel);
                    menedzer.DockController.Activate(Panel);
                }
                usluga.ActiveDocument = this;
            }

            /// <summary>Without force the view model may refuse (IDocumentContent.OnClose).</summary>
            public void Close(bool force = true) {
                if(!force && Content is IDocumentContent zawartosc) {
                    var anuluj = new CancelEventArgs();
                    zawartosc.OnClose(anuluj);
                    if(anuluj.Cancel)
                        return;
                }
                DockLayoutManager menedzer = usluga.Menedzer();
                if(menedzer == null || !menedzer.DockController.Close(Panel))
                    PoZamknieciu();
            }

            /// <summary>A closed tab is hidden; unless DestroyOnClose is false, it is also removed and its view model destroyed.</summary>
            public void PoZamknieciu() {
                if(usluga.ActiveDocument == this)
                    usluga.ActiveDocument = null;
                if(!DestroyOnClose)
                    return;
                usluga.Grupa.Items.Remove(Panel);
                usluga.dokumenty.Remove(this);
                (Content as IDocumentContent)?.OnDestroy();
            }
        }
    }
}
