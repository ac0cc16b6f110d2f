/*
 * Repository contract that adds change tracking and primary-key access on top of read-only
 * queries. DbRepository implements it over an EF Core DbSet.
 */
using System.Data;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Security;

namespace Desktop2.Common.DataModel {
	public interface IRepository<TEntity, TPrimaryKey> : IReadOnlyRepository<TEntity>
		where TEntity : class {

		TEntity Find(TPrimaryKey primaryKey);
		void Add(TEntity entity);
		void Remove(TEntity entity);
		/// <summary>
		/// With isNew false, the new instance is not added to the set.
		/// </summary>
		TEntity Create(bool isNew = true);
		void Attach(TEntity entity);
		EntityState GetState(TEntity entity);
		/// <summary>
		/// In DbRepository, an untracked entity is added when it has no key and attached as
		/// modified when it has one.
		/// </summary>
		void Update(TEntity entity);
		void Detach(TEntity entity);
		/// <summary>
		/// Callers should use the returned entity, which can differ from the argument.
		/// </summary>
		TEntity Reload(TEntity entity);

		Expression<Func<TEntity, TPrimaryKey>> GetPrimaryKeyExpression { get; }
		TPrimaryKey GetPrimaryKey(TEntity entity);
		bool HasPrimaryKey(TEntity entity);
		void SetPrimaryKey(TEntity entity, TPrimaryKey primaryKey);
	}
}
