using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class TypUzytkownika
    {
        public int TypUzytkownikaID { get; set; }
        public string Name { get; set; }
        public TypUzytkownikaEnum TypUzytkownikaEnum { get; set; }
    }
}
