using System;
using System.Linq.Expressions;

namespace Desktop2.ViewModels {
    /// <summary>
    /// Pairs a display name with a filter predicate, kept as an expression tree so it can be
    /// translated into a query.
    /// </summary>
    public class FilterExpressionInfo<TEntity> {
        public FilterExpressionInfo(string displayName, Expression<Func<TEntity, bool>> expression) {
            Expression = expression;
            DisplayName = displayName;
        }

        public Expression<Func<TEntity, bool>> Expression { get; private set; }
        public string DisplayName { get; private set; }
    }
}
