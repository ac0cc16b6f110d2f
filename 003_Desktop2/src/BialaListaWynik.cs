namespace Desktop2
{
    public class BialaListaWynik
    {
        /// <summary>
        /// True only when a 200 response was parsed; every failure path leaves it false and sets
        /// Blad instead.
        /// </summary>
        public bool Ok { get; set; }
        public string StatusVat { get; set; }
        public string Nazwa { get; set; }

        /// <summary>true = rachunek TAK na liscie, false = NIE, null = brak informacji</summary>
        public bool? RachunekPrzypisany { get; set; }

        /// <summary>Gotowy tekst do pokazania uzytkownikowi</summary>
        public string Komunikat { get; set; }

        /// <summary>Sam powod bledu, np. brak polaczenia z siecia</summary>
        public string Blad { get; set; }
    }
}
