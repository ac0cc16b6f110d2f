using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace FakturaData
{
    /// <summary>
    /// Start bazy: schemat z migracji, tryb WAL dla pliku Sqlite i słowniki podstawowe.
    /// </summary>
    public static class FakturaDbBootstrap
    {
        public static void EnsureDatabase(FakturaDBContext ctx)
        {
            if (ctx.Database.IsSqlite())
            {
                // Sqlite tworzy plik, ale nie folder.
                string plik = new SqliteConnectionStringBuilder(ctx.Database.GetConnectionString()).DataSource;
                string folder = Path.GetDirectoryName(Path.GetFullPath(plik));
                if (!string.IsNullOrEmpty(folder))
                    Directory.CreateDirectory(folder);
            }

            ctx.Database.Migrate();

            if (ctx.Database.IsSqlite())
                ctx.Database.ExecuteSqlRaw("PRAGMA journal_mode=WAL;");

            Seed(ctx);
        }

        /// <summary>
        /// Słowniki, bez których nie da się wystawić dokumentu; tylko gdy są puste.
        /// </summary>
        private static void Seed(FakturaDBContext ctx)
        {
            if (!ctx.WersjeJezykowe.Any())
            {
                ctx.WersjeJezykowe.Add(new WersjaJezykowa { Name = "wersja polska" });
                ctx.WersjeJezykowe.Add(new WersjaJezykowa { Name = "wersja angielska" });
            }
            // Poziomy cen A, B, C towaru; nowy kontrahent dostaje poziom 1.
            if (!ctx.PoziomyCenowe.Any())
                foreach (var poziom in new[] { "Cena A", "Cena B", "Cena C" })
                    ctx.PoziomyCenowe.Add(new PoziomCenowy { Name = poziom });
            if (!ctx.Magazyny.Any())
                ctx.Magazyny.Add(new Magazyn { Name = "Magazyn główny" });
            // Rodzaje przelewów (zwykły, do US, do ZUS): nowy przelew dostaje rodzaj wg RodzajPrzelewuEnum.
            if (!ctx.RodzajePrzelewow.Any())
                foreach (RodzajPrzelewuEnum rodzaj in System.Enum.GetValues(typeof(RodzajPrzelewuEnum)))
                    ctx.RodzajePrzelewow.Add(new RodzajPrzelewu { Name = rodzaj.ToString(), RodzajPrzelewuEnum = rodzaj });
            // Typy kontaktów z kontrahentem (telefoniczny, mailowy, list ...), wg TypSpotkaniaEnum.
            if (!ctx.TypySpotkania.Any())
                foreach (TypSpotkaniaEnum typ in System.Enum.GetValues(typeof(TypSpotkaniaEnum)))
                    ctx.TypySpotkania.Add(new TypSpotkania { Name = typ.ToString(), TypSpotkaniaEnum = typ });
            ctx.SaveChanges();
            FakturaDBContext.EnsureSlownikiNazwyParytet(ctx);
            FakturaDBContext.EnsureSlownikiPrzelewow(ctx);
        }

        /// <summary>
        /// Wyłącza sprawdzanie kluczy obcych na połączeniu kontekstu (np. przed wgraniem kopii
        /// tabel w dowolnej kolejności).
        /// </summary>
        public static void WylaczEgzekwowanieFK(FakturaDBContext ctx, DatabaseProvider provider)
        {
            switch (provider)
            {
                case DatabaseProvider.SqlServer:
                    ctx.Database.ExecuteSqlRaw("EXEC sp_MSforeachtable 'ALTER TABLE ? NOCHECK CONSTRAINT ALL'");
                    break;
                case DatabaseProvider.MySql:
                    ctx.Database.ExecuteSqlRaw("SET FOREIGN_KEY_CHECKS=0");
                    break;
                default:
                    ctx.Database.ExecuteSqlRaw("PRAGMA foreign_keys=OFF");
                    break;
            }
        }
    }
}
