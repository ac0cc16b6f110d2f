using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class Uzytkownik
    {
        public int UzytkownikID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Skrót hasła (PasswordHasher), nie hasło jawne.
        /// </summary>
        public string Password { get; set; }
        public int? TypUzytkownikaID { get; set; }
        public virtual TypUzytkownika TypUzytkownika { get; set; }
        public int? ProfilID { get; set; }
        public virtual Profil Profil { get; set; }
    }
}
