using System;
using System.Linq;
using Backend.Tests.Start;
using Desktop2.ViewModels;
using FakturaData;
using Xunit;

namespace Backend.Tests.Goods
{
    /// <summary>
    /// Towary i usługi: grupowa zmiana stawek VAT (podgląd nowych cen w oknie zmiany stawek).
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class TowaryTests : IDisposable
    {
        private readonly ProgramTestowy program = new ProgramTestowy();
        private readonly int stawka23;
        private readonly int stawka8;

        public TowaryTests()
        {
            using var ctx = program.Kontekst();
            stawka23 = ctx.StawkiVAT.Single(x => x.Name == "23%").StawkaVATID;
            stawka8 = ctx.StawkiVAT.Single(x => x.Name == "8%").StawkaVATID;
            int szt = ctx.JednostkiMiary.Single(x => x.Name == "szt.").JednostkaMiaryID;
            ctx.Towary.Add(new Towar { Name = "Chleb", Symbol = "CH", StawkaVATID = stawka23, CenaNettoA = 100m, CenaBruttoA = 123m, JednostkaMiaryID = szt });
            ctx.Towary.Add(new Towar { Name = "Masło", StawkaVATID = stawka8, CenaNettoA = 10m, CenaBruttoA = 10.80m, JednostkaMiaryID = szt });
            ctx.Towary.Add(new Towar { Name = "Dostawa", TypTowaruEnum = TypTowaruEnum.Usluga, StawkaVATID = stawka23, CenaNettoA = 50m, CenaBruttoA = 61.50m, JednostkaMiaryID = szt });
            ctx.SaveChanges();
        }

        public void Dispose() => program.Dispose();

        [Fact]
        public void Zmiana_stawek_VAT_pokazuje_nowe_ceny_towarow_z_biezaca_stawka()
        {
            var zmiana = new ZmianaStawekVATViewModel { BiezacaID = stawka23, DocelowaID = stawka8 };
            Assert.Equal(1, zmiana.PoziomCenowy);

            zmiana.StawkaChange();
            // Usługi nie zmieniają stawki; netto zostaje, brutto = netto + 8%.
            var chleb = Assert.Single(zmiana.TowaryZmiana);
            Assert.Equal("Chleb", chleb.TowarName);
            Assert.Equal(100m, chleb.BieNetto);
            Assert.Equal(108m, chleb.BieBrutto);

            zmiana.MetodaZmiany = zmiana.MetodyZmiany.Last();
            zmiana.StawkaChange();
            // Brutto zostaje, netto = brutto / 1,08.
            chleb = Assert.Single(zmiana.TowaryZmiana);
            Assert.Equal(123m, chleb.BieBrutto);
            Assert.Equal(113.89m, Math.Round(chleb.BieNetto, 2));
        }
    }
}
