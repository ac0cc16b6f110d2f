using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Desktop2.Common.DataModel;

namespace Desktop2.Common.ViewModel {
    /// <summary>
    /// The detail entities linked to an entity through a many-to-many collection (e.g. the
    /// companies of a recurring invoice), as the editor loaded them.
    /// </summary>
    public class AddRemoveDetailEntitiesViewModel<TEntity, TPrimaryKey, TDetailEntity, TDetailPrimaryKey, TUnitOfWork>
        where TEntity : class
        where TDetailEntity : class
        where TUnitOfWork : IUnitOfWork {

        public AddRemoveDetailEntitiesViewModel(TEntity entity, TUnitOfWork unitOfWork, Func<TUnitOfWork, IRepository<TDetailEntity, TDetailPrimaryKey>> getDetailsRepositoryFunc, Func<TEntity, ICollection<TDetailEntity>> getDetailsFunc) {
            ICollection<TDetailEntity> szczegoly = entity == null ? null : getDetailsFunc(entity);
            DetailEntities = new ObservableCollection<TDetailEntity>(szczegoly ?? new List<TDetailEntity>());
        }

        public ObservableCollection<TDetailEntity> DetailEntities { get; private set; }
    }
}
