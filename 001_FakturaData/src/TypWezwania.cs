using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class TypWezwania
    {
        public int TypWezwaniaID { get; set; }
        public string Name { get; set; }
        public TypWezwaniaEnum TypWezwaniaEnum { get; set; }
        public string DomyslnyTekst { get; set; }
    }
}
