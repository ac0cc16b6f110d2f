using System;
using System.Collections.Generic;

namespace FakturaData
{
    /// <summary>
    /// Wpis podatkowej księgi przychodów i rozchodów.
    /// </summary>
    public class ZdarzenieGospodarcze
    {
        public int ZdarzenieGospodarczeId { get; set; }
        public int LP { get; set; }
        public DateTime DataZdarzenia { get; set; }
        public int RokKsiegowania { get; set; }
        public int MiesiacKsiegowania { get; set; }
        public string NrDowoduKsiegowego { get; set; }
        public string NazwaFirmy { get; set; }
        public string AdresFirmy { get; set; }
        public string OpisZdarzenia { get; set; }
        public TypKsiegowania TypKsiegowania { get; set; }
        public decimal WartSprzedanychTowarow { get; set; }
        public decimal PozostalePrzychody { get; set; }
        public decimal RazemPrzychody { get; set; }
        public decimal ZakupTowarowHandlowych { get; set; }
        public decimal KosztyUboczneZakupu { get; set; }
        public decimal Wynagrodzenie { get; set; }
        public decimal PozostaleWydatki { get; set; }
        public decimal RazemWydatki { get; set; }
        public decimal KolumnaWolna { get; set; }
        public string Uwagi { get; set; }
        public int? DokumentID { get; set; }
        public virtual Dokument Dokument { get; set; }
    }
}
