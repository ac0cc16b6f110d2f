// Part of the DevExpress stand-in (DevExpress.Mvvm), written for Desktop2's document views from
// their callers; not DevExpress code. ViewModelBase's service lookups as the document view
// models call them (this.GetService<T>() without the POCO namespace).
namespace DevExpress.Mvvm {
    public static class ViewModelBaseUslugi {
        public static T GetService<T>(this ViewModelBase viewModel) where T : class {
            return ((ISupportServices)viewModel).ServiceContainer.GetService<T>();
        }
        public static T GetService<T>(this ViewModelBase viewModel, string key) where T : class {
            return ((ISupportServices)viewModel).ServiceContainer.GetService<T>(key);
        }
    }
}

namespace DevExpress.XtraReports.UI {
    /// <summary>
    /// The end-user report designer opened on one report. The stand-in has no designer window:
    /// showing it leaves the report as it was.
    /// </summary>
    public class ReportDesignTool : System.IDisposable {
        public ReportDesignTool(XtraReport report) {
            Report = report;
        }
        public XtraReport Report { get; }
        public void ShowRibbonDesignerDialog() { }
        public void Dispose() { }
    }
}
