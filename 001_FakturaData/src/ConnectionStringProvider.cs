using System;
using System.IO;
using Microsoft.Data.Sqlite;

namespace FakturaData
{
    /// <summary>
    /// Plik lokalnej bazy Sqlite: FakturaData.db w folderze danych programu (LocalAppData\DalneMex\FVAT2027,
    /// w trybie portable Dane\DalneMex\FVAT2027 obok programu).
    /// </summary>
    public static class ConnectionStringProvider
    {
        public const string NazwaPliku = "FakturaData.db";

        public static string DbPath { get; set; } = Path.Combine(FolderDanych(), NazwaPliku);

        public static string Get() => new SqliteConnectionStringBuilder { DataSource = DbPath }.ToString();

        /// <summary>
        /// Przepisuje WAL do pliku bazy (checkpoint; inne otwarte połączenia go nie robią) i zamyka
        /// połączenia z puli, by plik bazy dało się skopiować lub podmienić.
        /// </summary>
        public static void ClearPools()
        {
            if (File.Exists(DbPath))
                using (var polaczenie = new SqliteConnection(Get()))
                using (var polecenie = polaczenie.CreateCommand())
                {
                    polaczenie.Open();
                    polecenie.CommandText = "PRAGMA wal_checkpoint(TRUNCATE);";
                    polecenie.ExecuteNonQuery();
                }
            SqliteConnection.ClearAllPools();
        }

        private static string FolderDanych()
        {
            bool portable = File.Exists(Path.Combine(AppContext.BaseDirectory, "portable.flag"));
            string baza = portable
                ? Path.Combine(AppContext.BaseDirectory, "Dane")
                : Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            return Path.Combine(baza, "DalneMex", "FVAT2027");
        }
    }
}
