using System.ComponentModel;

namespace Desktop2.Common.ViewModel {
    /// <summary>
    /// Sent through the messenger after an entity was added, changed or deleted, so that the open
    /// lists of that entity type reload.
    /// </summary>
    public class EntityMessage<TEntity, TPrimaryKey> {
        public EntityMessage(TPrimaryKey primaryKey, EntityMessageType messageType) {
            PrimaryKey = primaryKey;
            MessageType = messageType;
        }
        public TPrimaryKey PrimaryKey { get; private set; }
        public EntityMessageType MessageType { get; private set; }
    }

    /// <summary>Asks every open editor to save its entity.</summary>
    public class SaveAllMessage { }

    /// <summary>
    /// Sent when the main window is closing; an editor that must not close sets Cancel on the
    /// carried arguments.
    /// </summary>
    public class CloseAllMessage {
        public CloseAllMessage(CancelEventArgs cancelEventArgs) {
            CancelEventArgs = cancelEventArgs;
        }
        public CancelEventArgs CancelEventArgs { get; private set; }
    }

    /// <summary>Sent with a module as token: opens that module.</summary>
    public class NavigateMessage<TNavigationToken> {
        public NavigateMessage(TNavigationToken token) {
            Token = token;
        }
        public TNavigationToken Token { get; private set; }
    }

    /// <summary>Asks the view of the view model to focus the field named Pole, which failed validation.</summary>
    public class PokazBladPolaMessage {
        public PokazBladPolaMessage(object viewModel, string pole) {
            ViewModel = viewModel;
            Pole = pole;
        }
        public object ViewModel { get; private set; }
        public string Pole { get; private set; }
    }
}
