/*
 * Unit of measure with a default flag. It starts with empty inverse collections of goods and
 * document positions, so they can be filled without null checks.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class JednostkaMiary
    {
        public JednostkaMiary()
        {
            Towary = new HashSet<Towar>();
            PozycjeDokumentow = new HashSet<PozycjaDokumentu>();
        }

        public int JednostkaMiaryID { get; set; }
        public string Name { get; set; }
        public bool Domyslna { get; set; }
        public virtual ICollection<Towar> Towary { get; set; }
        public virtual ICollection<PozycjaDokumentu> PozycjeDokumentow { get; set; }
    }
}
