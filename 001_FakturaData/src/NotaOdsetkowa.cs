/*
 * EF entity for an interest note, holding its number, issue date and interest lines, with optional
 * links to a taxpayer, a counterparty, a bank account and an obligation type.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class NotaOdsetkowa
    {
        public NotaOdsetkowa()
        {
            // The collection starts as an empty set, so lines can be added to a new note without a
            // null check.
            Pozycje = new HashSet<NotaOdsetkowaPozycja>();
        }

        public int NotaOdsetkowaId { get; set; }
        public string NumerNotyOdsetkowej { get; set; }
        public DateTime DataWystawienia { get; set; }
        public int? PodatnikID { get; set; }
        public virtual Podatnik Podatnik { get; set; }
        public int? KotrahentID { get; set; }
        public virtual Kotrahent Kotrahent { get; set; }
        public int? KontoBankoweId { get; set; }
        public virtual KontoBankowe KontoBankowe { get; set; }
        public int? TypZobowiazaniaId { get; set; }
        public virtual TypZobowiazania TypZobowiazania { get; set; }
        public virtual ICollection<NotaOdsetkowaPozycja> Pozycje { get; set; }
    }
}
