/*
 * Checks how UstawieniaZrodlaDanych.Init turns the saved Desktop2 settings into the process-wide
 * DataSourceConfig. One test points the settings at a live MariaDB database with an encrypted
 * password and follows the resulting configuration through schema setup. The other shows that an
 * unknown provider name falls back to the local database. Both snapshot the settings they change
 * and restore them, and reset DataSourceConfig to local, in finally blocks, because this state is
 * shared with other tests.
 */
using System.Linq;
using Backend.Tests.Database;
using Desktop2.Helpers;
using FakturaData;
using MySqlConnector;
using Xunit;

namespace Backend.Tests.Start
{
    /// <summary>
    /// Tests in one xUnit collection run one after another, which keeps this shared static state
    /// from changing under a parallel test.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public class ZrodloDanychTests
    {
        [Fact]
        public void Init_wybiera_MySql_z_ustawien_i_baza_powstaje_na_serwerze()
        {
            var ustawienia = Desktop2.Properties.Settings.Default;
            // The six settings the test overwrites are captured as one tuple so finally can put
            // them all back in a single assignment.
            var poprzednie = (ustawienia.BazaProvider, ustawienia.BazaSerwer, ustawienia.BazaNazwa, ustawienia.BazaLogin, ustawienia.BazaHasloChronione, ustawienia.BazaMySqlWersja);
            using var baza = new MariaDbTestowa();
            // The database is created on the server before Init runs.
            baza.Utworz();
            try
            {
                ustawienia.BazaProvider = UstawieniaZrodlaDanych.ProviderMySql;
                ustawienia.BazaSerwer = baza.Serwer.Server + ":" + baza.Serwer.Port;
                ustawienia.BazaNazwa = baza.Nazwa;
                ustawienia.BazaLogin = baza.Serwer.UserID;
                // The password is stored encrypted; the check on the connection string below
                // proves Init decrypts it back to the plain text.
                ustawienia.BazaHasloChronione = OchronaHasla.Zaszyfruj(baza.Serwer.Password);
                ustawienia.BazaMySqlWersja = "";

                UstawieniaZrodlaDanych.Init();

                Assert.Equal(DatabaseProvider.MySql, DataSourceConfig.Provider);
                // Parsing the connection string reads the password by key, whatever the order or
                // spelling of the other keys.
                var cs = new MySqlConnectionStringBuilder(DataSourceConfig.ConnectionString);
                Assert.Equal(baza.Serwer.Password, cs.Password);
                // The parameterless context follows whatever DataSourceConfig holds, so the
                // document types reach the MariaDB database only if Init switched to it.
                using (var ctx = new FakturaDBContext())
                {
                    FakturaDbBootstrap.EnsureDatabase(ctx);
                    FakturaDBContext.EnsureDocumentTypes(ctx);
                }
                // A separate context on the test database confirms the seeding landed on the
                // server.
                using (var ctx = baza.Kontekst())
                    Assert.True(ctx.TypyDokumentow.Any());
            }
            finally
            {
                (ustawienia.BazaProvider, ustawienia.BazaSerwer, ustawienia.BazaNazwa, ustawienia.BazaLogin, ustawienia.BazaHasloChronione, ustawienia.BazaMySqlWersja) = poprzednie;
                // Returns the global source to local so later tests do not inherit the MariaDB
                // connection.
                DataSourceConfig.UseLocal();
            }
        }

        [Fact]
        public void Init_z_nieznanym_dostawca_zostaje_przy_bazie_lokalnej()
        {
            var ustawienia = Desktop2.Properties.Settings.Default;
            string poprzedni = ustawienia.BazaProvider;
            try
            {
                // A remote SQL Server setup is installed first, so the test shows that Init
                // actively resets to local and does not merely leave a default in place.
                DataSourceConfig.UseRemote(DatabaseProvider.SqlServer, "Server=x", null);
                ustawienia.BazaProvider = "Oracle";

                UstawieniaZrodlaDanych.Init();

                Assert.True(DataSourceConfig.IsLocal);
                Assert.Null(DataSourceConfig.ConnectionString);
            }
            finally
            {
                ustawienia.BazaProvider = poprzedni;
                DataSourceConfig.UseLocal();
            }
        }
    }
}
