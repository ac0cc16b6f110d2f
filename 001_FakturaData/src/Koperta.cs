using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class Koperta
    {
        public int KopertaID { get; set; }
        public string Name { get; set; }
    }
}
