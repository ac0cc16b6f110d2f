/*
 * An office record with name, address parts, phone and email, referenced by many Podatnik rows
 * through UrzadskarbowyID. Its Wojewodztwo is plain text, not a link to the Wojewodztwo entity.
 */
using System.Collections.Generic;

namespace FakturaData
{
    public class UrzadSkarbowy
    {
        public UrzadSkarbowy()
        {
            Podatnicy = new HashSet<Podatnik>();
        }

        public int UrzadskarbowyID { get; set; }
        public string Name { get; set; }
        public string Wojewodztwo { get; set; }
        public string Code { get; set; }
        public string Miasto { get; set; }
        public string Ulica { get; set; }
        public string Telefon { get; set; }
        public string Email { get; set; }
        public virtual ICollection<Podatnik> Podatnicy { get; set; }
    }
}
