/*
 * Plain property bag with no logic; KolejnoscWyswietlania is an int and NaszaFirmaId is the only
 * nullable field.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    /// <summary>
    /// Kategoria kosztów przypisywana operacjom bankowym (tabela KategorieKosztow).
    /// </summary>
    public class KategoriaKosztu
    {
        public int KategoriaKosztuId { get; set; }
        public string Nazwa { get; set; }
        public string OpisPodpowiedz { get; set; }
        public string OpisBaza { get; set; }
        public int KolejnoscWyswietlania { get; set; }
        public bool Nieaktywna { get; set; }
        /// <summary>
        /// Nullable, so a category can exist with no value set here.
        /// </summary>
        public int? NaszaFirmaId { get; set; }
    }
}
