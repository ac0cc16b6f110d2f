using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class PozycjaUmowy
    {
        public int PozycjaUmowyId { get; set; }
        public string Name { get; set; }
        public int UmowaKupnaSprzedazyId { get; set; }
        public virtual UmowaKupnaSprzedazy UmowaKupnaSprzedazy { get; set; }
    }
}
