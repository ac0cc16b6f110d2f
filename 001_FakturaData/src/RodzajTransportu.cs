using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class RodzajTransportu
    {
        public int RodzajTransportuID { get; set; }
        public string Name { get; set; }
        public string KodTransportu { get; set; }
    }
}
