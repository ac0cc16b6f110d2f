/*
 * Payment method with a default flag. Its inverse collections start as empty sets, so code can add
 * contractors or documents without a null check.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class FormaPlatnosci
    {
        public FormaPlatnosci()
        {
            Kotrahenci = new HashSet<Kotrahent>();
            Dokumenty = new HashSet<Dokument>();
        }

        public int FormaPlatnosciID { get; set; }
        public string Name { get; set; }
        public bool Domyslna { get; set; }
        public virtual ICollection<Kotrahent> Kotrahenci { get; set; }
        public virtual ICollection<Dokument> Dokumenty { get; set; }
    }
}
