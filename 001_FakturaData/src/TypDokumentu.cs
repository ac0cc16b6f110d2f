using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class TypDokumentu
    {
        public TypDokumentu()
        {
            Dokumenty = new HashSet<Dokument>();
        }

        public int TypDokumentuID { get; set; }
        public string Name { get; set; }
        public TypyDokumentowEnum TypyDokumentowEnum { get; set; }
        public int KategoriaDokumentowID { get; set; }
        public virtual KategoriaDokumentow KategoriaDokumentow { get; set; }
        public virtual ICollection<Dokument> Dokumenty { get; set; }
    }
}
