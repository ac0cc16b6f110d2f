using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class TypSpotkania
    {
        public int TypSpotkaniaID { get; set; }
        public string Name { get; set; }
        public TypSpotkaniaEnum TypSpotkaniaEnum { get; set; }
    }
}
