/*
 * Pairs a filter expression over TEntity with the text shown for it, so a list of ready-made
 * filters can be offered for selection.
 */
using System;

namespace Desktop2.ViewModels
{
    public class FilterExpressionInfoLoc<TEntity>
    {
        public FilterExpressionInfoLoc(string displayName, System.Linq.Expressions.Expression<Func<TEntity, bool>> expression)
        {
            Expression = expression;
            DisplayName = displayName;
        }

        public System.Linq.Expressions.Expression<Func<TEntity, bool>> Expression { get; private set; }

        public string DisplayName { get; private set; }
    }
}
