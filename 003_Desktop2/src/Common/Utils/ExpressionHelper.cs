using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace Desktop2.Common.Utils {
    /// <summary>
    /// How to read, write and test an entity's primary key, derived from the key expression.
    /// </summary>
    public class EntityTraits<TEntity, TPrimaryKey> {
        public EntityTraits(Func<TEntity, TPrimaryKey> getPrimaryKeyFunction, Action<TEntity, TPrimaryKey> setPrimaryKeyAction, Func<TEntity, bool> hasPrimaryKeyFunction) {
            GetPrimaryKey = getPrimaryKeyFunction;
            SetPrimaryKey = setPrimaryKeyAction;
            HasPrimaryKey = hasPrimaryKeyFunction;
        }
        public Func<TEntity, TPrimaryKey> GetPrimaryKey { get; private set; }
        public Action<TEntity, TPrimaryKey> SetPrimaryKey { get; private set; }
        public Func<TEntity, bool> HasPrimaryKey { get; private set; }
    }

    public static class ExpressionHelper {
        /// <summary>
        /// The key traits for a key expression of the form x => x.Property. An entity has a key
        /// when the property differs from its default (0 for the int keys).
        /// </summary>
        public static EntityTraits<TEntity, TPrimaryKey> GetEntityTraits<TOwner, TEntity, TPrimaryKey>(TOwner owner, Expression<Func<TEntity, TPrimaryKey>> getPropertyExpression) {
            Func<TEntity, TPrimaryKey> pobierz = getPropertyExpression.Compile();
            PropertyInfo wlasciwosc = GetPropertyInfo(getPropertyExpression);
            Action<TEntity, TPrimaryKey> ustaw = (encja, klucz) => wlasciwosc.SetValue(encja, klucz);
            return new EntityTraits<TEntity, TPrimaryKey>(pobierz, ustaw, encja => !EqualityComparer<TPrimaryKey>.Default.Equals(pobierz(encja), default(TPrimaryKey)));
        }

        public static string GetPropertyName(LambdaExpression expression) {
            return GetPropertyInfo(expression).Name;
        }

        static PropertyInfo GetPropertyInfo(LambdaExpression expression) {
            Expression cialo = expression.Body;
            if(cialo is UnaryExpression konwersja && konwersja.NodeType == ExpressionType.Convert)
                cialo = konwersja.Operand;
            var wlasciwosc = (cialo as MemberExpression)?.Member as PropertyInfo;
            if(wlasciwosc == null)
                throw new ArgumentException("Wyrażenie musi wskazywać właściwość: " + expression, nameof(expression));
            return wlasciwosc;
        }
    }
}
