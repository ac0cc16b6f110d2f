using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class Waluta
    {
        public Waluta()
        {
            Dokumenty = new HashSet<Dokument>();
        }

        public int WalutaID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Nazwa kultury do formatowania kwot w tej walucie, np. "pl-PL".
        /// </summary>
        public string CultureInfo { get; set; }
        public virtual ICollection<Dokument> Dokumenty { get; set; }
    }
}
