using System;

namespace Desktop2.Helpers
{
    /// <summary>
    /// Termin podatkowy wyliczony dla bieżącego (lub wskazanego) miesiąca.
    /// Termin ustawowy (np. 25. dzień miesiąca) przesuwany jest na najbliższy
    /// dzień roboczy, gdy wypada w sobotę, w niedzielę lub w święto.
    /// </summary>
    public sealed class TerminPodatkowy
    {
        /// <summary>Skrót terminu: "VAT", "ZUS", "PIT", "CIT".</summary>
        public string Nazwa { get; set; }
        /// <summary>Co trzeba złożyć / zapłacić.</summary>
        public string Opis { get; set; }
        /// <summary>Termin realny – po przesunięciu na dzień roboczy.</summary>
        public DateTime Termin { get; set; }
        /// <summary>Kategoria do odróżniania kolorystycznego: "VAT", "ZUS", "PIT", "CIT".</summary>
        public string Kategoria { get; set; }
        /// <summary>Termin ustawowy przed ewentualnym przesunięciem (informacja w tooltipie).</summary>
        public DateTime TerminBazowy { get; set; }

        public int DniDoTerminu
        {
            // Only calendar dates are compared, so the time of day in Termin is ignored. The value
            // is negative once the deadline has passed.
            get { return (Termin.Date - DateTime.Today).Days; }
        }

        public bool Przesuniety
        {
            // The comparison is by date only. A deadline that was not moved but carries a
            // different time still counts as not moved.
            get { return Termin.Date != TerminBazowy.Date; }
        }

        public string TerminTekst
        {
            // The format is fixed regardless of the current culture, because the dots are literal
            // in a DateTime format.
            get { return Termin.ToString("dd.MM.yyyy"); }
        }

        public string DniTekst
        {
            get
            {
                int d = DniDoTerminu;
                // Every past deadline gets the same text, however many days overdue.
                if (d < 0) return "po terminie";
                if (d == 0) return "dzisiaj";
                if (d == 1) return "jutro";
                return "za " + d + " dni";
            }
        }

        /// <summary>Kolor karty terminu wg kategorii.</summary>
        public string KolorKategorii
        {
            get
            {
                // Any category outside the four known ones, including null, gets the grey fallback
                // colour.
                switch (Kategoria)
                {
                    case "VAT": return "#2196F3";
                    case "ZUS": return "#FF9800";
                    case "PIT": return "#4CAF50";
                    case "CIT": return "#9C27B0";
                    default: return "#757575";
                }
            }
        }

        public string Podpowiedz
        {
            get
            {
                if (!Przesuniety)
                    return Nazwa + " — " + Opis;

                // A moved date that NazwaSwieta does not name as a holiday is treated as a weekend
                // day. Anything other than Saturday is labelled Sunday.
                string powod = KalendarzSwiat.NazwaSwieta(TerminBazowy)
                    ?? (TerminBazowy.DayOfWeek == DayOfWeek.Saturday ? "sobota" : "niedziela");

                return Nazwa + " — " + Opis + System.Environment.NewLine
                    + "Termin ustawowy " + TerminBazowy.ToString("dd.MM.yyyy")
                    + " (" + powod + ") przesunięty na następny dzień roboczy.";
            }
        }
    }
}
