using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class Numeracja
    {
        public int NumeracjaID { get; set; }
        public int NumeracjaOD { get; set; }
        public bool ResetujMiesiecznie { get; set; }
        public int TypDokumentuID { get; set; }
        public virtual TypDokumentu TypDokumentu { get; set; }
        public int TypNumeracjiID { get; set; }
        public virtual TypNumeracji TypNumeracji { get; set; }
    }
}
