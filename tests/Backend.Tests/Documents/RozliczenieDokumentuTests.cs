using System;
using System.Linq;
using Backend.Tests.Start;
using Desktop2.ViewModels;
using FakturaData;
using Xunit;

namespace Backend.Tests.Documents
{
    /// <summary>
    /// Rozliczenie do kasy z listy dokumentów: KP dla faktury sprzedaży, KW dla faktury zakupu
    /// (to samo wywołuje „Rozlicz” z zaznaczonym „Dodaj do raportu kasowego”; sam dialog
    /// rozliczenia buduje przyciski z kontrolek WPF, których na Linuksie nie da się utworzyć).
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class RozliczenieDokumentuTests : IDisposable
    {
        private readonly DaneDokumentow dane = new DaneDokumentow();

        public void Dispose() => dane.Dispose();

        [Fact]
        public void KP_dla_sprzedazy_i_KW_dla_zakupu_z_kolejnym_numerem_i_tytulem_faktury()
        {
            int fv = dane.Dodaj(TypyDokumentowEnum.FVSprzedaz, "FV 3/2026", "Alfa", (100m, 23, 2m));
            dane.Dodaj(TypyDokumentowEnum.FVZakup, "FZ 15/2026", "Dostawca", (50m, 8, 1m));

            dane.Lista(KategorieDokumentowEnum.DokumentySprzedazowe, "FV 3/2026").WystawKPKW();
            int kpId = (int)dane.Edytory.Ostatni<DaneDokumentow.Edytor>().Parameter;
            dane.Lista(KategorieDokumentowEnum.DokumentyZakupowe, "FZ 15/2026").WystawKPKW();

            using var ctx = dane.Baza.Kontekst();
            var kp = ctx.DokumentyKasowe.Find(kpId);
            Assert.Equal(TypyDokumentowEnum.KP, kp.TypDokumentu.TypyDokumentowEnum);
            Assert.Equal($"KP 1/{DateTime.Now.Year}", kp.NumerDokumentu);
            Assert.Equal(246m, kp.Kasa);
            Assert.Equal(ctx.Dokumenty.Find(fv).KotrahentID, kp.KotrahentID);
            Assert.Equal("Faktura nr FV 3/2026 z dnia " + DateTime.Today.ToString("d"), kp.Tytulem);
            Assert.Equal(2, ctx.Numeracje.Single(n => n.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.KP).NumeracjaOD);

            var kw = ctx.DokumentyKasowe.Single(d => d.DokumentKasowyID != kpId);
            Assert.Equal(TypyDokumentowEnum.KW, kw.TypDokumentu.TypyDokumentowEnum);
            Assert.Equal(54m, kw.Kasa);
        }
    }
}
