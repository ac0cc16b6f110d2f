// Stand-in for the DevExpress WPF suite (not served by any registry): DevExpress.Xpf.Docking
// document service. dxdo:TabbedDocumentUIService opens each document as a DocumentPanel in the
// DocumentGroup it is attached to; the DockLayoutManager above the group activates it.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI;

namespace DevExpress.Xpf.Docking
{
    /// <summary>Otwiera dokumenty jako zakładki (DocumentPanel) w grupie dokumentów.</summary>
    public class TabbedDocumentUIService : ServiceBase, IDocumentManagerService, IDocumentOwner
    {
        private readonly List<PanelDokumentu> dokumenty = new List<PanelDokumentu>();
        private IDocument aktywny;
        private DockLayoutManager menedzer;

        public IEnumerable<IDocument> Documents => dokumenty.ToList();

        public IDocument ActiveDocument
        {
            get => aktywny;
            set
            {
                if (aktywny == value)
                    return;
                if (value is PanelDokumentu p)
                    Menedzer?.DockController.Activate(p.Panel);
                UstawAktywny(value);
            }
        }

        public event ActiveDocumentChangedEventHandler ActiveDocumentChanged;

        private DocumentGroup Grupa => AssociatedObject as DocumentGroup;

        /// <summary>Menedżer dokowania nad grupą (w drzewie logicznym).</summary>
        private DockLayoutManager Menedzer
        {
            get
            {
                if (menedzer != null)
                    return menedzer;
                for (DependencyObject d = AssociatedObject; d != null; d = LogicalTreeHelper.GetParent(d))
                {
                    if (d is DockLayoutManager m)
                    {
                        menedzer = m;
                        m.DockItemActivated += (s, e) => UstawAktywny(dokumenty.FirstOrDefault(x => x.Panel == e.Item));
                        break;
                    }
                }
                return menedzer;
            }
        }

        private void UstawAktywny(IDocument nowy)
        {
            if (aktywny == nowy)
                return;
            IDocument stary = aktywny;
            aktywny = nowy;
            ActiveDocumentChanged?.Invoke(this, new ActiveDocumentChangedEventArgs(stary, nowy));
        }

        public IDocument CreateDocument(string documentType, object viewModel, object parameter, object parentViewModel)
        {
            FrameworkElement widok = ViewHelper.CreateView(documentType);
            object model = ViewHelper.InitializeView(widok, viewModel, parameter, parentViewModel);
            var dokument = new PanelDokumentu(this, new DocumentPanel { Content = widok }, model);
            dokumenty.Add(dokument);
            return dokument;
        }

        void IDocumentOwner.Close(IDocumentContent documentContent, bool force)
        {
            dokumenty.FirstOrDefault(x => x.Content == documentContent)?.Close(force);
        }

        private sealed class PanelDokumentu : IDocument
        {
            private readonly TabbedDocumentUIService usluga;

            public PanelDokumentu(TabbedDocumentUIService usluga, DocumentPanel panel, object model)
            {
                this.usluga = usluga;
                Panel = panel;
                Content = model;
                DestroyOnClose = true;
                if (model is IDocumentContent zawartosc)
                {
                    zawartosc.DocumentOwner = usluga;
                    Title = zawartosc.Title;
                }
            }

            public DocumentPanel Panel { get; }
            public object Id { get; set; }

            public object Title
            {
                get => Panel.Caption;
                set => Panel.Caption = value;
            }

            public object Content { get; }
            public bool DestroyOnClose { get; set; }

            public void Show()
            {
                var grupa = usluga.Grupa;
                if (grupa != null && !grupa.Items.Contains(Panel))
                    grupa.Items.Add(Panel);
                usluga.ActiveDocument = this;
            }

            /// <summary>
            /// Zamyka zakładkę; bez force treść może odmówić (OnClose). Przy DestroyOnClose=false zakładka
            /// tylko znika z grupy, a Show ją przywraca.
            /// </summary>
            public void Close(bool force = true)
            {
                var zawartosc = Content as IDocumentContent;
                if (!force && zawartosc != null)
                {
                    var e = new CancelEventArgs();
                    zawartosc.OnClose(e);
                    if (e.Cancel)
                        return;
                }
                usluga.Grupa?.Items.Remove(Panel);
                if (usluga.ActiveDocument == this)
                    usluga.UstawAktywny(null);
                if (DestroyOnClose)
                {
                    zawartosc?.OnDestroy();
                    usluga.dokumenty.Remove(this);
                }
                usluga.Menedzer?.ZglosZamkniecie(Panel);
            }
        }
    }
}
