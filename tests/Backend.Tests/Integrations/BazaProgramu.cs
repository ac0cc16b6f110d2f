using System;
using System.IO;
using FakturaData;
using Microsoft.Data.Sqlite;

namespace Backend.Tests.Integrations
{
    /// <summary>
    /// Lokalna baza programu (ta, którą otwiera new FakturaDBContext()) na pliku tymczasowym:
    /// schemat, słowniki, typy dokumentów i szablony e-mail jak po starcie programu.
    /// Testy z nią należą do kolekcji StanGlobalny.
    /// </summary>
    public sealed class BazaProgramu : IDisposable
    {
        private readonly string _poprzednia = ConnectionStringProvider.DbPath;

        public string Sciezka { get; } = Path.Combine(Path.GetTempPath(), "fd-integr-" + Guid.NewGuid().ToString("N") + ".db");

        public BazaProgramu()
        {
            DataSourceConfig.UseLocal();
            ConnectionStringProvider.DbPath = Sciezka;
            using var ctx = new FakturaDBContext();
            FakturaDbBootstrap.EnsureDatabase(ctx);
            FakturaDBContext.EnsureSlownikiNazwyParytet(ctx);
            FakturaDBContext.EnsureDocumentTypes(ctx);
            FakturaDBContext.EnsurePaymentTypes(ctx);
            FakturaDBContext.EnsureTypyWezwania(ctx);
            FakturaDBContext.EnsureSzablonyEmailDomyslne(ctx);
        }

        public void Dispose()
        {
            ConnectionStringProvider.DbPath = _poprzednia;
            SqliteConnection.ClearAllPools();
            foreach (var f in new[] { Sciezka, Sciezka + "-wal", Sciezka + "-shm" })
                if (File.Exists(f)) File.Delete(f);
        }
    }
}
