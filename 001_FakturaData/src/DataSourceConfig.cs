using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;

namespace FakturaData
{
    /// <summary>
    /// Aktywne źródło danych programu: lokalny plik Sqlite (domyślnie) albo serwer SQL Server /
    /// MySQL. Ustawiane przy starcie, zanim powstanie pierwszy FakturaDBContext.
    /// </summary>
    public static class DataSourceConfig
    {
        public const string MigracjeSqlServer = "FakturaData.Migrations.SqlServer";
        public const string MigracjeMySql = "FakturaData.Migrations.MySql";

        public static DatabaseProvider Provider { get; private set; } = DatabaseProvider.Sqlite;
        /// <summary>
        /// Connection string serwera; dla bazy lokalnej null (plik wg ConnectionStringProvider).
        /// </summary>
        public static string ConnectionString { get; private set; }
        /// <summary>
        /// Wersja serwera MySQL w postaci "mysql:8.0.36" lub "mariadb:10.11.6"; pusta - wykrywana.
        /// </summary>
        public static string MySqlWersja { get; private set; }

        public static bool IsLocal => Provider == DatabaseProvider.Sqlite;

        public static void UseLocal()
        {
            Provider = DatabaseProvider.Sqlite;
            ConnectionString = null;
            MySqlWersja = null;
        }

        public static void UseRemote(DatabaseProvider provider, string connectionString, string mySqlWersja)
        {
            if (provider == DatabaseProvider.Sqlite)
                throw new ArgumentException("Baza zdalna wymaga SQL Server lub MySQL.", nameof(provider));
            Provider = provider;
            ConnectionString = connectionString;
            MySqlWersja = mySqlWersja;
        }

        /// <summary>
        /// Ustawia dostawcę EF Core; migracje SQL Server i MySQL leżą we własnych zestawach.
        /// Dla Sqlite pusty connection string oznacza plik lokalny.
        /// </summary>
        public static void ConfigureProvider(DbContextOptionsBuilder opcje, DatabaseProvider provider, string connectionString, string mySqlWersja)
        {
            switch (provider)
            {
                case DatabaseProvider.SqlServer:
                    opcje.UseSqlServer(connectionString, o => o.MigrationsAssembly(MigracjeSqlServer));
                    break;
                case DatabaseProvider.MySql:
                    opcje.UseMySql(connectionString, WersjaMySql(mySqlWersja, connectionString), o => o.MigrationsAssembly(MigracjeMySql));
                    break;
                default:
                    opcje.UseSqlite(string.IsNullOrEmpty(connectionString) ? ConnectionStringProvider.Get() : connectionString);
                    break;
            }
            // Desktop2's repositories create entities with CreateProxy and read navigations lazily;
            // a navigation not loaded before its context is disposed reads as null.
            opcje.UseLazyLoadingProxies()
                .ConfigureWarnings(w => w.Ignore(CoreEventId.LazyLoadOnDisposedContextWarning));
        }

        /// <summary>
        /// "mariadb:10.11.6" / "mysql:8.0.36" na wersję serwera; bez wersji pyta serwer.
        /// </summary>
        private static ServerVersion WersjaMySql(string mySqlWersja, string connectionString)
        {
            string w = (mySqlWersja ?? string.Empty).Trim();
            if (w.StartsWith("mariadb:", StringComparison.OrdinalIgnoreCase))
                return new MariaDbServerVersion(Version.Parse(w.Substring(8)));
            if (w.StartsWith("mysql:", StringComparison.OrdinalIgnoreCase))
                return new MySqlServerVersion(Version.Parse(w.Substring(6)));
            return ServerVersion.AutoDetect(connectionString);
        }
    }
}
