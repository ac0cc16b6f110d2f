/*
 * Builds a snapshot of sales and receivables figures for a dashboard from the database, reporting
 * splash-screen progress as it goes. Preload stores the result of LoadFromDb in the static
 * CachedData, or null if loading throws. LoadFromDb opens one database context and reads the sales
 * document type ids. It then pulls all sales documents into memory once and derives monthly
 * totals, counts, chart series and top customers from that list. Receivable totals are queried
 * separately over all documents. DashboardData carries the results as display strings and lists.
 */
using DevExpress.Xpf.Core;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Desktop2.ViewModels
{
    /// <summary>
    /// CachedData is shared by every caller and is overwritten by each Preload call.
    /// </summary>
    public static class DashboardDataLoader
    {
        /// <summary>Ostatnio zaladowane dane pulpitu.</summary>
        public static DashboardData CachedData { get; private set; }

        /// <summary>
        ///  Wstepne ladowanie danych pulpitu.
        /// </summary>
        public static void Preload()
        {
            // Every exception from loading is swallowed here, so callers must read a null
            // CachedData as a failed load.
            try
            {
                CachedData = LoadFromDb();
            }
            catch (Exception)
            {
                // A failed reload also discards any previously cached data.
                CachedData = null;
            }
        }

        public static DashboardData LoadFromDb()
        {
            SplashProgress(0, Properties.Resources.Splash_InicjalizacjaDanych);

            var data = new DashboardData();

            using (var context = new FakturaDBContext())
            {
                var now = DateTime.Now;
                var currentMonth = now.Month;
                var currentYear = now.Year;
                // AddMonths handles the year boundary: in January, prevMonth is 12 and prevYear is
                // currentYear minus 1.
                var prevMonth = now.AddMonths(-1).Month;
                var prevYear = now.AddMonths(-1).Year;
                // Amounts are always formatted as Polish currency whatever the machine culture,
                // while month labels below use CurrentCulture.
                var currentCulture = new CultureInfo("pl-PL");

                // Sales Summary Cards
                var salesEnums = new List<TypyDokumentowEnum>
                {
                    TypyDokumentowEnum.FVSprzedaz,
                    TypyDokumentowEnum.Rachunek, TypyDokumentowEnum.FKorekta,
                    TypyDokumentowEnum.Paragon,
                    TypyDokumentowEnum.FVProforma
                };

                SplashProgress(1, Properties.Resources.Splash_LadowanieTypowDokumentow);
                // The ids are materialized so the next query can filter on them with Contains.
                var salesDocTypeIds = context.TypyDokumentow
                    .Where(t => salesEnums.Contains(t.TypyDokumentowEnum))
                    .Select(t => t.TypDokumentuID)
                    .ToList();

                // The projection keeps only the columns used below; customer and payment names
                // come from navigation properties and stay null when the related row is missing.
                SplashProgress(2, Properties.Resources.Splash_LadowanieDokumentowSprzedazy);
                // wczytaj jeden raz wszystkie potrzebne informacje dla dokumentów sprzeda¿y poniewa¿ u¿ywamy
                // wielokrotnych operacji grupowania/agregacji zamiast wielu zapytañ do bazy danych

                var salesDocs = context.Dokumenty
                    .Where(d => salesDocTypeIds.Contains(d.TypDokumentuID))
                    .Select(d => new 
                    {
                        d.DataWystawienia,
                        d.WartoscBrutto,
                        d.KotrahentID,
                        KotrahentName = d.Kotrahent != null ? d.Kotrahent.Name : null,
                        HasFormaPlatnosci = d.FormaPlatnosci != null,
                        FormaPlatnosciName = d.FormaPlatnosci != null ? d.FormaPlatnosci.Name : null
                    })
                    .ToList();


               
                SplashProgress(3, Properties.Resources.Splash_SprzedazBiezacegoMiesiaca);
                // sprzeda¿ bie¿¹cego miesi¹ca i poprzedniego miesi¹ca
                data.CurrentMonthLabel = now.ToString("MMMM yyyy", CultureInfo.CurrentCulture);
                // Sum over an empty selection gives 0, so a month without sales shows a zero
                // amount.
                var currentMonthSales = salesDocs.Where(d => d.DataWystawienia.Month == currentMonth && d.DataWystawienia.Year == currentYear).Sum(d => d.WartoscBrutto);
                data.CurrentMonthSales = string.Format(currentCulture, "{0:C}", currentMonthSales);

                SplashProgress(4, Properties.Resources.Splash_SprzedazPoprzedniegoMiesiaca);
                data.PreviousMonthLabel = now.AddMonths(-1).ToString("MMMM yyyy", CultureInfo.CurrentCulture);
                var prevMonthSales = salesDocs.Where(d => d.DataWystawienia.Month == prevMonth && d.DataWystawienia.Year == prevYear).Sum(d => d.WartoscBrutto);
                data.PreviousMonthSales = string.Format(currentCulture, "{0:C}", prevMonthSales);

                // Receivables cover every document with a positive Pozostalo, not only sales
                // types; the nullable cast lets Sum return null on no rows, which ?? turns into 0.
                SplashProgress(5, Properties.Resources.Splash_LadowanieNaleznosci);
               //  nale¿noœci
                var totalReceivables = context.Dokumenty.Where(d => d.Pozostalo > 0).Sum(d => (decimal?)d.Pozostalo) ?? 0;
                data.TotalReceivables = string.Format(currentCulture, "{0:C}", totalReceivables);

                SplashProgress(6, Properties.Resources.Splash_ObliczaniePrzeterminowanych);
                // Every document with a positive balance is loaded, and the due-date test runs in
                // memory after ToList. The due date is DataWystawienia plus IloscDni, so a
                // document issued 10 days ago with 7 days allowed is overdue. Documents without
                // TerminZaplaty are never counted.
                var overdueReceivables = context.Dokumenty
                    .Include(d => d.TerminZaplaty)
                    .Where(d => d.Pozostalo > 0)
                    .ToList()
                    .Where(d => d.TerminZaplaty != null && d.DataWystawienia.AddDays(d.TerminZaplaty.IloscDni) < now)
                    .Sum(d => d.Pozostalo);
                data.OverdueReceivables = string.Format(currentCulture, "{0:C}", overdueReceivables);

                SplashProgress(7, Properties.Resources.Splash_StatystykiKontrahentow);
                // statystyki kontrahentów dla bie¿¹cego miesi¹ca
                var invoiceCountThisMonth = salesDocs.Count(d => d.DataWystawienia.Month == currentMonth && d.DataWystawienia.Year == currentYear);
                data.InvoiceCountThisMonth = invoiceCountThisMonth.ToString();

                // The window starts at the current time minus 12 months rather than at a month
                // start, and has no upper bound; Distinct counts each customer id once.
                var yearAgo = now.AddMonths(-12);
                var activeCustomers = salesDocs
                    .Where(d => d.DataWystawienia >= yearAgo && d.KotrahentID != null)
                    .Select(d => d.KotrahentID)
                    .Distinct()
                    .Count();
                data.ActiveCustomersCount = activeCustomers.ToString();

                SplashProgress(8, Properties.Resources.Splash_PrzygotowanieWykresow);
                // wykres sprzeda¿y miesiêcznej dla ostatnich 12 miesiêcy
                for (int i = 11; i >= 0; i--)
                {
                    // Counting i down from 11 to 0 adds 12 points, oldest first, ending with the
                    // current month.
                    var monthDate = now.AddMonths(-i);
                    var monthName = monthDate.ToString("MMM yy", CultureInfo.CurrentCulture);
                    var sales = salesDocs.Where(d => d.DataWystawienia.Month == monthDate.Month && d.DataWystawienia.Year == monthDate.Year).Sum(d => d.WartoscBrutto);
                    data.MonthlySales.Add(new DataRaport { Name = monthName, Wartosc = sales });
                }

                // wykres sprzeda¿y wg. sposobu platnosci dla bie¿¹cego roku
                var paymentMethod = salesDocs
                    .Where(d => d.DataWystawienia.Year == currentYear && d.HasFormaPlatnosci)
                    .GroupBy(d => d.FormaPlatnosciName)
                    .Select(g => new DataRaport { Name = g.Key ?? "Brak", Wartosc = g.Sum(d => d.WartoscBrutto) })
                    .OrderByDescending(r => r.Wartosc)
                    .ToList();
                // Documents without a payment form are already excluded, so "Brak" only names
                // groups whose payment form has a null name; groups are ordered by descending
                // total.
                data.PaymentMethodSales.AddRange(paymentMethod);

                // top kontrahenci wg. sprzeda¿y w bie¿¹cym roku
                var topCustomers = salesDocs
                    .Where(d => d.DataWystawienia.Year == currentYear && d.KotrahentID != null)
                    .GroupBy(d => new { d.KotrahentID, d.KotrahentName })
                    .Select(g => new TopCustomerItem
                    {
                        CustomerName = g.Key.KotrahentName ?? "Brak nazwy",
                        TotalSales = g.Sum(d => d.WartoscBrutto),
                        InvoiceCount = g.Count()
                    })
                    .OrderByDescending(c => c.TotalSales)
                    .Take(5)
                    .ToList();
                // Grouping is by both id and name, and at most five customers with the highest
                // current-year totals are kept.
                data.TopCustomers.AddRange(topCustomers);
            }

            // The final step is reported after the database context has been disposed.
            SplashProgress(9, Properties.Resources.Splash_UruchamianieAplikacji);
            return data;
        }

        /// <summary>ustawia stan i progress splash screen (no-op jeœli ekran nieaktywny).</summary>
        private static void SplashProgress(int step, string state)
        {
            // Errors from the splash screen are ignored so that its closing cannot break data
            // loading.
            try
            {
                // With no active splash screen nothing happens, so LoadFromDb also works outside
                // startup.
                if (DXSplashScreen.IsActive)
                {
                    DXSplashScreen.SetState(state);
                    DXSplashScreen.Progress(step, 100);
                }
            }
            catch { /* splash screen mo¿e byæ ju¿ zamkniêty */ }
        }
    }

    /// <summary>Values loaded for the Dashboard tab.</summary>
    public class DashboardData
    {
        /// <summary>
        /// The summary figures are stored as ready-to-display strings, with amounts already
        /// currency-formatted.
        /// </summary>
        public string CurrentMonthLabel { get; set; }
        public string CurrentMonthSales { get; set; }
        public string PreviousMonthLabel { get; set; }
        public string PreviousMonthSales { get; set; }
        public string TotalReceivables { get; set; }
        public string OverdueReceivables { get; set; }
        public string InvoiceCountThisMonth { get; set; }
        public string ActiveCustomersCount { get; set; }

        /// <summary>
        /// After LoadFromDb this holds 12 entries, one per month, with the oldest first.
        /// </summary>
        public List<DataRaport> MonthlySales { get; set; }
        public List<DataRaport> PaymentMethodSales { get; set; }
        public List<TopCustomerItem> TopCustomers { get; set; }

        /// <summary>
        /// The lists start empty so LoadFromDb can call Add and AddRange without null checks.
        /// </summary>
        public DashboardData()
        {
            MonthlySales = new List<DataRaport>();
            PaymentMethodSales = new List<DataRaport>();
            TopCustomers = new List<TopCustomerItem>();
        }
    }
}
