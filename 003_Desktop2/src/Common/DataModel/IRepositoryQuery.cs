/*
 * Queryable whose Include and Where return another repository query, so calls chain through this
 * interface.
 */
using System;
using System.Linq;

namespace Desktop2.Common.DataModel;

public interface IRepositoryQuery<T> : IQueryable<T> {
    IRepositoryQuery<T> Include<TProperty>(System.Linq.Expressions.Expression<Func<T, TProperty>> path);
    IRepositoryQuery<T> Where(System.Linq.Expressions.Expression<Func<T, bool>> predicate);
}
