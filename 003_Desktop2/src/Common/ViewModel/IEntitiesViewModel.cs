/*
 * Document view model contract exposing a bindable entity collection and whether loading is still
 * in progress.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Security;
using DevExpress.Mvvm;

namespace Desktop2.Common.ViewModel {
	public interface IEntitiesViewModel<TEntity> : IDocumentContent where TEntity : class {

		ObservableCollection<TEntity> Entities { get; }
		bool IsLoading { get; }
	}
}
