/*
 * EF entity for one interest note line, holding the sum, due and payment dates, days late and
 * interest for a required linked Dokument. These values are stored as given and are not computed
 * here.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class NotaOdsetkowaPozycja
    {
        public int NotaOdsetkowaPozycjaID { get; set; }
        public string DataiNumer { get; set; }
        public decimal Suma { get; set; }
        public DateTime TerminPlatnosci { get; set; }
        public DateTime DataZaplaty { get; set; }
        public int DniZwloki { get; set; }
        public decimal Odsetki { get; set; }
        public int DokumentID { get; set; }
        public virtual Dokument Dokument { get; set; }
        public int NotaOdsetkowaId { get; set; }
        public virtual NotaOdsetkowa NotaOdsetkowa { get; set; }
    }
}
