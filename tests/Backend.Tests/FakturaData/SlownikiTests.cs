/*
 * Runs every dictionary seeder on an empty SQLite database and checks that each seeded table got
 * rows with the expected defaults. It then runs them all again to confirm that the counts do not
 * change.
 */
using System.Linq;
using FakturaData;
using Xunit;

namespace Backend.Tests.FakturaDataTests
{
    public class SlownikiTests
    {
        private static void UruchomSeedery(FakturaDBContext ctx)
        {
            FakturaDBContext.EnsureSposobyRozliczenia(ctx);
            FakturaDBContext.EnsureRodzajPodatnikaNazwy(ctx);
            FakturaDBContext.EnsureSlownikiNazwyParytet(ctx);
            FakturaDBContext.EnsureSzablonyEmailDomyslne(ctx);
            FakturaDBInitializer.UzupelnijKraje(ctx);
            FakturaDBContext.EnsureDocumentTypes(ctx);
            FakturaDBContext.EnsurePaymentTypes(ctx);
            FakturaDBContext.EnsureProfileUprawnien(ctx);
            FakturaDBContext.EnsureZrodlaDanychWspierane(ctx);
        }

        /// <summary>
        /// Row counts of the fifteen seeded tables in a fixed order, so that two snapshots can be
        /// compared element by element.
        /// </summary>
        private static int[] Liczniki(FakturaDBContext ctx) => new[]
        {
            ctx.SposobyRozliczenia.Count(), ctx.RodzajePodatnika.Count(), ctx.JednostkiMiary.Count(), ctx.Waluty.Count(),
            ctx.StawkiVAT.Count(), ctx.TerminyZaplaty.Count(), ctx.SzablonyEmail.Count(), ctx.Kraje.Count(),
            ctx.KategorieDokumentow.Count(), ctx.TypyDokumentow.Count(), ctx.FormyPlatnosci.Count(), ctx.Profile.Count(),
            ctx.ProfileModuly.Count(), ctx.ProfilGrupyDokumentow.Count(), ctx.ZrodlaDanych.Count()
        };

        [Fact]
        public void Seedery_wypelniaja_pusta_baze_raz()
        {
            using var baza = new BazaTestowa();
            using var ctx = baza.Kontekst();
            FakturaDbBootstrap.EnsureDatabase(ctx);

            UruchomSeedery(ctx);
            var poPierwszym = Liczniki(ctx);
            Assert.All(poPierwszym, n => Assert.True(n > 0));
            Assert.Equal(SlownikiDomyslne.FormyPlatnosci.Count, ctx.FormyPlatnosci.Count());
            // Single requires exactly one default payment form, and it must be named Przelew; the
            // number of document types must equal the number of enum values.
            Assert.Equal("Przelew", ctx.FormyPlatnosci.Single(f => f.Domyslna).Name);
            Assert.Equal(System.Enum.GetValues(typeof(TypyDokumentowEnum)).Length, ctx.TypyDokumentow.Count());
            // Exactly one administrator profile and exactly one other profile must exist, and both
            // must be marked as system profiles.
            Assert.True(ctx.Profile.Single(p => p.CzyAdministrator).CzySystemowy);
            Assert.True(ctx.Profile.Single(p => !p.CzyAdministrator).CzySystemowy);

            // A second run must add nothing, so every seeder has to skip rows that are already
            // present.
            UruchomSeedery(ctx);
            Assert.Equal(poPierwszym, Liczniki(ctx));
        }
    }
}
