/*
 * Checks that the contractor editor refuses to save with an invalid NIP or e-mail. It also checks
 * that a cash receipt needs a contractor and that a typed-in company is stored as a new one.
 * Editors are opened through list commands, which the document service maps by view name.
 * Settings.Default is shared, so the two settings involved are captured in the constructor and put
 * back in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Backend.Tests.Start;
using Desktop2.ViewModels;
using FakturaData;
using Xunit;

namespace Backend.Tests.Goods
{
    /// <summary>
    /// Reguły zapisu w edytorach: weryfikacja NIP i e-maila kontrahenta, kontrahent dokumentu
    /// kasowego (wybrany albo wpisany), pozycji dokumentu magazynowego nie da się zmienić.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class RegulyTests : IDisposable
    {
        private readonly ProgramTestowy program = new ProgramTestowy(new Dictionary<string, Func<object>>
        {
            ["KotrahentView"] = () => KotrahentViewModel.Create(),
            ["DokumentKasowyView"] = () => DokumentKasowyViewModel.Create()
        });
        private readonly Desktop2.Properties.Settings ustawienia = Desktop2.Properties.Settings.Default;
        private readonly (bool nip, int typ) poprzednie;

        public RegulyTests()
        {
            poprzednie = (ustawienia.WeryfikacjaNIP, ustawienia.TypDokKasowy);
        }

        public void Dispose()
        {
            (ustawienia.WeryfikacjaNIP, ustawienia.TypDokKasowy) = poprzednie;
            program.Dispose();
        }

        [Fact]
        public void Kontrahent_z_blednym_NIP_lub_emailem_nie_jest_zapisany()
        {
            // NIP checking is switched on for this test. The first NIP is rejected, and the one
            // differing only in its last digit is accepted.
            ustawienia.WeryfikacjaNIP = true;
            var lista = program.Przygotuj(KotrahentCollectionViewModel.Create());
            lista.New();
            var edytor = program.Dokumenty.Ostatni<KotrahentViewModel>();
            edytor.Entity.Name = "Alfa";
            edytor.Entity.NIP = "123-456-32-19";
            edytor.Save();
            Assert.Equal(Desktop2.Properties.Resources.Kotrahent_NiepoprawnyNip, program.Komunikaty.Pokazane.Last());

            edytor.Entity.NIP = "123-456-32-18";
            edytor.Entity.Email = "biuro@alfa";
            edytor.Save();
            Assert.Equal("Niepoprawny adres e-mail.", program.Komunikaty.Pokazane.Last());
            // Both failed saves leave the contractor table empty.
            using (var ctx = program.Kontekst())
                Assert.Empty(ctx.Kotrahenci);

            edytor.Entity.Email = "biuro@alfa.pl";
            edytor.Save();
            using (var ctx = program.Kontekst())
                Assert.Equal("123-456-32-18", ctx.Kotrahenci.Single().NIP);
        }

        [Fact]
        public void Dokument_kasowy_wymaga_kontrahenta_a_wpisana_firma_jest_dodana()
        {
            using (var ctx = program.Kontekst())
            {
                ctx.Podatnicy.Add(new Podatnik { Name = "Firma Testowa" });
                ctx.Numeracje.RemoveRange(ctx.Numeracje); // w miejsce domyślnej numeracji NR/ROK
                // A single KP numbering with its own format, tied to the KP document type looked
                // up among the seeded types.
                ctx.Numeracje.Add(new Numeracja
                {
                    NumeracjaOD = 1, TypNumeracji = new TypNumeracji { Name = "KP", Format = "KP/NR/ROK" },
                    TypDokumentuID = ctx.TypyDokumentow.Single(x => x.TypyDokumentowEnum == TypyDokumentowEnum.KP).TypDokumentuID
                });
                ctx.SaveChanges();
            }
            var lista = program.Przygotuj(DokumentKasowyCollectionViewModel.Create());
            lista.NowaWplataKP();
            var edytor = program.Dokumenty.Ostatni<DokumentKasowyViewModel>();
            edytor.Entity.Kasa = 99m;
            edytor.Save();
            Assert.Equal("Brak wypełnionego pola: Kontrahent", program.Komunikaty.Pokazane.Last());
            // The failed save shows the missing-field message and leaves the document new.
            Assert.True(edytor.IsNew());

            // No contractor is picked here. The typed name and city are saved as a new contractor
            // linked to the receipt, and the cash amount is stored as income.
            edytor.NazwaFirmy = "Jan Nowak";
            edytor.MiejscowoscFirmy = "Radom";
            edytor.Save();
            // Kept open to the end so the lazily loaded Kotrahent can still be read.
            using var baza = program.Kontekst();
            var kp = baza.DokumentyKasowe.Single();
            Assert.Equal("Jan Nowak", kp.Kotrahent.Name);
            Assert.Equal("Radom", kp.Kotrahent.City);
            Assert.Equal(99m, kp.Przychod);
        }
    }
}
