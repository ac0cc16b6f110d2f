using System;
using System.Collections.Generic;

namespace FakturaData
{
    /// <summary>
    /// Stan miesiąca księgi (zamknięty miesiąc nie przyjmuje zmian).
    /// </summary>
    public class KPiRStatusMiesiaca
    {
        public int KPiRStatusMiesiacaId { get; set; }
        public int Rok { get; set; }
        public int Miesiac { get; set; }
        public bool Zamkniety { get; set; }
    }
}
