using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class RodzajTransakcji
    {
        public int RodzajTransakcjiID { get; set; }
        public string Name { get; set; }
        public string KodTransakcji { get; set; }
    }
}
