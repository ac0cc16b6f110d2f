/*
 * Entity for an e-mail template with subject, body and type; its category is computed rather than
 * stored, and its validation needs only a non-blank subject.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FakturaData
{
    public class SzablonEmail : IDataErrorInfo
    {
        public int SzablonEmailId { get; set; }
        public string Temat { get; set; }
        public string Tresc { get; set; }
        public SzablonEmailTyp Typ { get; set; }

        /// <summary>Wartość obliczana, nie kolumna bazy: Wezwania dla typów wezwań, Dokumenty dla pozostałych.</summary>
        [NotMapped]
        public string Kategoria => Typ == SzablonEmailTyp.Wezwania || (int)Typ >= 9 && (int)Typ <= 11 ? "Wezwania" : "Dokumenty";

        #region IDataErrorInfo Members
        /// <summary>
        /// Any non-null text means the subject is blank.
        /// </summary>
        public string Error { get { return this["Temat"] != null ? "Correct values" : null; } }
        /// <summary>
        /// Only "Temat" is checked; every other column name yields null.
        /// </summary>
        public string this[string columnName] => columnName == "Temat" && string.IsNullOrWhiteSpace(Temat) ? "Proszę podać temat szablonu." : null;
        #endregion
    }
}
