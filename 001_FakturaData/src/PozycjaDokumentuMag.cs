using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class PozycjaDokumentuMag
    {
        public int PozycjaDokumentuMagID { get; set; }
        public decimal Ilosc { get; set; }
        public string Uwagi { get; set; }
        // Dane zapisane w pozycji (mają pierwszeństwo przed bieżącym towarem).
        public string JM { get; set; }
        public string StawkaVATNazwa { get; set; }
        public double StawkaVATWartosc { get; set; }
        public decimal CenaNettoA { get; set; }
        public decimal? CenaZakupuSnapshot { get; set; }

        public int DokumentMagID { get; set; }
        public virtual DokumentMag DokumentMag { get; set; }
        public int? TowarID { get; set; }
        public virtual Towar Towar { get; set; }
    }
}
