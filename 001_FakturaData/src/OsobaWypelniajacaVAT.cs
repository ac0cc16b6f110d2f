/*
 * Holds a person's first name, surname and phone, linked to many Podatnik records; the constructor
 * starts that collection as an empty set.
 */
using System.Collections.Generic;

namespace FakturaData
{
    public class OsobaWypelniajacaVAT
    {
        public OsobaWypelniajacaVAT()
        {
            Podatnicy = new HashSet<Podatnik>();
        }

        public int OsobaWypelniajacaVATID { get; set; }
        public string Imie { get; set; }
        public string Nazwisko { get; set; }
        public string Telefon { get; set; }
        public virtual ICollection<Podatnik> Podatnicy { get; set; }
    }
}
