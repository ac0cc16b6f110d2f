// Stand-in for the DevExpress object data source (DevExpress.DataAccess.ObjectBinding), written
// from the calls in Desktop2; not DevExpress's code. It holds the object (or, at design time, the
// type) that a report takes its data from.
using System.ComponentModel;

// The WinForms designer analyzer (WFO1000) asks components for code-serialization attributes;
// this stand-in is never designed.
#pragma warning disable WFO1000

namespace DevExpress.DataAccess.ObjectBinding
{
    public class ObjectDataSource : IComponent, ISupportInitialize
    {
        public ObjectDataSource() { }

        public ObjectDataSource(IContainer container)
        {
            container?.Add(this);
        }

        public string Name { get; set; }
        public object DataSource { get; set; }
        public string DataMember { get; set; }

        public ISite Site { get; set; }

        public event System.EventHandler Disposed;

        public void Dispose() => Disposed?.Invoke(this, System.EventArgs.Empty);

        public void BeginInit() { }

        public void EndInit() { }
    }
}
