/*
 * Plain row holding one postal code string, stored in KodPocztowys with no foreign keys.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class KodPocztowy
    {
        public int KodPocztowyID { get; set; }
        public string Kod { get; set; }
    }
}
