using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class KilometrowkaWydatek
    {
        public int KilometrowkaWydatekId { get; set; }
        public string NazwaKosztu { get; set; }
        public DateTime? DataWydatku { get; set; }
        public decimal KwotaWydatku { get; set; }
        public int SamochodId { get; set; }
        public virtual Samochod Samochod { get; set; }
    }
}
