using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class FunduszPromocji
    {
        public int FunduszPromocjiID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Stawka odpisu na fundusz jako ułamek wartości netto pozycji.
        /// </summary>
        public decimal Wartosc { get; set; }
    }
}
