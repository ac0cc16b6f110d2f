/*
 * EF entity that links a numbering setup, made of a start number and a monthly reset flag, to a
 * document type and a numbering type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace FakturaData
{
    public class Numeracja
    {
        public int NumeracjaID { get; set; }
        public int NumeracjaOD { get; set; }
        public bool ResetujMiesiecznie { get; set; }
        /// <summary>Numeracja automatyczna (import ze starego programu); nie jest zapisywana w bazie.</summary>
        [NotMapped]
        public bool isAutoNumeracja { get; set; }
        /// <summary>
        /// Both foreign keys are non-nullable ints, so every numbering row must point to a
        /// TypDokumentu and to a TypNumeracji.
        /// </summary>
        public int TypDokumentuID { get; set; }
        public virtual TypDokumentu TypDokumentu { get; set; }
        public int TypNumeracjiID { get; set; }
        public virtual TypNumeracji TypNumeracji { get; set; }
    }
}
