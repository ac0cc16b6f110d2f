/*
 * A RodzajPodatnika row pairs a name with a RodzajPodatnikaEnum value and links to many Podatnik
 * records through a collection the constructor starts empty.
 */
using System.Collections.Generic;

namespace FakturaData
{
    public class RodzajPodatnika
    {
        public RodzajPodatnika()
        {
            Podatnicy = new HashSet<Podatnik>();
        }

        public int RodzajPodatnikaID { get; set; }
        public string Name { get; set; }
        public RodzajPodatnikaEnum RodzajPodatnikaEnum { get; set; }
        public virtual ICollection<Podatnik> Podatnicy { get; set; }
    }
}
