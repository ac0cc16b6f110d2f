using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Scheduler;
using DevExpress.XtraScheduler;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Desktop2.Views
{
    public partial class AppointmentCollectionView : UserControl
    {
        public AppointmentCollectionView()
        {
            InitializeComponent();
            // Changes, deletions and insertions all go to one handler, so any storage edit reaches
            // the same place.
            this.scheduler.Storage.AppointmentsChanged += new PersistentObjectsEventHandler(Storage_AppointmentsChanged);
            this.scheduler.Storage.AppointmentsDeleted += new PersistentObjectsEventHandler(Storage_AppointmentsChanged);
            this.scheduler.Storage.AppointmentsInserted += new PersistentObjectsEventHandler(Storage_AppointmentsChanged);
           
        }

        private void Storage_AppointmentsDeleted(object sender, PersistentObjectsEventArgs e)
        {
        }

        private void Storage_AppointmentsChanged(object sender, PersistentObjectsEventArgs e)
        {
            // The list model saves each appointment's row (the entity the scheduler is bound to),
            // or removes it when the scheduler no longer holds it (deleted).
            (DataContext as Desktop2.ViewModels.AppointmentCollectionViewModel)?.EntityChanged(
                e.Objects.Cast<IPersistentObject>().Select(o => scheduler.Storage.GetObjectRow(o)).ToList());
        }

    }
}
