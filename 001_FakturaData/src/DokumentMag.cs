/*
 * A warehouse document that inherits numbering, issue date and document type from DokumentBase and
 * adds place of issue, optional pick-up and return dates, optional Podatnik and Kotrahent links
 * and its positions, which the constructor starts as an empty set.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    /// <summary>
    /// Dokument magazynowy (PZ, WZ, MM, RW, PW ...).
    /// </summary>
    public class DokumentMag : DokumentBase
    {
        public DokumentMag()
        {
            PozycjeDokumentuMag = new HashSet<PozycjaDokumentuMag>();
        }

        public int DokumentMagID { get; set; }
        public string MiejsceWystawienia { get; set; }
        public DateTime? DataPobrania { get; set; }
        public DateTime? DataZwrotu { get; set; }
        public int? PodatnikID { get; set; }
        public virtual Podatnik Podatnik { get; set; }
        public int? KotrahentID { get; set; }
        public virtual Kotrahent Kotrahent { get; set; }
        /// <summary>
        /// Source and target are separate nullable keys to Magazyn, so a document can reference
        /// either warehouse, both or neither.
        /// </summary>
        public int? MagazynZrodlowyID { get; set; }
        public virtual Magazyn MagazynZrodlowy { get; set; }
        public int? MagazynDocelowyID { get; set; }
        public virtual Magazyn MagazynDocelowy { get; set; }
        public virtual ICollection<PozycjaDokumentuMag> PozycjeDokumentuMag { get; set; }
    }
}
