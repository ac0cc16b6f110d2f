/*
 * Holds a navigation module's entity list for a pinned peek view, together with the token that
 * identifies the module. Create builds it through ViewModelSource, and the token is only stored.
 */
using System;
using System.Linq;
using Desktop2.Common.DataModel;
using DevExpress.Mvvm.POCO;

namespace Desktop2.Common.ViewModel {
    /// <summary>The list of a module's entities shown in a pinned peek view.</summary>
    public class PeekCollectionViewModel<TNavigationToken, TEntity, TPrimaryKey, TUnitOfWork> : CollectionViewModel<TEntity, TPrimaryKey, TUnitOfWork>
        where TEntity : class
        where TUnitOfWork : IUnitOfWork {

        /// <summary>
        /// The token is kept exactly as passed, without checks. The unit of work factory and
        /// repository function go to the base list unchanged.
        /// </summary>
        public static PeekCollectionViewModel<TNavigationToken, TEntity, TPrimaryKey, TUnitOfWork> Create(
            TNavigationToken navigationToken,
            IUnitOfWorkFactory<TUnitOfWork> unitOfWorkFactory,
            Func<TUnitOfWork, IRepository<TEntity, TPrimaryKey>> getRepositoryFunc) {
            // Going through ViewModelSource gives a generated subclass, so virtual properties
            // notify their changes. The constructor is protected for that reason.
            return ViewModelSource.Create(() => new PeekCollectionViewModel<TNavigationToken, TEntity, TPrimaryKey, TUnitOfWork>(navigationToken, unitOfWorkFactory, getRepositoryFunc));
        }

        protected PeekCollectionViewModel(TNavigationToken navigationToken, IUnitOfWorkFactory<TUnitOfWork> unitOfWorkFactory, Func<TUnitOfWork, IRepository<TEntity, TPrimaryKey>> getRepositoryFunc)
            : base(unitOfWorkFactory, getRepositoryFunc) {
            NavigationToken = navigationToken;
        }

        /// <summary>
        /// The setter is private, so the token stays fixed for the life of this view model.
        /// </summary>
        public TNavigationToken NavigationToken { get; private set; }
    }
}
