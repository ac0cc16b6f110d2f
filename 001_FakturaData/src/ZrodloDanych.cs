/*
 * A named data source with a ZrodloDanychEnum value, owning the PolaczenieSklepu rows that point
 * to it; the collection starts empty.
 */
using System.Collections.Generic;

namespace FakturaData
{
    public class ZrodloDanych
    {
        public ZrodloDanych()
        {
            Polaczenia = new HashSet<PolaczenieSklepu>();
        }

        public int ZrodloDanychID { get; set; }
        public string Name { get; set; }
        public ZrodloDanychEnum ZrodloDanychEnum { get; set; }
        public virtual ICollection<PolaczenieSklepu> Polaczenia { get; set; }
    }
}
