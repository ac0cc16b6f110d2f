/*
 * Entity for a payment term, holding a name, a day count and the documents that use it; validation
 * requires only a non-blank name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FakturaData
{
    public class TerminZaplaty : IDataErrorInfo
    {
        public TerminZaplaty()
        {
            Dokumenty = new HashSet<Dokument>();
        }

        public int TerminZaplatyID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// IloscDni has no range check here; the default list uses 0 for terms without a fixed day
        /// count.
        /// </summary>
        public int IloscDni { get; set; }

        public virtual ICollection<Dokument> Dokumenty { get; set; }

        #region IDataErrorInfo Members

        public string Error { get { return this["Name"] != null ? "Correct values" : null; } }

        public string this[string columnName]
        {
            get
            {
                if (columnName == "Name" && string.IsNullOrWhiteSpace(Name))
                    return "Proszę podać nazwę.";
                return null;
            }
        }

        #endregion
    }
}
