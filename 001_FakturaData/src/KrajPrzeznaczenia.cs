/*
 * Named entry referenced optionally from Dokuments, which also store a name of their own.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class KrajPrzeznaczenia
    {
        public int KrajPrzeznaczeniaID { get; set; }
        public string Name { get; set; }
    }
}
