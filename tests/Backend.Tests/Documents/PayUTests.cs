using System;
using System.Linq;
using Backend.Tests.Start;
using Desktop2.Helpers;
using PayUServer;
using Xunit;

namespace Backend.Tests.Documents
{
    /// <summary>
    /// Link płatności PayU dla dokumentu (PayUService) z serwerem zastępczym PayU pod adresem
    /// z ustawienia PayUAdres.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class PayUTests : IDisposable
    {
        private readonly Desktop2.Properties.Settings ustawienia = Desktop2.Properties.Settings.Default;
        /// <summary>
        /// Holds the earlier address, POS id, client id and client secret at positions 0 to 3;
        /// Dispose reads them back by the same positions.
        /// </summary>
        private readonly string[] poprzednie;
        private readonly SerwerPayU serwer = new SerwerPayU("300746", "300746", "2e0b97c54e31230b095661506d95aeb6");

        public PayUTests()
        {
            poprzednie = new[] { ustawienia.PayUAdres, ustawienia.PayUPosId, ustawienia.PayUClientId, ustawienia.PayUClientSecret };
            ustawienia.PayUAdres = serwer.Adres;
            ustawienia.PayUPosId = "300746";
            ustawienia.PayUClientId = "300746";
            ustawienia.PayUClientSecret = "2e0b97c54e31230b095661506d95aeb6";
        }

        public void Dispose()
        {
            ustawienia.PayUAdres = poprzednie[0];
            ustawienia.PayUPosId = poprzednie[1];
            ustawienia.PayUClientId = poprzednie[2];
            ustawienia.PayUClientSecret = poprzednie[3];
            serwer.Dispose();
        }

        [Fact]
        public void Zamowienie_na_kwote_dokumentu_daje_link_platnosci()
        {
            // The service is created after the constructor has filled in the settings, so
            // IsConfigured sees an address and credentials.
            var payu = new PayUService();
            Assert.True(payu.IsConfigured);

            string link = payu.CreatePaymentLinkAsync("Faktura VAT FV 7/2026", 1234.56m, "PLN", "a1b2c3").GetAwaiter().GetResult();

            var zamowienie = serwer.Zamowienia.Single();
            Assert.Equal(zamowienie.RedirectUri, link);
            // The amount is sent in the smallest currency unit: 1234.56 becomes 123456.
            Assert.Equal(123456, zamowienie.Kwota);
            Assert.Equal("PLN", zamowienie.Waluta);
            Assert.Equal("a1b2c3", zamowienie.ExtOrderId);
            Assert.Equal("Faktura VAT FV 7/2026", zamowienie.Opis);
        }

        [Fact]
        public void Bez_danych_sklepu_lub_z_blednym_kluczem_nie_ma_linku()
        {
            // An empty secret alone makes the service report itself as not configured.
            ustawienia.PayUClientSecret = "";
            Assert.False(new PayUService().IsConfigured);

            ustawienia.PayUClientSecret = "zly";
            Assert.Null(new PayUService().CreatePaymentLinkAsync("FV 1/2026", 10m, "PLN", "x").GetAwaiter().GetResult());
            Assert.Empty(serwer.Zamowienia);
        }
    }
}
