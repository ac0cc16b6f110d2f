/*
 * Checks DataItem.GetData, the call the exchange-rate window uses to fetch NBP tables. Each
 * instance points the shared NbpAdres setting at its own SerwerNbp and restores it on Dispose. The
 * tests cover a past table A average rate, a current-year table C selling rate and a day with no
 * quotes. A last test uses an address that is expected to refuse connections.
 */
using System;
using System.Linq;
using Backend.Tests.Start;
using Desktop2.ViewModels;
using NbpServer;
using Xunit;

namespace Backend.Tests.Documents
{
    /// <summary>
    /// Tabele kursów NBP pobierane tak jak w oknie kursów walut (DataItem.GetData) z serwera
    /// zastępczego pod adresem z ustawienia NbpAdres.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class KursyNbpTests : IDisposable
    {
        /// <summary>
        /// Read in the field initializer, so it holds the address as it was before the constructor
        /// replaces it.
        /// </summary>
        private readonly string poprzedniAdres = Desktop2.Properties.Settings.Default.NbpAdres;
        private readonly SerwerNbp serwer = new SerwerNbp();

        public KursyNbpTests()
        {
            Desktop2.Properties.Settings.Default.NbpAdres = serwer.Adres;
        }

        public void Dispose()
        {
            Desktop2.Properties.Settings.Default.NbpAdres = poprzedniAdres;
            serwer.Dispose();
        }

        [Fact]
        public void Kurs_sredni_z_tabeli_A_z_danego_dnia()
        {
            // Two consecutive days, so the lookup must pick the requested day's table 046, not
            // 047; HUF is quoted per 100 units.
            serwer.DodajTabeleA(new DateTime(2025, 3, 6), 46, ("EUR", "euro", 1, 4.1710m), ("HUF", "forint (Węgry)", 100, 1.0890m));
            serwer.DodajTabeleA(new DateTime(2025, 3, 7), 47, ("EUR", "euro", 1, 4.1800m));

            // Year, month and day are passed as separate strings, with the rate kind as display
            // text; the status comes back through the out parameter.
            var lista = DataItem.GetData("2025", "03", "06", "kurs średni", out DataItem.GetDataStatus status);

            Assert.Equal(DataItem.GetDataStatus.Ok, status);
            // For a 2025 date the code asks for the year-specific listing dir2025.txt, while the
            // current-year test below expects dir.txt.
            Assert.Contains("dir2025.txt", serwer.Zapytania);
            Assert.StartsWith("Tabela nr: 046/A/NBP/2025", DataItem.TytulTabeli);
            Assert.Equal(4.1710m, decimal.Parse(lista.Single(x => x.Symbol == "EUR").KursSredni, System.Globalization.CultureInfo.InvariantCulture));
            // Kurs za 100 jednostek jest sprowadzany do kursu za 1.
            var huf = lista.Single(x => x.Symbol == "HUF");
            Assert.Equal("1 HUF", huf.Waluta);
            // The rate for 100 HUF, 1.0890, is divided by 100 to give 0.01089 for one forint, and
            // the label becomes "1 HUF".
            Assert.Equal(0.01089m, decimal.Parse(huf.KursSredni, System.Globalization.CultureInfo.InvariantCulture));
            // The currency list holds the table's currencies in table order, followed by PLN.
            Assert.Equal(new[] { "EUR", "HUF", "PLN" }, DataItem.Waluty.Select(x => x.Name));
        }

        [Fact]
        public void Kurs_sprzedazy_z_tabeli_C_biezacego_roku_i_dzien_bez_notowan()
        {
            DateTime dzis = DateTime.Today;
            serwer.DodajTabeleC(dzis, 12, ("USD", "dolar amerykański", 1, 3.8500m, 3.9278m));

            // The "MM" and "dd" formats zero-pad the month and day, as the lookup expects
            // two-digit parts.
            var lista = DataItem.GetData(dzis.Year.ToString(), dzis.ToString("MM"), dzis.ToString("dd"), "kurs sprzedaży", out DataItem.GetDataStatus status);
            Assert.Equal(DataItem.GetDataStatus.Ok, status);
            Assert.Contains("dir.txt", serwer.Zapytania);
            // The selling rate comes back as a string with a dot as the decimal separator.
            Assert.Equal("3.9278", lista.Single(x => x.Symbol == "USD").KursSprzedazy);

            DateTime inny = dzis.AddDays(-1);
            var pusta = DataItem.GetData(inny.Year.ToString(), inny.ToString("MM"), inny.ToString("dd"), "kurs sprzedaży", out status);
            Assert.Empty(pusta);
            // The previous day has no table. In the same year this gives BrakNotowan; when the
            // previous day falls in the prior year, the test expects BrakSieci instead.
            Assert.Equal(inny.Year == dzis.Year ? DataItem.GetDataStatus.BrakNotowan : DataItem.GetDataStatus.BrakSieci, status);
        }

        [Fact]
        public void Brak_polaczenia_z_serwerem()
        {
            // An address where no server is expected to answer, so the failed request must give an
            // empty list and BrakSieci rather than an exception.
            Desktop2.Properties.Settings.Default.NbpAdres = "http://127.0.0.1:9/";
            var lista = DataItem.GetData("2025", "03", "06", "kurs średni", out DataItem.GetDataStatus status);
            Assert.Empty(lista);
            Assert.Equal(DataItem.GetDataStatus.BrakSieci, status);
        }
    }
}
