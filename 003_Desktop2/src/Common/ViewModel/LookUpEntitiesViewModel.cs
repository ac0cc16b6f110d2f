/*
 * Builds the read-only entity list behind an editor's lookup. SingleObjectViewModel makes one per
 * lookup property through Create, with the projection type equal to the entity type. It caches
 * that list until RefreshLookUpCollections drops it.
 */
using System;
using System.Linq;
using Desktop2.Common.DataModel;
using DevExpress.Mvvm.POCO;

namespace Desktop2.Common.ViewModel {
    /// <summary>The read-only list behind a lookup (e.g. a combo box of an editor).</summary>
    public class LookUpEntitiesViewModel<TEntity, TProjection, TPrimaryKey, TUnitOfWork> : EntitiesViewModel<TEntity, TProjection, TUnitOfWork>
        where TEntity : class
        where TProjection : class
        where TUnitOfWork : IUnitOfWork {

        /// <summary>
        /// The optional projection narrows or shapes the lookup query. Lookups made in
        /// SingleObjectViewModel pass their own projection through unchanged.
        /// </summary>
        public static LookUpEntitiesViewModel<TEntity, TProjection, TPrimaryKey, TUnitOfWork> Create(
            IUnitOfWorkFactory<TUnitOfWork> unitOfWorkFactory,
            Func<TUnitOfWork, IRepository<TEntity, TPrimaryKey>> getRepositoryFunc,
            Func<IRepositoryQuery<TEntity>, IQueryable<TProjection>> projection = null) {
            // The constructor is protected, so instances come only from ViewModelSource.Create. It
            // builds a generated subclass, so virtual properties raise change notifications.
            return ViewModelSource.Create(() => new LookUpEntitiesViewModel<TEntity, TProjection, TPrimaryKey, TUnitOfWork>(unitOfWorkFactory, getRepositoryFunc, projection));
        }

        protected LookUpEntitiesViewModel(IUnitOfWorkFactory<TUnitOfWork> unitOfWorkFactory, Func<TUnitOfWork, IRepository<TEntity, TPrimaryKey>> getRepositoryFunc, Func<IRepositoryQuery<TEntity>, IQueryable<TProjection>> projection)
            : base(unitOfWorkFactory, getRepositoryFunc, projection) { }
    }
}
