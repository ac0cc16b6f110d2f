/*
 * Header of a DeklaracjaVIUD for one year and quarter, with reference number, purpose of filing,
 * issue date, an optional Podatnik and its DeklaracjaVIUDPozycja positions, whose collection the
 * constructor starts empty.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class DeklaracjaVIUD
    {
        public DeklaracjaVIUD()
        {
            Pozycje = new HashSet<DeklaracjaVIUDPozycja>();
        }

        public int DeklaracjaVIUDId { get; set; }
        public string NumerReferencyjny { get; set; }
        public string CelZlozenia { get; set; }
        public DateTime DataWystawienia { get; set; }
        public int Rok { get; set; }
        public int Kwartal { get; set; }
        public int? PodatnikID { get; set; }
        public virtual Podatnik Podatnik { get; set; }
        public virtual ICollection<DeklaracjaVIUDPozycja> Pozycje { get; set; }
    }
}
