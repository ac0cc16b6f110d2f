using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace FakturaData
{
    public class DeklaracjaVIUDPozycja
    {
        public int DeklaracjaVIUDPozycjaID { get; set; }
        public string KrajKonsumpcji { get; set; }
        public decimal StawkaVAT { get; set; }
        public decimal WartoscNetto { get; set; }
        public decimal KwotaVAT { get; set; }
        /// <summary>
        /// Towary wysyłane z Polski (lub usługi); odznaczone dla wysyłek z innego państwa członkowskiego.
        /// </summary>
        public bool ZPolski { get; set; } = true;
        /// <summary>
        /// Opis sekcji wydruku, w której pozycja jest grupowana (wg ZPolski).
        /// </summary>
        [NotMapped]
        public string SekcjaOpis => ZPolski
            ? "sprzedaż z terytorium kraju"
            : "sprzedaż z terytorium innego państwa członkowskiego";
        public int DeklaracjaVIUDId { get; set; }
        public virtual DeklaracjaVIUD DeklaracjaVIUD { get; set; }
    }
}
