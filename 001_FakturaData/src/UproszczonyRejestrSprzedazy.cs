using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class UproszczonyRejestrSprzedazy
    {
        public int UproszczonyRejestrSprzedazyId { get; set; }
        public DateTime DataSprzedazy { get; set; }
        public decimal Kwota { get; set; }
        public string Uwagi { get; set; }
    }
}
