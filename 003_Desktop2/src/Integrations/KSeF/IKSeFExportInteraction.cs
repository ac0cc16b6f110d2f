/*
 * Interaction callbacks for an export: a question answered with KSeFExportAnswer, plus an
 * informational message.
 */
namespace Desktop2.Integrations.KSeF;

public interface IKSeFExportInteraction {
    KSeFExportAnswer Ask(string message, string title);
    void Info(string message);
}

public enum KSeFExportAnswer {
    Wyslij, Pomin, Przerwij
}
