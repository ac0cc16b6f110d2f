/*
 * EF entity for a debit note, holding its number, dates, place, title and line items, with
 * optional links to a taxpayer, a counterparty and a bank account.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class NotaObciazeniowa
    {
        public NotaObciazeniowa()
        {
            // The collection starts as an empty set, so lines can be added to a new note without a
            // null check.
            Pozycje = new HashSet<NotaObciazeniowaPozycja>();
        }

        public int NotaObciazeniowaId { get; set; }
        public string NumerNotyObciazeniowej { get; set; }
        public DateTime DataWystawienia { get; set; }
        public string MiejsceWystawienia { get; set; }
        public DateTime TerminPlatnosci { get; set; }
        public int? PodatnikID { get; set; }
        public virtual Podatnik Podatnik { get; set; }
        public int? KotrahentID { get; set; }
        public virtual Kotrahent Kotrahent { get; set; }
        public int? KontoBankoweId { get; set; }
        public virtual KontoBankowe KontoBankowe { get; set; }
        public string TytulObciazenia { get; set; }
        public virtual ICollection<NotaObciazeniowaPozycja> Pozycje { get; set; }
    }
}
