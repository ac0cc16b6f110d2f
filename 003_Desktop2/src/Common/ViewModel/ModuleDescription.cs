using System;

namespace Desktop2.Common.ViewModel {
    /// <summary>
    /// One module of the main navigation: its title, the view (DocumentType) it opens in a document,
    /// its group and image. NavAction, when set, runs instead of opening a view; a module with an
    /// Entity starts a new document (see DocumentsViewModel).
    /// </summary>
    public abstract class ModuleDescription<TModule> where TModule : ModuleDescription<TModule> {
        internal Func<TModule, object> peekCollectionViewModelFactory;

        protected ModuleDescription(string title, string documentType, string group, string itemImage, bool isRestricted, Func<TModule, object> peekCollectionViewModelFactory = null, object entity = null) {
            ModuleTitle = title;
            DocumentType = documentType;
            ModuleGroup = group;
            ItemImage = itemImage;
            IsRestricted = isRestricted;
            Entity = entity;
            this.peekCollectionViewModelFactory = peekCollectionViewModelFactory;
        }

        public string ModuleTitle { get; private set; }
        public string DocumentType { get; private set; }
        public string ModuleGroup { get; private set; }
        public string ItemImage { get; private set; }
        /// <summary>Only an administrator may open it.</summary>
        public bool IsRestricted { get; private set; }
        public object Entity { get; private set; }
        public Action NavAction { get; set; }

        /// <summary>A new view model of the module's list for a pinned peek view (null without a factory).</summary>
        public object CreatePeekCollectionViewModel() {
            return peekCollectionViewModelFactory == null ? null : peekCollectionViewModelFactory((TModule)this);
        }
    }
}
