using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using Desktop2.Common.DataModel;
using Desktop2.Common.Utils;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;

namespace Desktop2.Common.ViewModel {
    /// <summary>
    /// The editor of one entity, in its own unit of work. Its parameter is either the key of an
    /// existing entity or an initializer of a new one (see DocumentManagerServiceExtensions).
    /// Save validates (WeryfikacjaDanych), writes through the unit of work and tells the other views
    /// with an EntityMessage. Instances are made by ViewModelSource, so virtual properties notify
    /// their changes.
    /// </summary>
    public abstract class SingleObjectViewModel<TEntity, TPrimaryKey, TUnitOfWork> : ISingleObjectViewModel<TEntity, TPrimaryKey>, ISupportParameter, IDocumentContent
        where TEntity : class
        where TUnitOfWork : IUnitOfWork {

        readonly Func<TUnitOfWork, IRepository<TEntity, TPrimaryKey>> getRepositoryFunc;
        readonly Func<TEntity, object> getEntityDisplayNameFunc;
        readonly Dictionary<string, object> podrzedne = new Dictionary<string, object>();
        object parameter;

        /// <summary>getEntityDisplayNameFunc gives the title of a saved entity.</summary>
        protected SingleObjectViewModel(IUnitOfWorkFactory<TUnitOfWork> unitOfWorkFactory, Func<TUnitOfWork, IRepository<TEntity, TPrimaryKey>> getRepositoryFunc, Func<TEntity, object> getEntityDisplayNameFunc = null) {
            UnitOfWorkFactory = unitOfWorkFactory;
            this.getRepositoryFunc = getRepositoryFunc;
            this.getEntityDisplayNameFunc = getEntityDisplayNameFunc;
            UnitOfWork = unitOfWorkFactory.CreateUnitOfWork();
            if(!ViewModelBase.IsInDesignMode)
                OnInitializeInRuntime();
        }

        protected IUnitOfWorkFactory<TUnitOfWork> UnitOfWorkFactory { get; private set; }
        protected TUnitOfWork UnitOfWork { get; private set; }
        protected IRepository<TEntity, TPrimaryKey> Repository { get { return getRepositoryFunc(UnitOfWork); } }
        protected IMessageBoxService MessageBoxService { get { return GetRequiredService<IMessageBoxService>(); } }
        /// <summary>The service of type T (registered under key, when given); an exception when there is none.</summary>
        protected T GetRequiredService<T>(string key = null) where T : class {
            return key == null ? POCOViewModelExtensions.GetRequiredService<T>(this) : POCOViewModelExtensions.GetRequiredService<T>(this, key);
        }

        public virtual TEntity Entity { get; protected set; }
        public TPrimaryKey PrimaryKey { get; private set; }
        public virtual string Title { get; protected set; }

        protected virtual void OnEntityChanged() {
            if(Entity != null && Repository.HasPrimaryKey(Entity))
                PrimaryKey = Repository.GetPrimaryKey(Entity);
            RefreshLookUpCollections(true);
            UpdateTitle();
        }

        /// <summary>Sets the title after the entity or its state changed.</summary>
        protected void UpdateTitle() {
            Title = Entity == null ? null : IsNew() ? GetTitleForNewEntity() : GetTitle();
        }
        protected virtual string GetTitle() {
            return getEntityDisplayNameFunc != null ? Convert.ToString(getEntityDisplayNameFunc(Entity)) : typeof(TEntity).Name;
        }
        protected virtual string GetTitleForNewEntity() {
            return typeof(TEntity).Name + CommonResources.Entity_New;
        }

        /// <summary>True for an entity created here and not saved yet.</summary>
        public bool IsNew() {
            return Entity != null && Repository.GetState(Entity) == EntityState.Added;
        }

        #region Parametr
        object ISupportParameter.Parameter {
            get { return parameter; }
            set {
                parameter = value;
                OnParameterChanged(value);
            }
        }
        /// <summary>An initializer makes a new entity; a key loads that entity.</summary>
        protected virtual void OnParameterChanged(object parameter) {
            var inicjalizator = parameter as Action<TEntity>;
            if(inicjalizator != null)
                CreateAndInitializeEntity(inicjalizator);
            else if(parameter is TPrimaryKey klucz)
                LoadEntityByKey(klucz);
            else
                Entity = null;
        }
        void CreateAndInitializeEntity(Action<TEntity> inicjalizator) {
            TEntity encja = CreateEntity();
            inicjalizator(encja);
            Entity = encja;
        }
        protected virtual TEntity CreateEntity() {
            return Repository.Create();
        }
        protected void LoadEntityByKey(TPrimaryKey primaryKey) {
            Entity = Repository.Find(primaryKey);
        }
        /// <summary>Drops the unsaved changes: the entity is read again through a new unit of work.</summary>
        protected void Reload() {
            if(Entity == null || IsNew())
                return;
            UnitOfWork = UnitOfWorkFactory.CreateUnitOfWork();
            LoadEntityByKey(PrimaryKey);
        }
        #endregion

        #region Zapis
        public virtual void Save() {
            SaveCore();
        }
        public virtual bool CanSave() {
            return Entity != null && !HasValidationErrors() && NeedSave();
        }
        protected bool NeedSave() {
            return Entity != null && UnitOfWork.HasChanges();
        }
        protected bool NeedReset() {
            return NeedSave();
        }

        /// <summary>
        /// Validates and writes the entity. Returns false, with nothing written, when the validation
        /// or the database refuses it (the user is told why).
        /// </summary>
        protected virtual bool SaveCore() {
            if(Entity == null || !WeryfikacjaDanych())
                return false;
            bool nowa = IsNew();
            try {
                OnBeforeEntitySaved(PrimaryKey, Entity, nowa);
                UnitOfWork.SaveChanges();
            }
            catch(DbException e) {
                MessageBoxService.ShowMessage(e.ErrorMessage, e.ErrorCaption, MessageButton.OK, MessageIcon.Error);
                return false;
            }
            PrimaryKey = Repository.GetPrimaryKey(Entity);
            OnEntitySaved(PrimaryKey, Entity, nowa);
            UpdateTitle();
            return true;
        }
        protected virtual void OnBeforeEntitySaved(TPrimaryKey primaryKey, TEntity entity, bool isNewEntity) { }
        protected virtual void OnEntitySaved(TPrimaryKey primaryKey, TEntity entity, bool isNewEntity) {
            Messenger.Default.Send(new EntityMessage<TEntity, TPrimaryKey>(primaryKey, isNewEntity ? EntityMessageType.Added : EntityMessageType.Changed));
        }

        /// <summary>
        /// The checks before saving. Here: the entity's own validation (IDataErrorInfo); the first
        /// property in error is reported.
        /// </summary>
        protected virtual bool WeryfikacjaDanych() {
            var info = Entity as IDataErrorInfo;
            if(info == null || string.IsNullOrEmpty(info.Error))
                return true;
            string pole = typeof(TEntity).GetProperties().Select(x => x.Name).FirstOrDefault(x => !string.IsNullOrEmpty(info[x]));
            return WeryfikacjaBlad(pole == null ? info.Error : info[pole], pole);
        }
        /// <summary>Tells the user why the data can't be saved and asks the view to show the field. Returns false.</summary>
        protected bool WeryfikacjaBlad(string komunikat, string pole) {
            MessageBoxService.ShowMessage(komunikat, Title, MessageButton.OK, MessageIcon.Warning);
            Messenger.Default.Send(new PokazBladPolaMessage(this, pole));
            return false;
        }
        protected bool HasValidationErrors() {
            var info = Entity as IDataErrorInfo;
            return info != null && !string.IsNullOrEmpty(info.Error);
        }
        #endregion

        /// <summary>
        /// Whether detail entities may be added: a new entity is saved first, when the user agrees.
        /// </summary>
        protected virtual bool CanCreateNewEntity() {
            if(!IsNew())
                return true;
            return MessageBoxService.ShowMessage(CommonResources.Confirmation_SaveParent, CommonResources.Confirmation_Caption, MessageButton.YesNo, MessageIcon.Question) == MessageResult.Yes
                && SaveCore();
        }

        #region Usuwanie
        /// <summary>Asks for confirmation, deletes the entity, tells the other views and closes the editor.</summary>
        public virtual void Delete() {
            if(MessageBoxService.ShowMessage(string.Format(CommonResources.Confirmation_Delete, Title), CommonResources.Confirmation_Caption, MessageButton.YesNo, MessageIcon.Question) != MessageResult.Yes)
                return;
            TPrimaryKey klucz = PrimaryKey;
            TEntity encja = Entity;
            try {
                Repository.Remove(encja);
                UnitOfWork.SaveChanges();
            }
            catch(DbException e) {
                MessageBoxService.ShowMessage(e.ErrorMessage, e.ErrorCaption, MessageButton.OK, MessageIcon.Error);
                return;
            }
            Entity = null;
            OnEntityDeleted(klucz, encja);
            Close();
        }
        public virtual bool CanDelete() {
            return Entity != null && !IsNew();
        }
        protected virtual void OnEntityDeleted(TPrimaryKey primaryKey, TEntity entity) {
            Messenger.Default.Send(new EntityMessage<TEntity, TPrimaryKey>(primaryKey, EntityMessageType.Deleted));
        }
        #endregion

        #region Zamykanie
        public void Close() {
            if(!TryClose())
                return;
            DocumentOwner?.Close(this);
        }
        /// <summary>
        /// Whether the editor may close: with invalid data the user confirms losing it; with
        /// unsaved changes the user chooses to save (closing only if that works), drop them or stay.
        /// </summary>
        protected virtual bool TryClose() {
            if(HasValidationErrors())
                return MessageBoxService.ShowMessage(CommonResources.Warning_SomeFieldsContainInvalidData, CommonResources.Warning_Caption, MessageButton.YesNo, MessageIcon.Warning) == MessageResult.Yes;
            if(!NeedReset())
                return true;
            MessageResult wynik = MessageBoxService.ShowMessage(CommonResources.Confirmation_Save, Title, MessageButton.YesNoCancel, MessageIcon.Question);
            if(wynik == MessageResult.Yes)
                return SaveCore();
            return wynik != MessageResult.Cancel;
        }
        protected virtual void OnDestroy() {
            Messenger.Default.Unregister(this);
        }

        public IDocumentOwner DocumentOwner { get; set; }
        object IDocumentContent.Title { get { return Title; } }
        void IDocumentContent.OnClose(CancelEventArgs e) {
            e.Cancel = !TryClose();
        }
        void IDocumentContent.OnDestroy() {
            OnDestroy();
        }
        #endregion

        /// <summary>Takes part in "save all" and in closing the main window.</summary>
        protected virtual void OnInitializeInRuntime() {
            Messenger.Default.Register<SaveAllMessage>(this, x => {
                if(NeedSave())
                    SaveCore();
            });
            Messenger.Default.Register<CloseAllMessage>(this, x => {
                if(!x.CancelEventArgs.Cancel && !TryClose())
                    x.CancelEventArgs.Cancel = true;
            });
        }

        protected virtual IDocumentManagerService GetDocumentManagerService() {
            return this.GetService<IDocumentManagerService>();
        }

        /// <summary>Raises PropertyChanged for the property the lambda names (x => x.Property).</summary>
        protected void RaisePropertyChanged(Func<dynamic, object> property) {
            ((IPOCOViewModel)this).RaisePropertyChanged(NazwaWlasciwosci.Z(property) ?? string.Empty);
        }

        #region Listy podrzędne
        /// <summary>
        /// The list of lookup entities behind the property the first lambda names, made once and
        /// kept until RefreshLookUpCollections.
        /// </summary>
        protected IEntitiesViewModel<TLookUpEntity> GetLookUpEntitiesViewModel<TViewModel, TLookUpEntity, TLookUpEntityKey>(
            Expression<Func<TViewModel, IEntitiesViewModel<TLookUpEntity>>> propertyExpression,
            Func<TUnitOfWork, IRepository<TLookUpEntity, TLookUpEntityKey>> getRepositoryFunc,
            Func<IRepositoryQuery<TLookUpEntity>, IQueryable<TLookUpEntity>> projection = null)
            where TLookUpEntity : class {
            return LookUp(ExpressionHelper.GetPropertyName(propertyExpression), getRepositoryFunc, projection);
        }
        protected IEntitiesViewModel<TLookUpEntity> GetLookUpEntitiesViewModel<TLookUpEntity, TLookUpEntityKey>(
            Func<dynamic, object> property,
            Func<TUnitOfWork, IRepository<TLookUpEntity, TLookUpEntityKey>> getRepositoryFunc,
            Func<IRepositoryQuery<TLookUpEntity>, IQueryable<TLookUpEntity>> projection = null)
            where TLookUpEntity : class {
            return LookUp(NazwaWlasciwosci.Z(property), getRepositoryFunc, projection);
        }
        IEntitiesViewModel<TLookUpEntity> LookUp<TLookUpEntity, TLookUpEntityKey>(string nazwa,
            Func<TUnitOfWork, IRepository<TLookUpEntity, TLookUpEntityKey>> getRepositoryFunc,
            Func<IRepositoryQuery<TLookUpEntity>, IQueryable<TLookUpEntity>> projection)
            where TLookUpEntity : class {
            return Podrzedna(nazwa, () => LookUpEntitiesViewModel<TLookUpEntity, TLookUpEntity, TLookUpEntityKey, TUnitOfWork>.Create(UnitOfWorkFactory, getRepositoryFunc, projection));
        }

        /// <summary>
        /// The list of the entity's detail entities (those whose foreign key is this entity's key),
        /// behind the property the first lambda names. New detail entities get this entity's key
        /// through setMasterEntityKeyAction; none can be added before this entity is saved.
        /// </summary>
        protected CollectionViewModel<TDetailEntity, TDetailPrimaryKey, TUnitOfWork> GetDetailsCollectionViewModel<TViewModel, TDetailEntity, TDetailPrimaryKey, TForeignKey>(
            Expression<Func<TViewModel, CollectionViewModel<TDetailEntity, TDetailPrimaryKey, TUnitOfWork>>> propertyExpression,
            Func<TUnitOfWork, IRepository<TDetailEntity, TDetailPrimaryKey>> getRepositoryFunc,
            Expression<Func<TDetailEntity, TForeignKey>> foreignKeyExpression,
            Action<TDetailEntity, TPrimaryKey> setMasterEntityKeyAction,
            Func<IRepositoryQuery<TDetailEntity>, IQueryable<TDetailEntity>> projection = null)
            where TDetailEntity : class {
            return Szczegoly(ExpressionHelper.GetPropertyName(propertyExpression), getRepositoryFunc, foreignKeyExpression, setMasterEntityKeyAction, projection);
        }
        protected CollectionViewModel<TDetailEntity, TDetailPrimaryKey, TUnitOfWork> GetDetailsCollectionViewModel<TDetailEntity, TDetailPrimaryKey, TForeignKey>(
            Func<dynamic, object> property,
            Func<TUnitOfWork, IRepository<TDetailEntity, TDetailPrimaryKey>> getRepositoryFunc,
            Expression<Func<TDetailEntity, TForeignKey>> foreignKeyExpression,
            Action<TDetailEntity, TPrimaryKey> setMasterEntityKeyAction,
            Func<IRepositoryQuery<TDetailEntity>, IQueryable<TDetailEntity>> projection = null)
            where TDetailEntity : class {
            return Szczegoly(NazwaWlasciwosci.Z(property), getRepositoryFunc, foreignKeyExpression, setMasterEntityKeyAction, projection);
        }
        CollectionViewModel<TDetailEntity, TDetailPrimaryKey, TUnitOfWork> Szczegoly<TDetailEntity, TDetailPrimaryKey, TForeignKey>(string nazwa,
            Func<TUnitOfWork, IRepository<TDetailEntity, TDetailPrimaryKey>> getRepositoryFunc,
            Expression<Func<TDetailEntity, TForeignKey>> foreignKeyExpression,
            Action<TDetailEntity, TPrimaryKey> setMasterEntityKeyAction,
            Func<IRepositoryQuery<TDetailEntity>, IQueryable<TDetailEntity>> projection)
            where TDetailEntity : class {
            return Podrzedna(nazwa, () => {
                TPrimaryKey klucz = PrimaryKey;
                // x => x.ForeignKey == key, with the key converted to the foreign key's type (e.g. int?).
                Expression<Func<TDetailEntity, bool>> tejEncji = Expression.Lambda<Func<TDetailEntity, bool>>(
                    Expression.Equal(foreignKeyExpression.Body, Expression.Convert(Expression.Constant(klucz, typeof(TPrimaryKey)), typeof(TForeignKey))),
                    foreignKeyExpression.Parameters);
                Func<IRepositoryQuery<TDetailEntity>, IQueryable<TDetailEntity>> zapytanie =
                    q => projection != null ? projection(q.Where(tejEncji)) : q.Where(tejEncji);
                return CollectionViewModel<TDetailEntity, TDetailPrimaryKey, TUnitOfWork>.CreateCollectionViewModel(
                    UnitOfWorkFactory, getRepositoryFunc, zapytanie, x => setMasterEntityKeyAction(x, klucz), () => Entity != null && CanCreateNewEntity(), true)
                    .SetParentViewModel(this);
            });
        }

        /// <summary>The entity's many-to-many details (e.g. a template's companies), to add and remove.</summary>
        protected AddRemoveDetailEntitiesViewModel<TEntity, TPrimaryKey, TDetailEntity, TDetailPrimaryKey, TUnitOfWork> CreateAddRemoveDetailEntitiesViewModel<TDetailEntity, TDetailPrimaryKey>(
            Func<TUnitOfWork, IRepository<TDetailEntity, TDetailPrimaryKey>> getDetailsRepositoryFunc,
            Func<TEntity, ICollection<TDetailEntity>> getDetailsFunc)
            where TDetailEntity : class {
            return new AddRemoveDetailEntitiesViewModel<TEntity, TPrimaryKey, TDetailEntity, TDetailPrimaryKey, TUnitOfWork>(Entity, UnitOfWork, getDetailsRepositoryFunc, getDetailsFunc);
        }

        T Podrzedna<T>(string nazwa, Func<T> utworz) where T : class {
            object lista;
            if(!podrzedne.TryGetValue(nazwa, out lista)) {
                lista = utworz();
                podrzedne[nazwa] = lista;
            }
            return (T)lista;
        }

        /// <summary>Drops the lookup and detail lists, so they are made again for the current entity.</summary>
        protected virtual void RefreshLookUpCollections(bool raisePropertyChanged) {
            List<string> nazwy = podrzedne.Keys.ToList();
            podrzedne.Clear();
            if(raisePropertyChanged && this is IPOCOViewModel poco)
                foreach(string nazwa in nazwy)
                    poco.RaisePropertyChanged(nazwa);
        }
        #endregion
    }
}
