// Stand-in for the DevExpress WPF suite's report service for grids
// (dxrudex:GridReportManagerService), written for Desktop2 from its callers. Not DevExpress code.
// The program names it only in XAML: a service attached to a grid view, registered under its name.
using System.Windows.Markup;
using DevExpress.Mvvm.UI;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/reports/userdesignerextensions", "DevExpress.Xpf.Reports.UserDesigner.Extensions")]

namespace DevExpress.Xpf.Reports.UserDesigner.Extensions {
    public class GridReportManagerService : ServiceBase { }
}
