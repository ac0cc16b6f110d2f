using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class SposobRozliczenia
    {
        public SposobRozliczenia()
        {
            Dokumenty = new HashSet<Dokument>();
        }

        public int SposobRozliczeniaID { get; set; }
        public string Name { get; set; }
        public virtual ICollection<Dokument> Dokumenty { get; set; }
    }
}
