/*
 * Supplies month choices for pickers: GetMiesiace builds a fresh list of the twelve Polish month
 * names with values 1 to 12 on each call, and GetMiesiaceZWszystkie puts an extra value-0 entry
 * named "wszystkie" in front of that list.
 */
using DevExpress.Mvvm.DataAnnotations;

namespace Desktop2.ViewModels
{
    public class Miesiac
    {
        public string Nazwa { get; set; }
        public int Wartosc { get; set; }

        public static System.Collections.Generic.List<Miesiac> GetMiesiace() =>
        new System.Collections.Generic.List<Miesiac>
        {
            new Miesiac { Nazwa = "styczeń", Wartosc = 1 },
            new Miesiac { Nazwa = "luty", Wartosc = 2 },
            new Miesiac { Nazwa = "marzec", Wartosc = 3 },
            new Miesiac { Nazwa = "kwiecień", Wartosc = 4 },
            new Miesiac { Nazwa = "maj", Wartosc = 5 },
            new Miesiac { Nazwa = "czerwiec", Wartosc = 6 },
            new Miesiac { Nazwa = "lipiec", Wartosc = 7 },
            new Miesiac { Nazwa = "sierpień", Wartosc = 8 },
            new Miesiac { Nazwa = "wrzesień", Wartosc = 9 },
            new Miesiac { Nazwa = "październik", Wartosc = 10 },
            new Miesiac { Nazwa = "listopad", Wartosc = 11 },
            new Miesiac { Nazwa = "grudzień", Wartosc = 12 }
        };

        /// <summary>
        /// In the combined list each entry's index equals its Wartosc, e.g. index 3 is marzec with
        /// value 3, because the 0 entry comes first.
        /// </summary>
        public static System.Collections.Generic.List<Miesiac> GetMiesiaceZWszystkie()
        {
            var miesiaceZWszystkie = new System.Collections.Generic.List<Miesiac>
            {
                new Miesiac { Nazwa = "wszystkie", Wartosc = 0 }
            };
            miesiaceZWszystkie.AddRange(GetMiesiace());
            return miesiaceZWszystkie;
        }

    }
}
