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

        /// <summary>
        /// A filter that also carries a name for the code and the kind of its condition; with
        /// CriteriaOperatorType.Custom the list builds the condition itself and expression may be
        /// null.
        /// </summary>
        public FilterExpressionInfo(string displayName, Expression<Func<TEntity, bool>> expression, string name, CriteriaOperatorType operatorType = CriteriaOperatorType.Expression)
            : this(displayName, expression) {
            Name = name;
            OperatorType = operatorType;
        }

        public Expression<Func<TEntity, bool>> Expression { get; private set; }
        public string Name { get; private set; }
        public CriteriaOperatorType OperatorType { get; private set; }
        public string DisplayName { get; private set; }
    }

    /// <summary>
    /// How a filter's condition is given: by its expression, or built by the list's own code.
    /// </summary>
    public enum CriteriaOperatorType {
        Expression,
        Custom
    }
}
