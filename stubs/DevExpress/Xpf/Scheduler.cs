// Stand-in for the DevExpress WPF suite (not served by any registry): DevExpress.Xpf.Scheduler
// (and the storage event types of DevExpress.XtraScheduler it uses). The scheduler shows no
// calendar; its storage holds no appointments, so its change events are never raised.
using System;
using System.Windows.Controls;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduler
{
    public class SchedulerStorage
    {
        public event PersistentObjectsEventHandler AppointmentsChanged;
        public event PersistentObjectsEventHandler AppointmentsDeleted;
        public event PersistentObjectsEventHandler AppointmentsInserted;
    }

    public class SchedulerControl : Control
    {
        public SchedulerStorage Storage { get; } = new SchedulerStorage();
    }
}

namespace DevExpress.XtraScheduler
{
    public class PersistentObjectsEventArgs : EventArgs
    {
    }

    public delegate void PersistentObjectsEventHandler(object sender, PersistentObjectsEventArgs e);
}
