using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class Uwagi
    {
        public int UwagiID { get; set; }
        public string UwagiText { get; set; }
    }
}
