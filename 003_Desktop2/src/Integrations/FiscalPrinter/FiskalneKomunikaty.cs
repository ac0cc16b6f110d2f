using System.Collections.Generic;
using System.Windows;

namespace Desktop2.Integrations.FiscalPrinter
{
    /// <summary>
    /// Pojedynczy punkt komunikacji z użytkownikiem dla modułu fiskalnego.
    /// 
    /// Dzięki temu:
    ///   - kod produkcyjny pokazuje okno (Komunikaty),
    ///   - test E2E wywołuje tę samą metodę i dostaje treść komunikatu
    ///     przechwyconą do listy - bez okna modalnego blokującego test
    ///   - komunikat trafia zawsze do fiskalna.log 
    /// </summary>
    public static class FiskalneKomunikaty
    {
        /// <summary>
        /// Static and shared by the whole process. Non-null switches every message to capture mode.
        /// </summary>
        private static List<string> _przechwycone;

        /// <summary>Test E2E: komunikaty są przechwytywane, nie wyświetlane.</summary>
        public static void PrzechwycDoTestu(List<string> cel) { _przechwycone = cel; }

        /// <summary>
        /// Must be called when a test ends, or later messages keep landing in the list instead of
        /// windows.
        /// </summary>
        public static void KoniecPrzechwytywania() { _przechwycone = null; }

        public static bool TrybTestowy { get { return _przechwycone != null; } }

        /// <summary>
        /// Captured entries are the label plus the text, e.g. "BLAD: ...". The title goes only to
        /// the log.
        /// </summary>
        public static void Blad(string tresc, string tytul)
        {
            Pokaz(tresc, tytul, MessageBoxImage.Error, "BLAD");
        }

        public static void Ostrzezenie(string tresc, string tytul)
        {
            Pokaz(tresc, tytul, MessageBoxImage.Warning, "OSTRZEZENIE");
        }

        public static void Informacja(string tresc, string tytul)
        {
            Pokaz(tresc, tytul, MessageBoxImage.Information, "INFO");
        }

        private static void Pokaz(string tresc, string tytul, MessageBoxImage ikona, string etykieta)
        {
            // Logged before the branch, so messages reach fiskalna.log in both modes when logging
            // is on.
            FiskalLog.Zapisz("Komunikat", etykieta + " [" + tytul + "] " + tresc);

            if (_przechwycone != null)
            {
                // tryb testu: lista komunikatów do późniejszej asercji, bez modala
                _przechwycone.Add(etykieta + ": " + tresc);
                return;
            }

            Desktop2.Helpers.Komunikaty.Pokaz(tresc, tytul, MessageBoxButton.OK, ikona);
        }
    }
}
