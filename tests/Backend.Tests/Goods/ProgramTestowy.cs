using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Desktop2.Common.DataModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm;
using FakturaData;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace Backend.Tests.Goods
{
    /// <summary>
    /// Baza programu na pliku Sqlite w katalogu tymczasowym. ConnectionStringProvider.DbPath
    /// wskazuje ten plik, więc jednostki pracy programu (UnitOfWorkSource) i konteksty tworzone
    /// wprost (new FakturaDBContext()) pracują na nim. Okna zastępują proste atrapy: komunikaty
    /// i dokumenty (widok → model widoku, bez okien).
    /// </summary>
    public sealed class ProgramTestowy : IDisposable
    {
        private readonly string poprzedniaBaza = ConnectionStringProvider.DbPath;
        private readonly List<object> modele = new List<object>();

        public string Sciezka { get; } = Path.Combine(Path.GetTempPath(), "goods-test-" + Guid.NewGuid().ToString("N") + ".db");
        public OknoKomunikatow Komunikaty { get; } = new OknoKomunikatow();
        public Dokumenty Dokumenty { get; }

        /// <param name="widoki">Nazwa widoku dokumentu → model widoku, który program dla niego tworzy.</param>
        public ProgramTestowy(IDictionary<string, Func<object>> widoki = null)
        {
            DataSourceConfig.UseLocal();
            ConnectionStringProvider.DbPath = Sciezka;
            using (var ctx = new FakturaDBContext())
            {
                FakturaDbBootstrap.EnsureDatabase(ctx);
                FakturaDBContext.EnsureDocumentTypes(ctx);
                FakturaDBContext.EnsurePaymentTypes(ctx);
            }
            Dokumenty = new Dokumenty(this, widoki ?? new Dictionary<string, Func<object>>());
        }

        public IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> Fabryka => UnitOfWorkSource.GetUnitOfWorkFactory();

        /// <summary>Kontekst bazy jak w jednostkach pracy programu (nawigacje ładowane leniwie).</summary>
        public FakturaDBContext Kontekst() => new FakturaDBContext(new DbContextOptionsBuilder<FakturaDBContext>().UseLazyLoadingProxies().Options);

        /// <summary>Daje modelowi widoku usługi okien (komunikaty, dokumenty) i zapamiętuje go do sprzątnięcia.</summary>
        public T Przygotuj<T>(T model)
        {
            var uslugi = ((ISupportServices)model).ServiceContainer;
            uslugi.RegisterService(Komunikaty);
            uslugi.RegisterService(Dokumenty);
            modele.Add(model);
            return model;
        }

        public void Dispose()
        {
            foreach (var m in modele.Concat(Dokumenty.Documents.Select(d => d.Content)))
                Messenger.Default.Unregister(m);
            ConnectionStringProvider.DbPath = poprzedniaBaza;
            SqliteConnection.ClearAllPools();
            foreach (var f in new[] { Sciezka, Sciezka + "-wal", Sciezka + "-shm" })
                if (File.Exists(f)) File.Delete(f);
        }
    }

    /// <summary>Zapamiętuje komunikaty; na pytania odpowiada Odpowiedz (domyślnie „Tak”).</summary>
    public sealed class OknoKomunikatow : IMessageBoxService
    {
        public List<string> Pokazane { get; } = new List<string>();
        public MessageResult Odpowiedz { get; set; } = MessageResult.Yes;

        public MessageResult Show(string messageBoxText, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult)
        {
            Pokazane.Add(messageBoxText);
            return button == MessageButton.OK ? MessageResult.OK : Odpowiedz;
        }
    }

    /// <summary>
    /// Dokumenty jak w programie, bez okien: model widoku dostaje model nadrzędny, parametr (klucz
    /// encji albo inicjalizator nowej) i właściciela.
    /// </summary>
    public sealed class Dokumenty : IDocumentManagerService, IDocumentOwner
    {
        private readonly ProgramTestowy program;
        private readonly IDictionary<string, Func<object>> widoki;
        private readonly List<Dokument> otwarte = new List<Dokument>();

        public Dokumenty(ProgramTestowy program, IDictionary<string, Func<object>> widoki)
        {
            this.program = program;
            this.widoki = widoki;
        }

        public IDocument CreateDocument(string documentType, object viewModel, object parameter, object parentViewModel)
        {
            object model = viewModel ?? widoki[documentType]();
            ((ISupportServices)model).ServiceContainer.RegisterService(program.Komunikaty);
            ((ISupportParentViewModel)model).ParentViewModel = parentViewModel;
            if (parameter != null)
                ((ISupportParameter)model).Parameter = parameter;
            ((IDocumentContent)model).DocumentOwner = this;
            var dokument = new Dokument { Content = model };
            otwarte.Add(dokument);
            return dokument;
        }

        public IDocument ActiveDocument { get; set; }
        public IEnumerable<IDocument> Documents => otwarte.ToList();
        public event ActiveDocumentChangedEventHandler ActiveDocumentChanged { add { } remove { } }

        public void Close(IDocumentContent documentContent, bool force)
        {
            otwarte.RemoveAll(x => x.Content == documentContent);
            documentContent.OnDestroy();
        }

        /// <summary>Model widoku ostatnio otwartego dokumentu.</summary>
        public T Ostatni<T>() => (T)otwarte.Last().Content;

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
