using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class StanMagazynowy
    {
        public int StanMagazynowyID { get; set; }
        public decimal Ilosc { get; set; }

        public int MagazynID { get; set; }
        public virtual Magazyn Magazyn { get; set; }
        public int TowarID { get; set; }
        public virtual Towar Towar { get; set; }
    }
}
