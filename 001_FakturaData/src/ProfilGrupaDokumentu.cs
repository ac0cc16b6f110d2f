/*
 * Links one Profil to one GrupaDokumentow value, with separate flags allowing issuing, editing and
 * deleting in that group.
 */
namespace FakturaData
{
    public class ProfilGrupaDokumentu
    {
        public int ProfilGrupaDokumentuID { get; set; }
        public int ProfilID { get; set; }
        public virtual Profil Profil { get; set; }

        public GrupaDokumentow Grupa { get; set; }
        public bool Wystawianie { get; set; }
        public bool Edycja { get; set; }
        public bool Usuwanie { get; set; }
    }
}
