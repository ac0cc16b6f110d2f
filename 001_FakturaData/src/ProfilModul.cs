/*
 * Links one Profil to one ModulAplikacji value, with a single flag saying whether access is
 * allowed.
 */
namespace FakturaData
{
    public class ProfilModul
    {
        public int ProfilModulID { get; set; }
        public int ProfilID { get; set; }
        public virtual Profil Profil { get; set; }

        public ModulAplikacji Modul { get; set; }
        public bool Dozwolony { get; set; }
    }
}
