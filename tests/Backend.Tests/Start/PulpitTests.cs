/*
 * Checks the dashboard figures that DashboardDataLoader.Preload computes at startup, on a fresh
 * temporary database. The test points ConnectionStringProvider.DbPath at that database, switches
 * to the local data source, seeds document and payment types, and adds two sales and one purchase.
 * It then compares CachedData with amounts formatted as Polish currency. DbPath is restored in
 * finally.
 */
using System;
using System.Globalization;
using System.Linq;
using Backend.Tests.FakturaDataTests;
using Desktop2.ViewModels;
using FakturaData;
using Xunit;

namespace Backend.Tests.Start
{
    /// <summary>
    /// Dane pulpitu wczytywane przy starcie (DashboardDataLoader.Preload w App.OnStartup).
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public class PulpitTests
    {
        /// <summary>
        /// Expected values are formatted with pl-PL currency, the same way as the dashboard
        /// strings, so the check does not depend on the machine's culture.
        /// </summary>
        private static string Zl(decimal kwota) => string.Format(new CultureInfo("pl-PL"), "{0:C}", kwota);

        [Fact]
        public void Preload_liczy_sprzedaz_naleznosci_i_przeterminowane()
        {
            using var baza = new BazaTestowa();
            string poprzednia = ConnectionStringProvider.DbPath;
            ConnectionStringProvider.DbPath = baza.Sciezka;
            DataSourceConfig.UseLocal();
            try
            {
                DateTime teraz = DateTime.Now;
                using (var ctx = new FakturaDBContext())
                {
                    FakturaDbBootstrap.EnsureDatabase(ctx);
                    FakturaDBContext.EnsureDocumentTypes(ctx);
                    FakturaDBContext.EnsurePaymentTypes(ctx);
                    int poziom = ctx.PoziomyCenowe.First().PoziomCenowyID;
                    int sprzedaz = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz).TypDokumentuID;
                    int zakup = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == TypyDokumentowEnum.FVZakup).TypDokumentuID;
                    // With a 7-day term, the invoice issued now is not yet due, while the one
                    // issued a month ago is overdue.
                    var tydzien = new TerminZaplaty { Name = "7 dni testowy", IloscDni = 7 };
                    var forma = ctx.FormyPlatnosci.First();
                    var a = new Kotrahent { Name = "Alfa", PoziomCenowyID = poziom };
                    var b = new Kotrahent { Name = "Beta", PoziomCenowyID = poziom };

                    // Bieżący miesiąc, termin jeszcze nie minął.
                    ctx.Dokumenty.Add(new Dokument { NumerDokumentu = "FV 1", TypDokumentuID = sprzedaz, DataWystawienia = teraz, Kotrahent = a, WartoscBrutto = 1000m, Pozostalo = 1000m, TerminZaplaty = tydzien, FormaPlatnosciID = forma.FormaPlatnosciID });
                    // Poprzedni miesiąc, 7 dni minęło: przeterminowany.
                    ctx.Dokumenty.Add(new Dokument { NumerDokumentu = "FV 2", TypDokumentuID = sprzedaz, DataWystawienia = teraz.AddMonths(-1), Kotrahent = b, WartoscBrutto = 500m, Pozostalo = 500m, TerminZaplaty = tydzien });
                    // Zakup nie jest sprzedażą.
                    ctx.Dokumenty.Add(new Dokument { NumerDokumentu = "FZ 1", TypDokumentuID = zakup, DataWystawienia = teraz, Kotrahent = b, WartoscBrutto = 300m });
                    // Worked totals: this month's sales are 1000 and last month's 500. Receivables
                    // are 1000 + 500 = 1500, of which 500 is overdue. The 300 purchase is excluded
                    // from all of them.
                    ctx.SaveChanges();
                }

                DashboardDataLoader.Preload();
                DashboardData dane = DashboardDataLoader.CachedData;

                Assert.NotNull(dane);
                Assert.Equal(Zl(1000m), dane.CurrentMonthSales);
                Assert.Equal(Zl(500m), dane.PreviousMonthSales);
                Assert.Equal(Zl(1500m), dane.TotalReceivables);
                Assert.Equal(Zl(500m), dane.OverdueReceivables);
                Assert.Equal("1", dane.InvoiceCountThisMonth);
                // Alfa and Beta each have a sale document, so both count as active customers.
                Assert.Equal("2", dane.ActiveCustomersCount);
                // The monthly series has 12 entries and ends with the current month, which holds
                // the 1000 sale.
                Assert.Equal(12, dane.MonthlySales.Count);
                Assert.Equal(1000m, dane.MonthlySales.Last().Wartosc);
                Assert.Equal("Alfa", dane.TopCustomers.First().CustomerName);
                // Only FV 1 has a payment method, so there is a single entry of 1000; FV 2 has
                // none and is left out.
                Assert.Equal(1000m, dane.PaymentMethodSales.Single().Wartosc);
            }
            finally
            {
                ConnectionStringProvider.DbPath = poprzednia;
            }
        }
    }
}
