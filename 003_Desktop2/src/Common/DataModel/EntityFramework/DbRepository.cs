/*
 * Wraps an Entity Framework Core DbSet as a full repository, adding create, add, attach, detach,
 * update, remove, reload and key lookup to the querying inherited from DbReadOnlyRepository. Every
 * IRepository member is an explicit interface implementation that forwards to a protected virtual
 * ...Core method, so a subclass changes behaviour by overriding the Core method rather than the
 * interface member. Reading, writing and checking primary keys go through entityTraits, which is
 * built once in the constructor from the key expression. Exceptions raised by Remove are passed
 * through DbExceptionsConverter, the same way DbUnitOfWork.SaveChanges handles them.
 */
using System;
using System.Linq.Expressions;

using Desktop2.Common.Utils;

using Microsoft.EntityFrameworkCore;

namespace Desktop2.Common.DataModel.EntityFramework {
    public class DbRepository<TEntity, TPrimaryKey, TDbContext> : DbReadOnlyRepository<TEntity, TDbContext>, IRepository<TEntity, TPrimaryKey>
        where TEntity : class
        where TDbContext : Microsoft.EntityFrameworkCore.DbContext {

        /// <summary>
        /// Key selector exactly as the caller passed it; GetPrimaryKeyExpression returns it
        /// unchanged.
        /// </summary>
        private readonly Expression<Func<TEntity, TPrimaryKey>> getPrimaryKeyExpression;
        /// <summary>
        /// Key accessors derived from getPrimaryKeyExpression; GetPrimaryKeyCore,
        /// SetPrimaryKeyCore, HasPrimaryKey and UpdateCore all depend on it.
        /// </summary>
        private readonly EntityTraits<TEntity, TPrimaryKey> entityTraits;

        public DbRepository(DbUnitOfWork<TDbContext> unitOfWork, Func<TDbContext, DbSet<TEntity>> dbSetAccessor, Expression<Func<TEntity, TPrimaryKey>> getPrimaryKeyExpression)
            : base(unitOfWork, dbSetAccessor) {
            this.getPrimaryKeyExpression = getPrimaryKeyExpression;
            entityTraits = ExpressionHelper.GetEntityTraits(this, getPrimaryKeyExpression);
        }

        protected virtual TEntity CreateCore(bool add = true) {
            // CreateProxy needs EF Core proxies enabled on the context. With add false the
            // instance stays untracked, so SaveChanges ignores it until it is passed to Add or
            // Update.
            var entity = DbSet.CreateProxy();
            if(add) DbSet.Add(entity);
            return entity;
        }
        protected virtual void AttachCore(TEntity entity) {
            DbSet.Attach(entity);
            // Attach alone leaves a keyed entity Unchanged. Forcing Modified marks every property
            // as changed, so SaveChanges writes all columns and not only the ones edited.
            Context.Entry(entity).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
        }
        protected virtual void DetachCore(TEntity entity) {
            // Once detached, later edits to the object are not saved unless it is attached or
            // updated again.
            Context.Entry(entity).State = Microsoft.EntityFrameworkCore.EntityState.Detached;
        }
        protected virtual void UpdateCore(TEntity entity) {
            // A tracked entity is written by SaveChanges as it is. One from outside the context
            // (e.g. created by the scheduler) is added when it has no key yet, otherwise attached
            // as modified.
            if(Context.Entry(entity).State != Microsoft.EntityFrameworkCore.EntityState.Detached) return;
            // With a key the entity becomes an UPDATE on SaveChanges; without one it becomes an
            // INSERT.
            if(entityTraits.HasPrimaryKey(entity)) AttachCore(entity);
            else DbSet.Add(entity);
        }
        protected virtual Common.DataModel.EntityState GetStateCore(TEntity entity) {
            return GetEntityState(Context.Entry(entity).State);
        }
        /// <summary>
        /// Maps EF Core states one to one onto the application's enum; any value outside the five
        /// listed cases throws.
        /// </summary>
        static Common.DataModel.EntityState GetEntityState(Microsoft.EntityFrameworkCore.EntityState entityStates) {
            switch(entityStates) {
                case Microsoft.EntityFrameworkCore.EntityState.Added:
                    return Common.DataModel.EntityState.Added;
                case Microsoft.EntityFrameworkCore.EntityState.Deleted:
                    return Common.DataModel.EntityState.Deleted;
                case Microsoft.EntityFrameworkCore.EntityState.Detached:
                    return Common.DataModel.EntityState.Detached;
                case Microsoft.EntityFrameworkCore.EntityState.Modified:
                    return Common.DataModel.EntityState.Modified;
                case Microsoft.EntityFrameworkCore.EntityState.Unchanged:
                    return Common.DataModel.EntityState.Unchanged;
            }
            throw new NotImplementedException();
        }
        protected virtual TEntity FindCore(TPrimaryKey primaryKey) {
            // Find checks entities already tracked by the context before it queries the database,
            // and returns null when no row has that key.
            return DbSet.Find(primaryKey);
        }
        protected virtual void RemoveCore(TEntity entity) {
            // Only these two exception types are converted; any other exception propagates
            // unchanged.
            try {
                DbSet.Remove(entity);
            }
            catch(FakturaData.FakturaValidationException ex) {
                throw DbExceptionsConverter.Convert(ex);
            }
            catch(Microsoft.EntityFrameworkCore.DbUpdateException ex) {
                throw DbExceptionsConverter.Convert(ex);
            }
        }
        protected virtual TEntity ReloadCore(TEntity entity) {
            // Reload overwrites the tracked values with the database values. The entity normally
            // stays tracked, so Find returns it from the context. If the row no longer exists,
            // Reload detaches the entity and Find can yield null.
            Context.Entry(entity).Reload();
            var primaryKey = GetPrimaryKeyCore(entity);
            return FindCore(primaryKey);
        }
        protected virtual TPrimaryKey GetPrimaryKeyCore(TEntity entity) {
            return entityTraits.GetPrimaryKey(entity);
        }
        protected virtual void SetPrimaryKeyCore(TEntity entity, TPrimaryKey primaryKey) {
            entityTraits.SetPrimaryKey(entity, primaryKey);
        }

        TEntity IRepository<TEntity, TPrimaryKey>.Find(TPrimaryKey primaryKey) {
            return FindCore(primaryKey);
        }
        void IRepository<TEntity, TPrimaryKey>.Add(TEntity entity) {
            // Calls DbSet directly, so overriding a Core method does not affect Add.
            DbSet.Add(entity);
        }
        void IRepository<TEntity, TPrimaryKey>.Remove(TEntity entity) {
            RemoveCore(entity);
        }
        TEntity IRepository<TEntity, TPrimaryKey>.Create(bool add) {
            return CreateCore(add);
        }
        void IRepository<TEntity, TPrimaryKey>.Attach(TEntity entity) {
            AttachCore(entity);
        }
        void IRepository<TEntity, TPrimaryKey>.Detach(TEntity entity) {
            DetachCore(entity);
        }
        void IRepository<TEntity, TPrimaryKey>.Update(TEntity entity) {
            UpdateCore(entity);
        }
        Common.DataModel.EntityState IRepository<TEntity, TPrimaryKey>.GetState(TEntity entity) {
            return GetStateCore(entity);
        }
        TEntity IRepository<TEntity, TPrimaryKey>.Reload(TEntity entity) {
            return ReloadCore(entity);
        }

        Expression<Func<TEntity, TPrimaryKey>> IRepository<TEntity, TPrimaryKey>.GetPrimaryKeyExpression { get { return getPrimaryKeyExpression; } }
        void IRepository<TEntity, TPrimaryKey>.SetPrimaryKey(TEntity entity, TPrimaryKey primaryKey) {
            SetPrimaryKeyCore(entity, primaryKey);
        }
        TPrimaryKey IRepository<TEntity, TPrimaryKey>.GetPrimaryKey(TEntity entity) {
            return GetPrimaryKeyCore(entity);
        }
        bool IRepository<TEntity, TPrimaryKey>.HasPrimaryKey(TEntity entity) {
            return entityTraits.HasPrimaryKey(entity);
        }
    }
}
