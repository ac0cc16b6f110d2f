/*
 * Entity for a kind of VAT rate, holding a key, a name and the StawkaVAT rows that point to it;
 * IDataErrorInfo validation checks only that the name is not blank.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FakturaData
{
    public class RodzajStawkiVAT : IDataErrorInfo
    {
        /// <summary>
        /// Starts the collection empty so a new instance can take rates before anything is loaded
        /// into it.
        /// </summary>
        public RodzajStawkiVAT()
        {
            StawkiVAT = new HashSet<StawkaVAT>();
        }

        public int RodzajStawkiVATID { get; set; }
        public string Name { get; set; }

        public virtual ICollection<StawkaVAT> StawkiVAT { get; set; }

        #region IDataErrorInfo Members

        /// <summary>
        /// Non-null exactly when the Name check below returns a message; the returned text is fixed
        /// and does not repeat that message.
        /// </summary>
        public string Error
        {
            get
            {
                if (this["Name"] != null)
                {
                    return "Correct values";
                }

                return null;
            }
        }

        public string this[string columnName]
        {
            get
            {
                if (columnName == "Name")
                {
                    if (string.IsNullOrWhiteSpace(Name))
                    {
                        return "Proszę podać nazwę.";
                    }
                }


                return null;
            }
        }


        #endregion
    }
}
