using System.Collections.Generic;
using FakturaData;

namespace Desktop2.Integrations.KSeF
{
    /// <summary>
    /// Determines whether a document type is KSeF-eligible.
    /// Only reads the document type and checks if it is in the KSeF-relevant set.
    /// </summary>
    public static class KSeFEligibility
    {
        /// <summary>
        /// Set of TypyDokumentowEnum values eligible for KSeF.
        /// Only these document types are sent to KSeF when KSeF mode is enabled.
        /// </summary>
        private static readonly HashSet<TypyDokumentowEnum> EligibleTypes = new HashSet<TypyDokumentowEnum>
        {
            TypyDokumentowEnum.FVSprzedaz,
            TypyDokumentowEnum.FRR,
            TypyDokumentowEnum.FVZakup,
            TypyDokumentowEnum.FKorekta,
        };

        /// <summary>
        /// Returns true if the document TYPE (TypyDokumentowEnum) is in the KSeF-eligible set.
        /// </summary>
        public static bool IsEligibleType(TypyDokumentowEnum typ)
        {
            return EligibleTypes.Contains(typ);
        }

        /// <summary>
        /// A null document or type gives false. OznTT_D makes a document eligible even when its
        /// type is outside the set.
        /// </summary>
        public static bool IsEligible(Dokument? dok)
        {
            if (dok == null || dok.TypDokumentu == null)
                return false;
            if (IsEligibleType(dok.TypDokumentu.TypyDokumentowEnum))
                return true;
            // Dokumenty oznaczone TT_D sa zawsze kwalifikowane do KSeF.
            if (dok.OznTT_D)
                return true;
            return false;
        }
    }
}
