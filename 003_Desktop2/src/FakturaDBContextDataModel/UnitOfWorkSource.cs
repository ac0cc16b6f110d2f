using Desktop2.Common.DataModel;
using FakturaData;
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;

namespace Desktop2.FakturaDBContextDataModel {
    public static class UnitOfWorkSource {
        public static IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> GetUnitOfWorkFactory() {
            // Designer sessions get sample data and never open the database.
            return GetUnitOfWorkFactory(ViewModelBase.IsInDesignMode);
        }

        public static IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> GetUnitOfWorkFactory(bool isInDesignTime) {
            return isInDesignTime ? DesignUnitOfWorkFactory.Instance : DbUnitOfWorkFactory.Instance;
        }

        class DbUnitOfWorkFactory : IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> {
            public static readonly IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> Instance = new DbUnitOfWorkFactory();

            /// <summary>
            /// Private, so Instance stays the only instance.
            /// </summary>
            DbUnitOfWorkFactory() { }

            IFakturaDBContextUnitOfWork IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>.CreateUnitOfWork() {
                // Each call builds a new unit of work and hands it a delegate rather than a
                // context, so the database context is created by the unit of work, not here. The
                // context loads navigation properties lazily (the repositories create proxies).
                return new FakturaDBContextUnitOfWork(() => new FakturaDBContext(new DbContextOptionsBuilder<FakturaDBContext>().UseLazyLoadingProxies().Options));
            }
        }

        class DesignUnitOfWorkFactory : IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> {
            public static readonly IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> Instance = new DesignUnitOfWorkFactory();

            DesignUnitOfWorkFactory() { }

            IFakturaDBContextUnitOfWork IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>.CreateUnitOfWork() {
                return new FakturaDBContextDesignTimeUnitOfWork();
            }
        }
    }
}
