using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class RozmiarCzcionki
    {
        public int RozmiarCzcionkiID { get; set; }
        public int Rozmiar { get; set; }
    }
}
