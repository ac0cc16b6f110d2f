// Stand-in for the DevExpress WPF report designer extensions (DevExpress.Xpf.Reports.UserDesigner.
// Extensions) and the XAML schema of that namespace, written from the calls in Desktop2; not
// DevExpress's code. The grid report service is only declared in XAML, attached to a grid view; it
// registers itself with the view model like any service and offers nothing more.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/reports/userdesignerextensions", "DevExpress.Xpf.Reports.UserDesigner.Extensions")]

namespace DevExpress.Xpf.Reports.UserDesigner.Extensions
{
    public class GridReportManagerService : DevExpress.Mvvm.UI.ServiceBase
    {
    }
}
