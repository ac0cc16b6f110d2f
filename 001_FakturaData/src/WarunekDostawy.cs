using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class WarunekDostawy
    {
        public int WarunekDostawyID { get; set; }
        public string Name { get; set; }
        public string Symbol { get; set; }
    }
}
