/*
 * An edit view model for a single Przejazd taken from Przejazdy, which also exposes the Samochody
 * lookup. New entities get today's date. Saving first asks the entity for per-field errors and
 * cancels with a warning if any exist. After the base save runs, the entity's Samochod is
 * broadcast through the default Messenger.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Core;
using Desktop2.Common;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Properties;
using FakturaData;
using System;

namespace Desktop2.ViewModels {
    public class PrzejazdViewModel : SingleObjectViewModel<Przejazd, int, IFakturaDBContextUnitOfWork> {
        public static PrzejazdViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) {
            return ViewModelSource.Create<PrzejazdViewModel>(() => new PrzejazdViewModel(unitOfWorkFactory));
        }
        protected PrzejazdViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(),
                  x => x.Przejazdy,
                  x => x.Trasa) {
        }

        public IEntitiesViewModel<Samochod> LookUpSamochody {
            get { return GetLookUpEntitiesViewModel((x) => x.LookUpSamochody, x => x.Samochody, null); }
        }

        protected override Przejazd CreateEntity() {
            Przejazd newPrzejazd = base.CreateEntity();
            if (newPrzejazd != null) {
                newPrzejazd.Data = DateTime.Today;
            }
            return newPrzejazd;
        }

        protected override bool SaveCore() {
            if (Entity != null) {
                // The indexer gives error text per property name, or null when the field is valid.
                // The ?? chain keeps the first error in the order SamochodId, Data, Dystans,
                // Stawka, Cel, so only one message is shown.
                string errors = Entity["SamochodId"] ?? Entity["Data"] ?? Entity["Dystans"] ?? Entity["Stawka"] ?? Entity["Cel"];
                if (errors != null) {
                    MessageBoxService.ShowMessage(errors, Desktop2.Properties.Resources.Przejazd_Tytul, MessageButton.OK, MessageIcon.Warning);
                    return false;
                }
            }
            // Raises a change for Entity.Samochod before the base save runs.
            this.RaisePropertyChanged(x => x.Entity.Samochod);
            var result = base.SaveCore();
            // Sent whatever result the base save returned, including false.
            Messenger.Default.Send(Entity.Samochod);
            return result;
        }
    }
}
