/*
 * Checks against a real SQLite file that a saved sales invoice reads back intact in a fresh
 * context, together with its lines, contractor and a payment. It also checks that an entity
 * failing validation makes SaveChanges throw without writing anything. Writing and reading use
 * separate contexts, so the assertions see stored rows rather than tracked objects.
 */
using System;
using System.Linq;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace Backend.Tests.FakturaDataTests
{
    public class DokumentZapisTests
    {
        [Fact]
        public void Dokument_z_dwiema_pozycjami_i_platnoscia_wraca_z_pliku()
        {
            using var baza = new BazaTestowa();
            int id;
            using (var ctx = baza.Kontekst())
            {
                // The schema comes first, then the seeders that supply the document type, unit and
                // VAT rate looked up with Single below; Single throws if any of them is missing or
                // duplicated.
                FakturaDbBootstrap.EnsureDatabase(ctx);
                FakturaDBContext.EnsureSlownikiNazwyParytet(ctx);
                FakturaDBContext.EnsureDocumentTypes(ctx);
                var typ = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz);
                var szt = ctx.JednostkiMiary.Single(j => j.Name == "szt.");
                var vat23 = ctx.StawkiVAT.Single(s => s.Name == "23%");
                // The gross total of 184.50 is the sum of both lines' gross values, 123 + 61.50,
                // so the paid and remaining figures checked later add up.
                var dok = new Dokument
                {
                    NumerDokumentu = "FV 1/2026",
                    DataWystawienia = new DateTime(2026, 3, 1),
                    TypDokumentuID = typ.TypDokumentuID,
                    Kotrahent = new Kotrahent { Name = "Odbiorca Sp. z o.o.", NIP = "5250000000", PoziomCenowy = new PoziomCenowy { Name = "Cena A" } },
                    WartoscBrutto = 184.50m
                };
                dok.PozycjeDokumentu.Add(new PozycjaDokumentu { NazwaPozycji = "Usługa", Ilosc = 1, CenaNetto = 100m, WartoscNetto = 100m, KwotaVAT = 23m, WartoscBrutto = 123m, JednostkaMiaryID = szt.JednostkaMiaryID, StawkaVATID = vat23.StawkaVATID });
                // Fractional quantity: 2.5 × 20 = 50 net, 23% of that is 11.50 VAT, giving 61.50
                // gross; the read-back check confirms that 2.5 survives the round trip.
                dok.PozycjeDokumentu.Add(new PozycjaDokumentu { NazwaPozycji = "Towar", Ilosc = 2.5m, CenaNetto = 20m, WartoscNetto = 50m, KwotaVAT = 11.50m, WartoscBrutto = 61.50m, JednostkaMiaryID = szt.JednostkaMiaryID, StawkaVATID = vat23.StawkaVATID });
                ctx.Dokumenty.Add(dok);
                ctx.SaveChanges();
                id = dok.DokumentID;
                // The payment needs the database-assigned DokumentID, so the document is saved
                // first.
                RozrachunkiService.DodajPlatnosc(ctx, id, 100.25m, new DateTime(2026, 3, 10), ZrodloPlatnosci.Gotowka);
                ctx.SaveChanges();
            }

            using (var ctx = baza.Kontekst())
            {
                var dok = ctx.Dokumenty
                    .Include(d => d.PozycjeDokumentu).ThenInclude(p => p.StawkaVAT)
                    .Include(d => d.Kotrahent).Include(d => d.TypDokumentu)
                    .Single(d => d.DokumentID == id);
                Assert.Equal("FV 1/2026", dok.NumerDokumentu);
                Assert.Equal(TypyDokumentowEnum.FVSprzedaz, dok.TypDokumentu.TypyDokumentowEnum);
                Assert.Equal("Odbiorca Sp. z o.o.", dok.Kotrahent.Name);
                Assert.Equal(new[] { 123m, 61.50m }, dok.PozycjeDokumentu.OrderBy(p => p.PozycjaDokumentuID).Select(p => p.WartoscBrutto));
                Assert.Equal(2.5m, dok.PozycjeDokumentu.Single(p => p.NazwaPozycji == "Towar").Ilosc);
                Assert.All(dok.PozycjeDokumentu, p => Assert.Equal("23%", p.StawkaVAT.Name));
                // After the 100.25 payment the remainder is 184.50 − 100.25 = 84.25.
                Assert.Equal(100.25m, dok.Zaplacono);
                Assert.Equal(84.25m, dok.Pozostalo);
                var plat = ctx.Platnosci.Single(p => p.DokumentID == id);
                Assert.Equal(100.25m, plat.Kwota);
                Assert.Equal(ZrodloPlatnosci.Gotowka, plat.Zrodlo);
            }
        }

        [Fact]
        public void Encja_z_bledem_walidacji_nie_jest_zapisywana()
        {
            using var baza = new BazaTestowa();
            using var ctx = baza.Kontekst();
            FakturaDbBootstrap.EnsureDatabase(ctx);
            ctx.Podatnicy.Add(new Podatnik { Name = " " });
            // A whitespace-only taxpayer name is rejected at SaveChanges. The exception carries
            // the list of messages, and the count of zero shows that no row reached the file.
            var ex = Assert.Throws<FakturaValidationException>(() => ctx.SaveChanges());
            Assert.Contains("Proszę podać nazwę firmy podatnika.", ex.Bledy);
            Assert.Equal(0, ctx.Podatnicy.Count());
        }
    }
}
