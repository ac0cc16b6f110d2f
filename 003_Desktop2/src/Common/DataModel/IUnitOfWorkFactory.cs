/*
 * Factory for units of work, plus the unit-of-work contract: save pending changes, report whether
 * any exist, and dispose.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Security;

namespace Desktop2.Common.DataModel {
	public interface IUnitOfWorkFactory<TUnitOfWork> where TUnitOfWork : IUnitOfWork {
		TUnitOfWork CreateUnitOfWork();
	}
}
namespace Desktop2.Common.DataModel {
	public interface IUnitOfWork : System.IDisposable {
		void SaveChanges();
		bool HasChanges();
	}
}
