/*
 * Synchronization status values; Idle is first and therefore the default.
 */
namespace Desktop2.Integrations.KSeF;

public enum KSeFSyncStatus {
    Idle, Busy, Done, Error, PartialError
}
