using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class TypZobowiazania
    {
        public int TypZobowiazaniaId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Roczna stopa odsetek w procentach.
        /// </summary>
        public decimal Wartosc { get; set; }
    }
}
