/*
 * Runs every migration on an empty MariaDB database and checks that the model matches the applied
 * schema. It then saves a document in one context and reads it back in a second one, to check that
 * decimals, Polish characters and the document-type relation survive the round trip.
 */
using System;
using System.Linq;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace Backend.Tests.Database
{
    public class MySqlMigracjeTests
    {
        [Fact]
        public void Migrate_na_pustej_bazie_MariaDB_a_potem_dokument_zapisany_i_odczytany()
        {
            using var baza = new MariaDbTestowa();
            baza.Utworz();
            using (var ctx = baza.Kontekst())
            {
                ctx.Database.Migrate();
                // Nine must match the migration list checked in SqlServerSkryptTests and the count
                // checked after SQLite bootstrap.
                Assert.Equal(9, ctx.Database.GetAppliedMigrations().Count());
                Assert.False(ctx.Database.HasPendingModelChanges());
                FakturaDBContext.EnsureDocumentTypes(ctx);
                var typ = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz);
                // 1234.5678 has four decimal places, so reading it back unchanged shows the column
                // keeps them. The Polish diacritics test the column's character set.
                ctx.Dokumenty.Add(new Dokument { NumerDokumentu = "FV 3/2026", DataWystawienia = new DateTime(2026, 2, 3), TypDokumentuID = typ.TypDokumentuID, WartoscBrutto = 1234.5678m, NazwaNabywcy = "Zażółć gęślą jaźń" });
                ctx.SaveChanges();
            }
            // A fresh context makes the values come from the database rather than from the first
            // context's tracked entity.
            using (var ctx = baza.Kontekst())
            {
                var dok = ctx.Dokumenty.Include(d => d.TypDokumentu).Single();
                Assert.Equal("FV 3/2026", dok.NumerDokumentu);
                Assert.Equal(1234.5678m, dok.WartoscBrutto);
                Assert.Equal("Zażółć gęślą jaźń", dok.NazwaNabywcy);
                Assert.Equal(TypyDokumentowEnum.FVSprzedaz, dok.TypDokumentu.TypyDokumentowEnum);
            }
        }
    }
}
