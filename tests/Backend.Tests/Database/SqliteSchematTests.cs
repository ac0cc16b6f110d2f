/*
 * Exercises the SQLite bootstrap on temporary files. The first test runs EnsureDatabase on a new
 * file and checks that every migration is applied, that the journal is in WAL mode, that every
 * mapped column can be queried and that lookup tables are seeded. It then bootstraps a second time
 * in a new context and expects unchanged row counts. The second test rolls back the last migration
 * and applies it again over a database that already holds data.
 */
using System.Linq;
using Backend.Tests.FakturaDataTests;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Xunit;

namespace Backend.Tests.Database
{
    public class SqliteSchematTests
    {
        [Fact]
        public void EnsureDatabase_na_nowym_pliku_buduje_caly_schemat_a_drugi_start_niczego_nie_zmienia()
        {
            using var baza = new BazaTestowa();
            int[] liczniki;
            using (var ctx = baza.Kontekst())
            {
                FakturaDbBootstrap.EnsureDatabase(ctx);
                Assert.Empty(ctx.Database.GetPendingMigrations());
                Assert.False(ctx.Database.HasPendingModelChanges());
                Assert.Equal("wal", ctx.Database.SqlQueryRaw<string>("PRAGMA journal_mode").AsEnumerable().Single());

                // Każda tabela i kolumna modelu istnieje w pliku (zapytanie przez każdy zbiór encji).
                foreach (var typ in ctx.Model.GetEntityTypes().Where(t => t.GetTableName() != null))
                {
                    // Column names are resolved for this exact table, because a property's column
                    // name can depend on the store object; SQLite has no schema, hence null.
                    var kolumny = typ.GetProperties().Select(p => p.GetColumnName(StoreObjectIdentifier.Table(typ.GetTableName(), null)));
                    // LIMIT 0 returns no rows, but SQLite still refuses to prepare the statement
                    // if the table or any quoted column does not exist.
                    ctx.Database.ExecuteSqlRaw("SELECT " + string.Join(", ", kolumny.Select(k => "\"" + k + "\"")) + " FROM \"" + typ.GetTableName() + "\" LIMIT 0");
                }
                Assert.True(ctx.JednostkiMiary.Any() && ctx.StawkiVAT.Any() && ctx.Magazyny.Any() && ctx.PoziomyCenowe.Any());
                // Counts of six seeded tables are kept, so the second EnsureDatabase can be shown
                // to add no duplicate seed rows.
                liczniki = new[] { ctx.JednostkiMiary.Count(), ctx.StawkiVAT.Count(), ctx.Waluty.Count(), ctx.Magazyny.Count(), ctx.WersjeJezykowe.Count(), ctx.PoziomyCenowe.Count() };
            }
            using (var ctx = baza.Kontekst())
            {
                FakturaDbBootstrap.EnsureDatabase(ctx);
                Assert.Equal(liczniki, new[] { ctx.JednostkiMiary.Count(), ctx.StawkiVAT.Count(), ctx.Waluty.Count(), ctx.Magazyny.Count(), ctx.WersjeJezykowe.Count(), ctx.PoziomyCenowe.Count() });
                Assert.Equal(9, ctx.Database.GetAppliedMigrations().Count());
            }
        }

        [Fact]
        public void Ostatnia_migracja_cofnieta_o_krok_i_wykonana_ponownie()
        {
            using var baza = new BazaTestowa();
            using var ctx = baza.Kontekst();
            FakturaDbBootstrap.EnsureDatabase(ctx);
            // A row that has to survive the rollback and re-apply. Its PodstawaZdrowotne is never
            // set, so 0 is expected afterwards.
            ctx.OpcjeSkladekZUS.Add(new OpcjaSkladekZUS { Rok = "2026" });
            ctx.SaveChanges();
            var migracje = ctx.Database.GetMigrations().ToList();
            var migrator = ctx.GetService<IMigrator>();

            // Migrating to the second-to-last migration undoes only the last one, which then
            // becomes the single pending migration.
            migrator.Migrate(migracje[^2]);
            Assert.Equal(migracje[^1], ctx.Database.GetPendingMigrations().Single());
            migrator.Migrate();

            Assert.Empty(ctx.Database.GetPendingMigrations());
            Assert.Equal(0, ctx.OpcjeSkladekZUS.AsNoTracking().Single().PodstawaZdrowotne);
        }
    }
}
