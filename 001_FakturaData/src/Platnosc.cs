using System;

namespace FakturaData
{
    /// <summary>
    /// Jeden krok historii wpłat dokumentu (tabela Platnosci). Suma kroków daje pochodne pola
    /// Dokument.Zaplacono / Pozostalo / DataZaplaty (zob. RozrachunkiService).
    /// </summary>
    public class Platnosc
    {
        public int PlatnoscId { get; set; }

        public int DokumentID { get; set; }
        public virtual Dokument Dokument { get; set; }

        public int? OperacjaBankowaId { get; set; }
        public virtual OperacjaBankowa OperacjaBankowa { get; set; }

        /// <summary>
        /// Kwota kroku ze znakiem; ujemna zmniejsza Zaplacono.
        /// </summary>
        public decimal Kwota { get; set; }
        public DateTime DataPlatnosci { get; set; }
        /// <summary>
        /// True, gdy DataPlatnosci jest datą zastępczą (np. data wystawienia) - krok liczy się
        /// do Zaplacono, ale nie do DataZaplaty.
        /// </summary>
        public bool DataZastepcza { get; set; }
        public ZrodloPlatnosci Zrodlo { get; set; }
        public int? DokumentKasowyID { get; set; }
        public bool Automatyczna { get; set; }
        public int? PewnoscDopasowania { get; set; }
        public string RegulaDopasowania { get; set; }
        public DateTime DataUtworzenia { get; set; }
        public string Uwagi { get; set; }
    }
}
