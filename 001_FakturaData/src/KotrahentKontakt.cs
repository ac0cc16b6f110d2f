/*
 * One contact record for a Kotrahent: a required date, a contact person text and an optional
 * TypSpotkania. Deleting the Kotrahent deletes these rows.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class KotrahentKontakt
    {
        public int KotrahentKontaktID { get; set; }
        public string OsobaKontaktowaKlienta { get; set; }
        public DateTime DataKontaktu { get; set; }
        public int KotrahentID { get; set; }
        public virtual Kotrahent Kotrahent { get; set; }
        public int? TypSpotkaniaID { get; set; }
        public virtual TypSpotkania TypSpotkania { get; set; }
    }
}
