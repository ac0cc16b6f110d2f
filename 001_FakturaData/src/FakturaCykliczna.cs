/*
 * A recurring invoice template that runs from DataWystawieniaOD to an optional DataWystawieniaDO
 * at an optional Interwal, carrying document type, sale mode, exemption flag, net and gross
 * totals, payment form, bank account and recipient. Kotrahenci lists the contractors it is meant
 * for, Dokumenty the documents linked to it and PozycjeDokumentu its own positions; the
 * constructor starts all three collections empty.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    /// <summary>
    /// Wzorzec faktury wystawianej cyklicznie dla wybranych kontrahentów.
    /// </summary>
    public class FakturaCykliczna
    {
        public FakturaCykliczna()
        {
            Kotrahenci = new HashSet<Kotrahent>();
            Dokumenty = new HashSet<Dokument>();
            PozycjeDokumentu = new HashSet<PozycjaDokumentu>();
        }

        public int FakturaCyklicznaID { get; set; }
        public DateTime DataWystawieniaOD { get; set; }
        public DateTime? DataWystawieniaDO { get; set; }
        public bool isDataZakonczenia { get; set; }
        /// <summary>
        /// O ile dni po dacie wystawienia przypada data dostawy wystawianego dokumentu.
        /// </summary>
        public int DataDostawyOffsetDni { get; set; }
        public SposobSprzedazy SposobSprzedazy { get; set; }
        public bool PodatnikZwolniony { get; set; }
        /// <summary>
        /// Totals are stored as plain values beside the positions; nothing in this class recomputes
        /// them from PozycjeDokumentu.
        /// </summary>
        public decimal WartoscNetto { get; set; }
        public decimal WartoscBrutto { get; set; }
        public int TypDokumentuID { get; set; }
        public virtual TypDokumentu TypDokumentu { get; set; }
        /// <summary>
        /// Interval, payment form, bank account and recipient are nullable keys, so a template can
        /// be saved with any of them unset.
        /// </summary>
        public int? InterwalID { get; set; }
        public virtual Interwal Interwal { get; set; }
        public int? FormaPlatnosciID { get; set; }
        public virtual FormaPlatnosci FormaPlatnosci { get; set; }
        public int? KontoBankoweId { get; set; }
        public virtual KontoBankowe KontoBankowe { get; set; }
        public int? OdbiorcaDokumentuID { get; set; }
        public virtual OdbiorcaDokumentu OdbiorcaDokumentu { get; set; }
        public virtual ICollection<Kotrahent> Kotrahenci { get; set; }
        public virtual ICollection<Dokument> Dokumenty { get; set; }
        public virtual ICollection<PozycjaDokumentu> PozycjeDokumentu { get; set; }
    }
}
