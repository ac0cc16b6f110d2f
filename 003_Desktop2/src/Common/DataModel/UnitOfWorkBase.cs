using System;
using System.Collections.Generic;

namespace Desktop2.Common.DataModel {
    /// <summary>
    /// Base of the units of work: each entity type gets one repository per unit of work, made on
    /// first request and returned again on every later one.
    /// </summary>
    public abstract class UnitOfWorkBase {
        readonly Dictionary<Type, object> repozytoria = new Dictionary<Type, object>();

        protected TRepository GetRepositoryCore<TRepository, TEntity>(Func<TRepository> createRepositoryFunc)
            where TRepository : class
            where TEntity : class {
            object repozytorium;
            if(!repozytoria.TryGetValue(typeof(TEntity), out repozytorium)) {
                repozytorium = createRepositoryFunc();
                repozytoria[typeof(TEntity)] = repozytorium;
            }
            return (TRepository)repozytorium;
        }
    }
}
