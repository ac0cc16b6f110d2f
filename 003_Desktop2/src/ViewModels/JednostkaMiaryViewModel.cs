/*
 * Edits a single unit of measure. Deletion is refused with a message while the loaded entity is
 * still referenced by document lines or products. After a unit marked as default is saved, every
 * other default is cleared in a fresh unit of work, and a SlownikiZmienione message tells
 * listeners such as JednostkaMiaryCollectionViewModel to refresh. The products that use this unit
 * are exposed as a detail collection.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using FakturaData;
using JednostkaMiaryEntity = FakturaData.JednostkaMiary;

namespace Desktop2.ViewModels
{
    public class JednostkaMiaryViewModel : SingleObjectViewModel<JednostkaMiaryEntity, int, IFakturaDBContextUnitOfWork>
    {
        public static JednostkaMiaryViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new JednostkaMiaryViewModel(unitOfWorkFactory));
        }

        protected JednostkaMiaryViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(
                unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(),
                x => x.JednostkiMiary,
                x => x.Name)
        {
        }

        public CollectionViewModel<FakturaData.Towar, int, IFakturaDBContextUnitOfWork> JednostkaMiaryTowaryDetails
        {
            get
            {
                // The lambdas supply the Towary repository, the foreign key read from each
                // product, and a setter that writes this unit's key into a product.
                return GetDetailsCollectionViewModel(x => x.JednostkaMiaryTowaryDetails, x => x.Towary, x => x.JednostkaMiaryID, (x, key) => x.JednostkaMiaryID = key);
            }
        }

        public override void Delete()
        {
            // The counts come from the entity this editor already holds, not from a reload. A null
            // collection counts as 0.
            int naDokumentach = Entity.PozycjeDokumentow != null ? Entity.PozycjeDokumentow.Count : 0;
            int przyTowarach = Entity.Towary != null ? Entity.Towary.Count : 0;

            if (naDokumentach > 0 || przyTowarach > 0)
            {
                var powody = new System.Collections.Generic.List<string>();
                if (naDokumentach > 0) powody.Add(string.Format(Properties.Resources.JednostkaMiaryCollection_NaDokumentach, naDokumentach));
                if (przyTowarach > 0) powody.Add(string.Format(Properties.Resources.JednostkaMiaryCollection_PrzyTowarach, przyTowarach));

                MessageBoxService.ShowMessage(string.Format(Properties.Resources.JednostkaMiaryCollection_NieMoznaUsunacUzywana, Entity.Name, string.Join(", ", powody)));
                return;
            }
            base.Delete();
        }

        /// <summary>
        /// Runs after the base save handling, and only when the saved unit is default. Every other
        /// unit with Domyslna set is then cleared: saving B as default while A is default sets A to
        /// false. The save and the message happen only when something actually changed.
        /// </summary>
        protected override void OnEntitySaved(int primaryKey, JednostkaMiaryEntity entity, bool isNewEntity)
        {
            base.OnEntitySaved(primaryKey, entity, isNewEntity);

            if (entity == null || !entity.Domyslna)
                return;

            var uow = UnitOfWorkFactory.CreateUnitOfWork();
            bool zmieniono = false;
            foreach (var inna in uow.JednostkiMiary.ToList())
            {
                if (inna.JednostkaMiaryID != primaryKey && inna.Domyslna)
                {
                    inna.Domyslna = false;
                    zmieniono = true;
                }
            }

            if (zmieniono)
            {
                uow.SaveChanges();
                DevExpress.Mvvm.Messenger.Default.Send("changed", "SlownikiZmienione");
            }
        }
    }
}
