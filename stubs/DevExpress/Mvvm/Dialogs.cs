// Stand-in for the DevExpress MVVM framework (DevExpress.Mvvm): message box, dialog and window
// service contracts, written for Desktop2 from its callers. Not DevExpress code. No WPF types in
// these signatures (see BindableBase.cs).
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace DevExpress.Mvvm {
    public enum MessageButton { OK, OKCancel, YesNo, YesNoCancel }
    public enum MessageResult { None, OK, Cancel, Yes, No }
    public enum MessageIcon { None, Error, Question, Warning, Information, Stop }

    public interface IMessageBoxService {
        MessageResult Show(string messageBoxText, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult);

        MessageResult ShowMessage(string messageBoxText) {
            return Show(messageBoxText, string.Empty, MessageButton.OK, MessageIcon.None, MessageResult.None);
        }
        MessageResult ShowMessage(string messageBoxText, string caption, MessageButton button) {
            return Show(messageBoxText, caption, button, MessageIcon.None, MessageResult.None);
        }
        MessageResult ShowMessage(string messageBoxText, string caption, MessageButton button, MessageIcon icon) {
            return Show(messageBoxText, caption, button, icon, MessageResult.None);
        }
    }

    /// <summary>A button of a dialog: its caption, the command it runs and its place (default, cancel).</summary>
    public class UICommand {
        public object Id { get; set; }
        public object Caption { get; set; }
        public ICommand Command { get; set; }
        public bool IsDefault { get; set; }
        public bool IsCancel { get; set; }

        /// <summary>The buttons of a message box with the given buttons; each Id is its MessageResult.</summary>
        public static List<UICommand> GenerateFromMessageButton(MessageButton button) {
            MessageResult[] wyniki;
            switch(button) {
                case MessageButton.OKCancel: wyniki = new[] { MessageResult.OK, MessageResult.Cancel }; break;
                case MessageButton.YesNo: wyniki = new[] { MessageResult.Yes, MessageResult.No }; break;
                case MessageButton.YesNoCancel: wyniki = new[] { MessageResult.Yes, MessageResult.No, MessageResult.Cancel }; break;
                default: wyniki = new[] { MessageResult.OK }; break;
            }
            return wyniki.Select((x, i) => new UICommand {
                Id = x,
                Caption = x.ToString(),
                IsDefault = i == 0,
                IsCancel = x == MessageResult.Cancel || (x == MessageResult.No && button == MessageButton.YesNo) || button == MessageButton.OK,
            }).ToList();
        }
    }

    public interface IDialogService {
        /// <summary>Shows the view model in a modal dialog with the given buttons; returns the button pressed, or null.</summary>
        UICommand ShowDialog(IEnumerable<UICommand> dialogCommands, string title, object viewModel);
    }

    public static class DialogServiceExtensions {
        public static MessageResult ShowDialog(this IDialogService service, MessageButton dialogButtons, string title, object viewModel) {
            UICommand wynik = service.ShowDialog(UICommand.GenerateFromMessageButton(dialogButtons), title, viewModel);
            return wynik?.Id is MessageResult r ? r : MessageResult.None;
        }
    }

    /// <summary>The dialog that shows the view model; the view model closes it through this.</summary>
    public interface ICurrentDialogService {
        void Close();
    }
    /// <summary>A splash screen shown while the view model works.</summary>
    public interface ISplashScreenService { }

    /// <summary>The window that shows the view model.</summary>
    public interface ICurrentWindowService {
        void Close();
    }
}
