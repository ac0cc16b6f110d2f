/*
 * A named user profile with administrator and system flags and a collection of ProfilModul entries
 * for module access.
 */
using System.Collections.Generic;

namespace FakturaData
{
    public class Profil
    {
        public int ProfilID { get; set; }
        public string Name { get; set; }
        public bool CzyAdministrator { get; set; }
        public bool CzySystemowy { get; set; }
        public virtual ICollection<ProfilModul> Moduly { get; set; }
    }
}
