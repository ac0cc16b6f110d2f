using System.Collections.Generic;
using System.Linq;

namespace Desktop2.Common.Utils {
    /// <summary>
    /// Numbers given to documents that are open but not saved yet, so that two editors open at the
    /// same time do not get the same next number. A reservation belongs to its owner (the edited
    /// document) until it is released; each owner holds one number at a time.
    /// </summary>
    public static class NumeracjaRezerwacje {
        static readonly object blokada = new object();
        static readonly Dictionary<object, KeyValuePair<string, int>> rezerwacje = new Dictionary<object, KeyValuePair<string, int>>(ReferenceEqualityComparer.Instance);

        /// <summary>The numbering a number belongs to: document type, year and month (0 for yearly numbering).</summary>
        public static string Koszyk(int typDokumentuId, int rok, int miesiac) {
            return typDokumentuId + "/" + rok + "/" + miesiac;
        }

        /// <summary>The first number from numer on that no other owner has reserved in the numbering.</summary>
        public static int NastepnyWolny(object wlasciciel, string koszyk, int numer) {
            lock(blokada) {
                var zajete = new HashSet<int>(rezerwacje.Where(x => x.Value.Key == koszyk && !ReferenceEquals(x.Key, wlasciciel)).Select(x => x.Value.Value));
                while(zajete.Contains(numer))
                    numer++;
                return numer;
            }
        }

        public static void Rezerwuj(object wlasciciel, string koszyk, int numer) {
            lock(blokada)
                rezerwacje[wlasciciel] = new KeyValuePair<string, int>(koszyk, numer);
        }

        /// <summary>Frees the owner's number (after it was saved or the editor closed). Without a reservation nothing happens.</summary>
        public static void Zwolnij(object wlasciciel) {
            if(wlasciciel == null)
                return;
            lock(blokada)
                rezerwacje.Remove(wlasciciel);
        }
    }
}
