/*
 * Holds one year's ZUS contribution settings: the social and health bases and the payment day,
 * together with the contributions tied to them.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class OpcjaSkladekZUS
    {
        public OpcjaSkladekZUS()
        {
            // Starts with an empty set, so contributions can be added to a new option without a
            // null check.
            Skladki = new HashSet<SkladkaZUS>();
        }

        public int OpcjaSkladekZUSID { get; set; }
        public string Rok { get; set; }
        public decimal PodstawaSpoleczne { get; set; }
        /// <summary>
        /// Podstawa wymiaru składki zdrowotnej (9%).
        /// </summary>
        public decimal PodstawaZdrowotne { get; set; }
        /// <summary>
        /// Dzień miesiąca terminu płatności składek.
        /// </summary>
        public int TerminDzien { get; set; }
        public virtual ICollection<SkladkaZUS> Skladki { get; set; }
    }
}
