/*
 * Points the white-list service at a local test server holding one registered entity with one
 * account. It then checks VAT status, account assignment, an unregistered NIP and an HTTP error
 * reply.
 */
using System;
using System.Collections.Generic;
using Backend.Tests.Start;
using BialaListaServer;
using Desktop2;
using Xunit;

namespace Backend.Tests.Goods
{
    /// <summary>
    /// Status VAT i rachunek kontrahenta na białej liście (BialaListaService) na zastępczym serwerze MF.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class BialaListaTests : IDisposable
    {
        private const string Rachunek = "61109010140000071219812874";
        /// <summary>
        /// Field initializers run before the constructor, so the configured address is captured
        /// before it is overwritten, and Dispose can restore it.
        /// </summary>
        private readonly string _poprzedniAdres = Desktop2.Properties.Settings.Default.SerwerBialejListyUrl;
        private readonly SerwerBialejListy _serwer = new SerwerBialejListy(new List<PodmiotWykazu>
        {
            new PodmiotWykazu { Nip = "5260250274", Nazwa = "MINISTERSTWO FINANSÓW", StatusVat = "Czynny", Rachunki = { Rachunek } }
        });

        public BialaListaTests()
        {
            Desktop2.Properties.Settings.Default.SerwerBialejListyUrl = _serwer.Adres;
        }

        public void Dispose()
        {
            Desktop2.Properties.Settings.Default.SerwerBialejListyUrl = _poprzedniAdres;
            _serwer.Dispose();
        }

        [Fact]
        public void Status_VAT_i_rachunek_z_wykazu()
        {
            // The NIP is given with dashes yet still matches the digits-only record on the server.
            BialaListaWynik status = BialaListaService.SprawdzStatusVat("526-025-02-74");
            Assert.True(status.Ok);
            Assert.Equal("Czynny", status.StatusVat);
            Assert.Equal("MINISTERSTWO FINANSÓW", status.Nazwa);

            // An account written with a country prefix and spaces still counts as assigned; one
            // that differs only in its leading digits does not.
            BialaListaWynik rachunek = BialaListaService.SprawdzRachunek("5260250274", "PL 61 1090 1014 0000 0712 1981 2874");
            Assert.True(rachunek.Ok);
            Assert.True(rachunek.RachunekPrzypisany);

            BialaListaWynik obcy = BialaListaService.SprawdzRachunek("5260250274", "11109010140000071219812874");
            Assert.False(obcy.RachunekPrzypisany);
        }

        [Fact]
        public void NIP_spoza_wykazu_to_niezarejestrowany()
        {
            BialaListaWynik wynik = BialaListaService.SprawdzStatusVat("1234563218");

            // A NIP missing from the register is a successful lookup with the status
            // Niezarejestrowany, not an error.
            Assert.True(wynik.Ok);
            Assert.Equal("Niezarejestrowany", wynik.StatusVat);
        }

        [Fact]
        public void Blad_serwisu_podaje_kod_HTTP_i_komunikat()
        {
            BialaListaWynik wynik = BialaListaService.SprawdzStatusVat("1234567890");

            // For this NIP the test server answers with HTTP 400. The result is not Ok, and Blad
            // starts with the status code and the server's message.
            Assert.False(wynik.Ok);
            Assert.StartsWith("Serwis MF zwrocil blad HTTP 400: Nieprawidłowy NIP", wynik.Blad);
        }
    }
}
