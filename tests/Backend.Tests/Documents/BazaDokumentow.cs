/*
 * Lets tests drive the program's view models without windows. BazaDokumentow wraps a temporary
 * program database and hands out the program's unit of work over it, each context built with
 * lazy-loading proxies. DokumentyTestowe plays the document manager: it builds a model from the
 * view name, or takes the one given, and wires in the parent, the parameter and itself as owner.
 * It keeps the open documents in creation order, so a test can take the latest one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Backend.Tests.Integrations;
using Desktop2.Common.DataModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm;
using FakturaData;
using Microsoft.EntityFrameworkCore;

namespace Backend.Tests.Documents
{
    /// <summary>
    /// Baza programu na pliku tymczasowym (BazaProgramu: to ją otwiera new FakturaDBContext())
    /// i jednostki pracy programu nad nią, z leniwie ładowanymi nawigacjami.
    /// </summary>
    public sealed class BazaDokumentow : IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>, IDisposable
    {
        private readonly BazaProgramu baza = new BazaProgramu();

        public IFakturaDBContextUnitOfWork CreateUnitOfWork()
        {
            // The unit of work receives a factory rather than a context, and each call builds a
            // new SQLite context on the same file path.
            return new FakturaDBContextUnitOfWork(() =>
            {
                var opcje = new DbContextOptionsBuilder<FakturaDBContext>();
                DataSourceConfig.ConfigureProvider(opcje, DatabaseProvider.Sqlite, "Data Source=" + baza.Sciezka, null);
                // Lazy loading lets navigation properties that view models read be loaded on first
                // access instead of needing explicit includes.
                opcje.UseLazyLoadingProxies();
                return new FakturaDBContext(opcje.Options);
            });
        }

        public FakturaDBContext Kontekst() => new FakturaDBContext();

        public void Dispose() => baza.Dispose();
    }

    /// <summary>
    /// Dokumenty (edytory) jak w programie, bez okien: nazwa widoku wskazuje, jak utworzyć jego
    /// model; model dostaje model nadrzędny i parametr (klucz albo inicjator nowej encji).
    /// </summary>
    public sealed class DokumentyTestowe : IDocumentManagerService, IDocumentOwner
    {
        private readonly Dictionary<string, Func<object>> modele;
        private readonly List<Dokument> otwarte = new List<Dokument>();

        public DokumentyTestowe(Dictionary<string, Func<object>> modele) { this.modele = modele; }

        public IDocument CreateDocument(string documentType, object viewModel, object parameter, object parentViewModel)
        {
            // A model passed in takes precedence; otherwise documentType is looked up in the
            // dictionary, and an unregistered name throws KeyNotFoundException.
            object model = viewModel ?? modele[documentType]();
            if (model is ISupportParentViewModel zRodzicem)
                zRodzicem.ParentViewModel = parentViewModel;
            // The parameter is set only when non-null, so a null parameter leaves whatever the
            // model already has.
            if (parameter != null && model is ISupportParameter zParametrem)
                zParametrem.Parameter = parameter;
            // Setting the owner routes the model's own close request to Close below, which removes
            // it from the list.
            if (model is IDocumentContent tresc)
                tresc.DocumentOwner = this;
            var dokument = new Dokument { Content = model };
            otwarte.Add(dokument);
            return dokument;
        }

        public IDocument ActiveDocument { get; set; }
        /// <summary>
        /// A copy is returned, so callers can keep enumerating while documents are closed.
        /// </summary>
        public IEnumerable<IDocument> Documents => otwarte.ToList();
        /// <summary>
        /// Subscriptions are ignored, and this class never changes ActiveDocument itself, so the
        /// event would never have anything to report.
        /// </summary>
        public event ActiveDocumentChangedEventHandler ActiveDocumentChanged { add { } remove { } }

        /// <summary>
        /// Throws InvalidOperationException when nothing is open and InvalidCastException when the
        /// latest content is not a T.
        /// </summary>
        public T Ostatni<T>() => (T)otwarte.Last().Content;

        public void Close(IDocumentContent documentContent, bool force)
        {
            // Every entry with this content is removed before OnDestroy runs; force is not used.
            otwarte.RemoveAll(x => x.Content == documentContent);
            documentContent.OnDestroy();
        }

        /// <summary>
        /// Holds values only. Show and Close do nothing, so closing goes through the owner's Close.
        /// </summary>
        private sealed class Dokument : IDocument
        {
            public object Id { get; set; }
            public object Title { get; set; }
            public object Content { get; set; }
            public bool DestroyOnClose { get; set; }
            public void Show() { }
            public void Close(bool force = true) { }
        }
    }
}
