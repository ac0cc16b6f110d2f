using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class DeklaracjaVIUDPozycja
    {
        public int DeklaracjaVIUDPozycjaID { get; set; }
        public string KrajKonsumpcji { get; set; }
        public decimal StawkaVAT { get; set; }
        public decimal WartoscNetto { get; set; }
        public decimal KwotaVAT { get; set; }
        public int DeklaracjaVIUDId { get; set; }
        public virtual DeklaracjaVIUD DeklaracjaVIUD { get; set; }
    }
}
