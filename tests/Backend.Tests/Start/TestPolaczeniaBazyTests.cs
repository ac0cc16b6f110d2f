/*
 * Exercises the MySQL connection probe and database creation service against a throwaway MariaDB
 * server, which each test disposes at its end. The first test probes, creates the database, then
 * probes again, so the existence flag is seen flipping from false to true. The second test shows
 * that a login failure comes back as a result carrying the server's own message rather than as an
 * exception.
 */
using System;
using Backend.Tests.Database;
using Desktop2.Helpers;
using Xunit;

namespace Backend.Tests.Start
{
    public class TestPolaczeniaBazyTests
    {
        /// <summary>
        /// Joins the test server's host and port into the "host:port" text that the service methods
        /// take, e.g. host localhost and port 3307 give "localhost:3307".
        /// </summary>
        private static string Serwer(MariaDbTestowa baza) => baza.Serwer.Server + ":" + baza.Serwer.Port;

        [Fact]
        public void TestujMySql_i_UtworzBazeMySql_na_MariaDB()
        {
            using var baza = new MariaDbTestowa();

            var przed = TestPolaczeniaBazyService.TestujMySql(Serwer(baza), baza.Nazwa, baza.Serwer.UserID, baza.Serwer.Password);
            // Passing Blad as the assertion message makes a failed connection show the server's
            // error text.
            Assert.True(przed.Sukces, przed.Blad);
            // No database named baza.Nazwa exists yet; only UtworzBazeMySql below creates it.
            Assert.False(przed.BazaIstnieje);
            Assert.StartsWith("mariadb:", przed.MySqlWersjaTekst);

            // MariaDB nie zna utf8mb4_0900_ai_ci: baza powstaje z drugą kolacją.
            var utworzona = TestPolaczeniaBazyService.UtworzBazeMySql(Serwer(baza), baza.Nazwa, baza.Serwer.UserID, baza.Serwer.Password);
            Assert.True(utworzona.Sukces, utworzona.Blad);

            // A second probe on the same server confirms the creation call really made the
            // database.
            var po = TestPolaczeniaBazyService.TestujMySql(Serwer(baza), baza.Nazwa, baza.Serwer.UserID, baza.Serwer.Password);
            Assert.True(po.BazaIstnieje);
        }

        [Fact]
        public void TestujMySql_ze_zlym_haslem_zwraca_komunikat_serwera()
        {
            using var baza = new MariaDbTestowa();

            var wynik = TestPolaczeniaBazyService.TestujMySql(Serwer(baza), baza.Nazwa, baza.Serwer.UserID, "zle-haslo");

            Assert.False(wynik.Sukces);
            // Blad carries the server's refusal text, which contains "Access denied" for a bad
            // password.
            Assert.Contains("Access denied", wynik.Blad);
        }
    }
}
