/*
 * A named Wojewodztwo row referenced by many Podatnik records; the constructor starts that
 * collection empty.
 */
using System.Collections.Generic;

namespace FakturaData
{
    public class Wojewodztwo
    {
        public Wojewodztwo()
        {
            Podatnicy = new HashSet<Podatnik>();
        }

        public int WojewodztwoID { get; set; }
        public string Name { get; set; }
        public virtual ICollection<Podatnik> Podatnicy { get; set; }
    }
}
