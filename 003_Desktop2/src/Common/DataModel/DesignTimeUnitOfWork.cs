/*
 * Gives a visual designer a unit of work whose repositories keep entities in plain lists instead
 * of a database. One repository is created per entity type on first request and reused afterwards.
 * Saving does nothing and there are never changes, so state exists only in the lists. Queries run
 * with LINQ over those lists, and primary keys are read and written through traits built from the
 * key expression.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Desktop2.Common.Utils;

namespace Desktop2.Common.DataModel {
    /// <summary>
    /// The unit of work of a visual designer session: its repositories hold entities in memory and
    /// never touch a database. They start empty.
    /// </summary>
    public abstract class DesignTimeUnitOfWork : UnitOfWorkBase, IUnitOfWork {
        protected IRepository<TEntity, TPrimaryKey> GetRepository<TEntity, TPrimaryKey>(Expression<Func<TEntity, TPrimaryKey>> getPrimaryKeyExpression)
            where TEntity : class {
            // The factory runs only on the first request for TEntity; later calls return the
            // cached repository, whatever key expression they pass.
            return GetRepositoryCore<IRepository<TEntity, TPrimaryKey>, TEntity>(() => new DesignTimeRepository<TEntity, TPrimaryKey>(this, getPrimaryKeyExpression));
        }

        /// <summary>
        /// There is no database, so saving does nothing and HasChanges always reports false.
        /// </summary>
        void IUnitOfWork.SaveChanges() { }
        bool IUnitOfWork.HasChanges() { return false; }
        void IDisposable.Dispose() { }
    }

    /// <summary>Entities of one type kept in a list.</summary>
    public class DesignTimeRepository<TEntity, TPrimaryKey> : RepositoryQueryBase<TEntity>, IRepository<TEntity, TPrimaryKey>
        where TEntity : class {

        readonly List<TEntity> encje;
        readonly DesignTimeUnitOfWork unitOfWork;
        readonly Expression<Func<TEntity, TPrimaryKey>> getPrimaryKeyExpression;
        readonly EntityTraits<TEntity, TPrimaryKey> cechy;

        public DesignTimeRepository(DesignTimeUnitOfWork unitOfWork, Expression<Func<TEntity, TPrimaryKey>> getPrimaryKeyExpression)
            : this(new List<TEntity>(), unitOfWork, getPrimaryKeyExpression) { }
        /// <summary>
        /// The base query is a lambda over the list, so later Add and Remove calls show up in
        /// queries.
        /// </summary>
        DesignTimeRepository(List<TEntity> encje, DesignTimeUnitOfWork unitOfWork, Expression<Func<TEntity, TPrimaryKey>> getPrimaryKeyExpression)
            : base(() => encje.AsQueryable()) {
            this.encje = encje;
            this.unitOfWork = unitOfWork;
            this.getPrimaryKeyExpression = getPrimaryKeyExpression;
            // Throws ArgumentException if the key expression does not name a property.
            cechy = ExpressionHelper.GetEntityTraits(this, getPrimaryKeyExpression);
        }

        public IUnitOfWork UnitOfWork { get { return unitOfWork; } }
        public Expression<Func<TEntity, TPrimaryKey>> GetPrimaryKeyExpression { get { return getPrimaryKeyExpression; } }

        /// <summary>
        /// Include is ignored, since in-memory entities have nothing to load.
        /// </summary>
        public IRepositoryQuery<TEntity> Include<TProperty>(Expression<Func<TEntity, TProperty>> path) { return this; }
        public IRepositoryQuery<TEntity> Where(Expression<Func<TEntity, bool>> predicate) {
            // Filters into a new list, so the result is a separate snapshot: adding to it does not
            // change this repository.
            return new DesignTimeRepository<TEntity, TPrimaryKey>(encje.AsQueryable().Where(predicate).ToList(), unitOfWork, getPrimaryKeyExpression);
        }

        public TEntity Find(TPrimaryKey primaryKey) {
            // Linear scan that returns the first entity whose key equals primaryKey, or null if
            // none matches.
            return encje.FirstOrDefault(x => EqualityComparer<TPrimaryKey>.Default.Equals(cechy.GetPrimaryKey(x), primaryKey));
        }
        public void Add(TEntity entity) { encje.Add(entity); }
        public void Remove(TEntity entity) { encje.Remove(entity); }
        public TEntity Create(bool add = true) {
            // Requires a public parameterless constructor; Activator throws otherwise.
            TEntity encja = Activator.CreateInstance<TEntity>();
            if(add)
                encje.Add(encja);
            return encja;
        }
        public void Attach(TEntity entity) { }
        /// <summary>
        /// Only membership in the list counts: Unchanged if present, Detached if not.
        /// </summary>
        public EntityState GetState(TEntity entity) { return encje.Contains(entity) ? EntityState.Unchanged : EntityState.Detached; }
        public void Update(TEntity entity) { }
        public void Detach(TEntity entity) { }
        public TEntity Reload(TEntity entity) { return entity; }
        public TPrimaryKey GetPrimaryKey(TEntity entity) { return cechy.GetPrimaryKey(entity); }
        /// <summary>
        /// False while the key holds its default, for example 0 for an int key.
        /// </summary>
        public bool HasPrimaryKey(TEntity entity) { return cechy.HasPrimaryKey(entity); }
        public void SetPrimaryKey(TEntity entity, TPrimaryKey primaryKey) { cechy.SetPrimaryKey(entity, primaryKey); }
    }
}
