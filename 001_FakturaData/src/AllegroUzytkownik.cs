/*
 * Holds one Allegro user's stored login data: an integer key, a name, the WebAPI key and a
 * password.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class AllegroUzytkownik
    {
        public int AllegroUzytkownikID { get; set; }
        public string Name { get; set; }
        /// <summary>Klucz WebAPI użytkownika Allegro.</summary>
        public string Klucz { get; set; }
        public string Password { get; set; }
    }
}
