/*
 * A named price level shared by many Kotrahent records; the constructor starts that collection
 * empty.
 */
using System.Collections.Generic;

namespace FakturaData
{
    public class PoziomCenowy
    {
        public PoziomCenowy()
        {
            Kotrahenci = new HashSet<Kotrahent>();
        }

        public int PoziomCenowyID { get; set; }
        public string Name { get; set; }
        public virtual ICollection<Kotrahent> Kotrahenci { get; set; }
    }
}
