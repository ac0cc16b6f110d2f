/*
 * Runs the REGON lookup against a local GUS test server. A login yields a session id that is used
 * for NIP searches. A known NIP maps to company fields, an unknown one gives null, and a server
 * set up with a different user key refuses the login.
 */
using System;
using System.Collections.Generic;
using Backend.Tests.Start;
using Desktop2;
using GusServer;
using Xunit;

namespace Backend.Tests.Goods
{
    /// <summary>
    /// Wyszukiwanie firmy po NIP w rejestrze REGON (GusService) na zastępczym serwerze GUS.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class GusTests : IDisposable
    {
        /// <summary>
        /// Each test points the setting at its own server; the value captured here lets Dispose
        /// restore it.
        /// </summary>
        private readonly string _poprzedniAdres = Desktop2.Properties.Settings.Default.SerwerGusUrl;

        public void Dispose()
        {
            Desktop2.Properties.Settings.Default.SerwerGusUrl = _poprzedniAdres;
        }

        [Fact]
        public void Wyszukanie_po_NIP_daje_dane_firmy_a_nieznany_NIP_nic()
        {
            using var serwer = new SerwerGus(new Dictionary<string, FirmaGus>
            {
                ["5260250274"] = new FirmaGus
                {
                    Regon = "000002217",
                    Nazwa = "MINISTERSTWO FINANSÓW",
                    Miejscowosc = "Warszawa",
                    KodPocztowy = "00-916",
                    Ulica = "ul. Świętokrzyska"
                }
            });
            Desktop2.Properties.Settings.Default.SerwerGusUrl = serwer.Adres;

            // Login must come first, and its 20-character session id is passed to each search
            // below.
            string sid = GusService.Login();
            Assert.Equal(20, sid.Length);

            GusCompanyData dane = GusService.SearchByNip("5260250274", sid);
            Assert.Equal("MINISTERSTWO FINANSÓW", dane.Name);
            Assert.Equal("Warszawa", dane.City);
            Assert.Equal("00-916", dane.Code);
            Assert.Equal("ul. Świętokrzyska", dane.Adress);
            Assert.Equal("000002217", dane.Regon);

            Assert.Null(GusService.SearchByNip("1234563218", sid));
        }

        [Fact]
        public void Odrzucony_klucz_nie_daje_sesji()
        {
            // The server is set up with a different user key, and the test expects Login to return
            // null against it.
            using var serwer = new SerwerGus(new Dictionary<string, FirmaGus>(), kluczUzytkownika: "inny-klucz");
            Desktop2.Properties.Settings.Default.SerwerGusUrl = serwer.Adres;

            Assert.Null(GusService.Login());
        }
    }
}
