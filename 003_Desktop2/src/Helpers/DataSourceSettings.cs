/*
 * Checks and prepares a SQL Server or MySQL database connection, and picks the data provider at
 * startup. TestPolaczeniaBazyService opens a connection that does not need the target database: it
 * uses the master catalog on SQL Server and no schema on MySQL, with a short timeout. Its methods
 * read the server version and whether the named database exists, or create that database. Each of
 * them reports through a WynikTestuPolaczenia instead of throwing. UstawieniaZrodlaDanych.Init
 * reads the saved provider from application settings and gives DataSourceConfig a connection
 * string built from the same settings, falling back to the local source on an unknown value or any
 * error.
 */
using System;
using FakturaData;
using Microsoft.Data.SqlClient;
using MySqlConnector;

namespace Desktop2.Helpers
{
    /// <summary>
    /// Test połączenia z bazą. SQL Server / Azure SQL przez Microsoft.Data.SqlClient (Encrypt=true,
    /// TrustServerCertificate=true). MySQL przez MySqlConnector.
    /// </summary>
    public static class TestPolaczeniaBazyService
    {
        public const string WskazowkaSqlServer =
            "Wskazówka: w polu Serwer wpisz NAZWA-SERWERA\\FVAT_DALNEMEX (lub .\\FVAT_DALNEMEX na serwerze). " +
            "Przy nazwie instancji musi działać usługa 'SQL Server Browser', a port 1433 być otwarty.";

        /// <summary>
        /// Connects to master rather than to baza, so the test succeeds even when the database is
        /// missing; that case gives Sukces true and BazaIstnieje false. Any exception (login,
        /// network, the 5-second connect timeout) leaves Sukces false and puts the message in Blad.
        /// WersjaSerwera may already be filled if the second query is the one that failed.
        /// </summary>
        public static WynikTestuPolaczenia TestujSqlServer(string serwer, string baza, bool autentykacjaWindows, string login, string haslo)
        {
            WynikTestuPolaczenia wynik = new WynikTestuPolaczenia();
            try
            {
                using (SqlConnection conn = new SqlConnection(BudujMaster(serwer, autentykacjaWindows, login, haslo)))
                {
                    conn.Open();

                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "SELECT @@VERSION";
                        string version = Convert.ToString(cmd.ExecuteScalar()) ?? string.Empty;
                        // Only the first line of @@VERSION is kept. When the text has no newline,
                        // or starts with one (index 0), the whole string is trimmed instead.
                        int coma = version.IndexOf('\n');
                        wynik.WersjaSerwera = (coma > 0 ? version.Substring(0, coma) : version).Trim();
                    }

                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "SELECT DB_ID(@baza)";
                        // Passing the name as a parameter keeps it out of the SQL text; a null
                        // name is sent as an empty string.
                        cmd.Parameters.AddWithValue("@baza", baza ?? string.Empty);
                        // DB_ID yields SQL NULL for an unknown name, which ExecuteScalar returns
                        // as DBNull.Value; any id means the database exists.
                        object? idBazy = cmd.ExecuteScalar();
                        wynik.BazaIstnieje = idBazy != DBNull.Value;
                    }

                    wynik.Sukces = true;
                }
            }
            catch (Exception ex)
            {
                wynik.Blad = ex.Message;
            }
            return wynik;
        }

        /// <summary>
        /// Issues CREATE DATABASE with default options over a master connection, and on success
        /// sets both flags without querying again. An existing database or a missing permission
        /// surfaces as an exception, so Sukces stays false and Blad holds the server message.
        /// </summary>
        public static WynikTestuPolaczenia UtworzBazeSqlServer(string serwer, string baza, bool autentykacjaWindows, string login, string haslo)
        {
            WynikTestuPolaczenia wynik = new WynikTestuPolaczenia();
            try
            {
                using (SqlConnection conn = new SqlConnection(BudujMaster(serwer, autentykacjaWindows, login, haslo)))
                {
                    conn.Open();
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        // The name is bracket-quoted with each ] doubled, so a]b becomes [a]]b]; a
                        // null name gives [].
                        cmd.CommandText = "CREATE DATABASE [" + (baza ?? string.Empty).Replace("]", "]]") + "]";
                        cmd.ExecuteNonQuery();
                        wynik.Sukces = true;
                        wynik.BazaIstnieje = true;
                    }
                }
            }
            catch (Exception ex)
            {
                wynik.Blad = ex.Message;
            }
            return wynik;
        }

        /// <summary>
        /// Mirrors TestujSqlServer for MySQL. It connects without a default schema, stores both the
        /// raw VERSION() text and its ParsujWersjeMySql form, then counts matching rows in
        /// information_schema.SCHEMATA.
        /// </summary>
        public static WynikTestuPolaczenia TestujMySql(string serwer, string baza, string login, string haslo)
        {
            WynikTestuPolaczenia wynik = new WynikTestuPolaczenia();
            try
            {
                using (MySqlConnection conn = new MySqlConnection(BudujMySqlBezSchematu(serwer, login, haslo)))
                {
                    conn.Open();

                    using (MySqlCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "SELECT VERSION()";
                        string version = Convert.ToString(cmd.ExecuteScalar()) ?? string.Empty;
                        wynik.WersjaSerwera = version;
                        wynik.MySqlWersjaTekst = ParsujWersjeMySql(version);
                    }

                    using (MySqlCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "SELECT COUNT(*) FROM information_schema.SCHEMATA WHERE SCHEMA_NAME = @baza";
                        cmd.Parameters.AddWithValue("@baza", baza ?? string.Empty);
                        // COUNT(*) always returns a number, so Convert.ToInt32 gets a value; any
                        // count above zero means the schema exists.
                        wynik.BazaIstnieje = Convert.ToInt32(cmd.ExecuteScalar()) > 0;
                    }

                    wynik.Sukces = true;
                }
            }
            catch (Exception ex)
            {
                wynik.Blad = ex.Message;
            }
            return wynik;
        }

        public static WynikTestuPolaczenia UtworzBazeMySql(string serwer, string baza, string login, string haslo)
        {
            WynikTestuPolaczenia wynik = new WynikTestuPolaczenia();
            try
            {
                using (MySqlConnection conn = new MySqlConnection(BudujMySqlBezSchematu(serwer, login, haslo)))
                {
                    conn.Open();
                    using (MySqlCommand cmd = conn.CreateCommand())
                    {
                        // Backticks in the name are doubled, so a`b becomes `a``b`.
                        cmd.CommandText = "CREATE DATABASE `" + (baza ?? string.Empty).Replace("`", "``") +
                                          "` CHARACTER SET utf8mb4 COLLATE utf8mb4_0900_ai_ci";
                        // Any MySqlException from the first attempt, such as a server that rejects
                        // the utf8mb4_0900_ai_ci collation, triggers one retry with
                        // utf8mb4_general_ci. A failure of the retry falls through to the outer
                        // catch.
                        try
                        {
                            cmd.ExecuteNonQuery();
                        }
                        catch (MySqlException)
                        {
                            cmd.CommandText = "CREATE DATABASE `" + (baza ?? string.Empty).Replace("`", "``") +
                                              "` CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci";
                            cmd.ExecuteNonQuery();
                        }
                        wynik.Sukces = true;
                        wynik.BazaIstnieje = true;
                    }
                }
            }
            catch (Exception ex)
            {
                wynik.Blad = ex.Message;
            }
            return wynik;
        }

        /// <summary>
        /// Takes the text before the first hyphen as the version and labels it mariadb: when the
        /// raw string contains mariadb in any case, otherwise mysql:. For example,
        /// A.B.C-MariaDB-log gives mariadb:A.B.C and A.B.C gives mysql:A.B.C. Null, empty or blank
        /// input returns an empty string.
        /// </summary>
        public static string ParsujWersjeMySql(string versionRaw)
        {
            if (string.IsNullOrWhiteSpace(versionRaw))
            {
                return string.Empty;
            }
            string wersja = versionRaw.Split('-')[0].Trim();
            string prefiks = versionRaw.IndexOf("mariadb", StringComparison.OrdinalIgnoreCase) >= 0 ? "mariadb:" : "mysql:";
            return prefiks + wersja;
        }

        /// <summary>
        /// Connection string for the tests: the master catalog, mandatory encryption with the
        /// server certificate accepted without validation, and a 5-second connect timeout so an
        /// unreachable server fails fast. With Windows authentication, login and password are not
        /// used.
        /// </summary>
        private static string BudujMaster(string serwer, bool autentykacjaWindows, string login, string haslo)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder
            {
                DataSource = serwer,
                InitialCatalog = "master",
                Encrypt = SqlConnectionEncryptOption.Mandatory,
                TrustServerCertificate = true,
                ConnectTimeout = 5
            };
            if (autentykacjaWindows)
            {
                builder.IntegratedSecurity = true;
            }
            else
            {
                builder.UserID = login;
                builder.Password = haslo;
            }
            return builder.ConnectionString;
        }

        /// <summary>
        /// Splits an optional port off the last colon: srv:3307 gives host srv and port 3307. A
        /// plain srv, a colon at index 0, or a non-numeric suffix keeps the whole text as the host
        /// with port 3306. No database is set, so the connection opens before the schema exists.
        /// </summary>
        private static string BudujMySqlBezSchematu(string serwer, string login, string haslo)
        {
            string host = serwer ?? string.Empty;
            uint port = 3306;
            int dwukropek = host.LastIndexOf(':');
            if (dwukropek > 0 && uint.TryParse(host.Substring(dwukropek + 1), out uint parsedPort))
            {
                port = parsedPort;
                host = host.Substring(0, dwukropek);
            }

            MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder
            {
                Server = host,
                Port = port,
                UserID = login,
                Password = haslo,
                ConnectionTimeout = 5
            };
            return builder.ConnectionString;
        }
    }

    /// <summary>
    /// Result shared by the four test and create methods. Sukces is set only after every step
    /// succeeded, Blad holds the exception message otherwise, and MySqlWersjaTekst is filled only
    /// by TestujMySql.
    /// </summary>
    public class WynikTestuPolaczenia
    {
        public bool Sukces { get; set; }
        public bool BazaIstnieje { get; set; }
        public string? WersjaSerwera { get; set; }
        public string? MySqlWersjaTekst { get; set; }
        public string? Blad { get; set; }
    }

    /// <summary>
    /// Startowa konfiguracja dostawcy bazy (Lokalna / SQL Server / MySQL).
    /// Lokalna jest domyślna. Pozostałe opcje
    /// ustawiają DataSourceConfig.Provider oraz connection string zanim DbContext/DataServices
    /// wykonają pierwszy dostęp do bazy. Hasło odszyfrowywane przez OchronaHasla.
    /// </summary>
    public static class UstawieniaZrodlaDanych
    {
        public const string ProviderSqlServer = "SqlServer";
        public const string ProviderMySql = "MySql";

        /// <summary>
        /// Must run before the first database access so that DataSourceConfig holds the chosen
        /// provider. The provider name is matched ignoring case. Empty or unknown values select the
        /// local source, and so does any exception while reading settings or building a string,
        /// password decryption included.
        /// </summary>
        public static void Init()
        {
            try
            {
                string provider = Properties.Settings.Default.BazaProvider;
                if (string.Equals(provider, ProviderSqlServer, StringComparison.OrdinalIgnoreCase))
                {
                    DataSourceConfig.UseRemote(DatabaseProvider.SqlServer, BudujConnectionStringSqlServer(), null);
                    return;
                }

                if (string.Equals(provider, ProviderMySql, StringComparison.OrdinalIgnoreCase))
                {
                    // Only MySQL passes BazaMySqlWersja as the third argument; SQL Server passes
                    // null.
                    DataSourceConfig.UseRemote(DatabaseProvider.MySql,
                        BudujConnectionStringMySql(),
                        Properties.Settings.Default.BazaMySqlWersja);
                    return;
                }

                DataSourceConfig.UseLocal();
            }
            catch
            {
                DataSourceConfig.UseLocal();
            }
        }

        /// <summary>
        /// Runtime counterpart of BudujMaster: it opens the configured database instead of master,
        /// waits up to 15 seconds and enables multiple active result sets. The stored password goes
        /// through OchronaHasla.Odszyfruj before use.
        /// </summary>
        public static string BudujConnectionStringSqlServer()
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder
            {
                DataSource = Properties.Settings.Default.BazaSerwer,
                InitialCatalog = Properties.Settings.Default.BazaNazwa,
                Encrypt = SqlConnectionEncryptOption.Mandatory,
                TrustServerCertificate = true,
                ConnectTimeout = 15,
                MultipleActiveResultSets = true
            };

            if (Properties.Settings.Default.BazaAutentykacjaWindows)
            {
                builder.IntegratedSecurity = true;
            }
            else
            {
                builder.UserID = Properties.Settings.Default.BazaLogin;
                builder.Password = OchronaHasla.Odszyfruj(Properties.Settings.Default.BazaHasloChronione);
            }

            return builder.ConnectionString;
        }

        /// <summary>
        /// Uses the same host:port splitting as BudujMySqlBezSchematu. It adds the configured
        /// database, the decrypted password and a 15-second timeout, and allows LOAD DATA LOCAL
        /// INFILE on the connection.
        /// </summary>
        public static string BudujConnectionStringMySql()
        {
            string serwer = Properties.Settings.Default.BazaSerwer ?? string.Empty;
            uint port = 3306;
            int dwukropek = serwer.LastIndexOf(':');
            if (dwukropek > 0 && uint.TryParse(serwer.Substring(dwukropek + 1), out uint parsedPort))
            {
                port = parsedPort;
                serwer = serwer.Substring(0, dwukropek);
            }

            MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder
            {
                Server = serwer,
                Port = port,
                Database = Properties.Settings.Default.BazaNazwa,
                UserID = Properties.Settings.Default.BazaLogin,
                Password = OchronaHasla.Odszyfruj(Properties.Settings.Default.BazaHasloChronione),
                ConnectionTimeout = 15,
                AllowLoadLocalInfile = true
            };

            return builder.ConnectionString;
        }
    }
}
