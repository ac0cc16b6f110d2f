/*
 * Expense entry for one Samochod, checked through IDataErrorInfo. The indexer holds one rule per
 * field, and Error only reports whether any rule fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace FakturaData
{
    public class KilometrowkaWydatek : IDataErrorInfo
    {
        public int KilometrowkaWydatekId { get; set; }
        public string NazwaKosztu { get; set; }
        public DateTime? DataWydatku { get; set; }
        public decimal KwotaWydatku { get; set; }
        public int SamochodId { get; set; }
        public virtual Samochod Samochod { get; set; }

        /// <summary>
        /// Chains the four checks with ?? so the first non-null message ends the chain. Even then
        /// Error returns the fixed text "Correct values", never that message.
        /// </summary>
        public string Error => (this[nameof(SamochodId)] ?? this[nameof(DataWydatku)] ?? this[nameof(KwotaWydatku)] ?? this[nameof(NazwaKosztu)]) == null ? null : "Correct values";
        /// <summary>
        /// Example: KwotaWydatku 0 or below fails, SamochodId 0 fails, and an unknown column name
        /// passes with null.
        /// </summary>
        public string this[string columnName] =>
            columnName switch
            {
                nameof(SamochodId) => SamochodId > 0 ? null : "Proszę wybrać samochód.",
                nameof(DataWydatku) => DataWydatku.HasValue ? null : "Proszę podać datę wydatku.",
                nameof(KwotaWydatku) => KwotaWydatku > 0 ? null : "Kwota wydatku musi być większa od zera.",
                nameof(NazwaKosztu) => string.IsNullOrWhiteSpace(NazwaKosztu) ? "Proszę podać nazwę kosztu." : null,
                _ => null
            };
    }
}
