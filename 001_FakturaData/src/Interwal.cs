using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class Interwal
    {
        public int InterwalID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Liczba jednostek TypInterwalu (dni lub miesięcy) między kolejnymi dokumentami.
        /// </summary>
        public int IloscDni { get; set; }
        public TypInterwalu TypInterwalu { get; set; }
    }
}
