/*
 * Edits one payment method through SingleObjectViewModel. Deletion is refused while the method has
 * entries in its Kotrahenci collection. After a save that marks the method as Domyslna, the flag
 * is cleared on every other method. When any flag was cleared, the "SlownikiZmienione" string
 * message is sent, and the collection view model listens for it and refreshes.
 */
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;

namespace Desktop2.ViewModels
{
    public class FormaPlatnosciViewModel : SingleObjectViewModel<FormaPlatnosci, int, IFakturaDBContextUnitOfWork>
    {
        public override void Delete()
        {
            // Forma platnosci przypisana do kontrahenta nie moze zostac usunieta
            if (Entity.Kotrahenci.Count > 0)
            {
                // The early return means base.Delete is never reached for such an entity.
                MessageBoxService.ShowMessage(Desktop2.Properties.Resources.FormaPlatnosci_NieMoznaUsunacUzywana);
                return;
            }

            base.Delete();
        }

        /// <summary>
        /// Po zapisie formy platnosci oznaczonej jako Domyslna odznacza Domyslna u pozostalych form
        /// platnosci i wysyla komunikat SlownikiZmienione.
        /// </summary>
        protected override void OnEntitySaved(int primaryKey, FormaPlatnosci entity, bool isNewEntity)
        {
            base.OnEntitySaved(primaryKey, entity, isNewEntity);

            if (entity == null || !entity.Domyslna)
                return;

            // A new unit of work reads the current rows, so the saved entity is skipped by
            // comparing primaryKey rather than by reference.
            var uow = UnitOfWorkFactory.CreateUnitOfWork();
            bool zmienione = false;
            foreach (var fp in uow.FormyPlatnosci.ToList())
            {
                if (fp.FormaPlatnosciID != primaryKey && fp.Domyslna)
                {
                    fp.Domyslna = false;
                    zmienione = true;
                }
            }

            // SaveChanges and the message happen only when a flag actually changed. Saving the
            // method that is already the sole default sends nothing.
            if (zmienione)
            {
                uow.SaveChanges();
                Messenger.Default.Send<string>("changed", null, "SlownikiZmienione");
            }
        }

        public static FormaPlatnosciViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new FormaPlatnosciViewModel(unitOfWorkFactory));
        }

        protected FormaPlatnosciViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) :
            base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.FormyPlatnosci, x => x.Name)
        {
        }
    }
}
