// Stand-in for the DevExpress WPF suite (not served by any registry): DevExpress.Xpf.Scheduler
// (and the storage event types of DevExpress.XtraScheduler it uses). The scheduler shows no
// calendar; its storage holds no appointments, so its change events are never raised and it has
// no data row for any appointment.
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduler
{
    public class SchedulerStorage
    {
        public event PersistentObjectsEventHandler AppointmentsChanged;
        public event PersistentObjectsEventHandler AppointmentsDeleted;
        public event PersistentObjectsEventHandler AppointmentsInserted;

        public object GetObjectRow(IPersistentObject obj) => null;
    }

    public class SchedulerControl : Control
    {
        public SchedulerStorage Storage { get; } = new SchedulerStorage();
    }
}

namespace DevExpress.XtraScheduler
{
    public interface IPersistentObject
    {
    }

    public class PersistentObjectsEventArgs : EventArgs
    {
        public IList<IPersistentObject> Objects { get; } = new List<IPersistentObject>();
    }

    public delegate void PersistentObjectsEventHandler(object sender, PersistentObjectsEventArgs e);
}
