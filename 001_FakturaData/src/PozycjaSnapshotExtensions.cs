namespace FakturaData
{
    /// <summary>
    /// Metody rozszerzajace PozycjaDokumentu o dane zapisane w dokumencie.
    /// Priorytet: dane zapisane w fakturze > dane zywego towaru.
    /// </summary>
    public static class PozycjaSnapshotExtensions
    {
        /// <summary>
        /// Unit stored on the invoice line first, then the unit linked to the line itself (not the
        /// product), then empty.
        /// </summary>
        public static string JmZFaktury(this PozycjaDokumentu poz)
        {
            if (poz == null)
                return string.Empty;

            if (!string.IsNullOrEmpty(poz.JM))
                return poz.JM;

            return poz.JednostkaMiary?.Name ?? string.Empty;
        }

        /// <summary>
        /// Rate name stored on the line, else the line's linked rate, else empty.
        /// </summary>
        public static string StawkaNazwaZFaktury(this PozycjaDokumentu poz)
        {
            if (poz == null)
                return string.Empty;

            if (!string.IsNullOrEmpty(poz.StawkaVATNazwa))
                return poz.StawkaVATNazwa;

            return poz.StawkaVAT?.Name ?? string.Empty;
        }

        public static double StawkaWartoscZFaktury(this PozycjaDokumentu poz)
        {
            if (poz == null)
                return 0d;

            // A stored rate name means the stored value is used, even when it is zero.
            if (!string.IsNullOrEmpty(poz.StawkaVATNazwa))
                return poz.StawkaVATWartosc;

            return poz.StawkaVAT?.Wartosc ?? 0d;
        }

        public static decimal CenaZakupuZFaktury(this PozycjaDokumentu poz)
        {
            if (poz == null)
                return 0m;

            // Only purchase price falls back to the product. With no snapshot it follows later
            // changes to that product.
            if (poz.CenaZakupuSnapshot.HasValue)
                return poz.CenaZakupuSnapshot.Value;

            return poz.Towar?.CenaZakupu ?? 0m;
        }

        /// <summary>
        /// Informuje, czy CenaZakupuZFaktury pochodzi ze snapshotu (false) czy jest szacunkiem
        /// z obecnego towaru (true).
        /// </summary>
        public static bool CzySzacunekZFaktury(this PozycjaDokumentu poz)
        {
            // A null line returns false here, while CenaZakupuZFaktury returns 0 for it.
            return poz != null && !poz.CenaZakupuSnapshot.HasValue;
        }
    }
}
