/*
 * Backs the dashboard with formatted summary strings, chart and top-customer collections, a news
 * list and the nearest tax deadline. The constructor either applies the loader's cached data or
 * shows zero placeholders and starts a database load. The deadline and news are loaded in both
 * cases. Loads run on the thread pool and hand their results to the WPF dispatcher, where a
 * version counter lets only the newest refresh apply. Dokument entity messages restart a
 * two-second timer, so a burst of saves ends in a single refresh.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using Desktop2.Common.ViewModel;
using FakturaData;

namespace Desktop2.ViewModels;

[POCOViewModel]
public class DashboardViewModel
{
    /// <summary>
    /// Created on the first Dokument message and reused afterwards.
    /// </summary>
    private System.Windows.Threading.DispatcherTimer? _odswiezTimer;

    /// <summary>
    /// Incremented by each refresh; only the latest load applies its results.
    /// </summary>
    private int _odswiezWersja;

    public virtual string? CurrentMonthLabel { get; set; }
    public virtual string? CurrentMonthSales { get; set; }
    public virtual string? PreviousMonthLabel { get; set; }
    public virtual string? PreviousMonthSales { get; set; }
    public virtual string? TotalReceivables { get; set; }
    public virtual string? OverdueReceivables { get; set; }
    public virtual string? InvoiceCountThisMonth { get; set; }
    public virtual string? ActiveCustomersCount { get; set; }
    public virtual ObservableCollection<DataRaport>? MonthlySalesData { get; set; }
    public virtual ObservableCollection<DataRaport>? SalesByPaymentMethod { get; set; }
    public virtual ObservableCollection<TopCustomerItem>? TopCustomers { get; set; }
    public virtual ObservableCollection<NewsItem>? NewsItems { get; set; }
    public virtual bool IsNewsLoading { get; set; }
    public virtual string? NewsError { get; set; }
    public virtual string? NajblizszyTermin { get; set; }
    public virtual string? NajblizszyTerminOpis { get; set; }

    public DashboardViewModel()
    {
        MonthlySalesData = new ObservableCollection<DataRaport>();
        SalesByPaymentMethod = new ObservableCollection<DataRaport>();
        TopCustomers = new ObservableCollection<TopCustomerItem>();
        NewsItems = new ObservableCollection<NewsItem>();

        // With cached data no refresh is started here. Those figures stay until a Dokument message
        // or an explicit RefreshData call.
        var cached = DashboardDataLoader.CachedData;
        if (cached != null)
        {
            ApplyDashboardData(cached);
        }
        else
        {
            var culture = new CultureInfo("pl-PL");
            // Labels use the current culture, giving the month name followed by the year.
            CurrentMonthLabel = DateTime.Now.ToString("MMMM yyyy", CultureInfo.CurrentCulture);
            PreviousMonthLabel = DateTime.Now.AddMonths(-1).ToString("MMMM yyyy", CultureInfo.CurrentCulture);
            CurrentMonthSales = "0,00 zł";
            PreviousMonthSales = "0,00 zł";
            TotalReceivables = "0,00 zł";
            OverdueReceivables = "0,00 zł";
            InvoiceCountThisMonth = "0";
            ActiveCustomersCount = "0";
            RefreshData();
        }

        OdswiezNajblizszyTermin();
        LoadNewsAsync();

        // Po zapisaniu dokumentu odświeżamy kartę — z krótkim opóźnieniem
        // (debounce), bo jeden zapis wyzwala ich przy tym zbiorczo kilka.
        DevExpress.Mvvm.MessengerExtensions.Register<EntityMessage<Dokument, int>>(
            DevExpress.Mvvm.Messenger.Default,
            this,
            (EntityMessage<Dokument, int> m) => ZaplanujOdswiezenie());
    }

    private void ZaplanujOdswiezenie()
    {
        // Without a running WPF application there is no dispatcher, so scheduling is skipped.
        var dispatcher = System.Windows.Application.Current?.Dispatcher;
        if (dispatcher == null)
        {
            return;
        }
        // Messages can arrive on any thread, but a DispatcherTimer must be handled on the
        // dispatcher thread, so the call reposts itself there.
        if (!dispatcher.CheckAccess())
        {
            dispatcher.BeginInvoke(new Action(ZaplanujOdswiezenie));
            return;
        }
        if (_odswiezTimer == null)
        {
            _odswiezTimer = new System.Windows.Threading.DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(2)
            };
            _odswiezTimer.Tick += (s, e) =>
            {
                // Stopping inside Tick makes the timer fire once per burst instead of repeating
                // every two seconds.
                _odswiezTimer.Stop();
                RefreshData();
            };
        }
        // Stop followed by Start resets the interval. Messages at 0 s, 1 s and 1.5 s therefore
        // give a single refresh at about 3.5 s.
        _odswiezTimer.Stop();
        _odswiezTimer.Start();
    }

    /// <summary>
    /// Ustawia w karcie Dashboardu najbliższy termin podatkowy / celny.
    /// </summary>
    private void OdswiezNajblizszyTermin()
    {
        try
        {
            // This takes the first entry within 60 days whose day count is not negative, in the
            // order that Nadchodzace returns them.
            var nastepny = Helpers.TerminyPodatkowe
                .Nadchodzace(DateTime.Today, 60)
                .FirstOrDefault(t => t.DniDoTerminu >= 0);
            if (nastepny == null)
            {
                NajblizszyTermin = "—";
                NajblizszyTerminOpis = "brak w najbliższym czasie";
                return;
            }
            NajblizszyTermin = nastepny.Nazwa;
            NajblizszyTerminOpis = $"{nastepny.TerminTekst} — {nastepny.DniTekst}";
        }
        catch (Exception)
        {
            // On any failure the card shows a dash with an empty description.
            NajblizszyTermin = "—";
            NajblizszyTerminOpis = string.Empty;
        }
    }

    /// <summary>
    /// The collections are appended to, not replaced, so callers must clear them first; RefreshData
    /// does, and the constructor starts them empty.
    /// </summary>
    private void ApplyDashboardData(DashboardData data)
    {
        CurrentMonthLabel = data.CurrentMonthLabel;
        CurrentMonthSales = data.CurrentMonthSales;
        PreviousMonthLabel = data.PreviousMonthLabel;
        PreviousMonthSales = data.PreviousMonthSales;
        TotalReceivables = data.TotalReceivables;
        OverdueReceivables = data.OverdueReceivables;
        InvoiceCountThisMonth = data.InvoiceCountThisMonth;
        ActiveCustomersCount = data.ActiveCustomersCount;
        foreach (var item in data.MonthlySales) MonthlySalesData!.Add(item);
        foreach (var item in data.PaymentMethodSales) SalesByPaymentMethod!.Add(item);
        foreach (var item in data.TopCustomers) TopCustomers!.Add(item);
    }

    public void RefreshData()
    {
        // Example: two quick refreshes get versions 1 and 2. When load 1 finishes the counter is
        // already 2, so its result is discarded.
        var wersja = ++_odswiezWersja;
        // Charts empty at once and stay empty if the load fails, while the summary strings keep
        // their previous values.
        MonthlySalesData!.Clear();
        SalesByPaymentMethod!.Clear();
        TopCustomers!.Clear();
        OdswiezNajblizszyTermin();

        System.Threading.Tasks.Task.Run(() =>
        {
            try
            {
                var result = DashboardDataLoader.LoadFromDb();

                // Invoke runs the update on the UI thread, because collections bound to WPF
                // controls must change there.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    if (wersja == _odswiezWersja)
                    {
                        ApplyDashboardData(result);
                    }
                });
            }
            catch (Exception)
            {
                // DB niedostępna — props zostaną bez danych
            }
        });
    }

    private void LoadNewsAsync()
    {
        // The busy flag is set on the calling thread before the background fetch begins.
        IsNewsLoading = true;
        NewsError = null;
        System.Threading.Tasks.Task.Run(() =>
        {
            try
            {
                var svc = new NewsService();
                var items = svc.FetchNews();
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    // A null or empty result shows a message instead of items.
                    if (items != null && items.Count > 0)
                    {
                        foreach (var item in items)
                            NewsItems!.Add(item);
                    }
                    else
                    {
                        NewsError = "Brak aktualności";
                    }
                    IsNewsLoading = false;
                });
            }
            catch
            {
                // This also catches failures of the success-path Invoke, so the loading flag is
                // cleared either way.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    NewsError = "Nie udało się pobrać aktualności";
                    IsNewsLoading = false;
                });
            }
        });
    }
}
