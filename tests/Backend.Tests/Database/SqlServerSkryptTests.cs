/*
 * Builds a context configured for SQL Server that is never connected, since migrations are only
 * listed and scripted. Checks the ordered migration names and that no model change is pending. It
 * then checks that the idempotent script creates every mapped table and adds the columns
 * introduced by later migrations.
 */
using System.Linq;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Xunit;

namespace Backend.Tests.Database
{
    public class SqlServerSkryptTests
    {
        [Fact]
        public void Idempotentny_skrypt_migracji_tworzy_kazda_tabele_modelu()
        {
            var opcje = new DbContextOptionsBuilder<FakturaDBContext>();
            DataSourceConfig.ConfigureProvider(opcje, DatabaseProvider.SqlServer, "Server=127.0.0.1;Database=FakturaData;User ID=x;Password=y;TrustServerCertificate=true", null);
            using var ctx = new FakturaDBContext(opcje.Options);

            // Substring(15) strips the 14-digit timestamp and underscore that prefix each
            // migration id, leaving only the name. The order of the array is the order the
            // migrations apply in.
            Assert.Equal(new[] { "Initial", "KategorieKosztowIRozrachunki", "WyciagiBankowe", "CenaZakupuSnapshotIOpiekun", "VatSumaCzastkowychDokument", "OpcjaSkladekZUSPodstawaZdrowotne", "AllegroUzytkownikKluczIHaslo", "NotaObciazeniowaTytulIViudZPolski", "AppointmentPolaKalendarza" },
                ctx.Database.GetMigrations().Select(m => m.Substring(15)));
            Assert.False(ctx.Database.HasPendingModelChanges());

            // The idempotent script guards each migration with a check on the history table. This
            // is what the "IF NOT EXISTS" assertion below relies on.
            string skrypt = ctx.GetService<IMigrator>().GenerateScript(options: MigrationsSqlGenerationOptions.Idempotent);
            // Distinct drops repeats when several entity types share one table; types without a
            // table name are skipped.
            foreach (var tabela in ctx.Model.GetEntityTypes().Select(t => t.GetTableName()).Where(t => t != null).Distinct())
                Assert.Contains("CREATE TABLE [" + tabela + "]", skrypt);
            // Columns added by later migrations appear as ALTER TABLE ... ADD, not inside the
            // initial CREATE TABLE.
            Assert.Contains("ALTER TABLE [Kotrahents] ADD [OpiekunID] int NULL", skrypt);
            Assert.Contains("ALTER TABLE [Dokuments] ADD [VatSumaCzastkowych] bit NOT NULL", skrypt);
            Assert.Contains("IF NOT EXISTS", skrypt);
        }
    }
}
