/*
 * Builds the chart series for the statistics view, one DataRaport per bar (weekday, day of month,
 * day in a range, or month) whose Wartosc is the summed value of the matching documents.
 * GetDataForAllKlient is the entry point: it picks a builder by the report kind's Name first and
 * then by its RodzajRaportuID, using ResolveDateRange to turn the ID-based presets into concrete
 * dates. Every builder loads the whole document table in its own short-lived context, then filters
 * in memory per bucket by document type, contractor or contractor group, and FiltrujMagazyn. The
 * custom range reads the view model's DataOd and DataDo.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Utils;
using DevExpress.Xpf.Printing;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace Desktop2.ViewModels
{
    public partial class StatystykiViewModel : ViewModelBase
    {
        /// <summary>
        /// Buckets start on Sunday because DayOfWeek counts Sunday as 0, and the
        /// AbbreviatedDayNames array is also Sunday-first, so label d matches the date held in
        /// startOfWeek during the same iteration.
        /// </summary>
        private ObservableCollection<DataRaport> GetDataForWeek(bool isPoprzedni, List<int> typIds, Kotrahent ktr, int? grupaId = null)
        {
            List<Dokument> lst;
            using (var db = new FakturaDBContext())
            {
                // The context is disposed before any filtering, so the Include calls are what make
                // positions and contractor data available to the in-memory filters and to
                // SumDokumenty afterwards.
                lst = db.Dokumenty.Include(x => x.PozycjeDokumentu).Include(x => x.Kotrahent).ToList();
            }
            var dt = new ObservableCollection<DataRaport>();
            var days = new CultureInfo("pl-PL").DateTimeFormat.AbbreviatedDayNames;
            // Keeps the time of day from Now, which is harmless because only year, month and day
            // are compared. Example: on a Wednesday DayOfWeek is 3, so this steps back 3 days to
            // Sunday.
            var startOfWeek = DateTime.Now.AddDays(-1 * (int)DateTime.Today.DayOfWeek);
            if (isPoprzedni)
            {
                startOfWeek = startOfWeek.AddDays(-7);
            }
            foreach (var d in days)
            {
                var lstM = lst.Where(x => typIds.Contains(x.TypDokumentuID)
                    && x.DataWystawienia.Year == startOfWeek.Year && x.DataWystawienia.Month == startOfWeek.Month && x.DataWystawienia.Day == startOfWeek.Day).ToList();
                // A contractor filter takes precedence; grupaId is only applied when ktr is null,
                // and the group filter drops documents that have no contractor.
                if (ktr != null)
                {
                    lstM = lstM.Where(x => x.KotrahentID == ktr.KotrahentID).ToList();
                }
                else if (grupaId.HasValue)
                {
                    lstM = lstM.Where(x => x.Kotrahent != null && x.Kotrahent.KotrahentGrupaID == grupaId.Value).ToList();
                }
                lstM = FiltrujMagazyn(lstM);
                // An empty bucket gets 0 without calling SumDokumenty, so every day still produces
                // a bar and the series always has seven entries.
                dt.Add(new DataRaport()
                {
                    Name = d,
                    Wartosc = lstM.Count > 0 ? SumDokumenty(lstM) : 0
                });
                startOfWeek = startOfWeek.AddDays(1);
            }
            return dt;
        }
        private ObservableCollection<DataRaport> GetDataForMonth(bool isPoprzedni, List<int> typIds, Kotrahent ktr, int? grupaId = null)
        {
            List<Dokument> lst;
            using (var db = new FakturaDBContext())
            {
                lst = db.Dokumenty.Include(x => x.PozycjeDokumentu).Include(x => x.Kotrahent).ToList();
            }
            // For the previous month the date is taken from Now.AddMonths(-1), so both the month
            // filter and the day count follow that month.
            var compareDate = isPoprzedni ? DateTime.Now.AddMonths(-1) : DateTime.Now;
            var dt = new ObservableCollection<DataRaport>();
            // The bar count equals the month's length, e.g. February 2024 gives 29 bars labelled 1
            // to 29.
            for (int day = 1; day <= DateTime.DaysInMonth(compareDate.Year, compareDate.Month); day++)
            {
                var lstM = lst.Where(x => typIds.Contains(x.TypDokumentuID)
                    && x.DataWystawienia.Month == compareDate.Month && x.DataWystawienia.Year == compareDate.Year && x.DataWystawienia.Day == day).ToList();
                if (ktr != null)
                {
                    lstM = lstM.Where(x => x.KotrahentID == ktr.KotrahentID).ToList();
                }
                else if (grupaId.HasValue)
                {
                    lstM = lstM.Where(x => x.Kotrahent != null && x.Kotrahent.KotrahentGrupaID == grupaId.Value).ToList();
                }
                lstM = FiltrujMagazyn(lstM);
                dt.Add(new DataRaport()
                {
                    Name = day.ToString(),
                    Wartosc = lstM.Count > 0 ? SumDokumenty(lstM) : 0
                });
            }
            return dt;
        }
        private ObservableCollection<DataRaport> GetDataForYear(bool isPoprzedni, List<int> typIds, Kotrahent ktr, int? grupaId = null)
        {
            List<Dokument> lst;
            using (var db = new FakturaDBContext())
            {
                lst = db.Dokumenty.Include(x => x.PozycjeDokumentu).Include(x => x.Kotrahent).ToList();
            }
            var dt = new ObservableCollection<DataRaport>();
            var baseDate = DateTime.Now;
            // Starts at 1 January of the current year, or of the previous one when isPoprzedni is
            // set; every pass moves forward one month.
            var compareDate = new DateTime(baseDate.Year, 1, 1);
            if (isPoprzedni)
            {
                compareDate = compareDate.AddYears(-1);
            }
            // i only counts the twelve passes and is incremented at the end of the body; the month
            // itself comes from compareDate.
            for (int i = 1; i <= 12;)
            {
                var lstM = lst.Where(x => typIds.Contains(x.TypDokumentuID)
                    && x.DataWystawienia.Month == compareDate.Month && x.DataWystawienia.Year == compareDate.Year).ToList();
                if (ktr != null)
                {
                    lstM = lstM.Where(x => x.KotrahentID == ktr.KotrahentID).ToList();
                }
                else if (grupaId.HasValue)
                {
                    lstM = lstM.Where(x => x.Kotrahent != null && x.Kotrahent.KotrahentGrupaID == grupaId.Value).ToList();
                }
                lstM = FiltrujMagazyn(lstM);
                dt.Add(new DataRaport()
                {
                    Name = compareDate.ToString("MMMM"),
                    Wartosc = lstM.Count > 0 ? SumDokumenty(lstM) : 0
                });
                compareDate = compareDate.AddMonths(1);
                i++;
            }
            return dt;
        }

        /// <summary>
        /// Per-day totals for the [DataOd; DataDo] range. End date is inclusive.
        /// </summary>
        private ObservableCollection<DataRaport> GetDataForDateRange(List<int> typIds, Kotrahent ktr, int? grupaId = null)
        {
            return GetDataForDateRange(DataOd.Date, DataDo.Date, typIds, ktr, grupaId);
        }

        private ObservableCollection<DataRaport> GetDataForDateRange(DateTime startDate, DateTime endDate, List<int> typIds, Kotrahent ktr, int? grupaId = null)
        {
            List<Dokument> lst;
            using (var db = new FakturaDBContext())
            {
                lst = db.Dokumenty.Include(x => x.PozycjeDokumentu).Include(x => x.Kotrahent).ToList();
            }
            // The end date is inclusive: 1 March to 3 March gives days = 2 and three bars. If
            // endDate is earlier than startDate, Max clamps to 0 and a single bar for startDate is
            // returned.
            var days = Math.Max(0, (endDate - startDate).Days);
            var dt = new ObservableCollection<DataRaport>();
            for (int i = 0; i <= days; i++)
            {
                var currentDay = startDate.AddDays(i);
                var lstM = lst.Where(x => typIds.Contains(x.TypDokumentuID)
                    && x.DataWystawienia.Date == currentDay).ToList();
                if (ktr != null)
                {
                    lstM = lstM.Where(x => x.KotrahentID == ktr.KotrahentID).ToList();
                }
                else if (grupaId.HasValue)
                {
                    lstM = lstM.Where(x => x.Kotrahent != null && x.Kotrahent.KotrahentGrupaID == grupaId.Value).ToList();
                }
                lstM = FiltrujMagazyn(lstM);
                dt.Add(new DataRaport()
                {
                    Name = currentDay.ToString("dd.MM"),
                    Wartosc = lstM.Count > 0 ? SumDokumenty(lstM) : 0
                });
            }
            return dt;
        }

        /// <summary>
        /// Monthly totals for [startMonth; startMonth+monthsCount-1]. Used by quarterly
        /// presets that span 3 calendar months — bars are per-month within the quarter.
        /// </summary>
        private ObservableCollection<DataRaport> GetDataForMonthsRange(DateTime startMonth, int monthsCount, List<int> typIds, Kotrahent ktr, int? grupaId = null)
        {
            List<Dokument> lst;
            using (var db = new FakturaDBContext())
            {
                lst = db.Dokumenty.Include(x => x.PozycjeDokumentu).Include(x => x.Kotrahent).ToList();
            }
            var dt = new ObservableCollection<DataRaport>();
            // Normalising to the first day keeps AddMonths stepping from month start to month
            // start. A monthsCount of zero or less returns an empty collection.
            var compareDate = new DateTime(startMonth.Year, startMonth.Month, 1);
            for (int i = 0; i < monthsCount; i++)
            {
                var lstM = lst.Where(x => typIds.Contains(x.TypDokumentuID)
                    && x.DataWystawienia.Month == compareDate.Month && x.DataWystawienia.Year == compareDate.Year).ToList();
                if (ktr != null)
                {
                    lstM = lstM.Where(x => x.KotrahentID == ktr.KotrahentID).ToList();
                }
                else if (grupaId.HasValue)
                {
                    lstM = lstM.Where(x => x.Kotrahent != null && x.Kotrahent.KotrahentGrupaID == grupaId.Value).ToList();
                }
                lstM = FiltrujMagazyn(lstM);
                dt.Add(new DataRaport()
                {
                    Name = compareDate.ToString("MMMM"),
                    Wartosc = lstM.Count > 0 ? SumDokumenty(lstM) : 0
                });
                compareDate = compareDate.AddMonths(1);
            }
            return dt;
        }
        private ObservableCollection<DataRaport> GetDataForAllKlient(RodzajRaportu rd, List<int> typIds, Kotrahent ktr, int? grupaId = null)
        {
            // Names are matched as exact strings; a kind whose Name matches none of these falls
            // through to the ID checks below.
            switch (rd.Name)
            {
                case "Bieżący tydzień":
                case "Poprzedni tydzień":
                    return GetDataForWeek(rd.Name == "Poprzedni tydzień", typIds, ktr, grupaId);
                case "Bieżący miesiąc":
                case "Poprzedni miesiąc":
                    return GetDataForMonth(rd.Name == "Poprzedni miesiąc", typIds, ktr, grupaId);
                case "Bieżący rok":
                case "Poprzedni rok":
                    return GetDataForYear(rd.Name == "Poprzedni rok", typIds, ktr, grupaId);
                case "Wybrany okres":
                    return GetDataForDateRange(typIds, ktr, grupaId);
            }
            
            // Date-range presets — driven by RodzajRaportuID rather than Name.
            if (rd.RodzajRaportuID >= 8 && rd.RodzajRaportuID <= 11)
            {
                // Only the start is needed because the range is always three whole months, e.g. ID
                // 9 gives 1 April and bars for April, May and June.
                ResolveDateRange(rd, out var qStart, out _);
                return GetDataForMonthsRange(qStart, 3, typIds, ktr, grupaId);
            }
            if (rd.RodzajRaportuID == 12 || rd.RodzajRaportuID == 13)
            {
                // ID 12 gives 14 daily bars ending today; ID 13 gives one bar per day over roughly
                // two months.
                ResolveDateRange(rd, out var rStart, out var rEnd);
                return GetDataForDateRange(rStart, rEnd, typIds, ktr, grupaId);
            }
            
            // Any other report kind yields an empty series rather than an error.
            return new ObservableCollection<DataRaport>();
        }

        /// <summary>
        /// Resolves a RodzajRaportu (where DateOd/DateDo aren't stored) into concrete
        /// start/end dates.
        /// </summary>
        private void ResolveDateRange(RodzajRaportu rd, out DateTime startDate, out DateTime endDate)
        {
            // These defaults remain for IDs outside 1 to 13, giving a zero-length range at the
            // current moment.
            startDate = DateTime.Now;
            endDate = DateTime.Now;

            switch (rd.RodzajRaportuID)
            {
                case 1: // Bieżący tydzień
                case 2: // Poprzedni tydzień
                    // The week runs Sunday to Saturday, matching the bucketing in GetDataForWeek.
                    startDate = DateTime.Today.AddDays(-1 * (int)DateTime.Today.DayOfWeek);
                    endDate   = startDate.AddDays(6);
                    if (rd.RodzajRaportuID == 2) { startDate = startDate.AddDays(-7); endDate = endDate.AddDays(-7); }
                    break;
                case 3: // Bieżący miesiąc
                case 4: // Poprzedni miesiąc
                    startDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                    // Adding a month and subtracting a day yields the last day, e.g. 1 March to 31
                    // March.
                    endDate   = startDate.AddMonths(1).AddDays(-1);
                    if (rd.RodzajRaportuID == 4) { startDate = startDate.AddMonths(-1); endDate = endDate.AddMonths(-1); }
                    break;
                case 5: // Bieżący rok
                case 6: // Poprzedni rok
                    startDate = new DateTime(DateTime.Now.Year, 1, 1);
                    endDate   = startDate.AddYears(1).AddDays(-1);
                    // Both bounds shift back one year, e.g. 1 January to 31 December of the
                    // previous year.
                    if (rd.RodzajRaportuID == 6) { startDate = startDate.AddYears(-1); endDate = endDate.AddYears(-1); }
                    break;
                case 7: // Wybrany okres
                    startDate = DataOd.Date;
                    endDate   = DataDo.Date;
                    break;
                case 8:  // I kwartał
                case 9:  // II kwartał
                case 10: // III kwartał
                case 11: // IV kwartał
                    // Example: ID 10 gives q = 3, start month (3 - 1) * 3 + 1 = 7, so 1 July to 30
                    // September; the quarter is always in the current year.
                    int q = rd.RodzajRaportuID - 7; // 1..4
                    startDate = new DateTime(DateTime.Now.Year, (q - 1) * 3 + 1, 1);
                    endDate   = startDate.AddMonths(3).AddDays(-1);
                    break;
                case 12: // Ostatnie 14 dni (incl. today)
                    startDate = DateTime.Today.AddDays(-13);
                    endDate   = DateTime.Today;
                    break;
                case 13: // Ostatnie 2 miesiące → start of day, 2 months ago + 1 day
                    // Example: with today 15 May the range runs from 16 March to 15 May, both ends
                    // at midnight.
                    startDate = DateTime.Today.AddMonths(-2).AddDays(1);
                    endDate   = DateTime.Today;
                    break;
            }
        }
    }
}
