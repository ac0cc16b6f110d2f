using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class WartoscCechy
    {
        public int WartoscCechyID { get; set; }
        public string Name { get; set; }
        public int CechaTowaruID { get; set; }
        public virtual CechaTowaru CechaTowaru { get; set; }
    }
}
