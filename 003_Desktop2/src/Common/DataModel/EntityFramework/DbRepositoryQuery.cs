/*
 * Wraps a deferred queryable factory. Include and Where each return a new DbRepositoryQuery whose
 * factory applies the operator to this query's Queryable, so calls chain without changing the
 * original. Include converts a lambda into the dotted string form taken by EF Core's
 * Include(string). That conversion lets a path through a collection be written as a Select call.
 */
using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;

namespace Desktop2.Common.DataModel.EntityFramework;

public class DbRepositoryQuery<TEntity> : RepositoryQueryBase<TEntity>, IRepositoryQuery<TEntity>
    where TEntity : class {
    public DbRepositoryQuery(Func<IQueryable<TEntity>> getQueryable) : base(getQueryable) { }

    IRepositoryQuery<TEntity> IRepositoryQuery<TEntity>.Include<TProperty>(
        System.Linq.Expressions.Expression<Func<TEntity, TProperty>> path) {
        // The path is built at call time, so an unsupported expression throws here rather than
        // when the query runs.
        var navigationPath = BuildIncludePath(path.Body);
        return new DbRepositoryQuery<TEntity>(() => Queryable.Include(navigationPath));
    }

    // Buduje z wyrazenia Include sciezke ("Nawigacja.Sklep") akceptowana przez Include(string).
    static string BuildIncludePath(System.Linq.Expressions.Expression? body) {
        // Example: x => x.Pozycje.Select(p => p.Towar) reaches the Select case. Arguments[0]
        // yields "Pozycje" and the selector body p.Towar yields "Towar", giving "Pozycje.Towar".
        switch (body) {
            // Must come before the general MemberExpression case, which would otherwise catch
            // direct members too.
            case System.Linq.Expressions.MemberExpression { Expression: System.Linq.Expressions.ParameterExpression } simple:
                return simple.Member.Name;
            case System.Linq.Expressions.MemberExpression nested:
                return BuildIncludePath(nested.Expression) + "." + nested.Member.Name;
            case System.Linq.Expressions.MethodCallExpression { Method.Name: "Select", Arguments.Count: 2 } select:
                // Kolekcja.Select(x => x.Nawigacja) -> sciezka kolekcji + sciezka Selecta
                var selector = (System.Linq.Expressions.LambdaExpression)StripQuotes(select.Arguments[1]);
                return BuildIncludePath(select.Arguments[0]) + "." + BuildIncludePath(selector.Body);
            // A boxing cast such as x => (object)x.Sklep is unwrapped, giving "Sklep".
            case System.Linq.Expressions.UnaryExpression { NodeType: System.Linq.Expressions.ExpressionType.Convert } convert:
                return BuildIncludePath(convert.Operand);
            default:
                // Also reached when body is null, for example a member with no instance
                // expression.
                throw new NotSupportedException(
                    $"Nieobslugiwane wyrazenie Include: {body}. Uzyj sciezki wlasciwosci lub Kolekcja.Select(x => x.Nawigacja).");
        }
    }

    static System.Linq.Expressions.Expression StripQuotes(System.Linq.Expressions.Expression e) {
        while (e.NodeType == System.Linq.Expressions.ExpressionType.Quote)
            e = ((System.Linq.Expressions.UnaryExpression)e).Operand;
        return e;
    }

    IRepositoryQuery<TEntity> IRepositoryQuery<TEntity>.Where(System.Linq.Expressions.Expression<Func<TEntity, bool>> predicate) {
        // The predicate is captured and applied each time the new query's factory runs.
        return new DbRepositoryQuery<TEntity>(() => Queryable.Where(predicate));
    }
}
