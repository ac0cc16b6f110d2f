using System;

namespace Desktop2.Integrations.KSeF
{
    /// <summary>
    /// Jedno współdzielone źródło prawdy o wartościach pola StatusKSeF dokumentu.
    /// </summary>
    public static class KSeFStatusy
    {
        /// <summary>Faktura wysłana i zaakceptowana przez KSeF.</summary>
        public const string Wyslana = "wysłana";

        /// <summary>Faktura w trakcie przetwarzania w KSeF.</summary>
        public const string Przetwarzana = "przetwarzana";

        /// <summary>
        /// CzyWyslana counts this value as sent.
        /// </summary>
        public const string Online = "online";

        /// <summary>Prefiks statusu błędu wysyłania.</summary>
        public const string BladPrefix = "błąd";

        /// <summary>Status błędu wysyłania.</summary>
        public const string BladWysylania = "błąd wysyłania";

        /// <summary>
        /// Czy status oznacza fakturę już wysłaną do KSeF (także status „online”).
        /// </summary>
        public static bool CzyWyslana(string status)
        {
            if (string.IsNullOrWhiteSpace(status)) return false;
            // Comparison ignores surrounding spaces and case, and the unaccented spelling is
            // accepted, so " Wysłana " and "wyslana" both match.
            var s = status.Trim().ToLowerInvariant();
            return s == Wyslana || s == "wyslana" || s == Online;
        }

        /// <summary>Czy faktura jest w trakcie przetwarzania w KSeF.</summary>
        public static bool CzyPrzetwarzana(string status)
        {
            if (string.IsNullOrWhiteSpace(status)) return false;
            var s = status.Trim().ToLowerInvariant();
            return s == Przetwarzana || s == "processing";
        }

        /// <summary>Czy status oznacza błąd wysyłania (dokument można ponowić).</summary>
        public static bool CzyBlad(string status)
        {
            if (string.IsNullOrWhiteSpace(status)) return false;
            var s = status.Trim().ToLowerInvariant();
            // Statuses written by the .error pass start with BladPrefix followed by ": ", so all
            // of them count as errors.
            return s.StartsWith(BladPrefix, StringComparison.Ordinal) ||
                   s.StartsWith("blad", StringComparison.Ordinal) ||
                   s == "error";
        }

        /// <summary>Czy faktura jest wysłana lub w trakcie przetwarzania w KSeF.</summary>
        public static bool CzyWyslanaLubPrzetwarzana(string status) =>
            CzyWyslana(status) || CzyPrzetwarzana(status);
    }
}
