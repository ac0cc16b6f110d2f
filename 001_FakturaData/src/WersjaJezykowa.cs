using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class WersjaJezykowa
    {
        public WersjaJezykowa()
        {
            Dokumenty = new HashSet<Dokument>();
        }

        public int WersjaJezykowaID { get; set; }
        public string Name { get; set; }
        public virtual ICollection<Dokument> Dokumenty { get; set; }
    }
}
