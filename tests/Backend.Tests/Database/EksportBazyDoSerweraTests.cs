/*
 * Checks that a local database file is exported to a fresh MariaDB database, and that SQLite is
 * refused as a target. The first test seeds the local file with one sale invoice, a new
 * contractor, one item and a partial payment. It then creates an empty server database and runs
 * the export with a progress collector. Finally it checks the order in which tables were reported
 * and reads the rows back from the server. The global ConnectionStringProvider.DbPath is swapped
 * for the test and restored in finally. The xUnit collection keeps this test from running in
 * parallel with other tests that touch global state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Backend.Tests.FakturaDataTests;
using Backend.Tests.Start;
using Desktop2.Helpers;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace Backend.Tests.Database
{
    [Collection(StanGlobalny.Nazwa)]
    public class EksportBazyDoSerweraTests
    {
        /// <summary>
        /// Keeps only the table name of each progress report, in arrival order, so the test can
        /// compare where parent and child tables appear.
        /// </summary>
        private sealed class Postep : IProgress<(string Tabela, int Numer, int Razem)>
        {
            public readonly List<string> Tabele = new List<string>();
            public void Report((string Tabela, int Numer, int Razem) wartosc) => Tabele.Add(wartosc.Tabela);
        }

        [Fact]
        public void Eksport_lokalnej_bazy_do_MariaDB_przenosi_wiersze_rodzicow_przed_dziecmi()
        {
            using var lokalna = new BazaTestowa();
            using var serwer = new MariaDbTestowa();
            string poprzednia = ConnectionStringProvider.DbPath;
            // Points the global path at the temporary file for the export call. The previous value
            // is put back in finally, so later tests in the collection see the original.
            ConnectionStringProvider.DbPath = lokalna.Sciezka;
            try
            {
                using (var ctx = lokalna.Kontekst())
                {
                    // Builds the schema and the seed rows that the lookups below take their first
                    // price level, unit and VAT rate from; EnsureDocumentTypes supplies the
                    // FVSprzedaz type.
                    FakturaDbBootstrap.EnsureDatabase(ctx);
                    FakturaDBContext.EnsureDocumentTypes(ctx);
                    var dok = new Dokument
                    {
                        NumerDokumentu = "FV 9/2026",
                        DataWystawienia = new DateTime(2026, 4, 2),
                        TypDokumentuID = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz).TypDokumentuID,
                        Kotrahent = new Kotrahent { Name = "Nabywca", PoziomCenowyID = ctx.PoziomyCenowe.First().PoziomCenowyID },
                        WartoscBrutto = 123m
                    };
                    dok.PozycjeDokumentu.Add(new PozycjaDokumentu { NazwaPozycji = "Usługa", Ilosc = 1, WartoscBrutto = 123m, JednostkaMiaryID = ctx.JednostkiMiary.First().JednostkaMiaryID, StawkaVATID = ctx.StawkiVAT.First().StawkaVATID });
                    ctx.Dokumenty.Add(dok);
                    ctx.SaveChanges();
                    // The payment needs DokumentID, so it is added only after the first
                    // SaveChanges. It pays 23 of the 123 gross, and the server copy must show
                    // Zaplacono 23.
                    RozrachunkiService.DodajPlatnosc(ctx, dok.DokumentID, 23m, new DateTime(2026, 4, 5), ZrodloPlatnosci.Gotowka);
                    ctx.SaveChanges();
                }
                // The server database is created empty, after seeding, so every row on it comes
                // from the export.
                serwer.Utworz();

                var postep = new Postep();
                EksportBazyDoSerweraService.Eksportuj(DatabaseProvider.MySql, serwer.ConnectionString, null, postep);

                // Parent tables must be reported before the child tables that reference them:
                // Kotrahents and TypDokumentus before Dokuments, and Dokuments before
                // PozycjaDokumentus and Platnosci.
                Assert.True(postep.Tabele.IndexOf("Kotrahents") < postep.Tabele.IndexOf("Dokuments"));
                Assert.True(postep.Tabele.IndexOf("TypDokumentus") < postep.Tabele.IndexOf("Dokuments"));
                Assert.True(postep.Tabele.IndexOf("Dokuments") < postep.Tabele.IndexOf("PozycjaDokumentus"));
                Assert.True(postep.Tabele.IndexOf("Dokuments") < postep.Tabele.IndexOf("Platnosci"));
                using (var ctx = serwer.Kontekst())
                {
                    // Single proves that exactly one document reached the server, and the includes
                    // load its contractor and items in the same query.
                    var dok = ctx.Dokumenty.Include(d => d.Kotrahent).Include(d => d.PozycjeDokumentu).Single();
                    Assert.Equal("FV 9/2026", dok.NumerDokumentu);
                    Assert.Equal("Nabywca", dok.Kotrahent.Name);
                    Assert.Equal("Usługa", dok.PozycjeDokumentu.Single().NazwaPozycji);
                    Assert.Equal(23m, dok.Zaplacono);
                    Assert.Equal(23m, ctx.Platnosci.Single().Kwota);
                    using var lok = lokalna.Kontekst();
                    // Seed data is copied as well: the server has as many VAT rates as the local
                    // file.
                    Assert.Equal(lok.StawkiVAT.Count(), ctx.StawkiVAT.Count());
                }
            }
            finally
            {
                ConnectionStringProvider.DbPath = poprzednia;
            }
        }

        [Fact]
        public void Eksport_do_Sqlite_jest_odrzucany()
        {
            // Only the provider matters here; the connection string and the empty progress
            // argument are never used for the check.
            Assert.Throws<ArgumentException>(() => EksportBazyDoSerweraService.Eksportuj(DatabaseProvider.Sqlite, "Data Source=x.db", null, null));
        }
    }
}
