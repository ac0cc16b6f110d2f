/*
 * Extension methods that resolve each buyer field for a document. The value saved on the Dokument
 * itself takes priority, and the linked Kotrahent's current value is the fallback. Each
 * ...NabywcyZFaktury method passes both candidates to Wybierz, which applies the rule and never
 * returns null. A warehouse document has no saved copy, so its name comes straight from its
 * counterparty.
 */
namespace FakturaData
{
    /// <summary>
    /// Dane nabywcy do wydruku i eksportu. Priorytet: dane zapisane w dokumencie > dane
    /// bieżącego kontrahenta.
    /// </summary>
    public static class NabywcaSnapshotExtensions
    {
        /// <summary>
        /// Returns empty for a null document. Otherwise a non-empty saved value wins, then the
        /// counterparty value, then empty. For example, a saved empty string with a counterparty
        /// Name of "ABC" gives "ABC", and a saved null with no Kotrahent gives empty.
        /// </summary>
        private static string Wybierz(Dokument dok, string zapisane, string zKontrahenta)
        {
            if (dok == null)
                return string.Empty;
            return !string.IsNullOrEmpty(zapisane) ? zapisane : zKontrahenta ?? string.Empty;
        }

        /// <summary>
        /// The ?. operators stop argument evaluation from throwing when dok or its Kotrahent is
        /// null. Wybierz then handles the null document itself.
        /// </summary>
        public static string NazwaNabywcyZFaktury(this Dokument dok) => Wybierz(dok, dok?.NazwaNabywcy, dok?.Kotrahent?.Name);
        public static string SymbolNabywcyZFaktury(this Dokument dok) => Wybierz(dok, dok?.SymbolNabywcy, dok?.Kotrahent?.Symbol);
        public static string AdresNabywcyZFaktury(this Dokument dok) => Wybierz(dok, dok?.AdresNabywcy, dok?.Kotrahent?.Adress);
        public static string KodNabywcyZFaktury(this Dokument dok) => Wybierz(dok, dok?.KodNabywcy, dok?.Kotrahent?.Code);
        public static string MiejscowoscNabywcyZFaktury(this Dokument dok) => Wybierz(dok, dok?.MiejscowoscNabywcy, dok?.Kotrahent?.City);
        public static string TelefonNabywcyZFaktury(this Dokument dok) => Wybierz(dok, dok?.TelefonNabywcy, dok?.Kotrahent?.Phone);
        public static string FaksNabywcyZFaktury(this Dokument dok) => Wybierz(dok, dok?.FaksNabywcy, dok?.Kotrahent?.Faks);
        public static string EmailNabywcyZFaktury(this Dokument dok) => Wybierz(dok, dok?.EmailNabywcy, dok?.Kotrahent?.Email);
        public static string WWWNabywcyZFaktury(this Dokument dok) => Wybierz(dok, dok?.WWWNabywcy, dok?.Kotrahent?.WWW);
        public static string NIPNabywcyZFaktury(this Dokument dok) => Wybierz(dok, dok?.NIPNabywcy, dok?.Kotrahent?.NIP);
        public static string RegonNabywcyZFaktury(this Dokument dok) => Wybierz(dok, dok?.RegonNabywcy, dok?.Kotrahent?.Regon);

        /// <summary>
        /// Nazwa kontrahenta dokumentu magazynowego, pusta bez kontrahenta.
        /// </summary>
        public static string NazwaKontrahentaZMagazynu(this DokumentMag dok) => dok?.Kotrahent?.Name ?? string.Empty;
    }
}
