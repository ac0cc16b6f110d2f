// Stand-in for the DevExpress WPF suite (not served by any registry): DevExpress.Xpf.Scheduler
// (and the storage event types of DevExpress.XtraScheduler it uses). The scheduler shows no
// calendar; its storage keeps the appointment source set on it, raises no change events and has
// no data row for any appointment.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduler
{
    public class SchedulerStorage
    {
        public event PersistentObjectsEventHandler AppointmentsChanged;
        public event PersistentObjectsEventHandler AppointmentsDeleted;
        public event PersistentObjectsEventHandler AppointmentsInserted;

        public AppointmentStorage AppointmentStorage { get; set; } = new AppointmentStorage();

        public object GetObjectRow(IPersistentObject obj) => null;
    }

    /// <summary>Źródło spotkań (DataSource) i nazwy ich pól (Mappings); przechowywane, nierysowane.</summary>
    public class AppointmentStorage : DependencyObject
    {
        public static readonly DependencyProperty DataSourceProperty =
            DependencyProperty.Register("DataSource", typeof(object), typeof(AppointmentStorage));

        public object DataSource
        {
            get => GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        public AppointmentMapping Mappings { get; set; } = new AppointmentMapping();
    }

    public class AppointmentMapping
    {
        public string Subject { get; set; }
        public string Description { get; set; }
        public string Start { get; set; }
        public string End { get; set; }
        public string AllDay { get; set; }
    }

    public class SchedulerControl : Control
    {
        public SchedulerStorage Storage { get; set; } = new SchedulerStorage();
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
