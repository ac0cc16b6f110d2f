/*
 * Named store whose StanyMagazynowe set starts empty; deleting a Magazyns row cascades to its
 * stock rows.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class Magazyn
    {
        public Magazyn()
        {
            StanyMagazynowe = new HashSet<StanMagazynowy>();
        }

        public int MagazynID { get; set; }
        public string Name { get; set; }
        public virtual ICollection<StanMagazynowy> StanyMagazynowe { get; set; }
    }
}
