using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace FakturaData
{
    public class Koperta
    {
        public int KopertaID { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Rodzaj koperty z pierwszego słowa nazwy (np. "DL", "C5 162x229"); inna nazwa — B5.
        /// </summary>
        [NotMapped]
        public KopertaTypEnum KopertaTypEnum
            => Enum.TryParse((Name ?? "").Trim().Split(' ')[0], true, out KopertaTypEnum typ) && Enum.IsDefined(typ) ? typ : KopertaTypEnum.B5;
    }
}
