using System.Collections.Generic;

namespace Desktop2.Common.Utils
{
    /// <summary>
    /// Rezerwacje numerów dokumentów w tym procesie: dwa otwarte, jeszcze niezapisane dokumenty
    /// tego samego typu nie dostaną tego samego numeru. Właścicielem rezerwacji jest obiekt
    /// (zwykle nowy dokument), porównywany po referencji; ma najwyżej jedną rezerwację.
    /// Numery liczą się osobno w każdym koszyku (typ dokumentu, rok, miesiąc albo 0).
    /// </summary>
    public static class NumeracjaRezerwacje
    {
        private static readonly object blokada = new object();
        private static readonly Dictionary<object, KeyValuePair<string, int>> rezerwacje = new Dictionary<object, KeyValuePair<string, int>>(ReferenceEqualityComparer.Instance);

        /// <summary>
        /// Klucz koszyka numeracji; miesiac 0 oznacza numerację roczną.
        /// </summary>
        public static string Koszyk(int typDokumentuID, int rok, int miesiac)
        {
            return typDokumentuID + "/" + rok + "/" + miesiac;
        }

        /// <summary>
        /// Najmniejszy numer od podanego w górę, którego w tym koszyku nie zarezerwował inny
        /// właściciel.
        /// </summary>
        public static int NastepnyWolny(object wlasciciel, string koszyk, int numer)
        {
            lock (blokada)
            {
                var zajete = new HashSet<int>();
                foreach (var r in rezerwacje)
                {
                    if (!ReferenceEquals(r.Key, wlasciciel) && r.Value.Key == koszyk)
                        zajete.Add(r.Value.Value);
                }
                while (zajete.Contains(numer))
                    numer++;
                return numer;
            }
        }

        /// <summary>
        /// Rezerwuje numer dla właściciela; jego wcześniejsza rezerwacja przepada.
        /// </summary>
        public static void Rezerwuj(object wlasciciel, string koszyk, int numer)
        {
            if (wlasciciel == null)
                return;
            lock (blokada)
            {
                rezerwacje[wlasciciel] = new KeyValuePair<string, int>(koszyk, numer);
            }
        }

        /// <summary>
        /// Zwalnia rezerwację właściciela (po zapisie, zmianie typu albo zamknięciu dokumentu).
        /// </summary>
        public static void Zwolnij(object wlasciciel)
        {
            if (wlasciciel == null)
                return;
            lock (blokada)
            {
                rezerwacje.Remove(wlasciciel);
            }
        }
    }
}
