using System;
using System.Collections.Generic;
using System.Linq;

namespace Desktop2.Helpers
{
    /// <summary>
    /// Polski kalendarz świąt i dni wolnych od pracy. Data Wielkanocy jest
    /// wyliczana metodą Gaussa/Meeusa; pozostałe święta to daty stałe albo
    /// przesunięcia względem Wielkanocy.
    /// </summary>
    public static class KalendarzSwiat
    {
        /// <summary>
        /// Wyznacz datę Wielkanocy (niedzielę) dla danego roku metodą Gaussa/Meeusa
        /// (algorytm kalendarza gregoriańskiego).
        /// </summary>
        public static DateTime Wielkanoc(int rok)
        {
            // Only the Gregorian rule is used. The year must be 1–9999, or the DateTime
            // constructor throws.
            int a = rok % 19;
            int b = rok / 100;
            int o = rok % 100;
            int c = b / 4;
            int d = b % 4;
            int e = (b + 8) / 25;
            int f = (b - e + 1) / 3;
            int g = (19 * a + b - c - f + 15) % 30;
            int h = o / 4;
            int i = o % 4;
            int k = (32 + 2 * d + 2 * h - g - i) % 7;
            int l = (a + 11 * g + 22 * k) / 451;
            // The month is always 3 or 4. Example: g=4, k=5, l=0 gives 123, so the month is 123/31
            // = 3 and the day is 123 % 31 + 1 = 31.
            int miesiac = (g + k - 7 * l + 114) / 31;
            int dzien = ((g + k - 7 * l + 114) % 31) + 1;
            return new DateTime(rok, miesiac, dzien);
        }

        /// <summary>
        /// Lista polskich świąt w danym roku — stałe bezwzględne + święta ruchome
        /// policzone względem Wielkanocy.
        /// </summary>
        public static IReadOnlyCollection<DateTime> SwietaWRoku(int rok)
        {
            // The cache is a plain Dictionary shared by all threads, so the lookup and the insert
            // both stay under one lock.
            lock (_zamek)
            {
                if (_cache.TryGetValue(rok, out var cache))
                    return cache;

                DateTime wielkanoc = Wielkanoc(rok);
                // All dates are at midnight, so callers must compare with Date, as CzyDzienWolny
                // does. Moving feasts are offsets from Easter Sunday of +1, +49 and +60 days.
                var swieta = new HashSet<DateTime>
                {
                    new DateTime(rok, 1, 1),    // Nowy Rok
                    new DateTime(rok, 1, 6),    // Trzech Króli
                    wielkanoc,                  // Niedziela Wielkanocna
                    wielkanoc.AddDays(1),       // Poniedziałek Wielkanocny
                    new DateTime(rok, 5, 1),    // Święto Państwowe 1 Maja
                    new DateTime(rok, 5, 3),    // Święto Konstytucji 3 Maja
                    wielkanoc.AddDays(49),      // Zielone Świątki
                    wielkanoc.AddDays(60),      // Boże Ciało
                    new DateTime(rok, 8, 15),   // NMP Wniebowzięcie
                    new DateTime(rok, 11, 1),   // Uroczystość Wszystkich Świętych
                    new DateTime(rok, 11, 11),  // Święto Niepodległości
                    new DateTime(rok, 12, 25),  // Boże Narodzenie
                    new DateTime(rok, 12, 26),  // Boże Narodzenie (drugi dzień)
                };
                // Entries are never removed, so the cache holds one set per year asked for. Every
                // caller gets the same set instance.
                _cache[rok] = swieta;
                return swieta;
            }
        }

        /// <summary>
        /// Czy dany dzień jest polskim dniem wolnym (święto, sobota, niedziela)?
        /// </summary>
        public static bool CzyDzienWolny(DateTime data)
        {
            var d = data.Date;
            if (d.DayOfWeek == DayOfWeek.Saturday || d.DayOfWeek == DayOfWeek.Sunday)
                return true;
            // Weekends are checked first, so the holiday set is built only for weekdays.
            return SwietaWRoku(d.Year).Contains(d);
        }

        /// <summary>
        /// Następny dzień roboczy od wskazanej daty (przeskakuje święta i weekendy).
        /// Max 14 iteracji — żeby nie zapętlić w nieskończoność.
        /// </summary>
        public static DateTime NastepnyDzienRoboczy(DateTime data)
        {
            // The time of day is dropped, and a working day given as input is returned as is.
            var nastepny = data.Date;
            // After 14 free days in a row the loop stops and returns the day 14 days on without
            // checking it.
            for (int i = 0; i < 14; i++)
            {
                if (!CzyDzienWolny(nastepny))
                    break;
                nastepny = nastepny.AddDays(1);
            }
            return nastepny;
        }

        /// <summary>
        /// Nazwa święta dla daty — zwraca null jeśli data nie jest świętem
        /// (np. zwykła sobota lub niedziela).
        /// </summary>
        public static string? NazwaSwieta(DateTime data)
        {
            // This computes Easter on each call without the cache, so the dates here must stay in
            // step with SwietaWRoku.
            var d = data.Date;
            var wielkanoc = Wielkanoc(d.Year);
            if (d == new DateTime(d.Year, 1, 1)) return "Nowy Rok";
            if (d == new DateTime(d.Year, 1, 6)) return "Trzech Króli";
            if (d == wielkanoc) return "Niedziela Wielkanocna";
            if (d == wielkanoc.AddDays(1)) return "Poniedziałek Wielkanocny";
            if (d == new DateTime(d.Year, 5, 1)) return "Święto Państwowe (1 Maja)";
            if (d == new DateTime(d.Year, 5, 3)) return "Święto Konstytucji 3 Maja";
            if (d == wielkanoc.AddDays(49)) return "Zielone Świątki";
            if (d == wielkanoc.AddDays(60)) return "Boże Ciało";
            if (d == new DateTime(d.Year, 8, 15)) return "Wniebowzięcie NMP";
            if (d == new DateTime(d.Year, 11, 1)) return "Wszystkich Świętych";
            if (d == new DateTime(d.Year, 11, 11)) return "Święto Niepodległości";
            if (d == new DateTime(d.Year, 12, 25)) return "Boże Narodzenie";
            if (d == new DateTime(d.Year, 12, 26)) return "Boże Narodzenie (drugi dzień)";
            return null;
        }

        private static readonly Dictionary<int, HashSet<DateTime>> _cache = new();
        private static readonly object _zamek = new();
    }
}
