/*
 * Owns one EF Core context shared by every repository it creates. The context is built on the
 * first read of Context, so a unit of work that is never used creates none. SaveChanges converts
 * two exception types through DbExceptionsConverter. Dispose releases the context only if it was
 * built.
 */
using System;
using System.Linq.Expressions;

using Microsoft.EntityFrameworkCore;
using Desktop2.Common.DataModel;

namespace Desktop2.Common.DataModel.EntityFramework {
    public abstract class DbUnitOfWork<TContext> : UnitOfWorkBase, IUnitOfWork
        where TContext : Microsoft.EntityFrameworkCore.DbContext {
        /// <summary>
        /// Lazy&lt;T&gt; with its default mode runs the factory at most once, even when several
        /// threads ask for it.
        /// </summary>
        readonly Lazy<TContext> context;
        public DbUnitOfWork(Func<TContext> contextFactory) {
            this.context = new Lazy<TContext>(contextFactory);
        }
        public TContext Context { get { return context.Value; } }

        void IUnitOfWork.SaveChanges() {
            try {
                Context.SaveChanges();
            }
            catch(FakturaData.FakturaValidationException ex) {
                throw DbExceptionsConverter.Convert(ex);
            }
            catch(Microsoft.EntityFrameworkCore.DbUpdateException ex) {
                throw DbExceptionsConverter.Convert(ex);
            }
        }
        bool IUnitOfWork.HasChanges() {
            return Context.ChangeTracker.HasChanges();
        }
        /// <summary>Disposes the context, if one was built.</summary>
        void IDisposable.Dispose() {
            if(context.IsValueCreated)
                context.Value.Dispose();
        }

        protected IRepository<TEntity, TPrimaryKey> GetRepository<TEntity, TPrimaryKey>(Func<TContext, Microsoft.EntityFrameworkCore.DbSet<TEntity>> dbSetAccessor, Expression<Func<TEntity, TPrimaryKey>> getPrimaryKeyExpression) where TEntity : class {
            // Passing this means each repository works against the same context, so one
            // SaveChanges call saves changes made through all of them.
            return GetRepositoryCore<IRepository<TEntity, TPrimaryKey>, TEntity>(() => new DbRepository<TEntity, TPrimaryKey, TContext>(this, dbSetAccessor, getPrimaryKeyExpression));
        }
        protected IReadOnlyRepository<TEntity> GetReadOnlyRepository<TEntity>(Func<TContext, Microsoft.EntityFrameworkCore.DbSet<TEntity>> dbSetAccessor) where TEntity : class {
            return GetRepositoryCore<IReadOnlyRepository<TEntity>, TEntity>(() => new DbReadOnlyRepository<TEntity, TContext>(this, dbSetAccessor));
        }
    }
}
