using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using Desktop2.Common.DataModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;

namespace Desktop2.Common.ViewModel {
    /// <summary>
    /// A list of entities of one type, loaded through a new unit of work on first use of Entities
    /// and again on Refresh. FilterExpression narrows the query before the projection is applied.
    /// Instances are made by ViewModelSource, so virtual properties notify their changes.
    /// </summary>
    public abstract class EntitiesViewModelBase<TEntity, TProjection, TUnitOfWork> : IEntitiesViewModel<TProjection>
        where TEntity : class
        where TProjection : class
        where TUnitOfWork : IUnitOfWork {

        readonly Func<TUnitOfWork, IReadOnlyRepository<TEntity>> getRepositoryFunc;
        readonly Func<IRepositoryQuery<TEntity>, IQueryable<TProjection>> projection;
        ObservableCollection<TProjection> entities = new ObservableCollection<TProjection>();

        protected EntitiesViewModelBase(IUnitOfWorkFactory<TUnitOfWork> unitOfWorkFactory, Func<TUnitOfWork, IReadOnlyRepository<TEntity>> getRepositoryFunc, Func<IRepositoryQuery<TEntity>, IQueryable<TProjection>> projection) {
            UnitOfWorkFactory = unitOfWorkFactory;
            this.getRepositoryFunc = getRepositoryFunc;
            this.projection = projection;
            if(!ViewModelBase.IsInDesignMode)
                OnInitializeInRuntime();
        }

        protected IUnitOfWorkFactory<TUnitOfWork> UnitOfWorkFactory { get; private set; }
        /// <summary>The unit of work the current Entities were loaded through; their changes are saved through it.</summary>
        protected TUnitOfWork UnitOfWork { get; private set; }
        protected bool IsLoaded { get; private set; }

        public ObservableCollection<TProjection> Entities {
            get {
                if(!IsLoaded && !IsLoading)
                    LoadEntities();
                return entities;
            }
        }
        public virtual bool IsLoading { get; protected set; }
        protected virtual void OnIsLoadingChanged() { }

        /// <summary>Only entities matching it are listed; null lists all. Setting it reloads a loaded list.</summary>
        public virtual Expression<Func<TEntity, bool>> FilterExpression { get; set; }
        protected virtual void OnFilterExpressionChanged() {
            if(IsLoaded)
                LoadEntities();
        }

        public virtual void Refresh() {
            LoadEntities();
        }

        protected TUnitOfWork CreateUnitOfWork() {
            return UnitOfWorkFactory.CreateUnitOfWork();
        }

        void LoadEntities() {
            Func<TProjection> wybrana = GetSelectedEntityCallback();
            IsLoading = true;
            try {
                TUnitOfWork unitOfWork = CreateUnitOfWork();
                IRepositoryQuery<TEntity> zapytanie = getRepositoryFunc(unitOfWork);
                if(FilterExpression != null)
                    zapytanie = zapytanie.Where(FilterExpression);
                IQueryable<TProjection> wynik = projection != null ? projection(zapytanie) : (IQueryable<TProjection>)zapytanie;
                UnitOfWork = unitOfWork;
                entities = new ObservableCollection<TProjection>(wynik.ToList());
                IsLoaded = true;
                OnEntitiesLoaded(unitOfWork, entities);
                this.RaisePropertyChanged(x => x.Entities);
                OnEntitiesAssigned(wybrana);
            }
            finally {
                IsLoading = false;
            }
        }

        /// <summary>Called before a reload; the callback it returns gives the entity to select afterwards.</summary>
        protected virtual Func<TProjection> GetSelectedEntityCallback() {
            return () => null;
        }
        protected virtual void OnEntitiesLoaded(TUnitOfWork unitOfWork, System.Collections.Generic.IEnumerable<TProjection> entities) { }
        protected virtual void OnEntitiesAssigned(Func<TProjection> getSelectedEntityCallback) { }

        protected virtual void OnInitializeInRuntime() { }
        protected virtual void OnDestroy() {
            Messenger.Default.Unregister(this);
        }

        public void Close() {
            DocumentOwner?.Close(this);
        }

        #region IDocumentContent
        public IDocumentOwner DocumentOwner { get; set; }
        object IDocumentContent.Title { get { return null; } }
        void IDocumentContent.OnClose(CancelEventArgs e) { }
        void IDocumentContent.OnDestroy() {
            OnDestroy();
        }
        #endregion
    }
}
