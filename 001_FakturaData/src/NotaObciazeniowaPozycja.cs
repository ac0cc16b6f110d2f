/*
 * EF entity for one debit note line, with a description and a decimal amount, tied to its note by
 * a required NotaObciazeniowaId.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class NotaObciazeniowaPozycja
    {
        public int NotaObciazeniowaPozycjaID { get; set; }
        public string Opis { get; set; }
        public decimal Kwota { get; set; }
        public int NotaObciazeniowaId { get; set; }
        public virtual NotaObciazeniowa NotaObciazeniowa { get; set; }
    }
}
