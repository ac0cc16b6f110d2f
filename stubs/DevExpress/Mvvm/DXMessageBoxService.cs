// Stand-in for the DevExpress WPF suite's dx:DXMessageBoxService (DevExpress.Xpf.Core), written for
// Desktop2 from its views, which declare it for view models that ask for IMessageBoxService. Not
// DevExpress code: it registers like any service and shows the plain WPF message box.
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI;

namespace DevExpress.Xpf.Core {
    public class DXMessageBoxService : ServiceBase, IMessageBoxService {
        readonly MessageBoxService okno = new MessageBoxService();

        public MessageResult Show(string messageBoxText, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult) {
            return okno.Show(messageBoxText, caption, button, icon, defaultResult);
        }
    }
}
