/*
 * EF entity for a correcting note, holding its number and date, the corrected invoice number, the
 * text before and after correction, and optional links to a document and to the issuing and
 * receiving Kotrahent.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class NotaKorygujaca
    {
        public int NotaKorygujacaId { get; set; }
        public string NumerNoty { get; set; }
        public DateTime Datawystawienia { get; set; }
        public string NumerFaktury { get; set; }
        public string TrescPrzedKorekta { get; set; }
        public string TrescPoKorekcie { get; set; }
        /// <summary>
        /// The foreign key is nullable, so a note can be stored without a linked document.
        /// </summary>
        public int? DokumentId { get; set; }
        public virtual Dokument Dokument { get; set; }
        public int? WystawcaNotyKotrahentID { get; set; }
        public virtual Kotrahent WystawcaNotyKotrahent { get; set; }
        public int? OdbiorcaNotyKotrahentID { get; set; }
        public virtual Kotrahent OdbiorcaNotyKotrahent { get; set; }
    }
}
