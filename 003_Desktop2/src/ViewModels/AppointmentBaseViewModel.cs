/*
 * Edits one AppointmentBase row from the AppointmentsBase set through the generic single-object
 * view model. Whenever the edited entity changes and has no start time yet, it pre-fills a
 * one-hour slot that begins at the next full hour of today.
 */
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using FakturaData;
using System;
using System.Linq.Expressions;

namespace Desktop2.ViewModels
{
    public class AppointmentBaseViewModel : SingleObjectViewModel<AppointmentBase, int, IFakturaDBContextUnitOfWork>
    {
        public static AppointmentBaseViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new AppointmentBaseViewModel(unitOfWorkFactory));
        }
        /// <summary>
        /// Without an explicit factory, the default one from UnitOfWorkSource is used.
        /// </summary>
        protected AppointmentBaseViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.AppointmentsBase, x => x.Subject)
        {
        }


        protected override void OnEntityChanged()
        {
            base.OnEntityChanged();
            // A Start equal to default(DateTime) counts as unset, so appointments that already
            // have a time are left untouched.
            if (Entity != null && Entity.Start == default(DateTime))
            {
                var baza = DateTime.Today;
                // Example: at 14:37 Start becomes today 15:00 and End 16:00. At 23:10 it adds 24
                // hours, giving tomorrow 00:00.
                var start = baza.AddHours(DateTime.Now.Hour + 1);
                Entity.Start = start;
                Entity.End = start.AddHours(1);
            }
        }
    }
}
