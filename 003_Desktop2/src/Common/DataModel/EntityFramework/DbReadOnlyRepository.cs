using System;
using Microsoft.EntityFrameworkCore;

namespace Desktop2.Common.DataModel.EntityFramework {
    /// <summary>
    /// A query over one DbSet of the unit of work's context. The context is reached only when the
    /// repository is first used.
    /// </summary>
    public class DbReadOnlyRepository<TEntity, TDbContext> : DbRepositoryQuery<TEntity>, IReadOnlyRepository<TEntity>
        where TEntity : class
        where TDbContext : DbContext {

        readonly Func<TDbContext, DbSet<TEntity>> dbSetAccessor;
        readonly DbUnitOfWork<TDbContext> unitOfWork;

        public DbReadOnlyRepository(DbUnitOfWork<TDbContext> unitOfWork, Func<TDbContext, DbSet<TEntity>> dbSetAccessor)
            : base(() => dbSetAccessor(unitOfWork.Context)) {
            this.dbSetAccessor = dbSetAccessor;
            this.unitOfWork = unitOfWork;
        }

        protected DbSet<TEntity> DbSet { get { return dbSetAccessor(unitOfWork.Context); } }
        protected TDbContext Context { get { return unitOfWork.Context; } }

        IUnitOfWork IReadOnlyRepository<TEntity>.UnitOfWork { get { return unitOfWork; } }
    }
}
