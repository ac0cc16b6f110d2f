using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class WezwanieDoZaplaty
    {
        public int WezwanieDoZaplatyId { get; set; }
        public string Podpis { get; set; }
        public string WezwanieText { get; set; }
        public string NumeryFaktur { get; set; }
        public DateTime DataWezwania { get; set; }
        public DateTime DataDokumentu { get; set; }
        public DateTime DataPlatnosci { get; set; }
        public decimal Kwota { get; set; }
        /// <summary>
        /// Liczba dni na zapłatę od daty wezwania.
        /// </summary>
        public int Termin { get; set; }
        public int DokumentID { get; set; }
        public virtual Dokument Dokument { get; set; }
        public int KotrahentID { get; set; }
        public virtual Kotrahent Kotrahent { get; set; }
        public int PodatnikID { get; set; }
        public virtual Podatnik Podatnik { get; set; }
        public int? KontoBankoweId { get; set; }
        public virtual KontoBankowe KontoBankowe { get; set; }
        public int? TypWezwaniaID { get; set; }
        public virtual TypWezwania TypWezwania { get; set; }
    }
}
