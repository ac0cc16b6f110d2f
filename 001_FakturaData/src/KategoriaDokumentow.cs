/*
 * Document category that groups document types. Its enum value ties the row to a fixed category in
 * code, and the type collection starts empty.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class KategoriaDokumentow
    {
        public KategoriaDokumentow()
        {
            TypyDokumentow = new HashSet<TypDokumentu>();
        }

        public int KategoriaDokumentowID { get; set; }
        public string Name { get; set; }
        public KategorieDokumentowEnum KategorieDokumentowEnum { get; set; }
        public virtual ICollection<TypDokumentu> TypyDokumentow { get; set; }
    }
}
