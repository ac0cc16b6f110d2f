/*
 * Gives a test its own MariaDB database on the server named by FD_MYSQL_CS. The database gets a
 * unique name, is created by Utworz and is dropped by Dispose. Kontekst opens it through the
 * program's own provider configuration, so Utworz has to run before a context uses the database.
 */
using System;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using MySqlConnector;

namespace Backend.Tests.Database
{
    /// <summary>
    /// Pusta baza na serwerze MariaDB z .ci/run (połączenie z FD_MYSQL_CS), usuwana po teście.
    /// </summary>
    public sealed class MariaDbTestowa : IDisposable
    {
        /// <summary>
        /// "fd_" followed by the first 12 hex digits of a new GUID, 15 characters in all, so
        /// parallel tests get distinct names made only of letters, digits and an underscore.
        /// </summary>
        public string Nazwa { get; } = "fd_" + Guid.NewGuid().ToString("N").Substring(0, 12);
        public MySqlConnectionStringBuilder Serwer { get; }

        public MariaDbTestowa()
        {
            string cs = Environment.GetEnvironmentVariable("FD_MYSQL_CS");
            if (string.IsNullOrEmpty(cs))
                throw new InvalidOperationException("Brak FD_MYSQL_CS (ustawia go .ci/run razem z serwerem MariaDB).");
            // The database is cleared so that server-level commands (CREATE and DROP) connect
            // without needing the test database to exist.
            Serwer = new MySqlConnectionStringBuilder(cs) { Database = "" };
        }

        /// <summary>
        /// Each call copies the server settings into a new builder and sets Database to Nazwa;
        /// Serwer itself stays without a database.
        /// </summary>
        public string ConnectionString => new MySqlConnectionStringBuilder(Serwer.ConnectionString) { Database = Nazwa }.ConnectionString;

        public void Utworz() => Wykonaj("CREATE DATABASE `" + Nazwa + "`");

        public FakturaDBContext Kontekst()
        {
            var opcje = new DbContextOptionsBuilder<FakturaDBContext>();
            DataSourceConfig.ConfigureProvider(opcje, DatabaseProvider.MySql, ConnectionString, null);
            return new FakturaDBContext(opcje.Options);
        }

        private void Wykonaj(string sql)
        {
            using var conn = new MySqlConnection(Serwer.ConnectionString);
            conn.Open();
            using var cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            cmd.ExecuteNonQuery();
        }

        public void Dispose()
        {
            // Pooled connections to the test database are closed first, so no idle connection is
            // still open on it when it is dropped.
            MySqlConnection.ClearAllPools();
            Wykonaj("DROP DATABASE IF EXISTS `" + Nazwa + "`");
        }
    }
}
