// Part of the DevExpress stand-in (stubs/DevExpress): dx:DXMessageBoxService, the message box service a
// view declares for its view model, written for Desktop2 from its callers. Not DevExpress code.
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI;

namespace DevExpress.Xpf.Core {
    /// <summary>Registered in its element's view model; shows the messages in the WPF message box.</summary>
    public class DXMessageBoxService : ServiceBase, IMessageBoxService {
        readonly MessageBoxService okno = new MessageBoxService();

        public MessageResult Show(string messageBoxText, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult) {
            return okno.Show(messageBoxText, caption, button, icon, defaultResult);
        }
    }
}
