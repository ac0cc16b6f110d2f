/*
 * Plain data for one bank account; KontoVAT and Domyslne are required flags, and any text field
 * may be null.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class KontoBankowe
    {
        public int KontoBankoweId { get; set; }
        /// <summary>
        /// Opis konta w jednym tekście (KontoBankoweFormat.Opisz).
        /// </summary>
        public string NazwaiNumerKonta { get; set; }
        public string NazwaBanku { get; set; }
        /// <summary>
        /// Kept as typed; KontoBankoweFormat builds grouped or bare forms from it without changing
        /// this value.
        /// </summary>
        public string NumerKonta { get; set; }
        public string Swift { get; set; }
        public string Waluta { get; set; }
        public bool KontoVAT { get; set; }
        public bool Domyslne { get; set; }
    }
}
