using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class UmowaKupnaSprzedazy
    {
        public UmowaKupnaSprzedazy()
        {
            PozycjeUmowy = new HashSet<PozycjaUmowy>();
        }

        public int UmowaKupnaSprzedazyId { get; set; }
        public string Podpis { get; set; }
        public DateTime DataZawarciaUmowy { get; set; }
        public bool PodatnikJestSprzedajacym { get; set; }
        public bool Zaplacono { get; set; }
        public int? PodatnikID { get; set; }
        public virtual Podatnik Podatnik { get; set; }
        public int? KotrahentID { get; set; }
        public virtual Kotrahent Kotrahent { get; set; }
        public virtual ICollection<PozycjaUmowy> PozycjeUmowy { get; set; }
    }
}
