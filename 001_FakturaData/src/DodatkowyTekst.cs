/*
 * Stores one piece of extra text under an integer key.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class DodatkowyTekst
    {
        public int DodatkowyTekstID { get; set; }
        public string Text { get; set; }
    }
}
