/*
 * Lists the entities of one type from a unit of work and lets the user create, edit, delete or
 * save them in place. New and Edit only open editor documents; Delete and Save write through the
 * repository and, when the write succeeds, broadcast an EntityMessage. Every list of the same
 * type, this one included, reloads on that message. Across a reload, the selection is rebuilt by
 * primary key, and after an Added message the new entity is selected once.
 */
using System;
using System.Linq;
using Desktop2.Common.DataModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;

namespace Desktop2.Common.ViewModel {
    /// <summary>
    /// The editable list of one entity type: New, Edit and Delete open or change single entities
    /// (each in its own editor document), and any EntityMessage about the type reloads the list,
    /// keeping the selection (or selecting an added entity).
    /// </summary>
    public class CollectionViewModel<TEntity, TPrimaryKey, TUnitOfWork> : EntitiesViewModel<TEntity, TEntity, TUnitOfWork>
        where TEntity : class
        where TUnitOfWork : IUnitOfWork {

        public static CollectionViewModel<TEntity, TPrimaryKey, TUnitOfWork> CreateCollectionViewModel(
            IUnitOfWorkFactory<TUnitOfWork> unitOfWorkFactory,
            Func<TUnitOfWork, IRepository<TEntity, TPrimaryKey>> getRepositoryFunc,
            Func<IRepositoryQuery<TEntity>, IQueryable<TEntity>> projection = null,
            Action<TEntity> newEntityInitializer = null,
            Func<bool> canCreateNewEntity = null,
            bool ignoreSelectEntityMessage = false) {
            // The constructor is protected, so instances come from here: ViewModelSource builds
            // the DevExpress POCO proxy, which adds change notification to virtual properties such
            // as SelectedEntity.
            return ViewModelSource.Create(() => new CollectionViewModel<TEntity, TPrimaryKey, TUnitOfWork>(unitOfWorkFactory, getRepositoryFunc, projection, newEntityInitializer, canCreateNewEntity, ignoreSelectEntityMessage));
        }

        readonly Func<TUnitOfWork, IRepository<TEntity, TPrimaryKey>> getRepositoryFunc;
        readonly Action<TEntity> newEntityInitializer;
        readonly Func<bool> canCreateNewEntity;
        readonly bool ignoreSelectEntityMessage;
        /// <summary>
        /// A one-shot request to select the entity with kluczDoWybrania on the next reload; it is
        /// set by an Added message and cleared in GetSelectedEntityCallback.
        /// </summary>
        bool wybierzKlucz;
        TPrimaryKey kluczDoWybrania;

        /// <summary>
        /// newEntityInitializer runs on every entity that New creates; canCreateNewEntity can forbid
        /// New; with ignoreSelectEntityMessage an entity added elsewhere is not selected here.
        /// </summary>
        protected CollectionViewModel(
            IUnitOfWorkFactory<TUnitOfWork> unitOfWorkFactory,
            Func<TUnitOfWork, IRepository<TEntity, TPrimaryKey>> getRepositoryFunc,
            Func<IRepositoryQuery<TEntity>, IQueryable<TEntity>> projection = null,
            Action<TEntity> newEntityInitializer = null,
            Func<bool> canCreateNewEntity = null,
            bool ignoreSelectEntityMessage = false)
            : base(unitOfWorkFactory, getRepositoryFunc, projection) {
            this.getRepositoryFunc = getRepositoryFunc;
            this.newEntityInitializer = newEntityInitializer;
            this.canCreateNewEntity = canCreateNewEntity;
            this.ignoreSelectEntityMessage = ignoreSelectEntityMessage;
        }

        public virtual TEntity SelectedEntity { get; set; }
        /// <summary>
        /// By the POCO convention, the proxy calls this after SelectedEntity changes.
        /// </summary>
        protected virtual void OnSelectedEntityChanged() { }

        /// <summary>The repository of the unit of work the listed entities belong to.</summary>
        protected IRepository<TEntity, TPrimaryKey> Repository {
            get {
                // A list that has not loaded yet is refreshed first, so the repository comes from
                // the unit of work actually in use.
                if(!IsLoaded)
                    Refresh();
                return getRepositoryFunc(UnitOfWork);
            }
        }

        protected IMessageBoxService MessageBoxService { get { return this.GetRequiredService<IMessageBoxService>(); } }

        protected virtual IDocumentManagerService GetDocumentManagerService() {
            return this.GetService<IDocumentManagerService>();
        }
        /// <summary>The service New opens the editor of a new entity in.</summary>
        protected virtual IDocumentManagerService GetDocumentServiceForNewDoc() {
            return GetDocumentManagerService();
        }

        public virtual void New() {
            New(GetDocumentServiceForNewDoc());
        }
        protected void New(IDocumentManagerService documentManagerService) {
            // When canCreateNewEntity returns false, no editor opens.
            if(!CanCreateNewEntity())
                return;
            documentManagerService.ShowNewEntityDocument(this, newEntityInitializer);
        }
        protected virtual bool CanCreateNewEntity() {
            return canCreateNewEntity == null || canCreateNewEntity();
        }

        public virtual void Edit(TEntity projectionEntity) {
            // Only the key is passed, so the editor loads the entity itself.
            GetDocumentManagerService().ShowExistingEntityDocument<TEntity, TPrimaryKey>(this, Repository.GetPrimaryKey(projectionEntity));
        }
        public virtual bool CanEdit(TEntity projectionEntity) {
            return projectionEntity != null;
        }

        /// <summary>Asks for confirmation, then deletes the entity and tells the other views.</summary>
        public virtual void Delete(TEntity projectionEntity) {
            // Any answer other than Yes cancels the delete.
            if(MessageBoxService.ShowMessage(string.Format(CommonResources.Confirmation_Delete, projectionEntity), CommonResources.Confirmation_Caption, MessageButton.YesNo, MessageIcon.Question) != MessageResult.Yes)
                return;
            // The key is read before the entity is removed, so that the Deleted message can still
            // carry it.
            TPrimaryKey klucz = Repository.GetPrimaryKey(projectionEntity);
            try {
                Repository.Remove(projectionEntity);
                UnitOfWork.SaveChanges();
            }
            catch(DbException e) {
                // The repository already has the entity removed, so the list is reloaded to show
                // what the database still holds.
                Refresh();
                MessageBoxService.ShowMessage(e.ErrorMessage, e.ErrorCaption, MessageButton.OK, MessageIcon.Error);
                return;
            }
            // Runs only after SaveChanges succeeded.
            OnEntityDeleted(klucz, projectionEntity);
        }
        public virtual bool CanDelete(TEntity projectionEntity) {
            return projectionEntity != null;
        }
        /// <summary>After a delete was written: tells the other views (and this list, which reloads).</summary>
        protected virtual void OnEntityDeleted(TPrimaryKey primaryKey, TEntity entity) {
            Messenger.Default.Send(new EntityMessage<TEntity, TPrimaryKey>(primaryKey, EntityMessageType.Deleted));
        }

        /// <summary>Saves the changes made to a listed entity in place (e.g. in the grid).</summary>
        public virtual void Save(TEntity projectionEntity) {
            TPrimaryKey klucz = Repository.GetPrimaryKey(projectionEntity);
            try {
                Repository.Update(projectionEntity);
                UnitOfWork.SaveChanges();
            }
            catch(DbException e) {
                // Unlike Delete, nothing is reloaded here, so the grid keeps the values the user
                // entered.
                MessageBoxService.ShowMessage(e.ErrorMessage, e.ErrorCaption, MessageButton.OK, MessageIcon.Error);
                return;
            }
            Messenger.Default.Send(new EntityMessage<TEntity, TPrimaryKey>(klucz, EntityMessageType.Changed));
        }

        protected override void OnInitializeInRuntime() {
            base.OnInitializeInRuntime();
            // Registered only at runtime, so a design-time instance never reacts to messages.
            Messenger.Default.Register<EntityMessage<TEntity, TPrimaryKey>>(this, x => OnMessage(x));
        }

        void OnMessage(EntityMessage<TEntity, TPrimaryKey> message) {
            // A list that has not loaded yet has nothing to update.
            if(!IsLoaded)
                return;
            // Changed and Deleted messages only reload the list, keeping the current selection by
            // key.
            if(message.MessageType == EntityMessageType.Added && !ignoreSelectEntityMessage) {
                wybierzKlucz = true;
                kluczDoWybrania = message.PrimaryKey;
            }
            Refresh();
        }

        protected override Func<TEntity> GetSelectedEntityCallback() {
            // Example: after Added with key 7, poKluczu is true, klucz is 7, and the callback
            // finds 7 in the reloaded list. With no pending key and entity 4 selected in a loaded
            // list, key 4 is kept. With no selection, the callback returns null.
            bool poKluczu = wybierzKlucz || (SelectedEntity != null && IsLoaded);
            TPrimaryKey klucz = wybierzKlucz ? kluczDoWybrania : (poKluczu ? getRepositoryFunc(UnitOfWork).GetPrimaryKey(SelectedEntity) : default(TPrimaryKey));
            // Cleared here, so each Added message selects its entity only once.
            wybierzKlucz = false;
            if(!poKluczu)
                return () => null;
            // Matched by key with Equals rather than by reference, because the list is reloaded.
            return () => Entities.FirstOrDefault(x => Equals(getRepositoryFunc(UnitOfWork).GetPrimaryKey(x), klucz));
        }
        protected override void OnEntitiesAssigned(Func<TEntity> getSelectedEntityCallback) {
            base.OnEntitiesAssigned(getSelectedEntityCallback);
            // If no entity matches, the first entity is selected, or null when the list is empty.
            SelectedEntity = getSelectedEntityCallback() ?? Entities.FirstOrDefault();
        }
    }
}
