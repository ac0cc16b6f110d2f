/*
 * Extension methods that read a warehouse document line, preferring values stored on the line and
 * falling back to the linked Towar when those are missing. A null line, or a missing Towar chain,
 * yields an empty string or zero.
 */
namespace FakturaData
{
    public static class PozycjaMagSnapshotExtensions
    {
        public static string JmZMagazynu(this PozycjaDokumentuMag poz)
        {
            if (poz == null)
                return string.Empty;

            if (!string.IsNullOrEmpty(poz.JM))
                return poz.JM;

            return poz.Towar?.JednostkaMiary?.Name ?? string.Empty;
        }

        public static string StawkaNazwaZMagazynu(this PozycjaDokumentuMag poz)
        {
            if (poz == null)
                return string.Empty;

            if (!string.IsNullOrEmpty(poz.StawkaVATNazwa))
                return poz.StawkaVATNazwa;

            return poz.Towar?.StawkaVAT?.Name ?? string.Empty;
        }

        public static double StawkaWartoscZMagazynu(this PozycjaDokumentuMag poz)
        {
            if (poz == null)
                return 0d;

            // A non-empty StawkaVATNazwa marks a stored snapshot, so rate value and net price come
            // from the line only then. With an empty name, a stored CenaNettoA is ignored in
            // favour of Towar.CenaNettoA.
            if (!string.IsNullOrEmpty(poz.StawkaVATNazwa))
                return poz.StawkaVATWartosc;

            return poz.Towar?.StawkaVAT?.Wartosc ?? 0d;
        }

        public static decimal CenaNettoZMagazynu(this PozycjaDokumentuMag poz)
        {
            if (poz == null)
                return 0m;

            if (!string.IsNullOrEmpty(poz.StawkaVATNazwa))
                return poz.CenaNettoA;

            return poz.Towar?.CenaNettoA ?? 0m;
        }

        public static decimal CenaZakupuZMagazynu(this PozycjaDokumentuMag poz)
        {
            if (poz == null)
                return 0m;

            // Purchase price uses its own nullable snapshot instead of the rate-name marker, so a
            // stored 0 still counts as a snapshot.
            if (poz.CenaZakupuSnapshot.HasValue)
                return poz.CenaZakupuSnapshot.Value;

            return poz.Towar?.CenaZakupu ?? 0m;
        }

        /// <summary>
        /// Informuje, czy CenaZakupuZMagazynu pochodzi ze snapshotu (false) czy jest szacunkiem
        /// z towaru (true).
        /// </summary>
        public static bool CzySzacunekZMagazynu(this PozycjaDokumentuMag poz)
        {
            // A null line gives false, so it is not reported as an estimate even though its price
            // reads as 0.
            return poz != null && !poz.CenaZakupuSnapshot.HasValue;
        }
    }
}
