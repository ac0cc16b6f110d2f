/*
 * Entity for a monthly contribution record with three amounts (Spoleczne, Zdrowotne, Fundusz),
 * tied through OpcjaSkladekZUSID to one OpcjaSkladekZUS row; validation only requires the Miesiac
 * text to be non-blank.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FakturaData
{
    public class SkladkaZUS : IDataErrorInfo
    {
        public int SkladkaZUSID { get; set; }
        public string Miesiac { get; set; }
        /// <summary>
        /// MiesiacInt is stored next to the Miesiac text and is not checked against it or for range
        /// here.
        /// </summary>
        public int MiesiacInt { get; set; }
        public decimal Spoleczne { get; set; }
        public decimal Zdrowotne { get; set; }
        public decimal Fundusz { get; set; }

        public int OpcjaSkladekZUSID { get; set; }
        public virtual OpcjaSkladekZUS OpcjaSkladekZUS { get; set; }

        #region IDataErrorInfo Members

        /// <summary>
        /// Non-null only when Miesiac is blank; the three amounts are never validated.
        /// </summary>
        public string Error
        {
            get
            {
                if (this["Miesiac"] != null)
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
                if (columnName == "Miesiac")
                {
                    if (string.IsNullOrWhiteSpace(Miesiac))
                    {
                        return "Proszę podać miesiąc.";
                    }
                }

                return null;
            }
        }


        #endregion
    }
}
