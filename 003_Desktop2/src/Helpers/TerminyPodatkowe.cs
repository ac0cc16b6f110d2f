/*
 * Builds the list of upcoming tax and ZUS deadlines in a window that starts on a given day.
 * Nadchodzace walks the monthly settlement periods around the window and adds the yearly forms for
 * the current and next year. It keeps only entries whose adjusted date lies inside the window,
 * sorted by date and then by name. Each entry comes from Utworz, which caps the day at the month
 * length and stores both the base date and the date returned by
 * KalendarzSwiat.NastepnyDzienRoboczy. The ZUS day is read from the OpcjeSkladekZUS table, with 20
 * as the fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FakturaData;
using Microsoft.EntityFrameworkCore;

namespace Desktop2.Helpers
{
    /// <summary>
    /// Kalkulator terminów podatkowych i ZUS. Stała siatka – co miesiąc: JPK/VAT-7 do 25.,
    /// ZUS w dniu z OpcjeSkladekZUS (domyślnie 20.), PIT i CIT za dany
    /// okres do 20.; kwartalnie dodatkowo JPK_V7K (do 25.). Co roku: PIT-4R do 31.01, CIT-8 do 31.03,
    /// PIT-28 i PIT-36/PIT-37 do 30.04. Gdy termin wypada w sobotę, niedzielę lub dzień wolny
    /// od pracy – przesuwany na pierwszy dzień roboczy.
    /// </summary>
    public static class TerminyPodatkowe
    {
        private const int ZusDzienDomyslny = 20;

        private static readonly System.Globalization.CultureInfo Pl = new System.Globalization.CultureInfo("pl-PL");

        /// <summary>
        /// Example with od = 10 March and the default 120 days: koniec is 8 July, periods run from
        /// February to August, and their deadlines fall from March to September. The filter then
        /// keeps only the dates from 10 March to 8 July. The ZUS day is read once for start.Year
        /// and used for every period, including periods in the next year.
        /// </summary>
        public static List<TerminPodatkowy> Nadchodzace(DateTime od, int horyzontDni = 120)
        {
            DateTime start = od.Date;
            DateTime koniec = start.AddDays(horyzontDni);

            List<TerminPodatkowy> lista = new List<TerminPodatkowy>();

            int zusDzien = PobierzDzienZUS(start.Year);

            // Miesiące okresu (zaczynając od miesiąca ubiegłego).
            DateTime pierwszyOkres = new DateTime(start.Year, start.Month, 1).AddMonths(-1);
            // Periods after koniec produce dates outside the window; they are generated anyway and
            // dropped by the final filter.
            DateTime ostatnieZUS = new DateTime(koniec.Year, koniec.Month, 1).AddMonths(1);
            for (DateTime okres = pierwszyOkres; okres <= ostatnieZUS; okres = okres.AddMonths(1))
            {
                DodajTerminyMiesiaca(lista, okres, zusDzien);
            }

            DodajTerminyRoczne(lista, start.Year);
            DodajTerminyRoczne(lista, start.Year + 1);

            return lista
                .Where(t => t.Termin.Date >= start && t.Termin.Date <= koniec)
                .OrderBy(t => t.Termin)
                .ThenBy(t => t.Nazwa)
                .ToList();
        }

        private static void DodajTerminyMiesiaca(List<TerminPodatkowy> lista, DateTime okres, int zusDzien)
        {
            // A period's deadlines fall in the following month, so period December gives dates in
            // January of the next year.
            DateTime terminMiesieczny = okres.AddMonths(1);
            string opisOkresu = string.Format(Properties.Resources.Terminy_ZaOkres,
                okres.ToString("MMMM yyyy", System.Globalization.CultureInfo.CurrentCulture));

            lista.Add(Utworz("VAT", "JPK_V7M (VAT-7)", opisOkresu, terminMiesieczny.Year, terminMiesieczny.Month, 25));

            // Only quarter-end periods (months 3, 6, 9, 12) add the quarterly entry; for month 9
            // the quarter is (9-1)/3+1 = 3.
            if (okres.Month % 3 == 0)
            {
                int kwartal = (okres.Month - 1) / 3 + 1;
                lista.Add(Utworz("VAT", Properties.Resources.Terminy_JpkV7kDeklaracja,
                    string.Format(Properties.Resources.Terminy_ZaKwartal, kwartal, okres.Year),
                    terminMiesieczny.Year, terminMiesieczny.Month, 25));
            }

            lista.Add(Utworz("ZUS", Properties.Resources.Terminy_ZusSkladki, opisOkresu,
                terminMiesieczny.Year, terminMiesieczny.Month, zusDzien));
            // PIT and CIT advances always use day 20, whatever the ZUS setting.
            lista.Add(Utworz("PIT", Properties.Resources.Terminy_ZaliczkaPit, opisOkresu,
                terminMiesieczny.Year, terminMiesieczny.Month, ZusDzienDomyslny));
            lista.Add(Utworz("CIT", Properties.Resources.Terminy_ZaliczkaCit, opisOkresu,
                terminMiesieczny.Year, terminMiesieczny.Month, ZusDzienDomyslny));
        }

        private static void DodajTerminyRoczne(List<TerminPodatkowy> lista, int rok)
        {
            // Yearly forms due in rok are described as covering year rok-1.
            string opisOkresu = string.Format(Properties.Resources.Terminy_ZaOkres, rok - 1);

            lista.Add(Utworz("PIT", "PIT-4R", opisOkresu, rok, 1, 31));
            lista.Add(Utworz("CIT", "CIT-8", opisOkresu, rok, 3, 31));
            lista.Add(Utworz("PIT", "PIT-28", opisOkresu, rok, 4, 30));
            lista.Add(Utworz("PIT", "PIT-36 / PIT-37", opisOkresu, rok, 4, 30));
        }

        private static TerminPodatkowy Utworz(string kategoria, string nazwa, string opis, int rok, int miesiac, int dzien)
        {
            int ostatniDzienMiesiaca = DateTime.DaysInMonth(rok, miesiac);
            // The day is capped at the month length, so a requested 31 in a 30-day month becomes
            // the 30th.
            DateTime bazowy = new DateTime(rok, miesiac, Math.Min(dzien, ostatniDzienMiesiaca));

            return new TerminPodatkowy
            {
                Kategoria = kategoria,
                Nazwa = nazwa,
                Opis = opis,
                TerminBazowy = bazowy,
                Termin = KalendarzSwiat.NastepnyDzienRoboczy(bazowy)
            };
        }

        /// <summary>Dzień miesiąca składek ZUS w roku (z OpcjeSkladekZUS); gdy brak – 20.</summary>
        private static int PobierzDzienZUS(int rok)
        {
            try
            {
                // Opens and disposes a new context on each call; any exception, such as an
                // unreachable database, returns 20.
                using (FakturaDBContext db = new FakturaDBContext())
                {
                    string rokTekst = rok.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    // Rok is stored as text, so the year is formatted with the invariant culture
                    // before comparing.
                    OpcjaSkladekZUS? opcja = db.OpcjeSkladekZUS.FirstOrDefault(x => x.Rok == rokTekst);
                    if (opcja == null)
                    {
                        return ZusDzienDomyslny;
                    }
                    // Stored days outside 1..28 fall back to 20, which keeps the day valid in
                    // every month, February included.
                    return opcja.TerminDzien > 0 && opcja.TerminDzien <= 28
                        ? opcja.TerminDzien
                        : ZusDzienDomyslny;
                }
            }
            catch (Exception)
            {
                return ZusDzienDomyslny;
            }
        }
    }
}
