/*
 * Visitor that replaces any node that is the same object as from with to, since Expression does
 * not overload ==. Other nodes are visited as usual, so from is swapped throughout the whole tree.
 */
using System.Linq.Expressions;

namespace Desktop2.ViewModels
{
    class SwapVisitor : ExpressionVisitor
    {
        readonly Expression from, to;

        public SwapVisitor(Expression from, Expression to)
        {
            this.from = from;
            this.to = to;
        }

        public override Expression Visit(Expression node)
        {
            return node == this.from ? this.to : base.Visit(node);
        }
    }
}
