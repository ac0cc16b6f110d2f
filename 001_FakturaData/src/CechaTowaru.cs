/*
 * A named product feature that owns its set of values and the products it applies to; the
 * constructor starts both collections empty so code can add to them before saving.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class CechaTowaru
    {
        public CechaTowaru()
        {
            WartosciCechy = new HashSet<WartoscCechy>();
            Towary = new HashSet<Towar>();
        }

        public int CechaTowaruID { get; set; }
        public string Name { get; set; }
        public virtual ICollection<WartoscCechy> WartosciCechy { get; set; }
        public virtual ICollection<Towar> Towary { get; set; }
    }
}
