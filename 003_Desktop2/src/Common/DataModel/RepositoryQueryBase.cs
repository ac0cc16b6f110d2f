using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Desktop2.Common.DataModel {
    /// <summary>
    /// A query over the IQueryable that getQueryable gives; it is asked for only when the query is
    /// first used.
    /// </summary>
    public abstract class RepositoryQueryBase<T> : IQueryable<T> {
        readonly Lazy<IQueryable<T>> queryable;

        protected RepositoryQueryBase(Func<IQueryable<T>> getQueryable) {
            queryable = new Lazy<IQueryable<T>>(getQueryable);
        }

        protected IQueryable<T> Queryable { get { return queryable.Value; } }

        Type IQueryable.ElementType { get { return Queryable.ElementType; } }
        Expression IQueryable.Expression { get { return Queryable.Expression; } }
        IQueryProvider IQueryable.Provider { get { return Queryable.Provider; } }
        IEnumerator<T> IEnumerable<T>.GetEnumerator() { return Queryable.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return Queryable.GetEnumerator(); }
    }
}
