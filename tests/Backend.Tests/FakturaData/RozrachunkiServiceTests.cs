/*
 * Exercises the payment service against one invoice with a gross value of 100: adding and removing
 * payments, and how the paid sum, remainder and payment date follow. A fresh database and document
 * are built for each test. Several checks run before SaveChanges to show that pending payments
 * already count.
 */
using System;
using System.Linq;
using FakturaData;
using Xunit;

namespace Backend.Tests.FakturaDataTests
{
    public class RozrachunkiServiceTests : IDisposable
    {
        private readonly BazaTestowa _baza = new BazaTestowa();
        private readonly FakturaDBContext _ctx;
        private readonly int _dokID;

        public RozrachunkiServiceTests()
        {
            _ctx = _baza.Kontekst();
            FakturaDbBootstrap.EnsureDatabase(_ctx);
            FakturaDBContext.EnsureDocumentTypes(_ctx);
            var dok = new Dokument
            {
                NumerDokumentu = "FV 7/2026",
                DataWystawienia = new DateTime(2026, 5, 4),
                TypDokumentuID = _ctx.TypyDokumentow.First().TypDokumentuID,
                WartoscBrutto = 100m
            };
            _ctx.Dokumenty.Add(dok);
            _ctx.SaveChanges();
            _dokID = dok.DokumentID;
        }

        /// <summary>
        /// The context goes first so that its connection is released before the database file is
        /// deleted.
        /// </summary>
        public void Dispose()
        {
            _ctx.Dispose();
            _baza.Dispose();
        }

        private Dokument Dok() => _ctx.Dokumenty.Single(d => d.DokumentID == _dokID);

        [Fact]
        public void Wplaty_przed_zapisem_i_po_zapisie_daja_sume_reszte_i_date_ostatniej()
        {
            RozrachunkiService.DodajPlatnosc(_ctx, _dokID, 30m, new DateTime(2026, 5, 10), ZrodloPlatnosci.Reczna);
            // Dodana, jeszcze niezapisana wpłata już się liczy.
            Assert.Equal(30m, Dok().Zaplacono);
            Assert.Equal(70m, Dok().Pozostalo);
            _ctx.SaveChanges();

            // This payment is dated earlier than the first one. The sum becomes 75.5 and the
            // remainder 24.5, but the payment date stays at the later 10 May.
            RozrachunkiService.DodajPlatnosc(_ctx, _dokID, 45.5m, new DateTime(2026, 5, 8), ZrodloPlatnosci.Gotowka);
            _ctx.SaveChanges();

            Assert.Equal(75.5m, Dok().Zaplacono);
            Assert.Equal(24.5m, Dok().Pozostalo);
            Assert.Equal(new DateTime(2026, 5, 10), Dok().DataZaplaty);

            var historia = RozrachunkiService.HistoriaWplat(_ctx, _dokID);
            // The expected order puts the 45.5 paid on 8 May before the 30 paid on 10 May.
            Assert.Equal(new[] { 45.5m, 30m }, historia.Select(p => p.Kwota));
        }

        [Fact]
        public void Usuniecie_wplaty_przelicza_dokument_a_zwrot_do_zera_czysci_date()
        {
            var a = RozrachunkiService.DodajPlatnosc(_ctx, _dokID, 60m, new DateTime(2026, 6, 1), ZrodloPlatnosci.Reczna);
            RozrachunkiService.DodajPlatnosc(_ctx, _dokID, 50m, new DateTime(2026, 6, 2), ZrodloPlatnosci.Reczna);
            _ctx.SaveChanges();
            // Nadpłata daje ujemną resztę.
            Assert.Equal(-10m, Dok().Pozostalo);

            // Removing the 60 leaves 50 paid, which is already visible before SaveChanges; after
            // saving, the remainder is 100 − 50 = 50.
            RozrachunkiService.UsunPlatnosc(_ctx, a.PlatnoscId);
            Assert.Equal(50m, Dok().Zaplacono);
            _ctx.SaveChanges();
            Assert.Equal(50m, Dok().Pozostalo);
            Assert.Single(RozrachunkiService.HistoriaWplat(_ctx, _dokID));

            // A negative compensation entry cancels the remaining 50 and brings the sum to zero,
            // which clears the payment date even though dated payments remain.
            RozrachunkiService.DodajPlatnosc(_ctx, _dokID, -50m, new DateTime(2026, 6, 3), ZrodloPlatnosci.Kompensata);
            _ctx.SaveChanges();
            Assert.Equal(0m, Dok().Zaplacono);
            Assert.Equal(100m, Dok().Pozostalo);
            Assert.Null(Dok().DataZaplaty);
        }

        [Fact]
        public void Wplata_z_data_zastepcza_liczy_sie_do_sumy_ale_nie_do_daty()
        {
            // This payment is added straight to the set, bypassing the service, so
            // PrzeliczDokument must be called to recompute the document. The substitute-date flag
            // makes the 40 count in the sum but not set the date.
            _ctx.Platnosci.Add(new Platnosc { DokumentID = _dokID, Kwota = 40m, DataPlatnosci = new DateTime(2026, 7, 9), DataZastepcza = true, Zrodlo = ZrodloPlatnosci.Migracja, DataUtworzenia = DateTime.Now });
            _ctx.SaveChanges();
            RozrachunkiService.PrzeliczDokument(_ctx, _dokID);
            Assert.Equal(40m, Dok().Zaplacono);
            Assert.Null(Dok().DataZaplaty);

            // A normal payment then sets the date to 1 July, even though the substitute-dated
            // entry carries the later 9 July.
            RozrachunkiService.DodajPlatnosc(_ctx, _dokID, 10m, new DateTime(2026, 7, 1), ZrodloPlatnosci.Reczna);
            Assert.Equal(new DateTime(2026, 7, 1), Dok().DataZaplaty);
        }
    }
}
