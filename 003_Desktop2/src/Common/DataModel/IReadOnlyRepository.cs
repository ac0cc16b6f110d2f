/*
 * Query surface for an entity set, plus the unit of work that owns it.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Security;

namespace Desktop2.Common.DataModel {
	public interface IReadOnlyRepository<TEntity> : IRepositoryQuery<TEntity>
		where TEntity : class {

		IUnitOfWork UnitOfWork { get; }
	}
}
