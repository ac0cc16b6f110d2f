using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Desktop2.Helpers;

namespace Desktop2.ViewModels
{
    public class AppointmentCollectionViewModel : CollectionViewModel<AppointmentBase, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Marker identyfikujący wirtualne wpisy terminów podatkowych —
        /// nie trafiają do bazy, pojawiają się tylko w widoku kalendarza.
        /// </summary>
        private const int MarkerTerminu = -1;

        public static AppointmentCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new AppointmentCollectionViewModel(unitOfWorkFactory));
        }
        protected AppointmentCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) : 
            base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.AppointmentsBase)
        {
        }

        /// <summary>
        /// Virtual deadlines are recognised only by the marker in AppointmentId; null is never
        /// virtual.
        /// </summary>
        private static bool CzyWirtualnyTermin(AppointmentBase wpis) =>
            wpis != null && wpis.AppointmentId == MarkerTerminu;

        protected override void OnEntitiesAssigned(Func<AppointmentBase> getSelectedEntityCallback)
        {
            // The base has to fill Entities first; the deadlines are appended afterwards, and the
            // change notice lets the view pick up the additions.
            base.OnEntitiesAssigned(getSelectedEntityCallback);
            DodajTerminyPodatkowe();
            this.RaisePropertyChanged(x => x.Entities);
        }

        /// <summary>
        /// Dokleja do listy wyświetlanych wpisów terminy podatkowe
        /// z najbliższych 365 dni, usuwając wcześniej dodane.
        /// </summary>
        private void DodajTerminyPodatkowe()
        {
            // Any failure leaves the calendar without deadlines instead of breaking the load.
            try
            {
                if (Entities == null)
                {
                    return;
                }
                // Earlier deadlines are removed first so that repeated loads don't duplicate them.
                // ToList takes a snapshot because removing while enumerating would throw.
                foreach (var stary in Entities.Where(CzyWirtualnyTermin).ToList())
                {
                    Entities.Remove(stary);
                }
                var od = DateTime.Today;
                foreach (var termin in TerminyPodatkowe.Nadchodzace(od, 365))
                {
                    Entities.Add(new AppointmentBase
                    {
                        AppointmentId = MarkerTerminu,
                        Subject = termin.Nazwa,
                        Description = termin.Opis + (termin.Przesuniety ? $" (termin ustawowy {termin.TerminBazowy:dd.MM.yyyy} przesunięty na dzień roboczy)" : string.Empty),
                        Start = termin.Termin.Date,
                        End = termin.Termin.Date.AddDays(1).AddSeconds(-1),
                        AllDay = true
                    });
                }
            }
            catch (Exception)
            {
            }
        }

        public void EntityChanged(List<object> items)
        {
            // Virtual deadlines must never reach the repository, or they would be stored in the
            // database.
            var wpisy = items.OfType<AppointmentBase>().Where(x => !CzyWirtualnyTermin(x)).ToList();
            // The scheduler shows Entities: a stored row that is no longer there was deleted in it.
            var usuniete = wpisy.Where(x => Repository.HasPrimaryKey(x) && !Entities.Contains(x)).ToList();
            // The rows of one event are saved together: each save reloads the list, after which the
            // event's other rows would be stale instances.
            try
            {
                foreach (var wpis in wpisy)
                {
                    if (usuniete.Contains(wpis)) Repository.Remove(wpis);
                    else Repository.Update(wpis);
                }
                UnitOfWork.SaveChanges();
            }
            catch (DbException e)
            {
                MessageBoxService.ShowMessage(e.ErrorMessage, e.ErrorCaption, MessageButton.OK, MessageIcon.Error);
                return;
            }
            foreach (var wpis in wpisy)
            {
                Messenger.Default.Send(new EntityMessage<AppointmentBase, int>(Repository.GetPrimaryKey(wpis), usuniete.Contains(wpis) ? EntityMessageType.Deleted : EntityMessageType.Changed));
            }
        }
    }
}
