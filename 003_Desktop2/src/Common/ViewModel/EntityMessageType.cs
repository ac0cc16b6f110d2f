/*
 * Kinds of entity change a message can report: added, deleted, changed.
 */
namespace Desktop2.Common.ViewModel;

public enum EntityMessageType {
    Added, Deleted, Changed
}
