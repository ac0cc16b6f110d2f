/*
 * Holds one summary row of a cash report: its number, date, inflows, outflows, balance and the
 * cash documents behind it. The document list starts empty rather than null.
 */
using FakturaData;
using System;
using System.Collections.Generic;

namespace Desktop2.ViewModels
{
    public class RaportKasowyPodsumowanieItem
    {
        public string NumerRaportu { get; set; }
        public DateTime Data { get; set; }
        public decimal Wplaty { get; set; }
        public decimal Wyplaty { get; set; }
        public decimal Saldo { get; set; }
        public List<DokumentKasowy> Dokumenty { get; set; } = new List<DokumentKasowy>();
    }
}
