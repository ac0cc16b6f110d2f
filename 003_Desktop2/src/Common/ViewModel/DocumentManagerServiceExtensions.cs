using System;
using System.Linq;
using DevExpress.Mvvm;

namespace Desktop2.Common.ViewModel {
    /// <summary>
    /// Opening the editor document of an entity. The editor of entity type T is the view named
    /// "TView"; its view model gets the entity's key, or an initializer for a new entity, as its
    /// parameter (see SingleObjectViewModel.OnParameterChanged).
    /// </summary>
    public static class DocumentManagerServiceExtensions {
        /// <summary>Shows the open editor of the entity with this key, or opens one.</summary>
        public static void ShowExistingEntityDocument<TEntity, TPrimaryKey>(this IDocumentManagerService documentManagerService, object parentViewModel, TPrimaryKey primaryKey) {
            IDocument document = FindEntityDocument<TEntity, TPrimaryKey>(documentManagerService, primaryKey)
                ?? documentManagerService.CreateDocument(GetDocumentTypeName<TEntity>(), null, primaryKey, parentViewModel);
            document.Show();
        }
        /// <summary>The same, with the entity type taken from the list that asks.</summary>
        public static void ShowExistingEntityDocument<TEntity, TPrimaryKey>(this IDocumentManagerService documentManagerService, IEntitiesViewModel<TEntity> parentViewModel, TPrimaryKey primaryKey)
            where TEntity : class {
            ShowExistingEntityDocument<TEntity, TPrimaryKey>(documentManagerService, (object)parentViewModel, primaryKey);
        }

        /// <summary>
        /// Opens the editor of a new entity, which newEntityInitializer prepares. documentType names
        /// another view than the entity's default one.
        /// </summary>
        public static void ShowNewEntityDocument<TEntity>(this IDocumentManagerService documentManagerService, object parentViewModel, Action<TEntity> newEntityInitializer = null, string documentType = null) {
            string widok = string.IsNullOrEmpty(documentType) ? GetDocumentTypeName<TEntity>() : documentType;
            documentManagerService.CreateDocument(widok, null, newEntityInitializer ?? (x => { }), parentViewModel).Show();
        }
        /// <summary>The same, with the entity type taken from the list that asks.</summary>
        public static void ShowNewEntityDocument<TEntity>(this IDocumentManagerService documentManagerService, IEntitiesViewModel<TEntity> parentViewModel, Action<TEntity> newEntityInitializer = null, string documentType = null)
            where TEntity : class {
            ShowNewEntityDocument(documentManagerService, (object)parentViewModel, newEntityInitializer, documentType);
        }

        static IDocument FindEntityDocument<TEntity, TPrimaryKey>(IDocumentManagerService documentManagerService, TPrimaryKey primaryKey) {
            return documentManagerService.Documents.FirstOrDefault(x => x.Content is ISingleObjectViewModel<TEntity, TPrimaryKey> edytor
                && edytor.Entity != null && Equals(edytor.PrimaryKey, primaryKey));
        }
        static string GetDocumentTypeName<TEntity>() {
            return typeof(TEntity).Name + "View";
        }
    }
}
