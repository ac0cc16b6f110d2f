/*
 * Runs a full two-way synchronization between the program database and a local HTTP panel whose
 * address is written into the MobilnaApiUrl setting before any sync starts. The main test seeds
 * the panel's firm, document and price-list records as JSON, and the database with a local
 * contractor, document and product. It then calls MobilnaSyncOrchestrator.RunSync once with all
 * three parts enabled. After that it checks the imported rows in a fresh context, the panel's
 * synchronized flags, and what the program posted back. Two further tests cover a wrong password,
 * which must stop before any data moves, and an unreachable server. Dispose restores the settings
 * first, then stops the panel and drops the database.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Backend.Tests.Start;
using Desktop2.Integrations.Mobilna;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using MobilnaApi;
using Xunit;

namespace Backend.Tests.Integrations
{
    /// <summary>
    /// Synchronizacja z panelem mobilnym (zastępczy panel na 127.0.0.1, adres z ustawienia
    /// MobilnaApiUrl): firmy, dokumenty i cennik w obie strony.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class MobilnaTests : IDisposable
    {
        private readonly BazaProgramu baza = new BazaProgramu();
        /// <summary>
        /// These credentials must match the ones given to MobilnaSyncOrchestrator; the login test
        /// passes a different password to trigger the refusal.
        /// </summary>
        private readonly PanelMobilny panel = new PanelMobilny("jan", "tajne");
        private readonly UstawieniaTestowe ustawienia = new UstawieniaTestowe();

        public MobilnaTests()
        {
            ustawienia.Ustaw("MobilnaApiUrl", panel.Adres);
        }

        public void Dispose()
        {
            ustawienia.Dispose();
            panel.Dispose();
            baza.Dispose();
        }

        [Fact]
        public void Firmy_dokumenty_i_cennik_w_obie_strony()
        {
            // The firm name arrives HTML-escaped and its discount as a string; the assertions
            // expect the unescaped name and a discount of 5 after the cast to int.
            panel.Firmy.Add((JsonObject)JsonNode.Parse(@"{""id"":1,""symbol"":""KL1"",""nazwa_firmy"":""Klient &amp; Syn"",""nip"":""1112223344"",
                ""miejscowosc"":""Radom"",""grupa_nazwa"":""Mobilni"",""jst"":0,""rabat"":""5""}"));
            // Worked line: 2 hours at 100,00 net with a 10% discount gives 180 net, and 23% VAT
            // makes 221.40 gross at a unit price of 123 gross. Because the record is marked paid,
            // paid equals gross and nothing remains. The issue timestamp uses a dashed day-first
            // format with a time, and the expected issue date is the same day with the time
            // dropped.
            panel.Dokumenty.Add((JsonObject)JsonNode.Parse(@"{""id"":10,""typ_dokumentu"":3,""numer_dokumentu"":""FV 1/M/2026"",""data_wystawienia"":""01-08-2026 10:15:00"",
                ""data_sprzedazy"":""2026-08-01"",""liczenie"":1,""na_nazwa"":""Klient &amp; Syn"",""na_nip"":""1112223344"",""zaplacono"":1,
                ""pozycje"":[{""nazwa"":""Usługa serwisowa"",""stawka_vat"":""23"",""ilosc"":""2"",""cena"":""100,00"",""jednostki"":""godz"",""rabat"":""10""}]}"));
            // Rate and unit arrive as numeric codes; the assertions require code 3 to become the
            // 8% rate and code 11 to become "kg", and 50 net at 8% gives 54 gross.
            panel.Cennik.Add((JsonObject)JsonNode.Parse(@"{""id"":100,""nazwa"":""Toner"",""kod"":""TON-1"",""stawka_vat"":3,""jednostki"":11,""cena"":""50,00""}"));

            using (var ctx = new FakturaDBContext())
            {
                var typ = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz);
                // This local contractor has its own price level and must appear among the firms
                // sent to the panel, next to the imported one.
                var k = new Kotrahent { Name = "Firma lokalna", Symbol = "LOK", NIP = "5250001111", PoziomCenowy = new PoziomCenowy { Name = "Cena A" } };
                // Pozostalo = 0 is what the export turns into "zaplacono" 1, as checked on the
                // sent document below.
                var dok = new Dokument { NumerDokumentu = "FV 5/2026", DataWystawienia = new DateTime(2026, 8, 3), TypDokumentuID = typ.TypDokumentuID, Kotrahent = k, NazwaNabywcy = "Firma lokalna", Pozostalo = 0 };
                // The unit and VAT rate are looked up by name in the seeded dictionaries; Single
                // throws if the seed holds none or several.
                int szt = ctx.JednostkiMiary.Single(j => j.Name == "szt.").JednostkaMiaryID;
                int vat23 = ctx.StawkiVAT.Single(s => s.Name == "23%").StawkaVATID;
                dok.PozycjeDokumentu.Add(new PozycjaDokumentu { NazwaPozycji = "Papier", Ilosc = 3, CenaNetto = 20m, CenaBrutto = 24.60m, JM = "szt", StawkaVATNazwa = "23%", JednostkaMiaryID = szt, StawkaVATID = vat23 });
                ctx.Dokumenty.Add(dok);
                // KodEAN and CenaNettoA of this product are expected back in the panel as "kod"
                // and "cena".
                ctx.Towary.Add(new Towar { Name = "Papier", KodEAN = "590000", CenaNettoA = 20m, JednostkaMiaryID = szt });
                ctx.SaveChanges();
            }

            MobilnaSyncResult wynik;
            using (var ctx = new FakturaDBContext())
                wynik = new MobilnaSyncOrchestrator("jan", "tajne").RunSync(ctx, true, true, true);

            Assert.True(wynik.Success, wynik.ErrorMessage);
            // The tuple comparison checks all three import counts at once and shows all of them if
            // any one differs.
            Assert.Equal((1, 1, 1), (wynik.FirmyImport, wynik.DokumentyImport, wynik.CennikImport));

            // Z panelu do programu.
            using (var ctx = new FakturaDBContext())
            {
                // A new context is used so the values are read back from the database rather than
                // from entities still tracked by the sync.
                var k = ctx.Kotrahenci.Include(x => x.KotrahentGrupa).Single(x => x.Symbol == "KL1");
                Assert.Equal(("Klient & Syn", "Radom", "Mobilni", 5), (k.Name, k.City, k.KotrahentGrupa.Name, (int)k.Rabat));
                var dok = ctx.Dokumenty.Include(d => d.PozycjeDokumentu).Include(d => d.TypDokumentu).Single(d => d.NumerDokumentu == "FV 1/M/2026");
                Assert.Equal(TypyDokumentowEnum.FVSprzedaz, dok.TypDokumentu.TypyDokumentowEnum);
                Assert.Equal(new DateTime(2026, 8, 1), dok.DataWystawienia);
                Assert.Equal(k.KotrahentID, dok.KotrahentID);
                var poz = dok.PozycjeDokumentu.Single();
                Assert.Equal((100m, 123m, 180m, 221.40m, "23%"), (poz.CenaNetto, poz.CenaBrutto, poz.WartoscNetto, poz.WartoscBrutto, poz.StawkaVATNazwa));
                Assert.Equal((221.40m, 221.40m, 0m), (dok.WartoscBrutto, dok.Zaplacono, dok.Pozostalo));
                var toner = ctx.Towary.Include(t => t.JednostkaMiary).Include(t => t.StawkaVAT).Single(t => t.Name == "Toner");
                Assert.Equal(("TON-1", 50m, 54m, "8%", "kg"), (toner.KodEAN, toner.CenaNettoA, toner.CenaBruttoA, toner.StawkaVAT.Name, toner.JednostkaMiary.Name));
            }
            // Each imported record must be flagged as synchronized on the panel, keyed by its
            // panel id.
            Assert.True(panel.CzyZsynchronizowany("firmy", 1));
            Assert.True(panel.CzyZsynchronizowany("dokumenty", 10));
            Assert.True(panel.CzyZsynchronizowany("cennik", 100));

            // Z programu do panelu: cała kartoteka, dokumenty i cennik (razem z tym, co przyszło z panelu).
            Assert.Equal(new[] { "Firma lokalna", "Klient & Syn" }, panel.FirmyOdProgramu.Select(f => (string)f["nazwa_firmy"]).OrderBy(x => x));
            var wyslany = panel.DokumentyOdProgramu.Single(d => (string)d["numer_dokumentu"] == "FV 5/2026");
            // The type goes out as code 3, the same code that the import mapped to FVSprzedaz.
            Assert.Equal(3, (int)wyslany["typ_dokumentu"]);
            Assert.Equal(1, (int)wyslany["zaplacono"]);
            // Outgoing dates use the dd/MM/yyyy format, which differs from the dashed format the
            // panel sent in.
            Assert.Equal(new DateTime(2026, 8, 3).ToString("dd/MM/yyyy"), (string)wyslany["data_wystawienia"]);
            var pozycja = (JsonObject)((JsonArray)wyslany["pozycje"]).Single();
            Assert.Equal(("Papier", 3m, 20m), ((string)pozycja["nazwa"], (decimal)pozycja["ilosc"], (decimal)pozycja["cena"]));
            var papier = panel.CennikOdProgramu.Single(p => (string)p["nazwa"] == "Papier");
            Assert.Equal(("590000", 20m), ((string)papier["kod"], (decimal)papier["cena"]));
            // The outgoing price list contains the local product, the imported one, and also the
            // service name that came in only as a document line.
            Assert.Equal(new[] { "Papier", "Toner", "Usługa serwisowa" }, panel.CennikOdProgramu.Select(p => (string)p["nazwa"]).OrderBy(x => x));
        }

        [Fact]
        public void Bledne_haslo_przerywa_przed_wymiana_danych()
        {
            // If sync went past login, this record would be flagged as synchronized or firms would
            // be posted; the asserts require both to stay untouched.
            panel.Firmy.Add((JsonObject)JsonNode.Parse(@"{""id"":1,""nazwa_firmy"":""X""}"));
            MobilnaSyncResult wynik;
            using (var ctx = new FakturaDBContext())
                wynik = new MobilnaSyncOrchestrator("jan", "zle").RunSync(ctx, true, true, true);

            Assert.False(wynik.Success);
            Assert.True(wynik.BladLogowania);
            Assert.False(panel.CzyZsynchronizowany("firmy", 1));
            Assert.Empty(panel.FirmyOdProgramu);
        }

        [Fact]
        public void Brak_serwera_to_blad_polaczenia()
        {
            // The URL points at a loopback port where no server is expected, so the HTTP call
            // fails when connecting.
            ustawienia.Ustaw("MobilnaApiUrl", "http://127.0.0.1:1/api/sync/");
            MobilnaSyncResult wynik;
            using (var ctx = new FakturaDBContext())
                wynik = new MobilnaSyncOrchestrator("jan", "tajne").RunSync(ctx, true, false, false);

            Assert.True(wynik.BladPolaczenia);
            Assert.False(wynik.Success);
        }
    }
}
