using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace FakturaData
{
    /// <summary>
    /// Country lookup; CzyUE marks membership in the European Union.
    /// </summary>
    public class Kraj
    {
        public Kraj()
        {
            Podatnicy = new HashSet<Podatnik>();
        }

        public int KrajID { get; set; }
        public string Name { get; set; }
        public string SymbolISO { get; set; }
        public bool CzyUE { get; set; }

        /// <summary>
        /// Symbol ISO i nazwa w jednym ciągu. Jeżeli symbol ISO nie istnieje, to
        /// zwraca samą nazwę.
        /// </summary>
        [NotMapped]
        public string KodNazwa => string.IsNullOrEmpty(SymbolISO) ? Name ?? "" : SymbolISO + " - " + Name;
        public virtual ICollection<Podatnik> Podatnicy { get; set; }
    }
}
