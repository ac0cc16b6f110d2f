using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using FakturaData;

namespace Desktop2.Helpers
{
    /// <summary>
    /// Jedna wysyłka przypomnienia lub wezwania do zapłaty e-mailem.
    /// </summary>
    public class HistoriaWysylkiWindykacyjnej
    {
        public int DokumentID { get; set; }
        public TypWezwaniaEnum TypWezwaniaEnum { get; set; }
        public DateTime DataWyslania { get; set; }
        public string Email { get; set; }
        public bool Sukces { get; set; }
        public string Blad { get; set; }
    }

    /// <summary>
    /// Historia wysyłek windykacyjnych (przypomnienia, wezwania) zapisywana w dzienniku zdarzeń
    /// programu (Log, typ WyslaneWezwanieDoZaplaty): jeden wpis na wysyłkę, z numerem dokumentu,
    /// stopniem, adresem i ewentualnym błędem w treści wpisu.
    /// </summary>
    public static class HistoriaWysylkiService
    {
        // "[12] Wezwanie do zapłaty -> jan@firma.pl" albo "... | Błąd: opis".
        private static readonly Regex wzorWpisu = new Regex(@"^\[(\d+)\] (.+?) -> (.*?)(?: \| Błąd: (.*))?$", RegexOptions.Singleline);

        /// <summary>
        /// Odczytaj parses these texts back out of log entries. Changing one stops older entries
        /// from being recognised as that stage.
        /// </summary>
        public static string NazwaStopnia(TypWezwaniaEnum typ)
        {
            switch (typ)
            {
                case TypWezwaniaEnum.Przypomnienie: return "Przypomnienie";
                case TypWezwaniaEnum.Wezwanie: return "Wezwanie do zapłaty";
                case TypWezwaniaEnum.WezwanieOstateczne: return "Ostateczne wezwanie do zapłaty";
                default: return typ.ToString();
            }
        }

        /// <summary>
        /// Zapisuje wysyłkę; blad == null oznacza wysłanie bez błędu. Wysyłka bez dokumentu
        /// (dokumentID 0) nie jest zapisywana.
        /// </summary>
        public static void Zapisz(int dokumentID, TypWezwaniaEnum typ, string email, string blad)
        {
            // Zero and negative IDs are dropped without writing anything.
            if (dokumentID <= 0)
                return;
            using (var ctx = new FakturaDBContext())
            {
                ctx.Logi.Add(new Log
                {
                    Name = TrescWpisu(dokumentID, typ, email, blad),
                    TypZdarzeniaEnum = TypZdarzeniaEnum.WyslaneWezwanieDoZaplaty,
                    DataOperacji = DateTime.Now
                });
                ctx.SaveChanges();
            }
        }

        /// <summary>
        /// Wysyłki dotyczące podanych dokumentów, od najnowszej.
        /// </summary>
        public static Dictionary<int, List<HistoriaWysylkiWindykacyjnej>> Pobierz(FakturaDBContext ctx, List<int> dokumentyID)
        {
            var szukane = new HashSet<int>(dokumentyID ?? new List<int>());
            var wynik = new Dictionary<int, List<HistoriaWysylkiWindykacyjnej>>();
            if (szukane.Count == 0)
                return wynik;
            // The document ID exists only inside the entry text, so every entry of this type is
            // loaded and filtered in memory. Ordering by date, then LogID, keeps each list newest
            // first.
            var wpisy = ctx.Logi.Where(l => l.TypZdarzeniaEnum == TypZdarzeniaEnum.WyslaneWezwanieDoZaplaty)
                .OrderByDescending(l => l.DataOperacji).ThenByDescending(l => l.LogID).ToList();
            foreach (Log wpis in wpisy)
            {
                HistoriaWysylkiWindykacyjnej h = Odczytaj(wpis);
                if (h == null || !szukane.Contains(h.DokumentID))
                    continue;
                if (!wynik.TryGetValue(h.DokumentID, out var lista))
                    wynik[h.DokumentID] = lista = new List<HistoriaWysylkiWindykacyjnej>();
                lista.Add(h);
            }
            return wynik;
        }

        /// <summary>
        /// Krótkie podsumowanie, np. "2 wysyłki, ostatnia 10.03.2026: Wezwanie do zapłaty".
        /// </summary>
        public static string Podsumuj(IEnumerable<HistoriaWysylkiWindykacyjnej> historia)
        {
            var lista = (historia ?? Enumerable.Empty<HistoriaWysylkiWindykacyjnej>()).Where(h => h != null).ToList();
            if (lista.Count == 0)
                return "";
            // Picks the latest by DataWyslania whatever the input order.
            HistoriaWysylkiWindykacyjnej ostatnia = lista.OrderByDescending(h => h.DataWyslania).First();
            // Polish plural: 1 -> "1 wysyłka", 22 -> "22 wysyłki", 12 or 25 -> "wysyłek".
            string ile = lista.Count == 1 ? "1 wysyłka" : lista.Count + (lista.Count % 10 >= 2 && lista.Count % 10 <= 4 && (lista.Count % 100 < 12 || lista.Count % 100 > 14) ? " wysyłki" : " wysyłek");
            int bledy = lista.Count(h => !h.Sukces);
            return ile + ", ostatnia " + ostatnia.DataWyslania.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) + ": " + NazwaStopnia(ostatnia.TypWezwaniaEnum)
                + (bledy > 0 ? " (nieudane: " + bledy + ")" : "");
        }

        private static string TrescWpisu(int dokumentID, TypWezwaniaEnum typ, string email, string blad)
        {
            return "[" + dokumentID + "] " + NazwaStopnia(typ) + " -> " + (email ?? "") + (blad == null ? "" : " | Błąd: " + blad);
        }

        private static HistoriaWysylkiWindykacyjnej Odczytaj(Log wpis)
        {
            // The lazy stage group stops at the first " -> ", so a stage name must not contain
            // that text.
            Match m = wzorWpisu.Match(wpis.Name ?? "");
            if (!m.Success)
                return null;
            // Stage text that matches no name yields the enum's default value.
            TypWezwaniaEnum typ = Enum.GetValues(typeof(TypWezwaniaEnum)).Cast<TypWezwaniaEnum>()
                .FirstOrDefault(t => NazwaStopnia(t) == m.Groups[2].Value);
            return new HistoriaWysylkiWindykacyjnej
            {
                DokumentID = int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture),
                TypWezwaniaEnum = typ,
                DataWyslania = wpis.DataOperacji,
                Email = m.Groups[3].Value,
                Sukces = !m.Groups[4].Success,
                Blad = m.Groups[4].Success ? m.Groups[4].Value : null
            };
        }
    }
}
