/*
 * A cash document that takes its number, issue date and document type from DokumentBase and adds
 * place, title, issuer, recipient, the cash, income and outgoing amounts, and optional links to a
 * Podatnik and a Kotrahent.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    /// <summary>
    /// Dokument kasowy (KP / KW).
    /// </summary>
    public class DokumentKasowy : DokumentBase
    {
        public int DokumentKasowyID { get; set; }
        public string Miejscowosc { get; set; }
        public string Tytulem { get; set; }
        public string Wystawca { get; set; }
        public string Odbiorca { get; set; }
        public string NrESVAT { get; set; }
        public decimal Kasa { get; set; }
        public decimal Przychod { get; set; }
        public decimal Rozchod { get; set; }
        public int? PodatnikID { get; set; }
        public virtual Podatnik Podatnik { get; set; }
        public int? KotrahentID { get; set; }
        public virtual Kotrahent Kotrahent { get; set; }
    }
}
