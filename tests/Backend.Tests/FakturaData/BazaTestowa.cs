/*
 * Gives each test its own throwaway SQLite database file and builds contexts over it. Every
 * context from one instance shares the same file, and disposing removes the file along with its
 * side files.
 */
using System;
using System.IO;
using FakturaData;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace Backend.Tests.FakturaDataTests
{
    /// <summary>
    /// Plik Sqlite w katalogu tymczasowym, usuwany po teście.
    /// </summary>
    public sealed class BazaTestowa : IDisposable
    {
        public string Sciezka { get; } = Path.Combine(Path.GetTempPath(), "fd-test-" + Guid.NewGuid().ToString("N") + ".db");

        public FakturaDBContext Kontekst()
        {
            var opcje = new DbContextOptionsBuilder<FakturaDBContext>();
            DataSourceConfig.ConfigureProvider(opcje, DatabaseProvider.Sqlite, "Data Source=" + Sciezka, null);
            return new FakturaDBContext(opcje.Options);
        }

        public void Dispose()
        {
            // Pooled connections can keep the file open, so the pools are cleared before the file
            // and its WAL and shared-memory companions are deleted.
            SqliteConnection.ClearAllPools();
            foreach (var f in new[] { Sciezka, Sciezka + "-wal", Sciezka + "-shm" })
                if (File.Exists(f)) File.Delete(f);
        }
    }
}
