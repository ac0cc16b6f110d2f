/*
 * Named group of Kotrahent rows; the constructor gives a new object an empty member set instead of
 * null.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class KotrahentGrupa
    {
        public KotrahentGrupa()
        {
            Kotrahenci = new HashSet<Kotrahent>();
        }

        public int KotrahentGrupaID { get; set; }
        public string Name { get; set; }
        public virtual ICollection<Kotrahent> Kotrahenci { get; set; }
    }
}
