/*
 * View model contract exposing one entity and its primary key.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Security;

namespace Desktop2.Common.ViewModel {
	public interface ISingleObjectViewModel<TEntity, TPrimaryKey> {
		TEntity Entity { get; }
		TPrimaryKey PrimaryKey { get; }
	}
}
