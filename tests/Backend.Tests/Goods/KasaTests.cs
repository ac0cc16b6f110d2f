/*
 * Exercises cash and bank documents through the program's view models. KP, KW, BW and BP are
 * issued from the main menu and from the cash document list, each numbered in its own sequence,
 * and the list's totals and daily cash reports are checked against an opening balance. The
 * constructor saves three shared settings, clears the list filters and seeds a taxpayer, one
 * numbering per document type and a contractor. Every document is issued through Wystaw, and
 * Dispose unregisters the editors' parents from the messenger before restoring the settings.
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
    /// Kasa i bank: dokumenty KP/KW/BW/BP wystawione z menu głównego i z listy dokumentów
    /// kasowych (każdy typ ma własną numerację) i raport kasowy ze stanem początkowym kasy (w
    /// okresie: stan początkowy + dokumenty sprzed okresu).
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class KasaTests : IDisposable
    {
        private readonly ProgramTestowy program = new ProgramTestowy(new Dictionary<string, Func<object>>
        {
            ["DokumentKasowyView"] = () => DokumentKasowyViewModel.Create()
        });
        private readonly Desktop2.Properties.Settings ustawienia = Desktop2.Properties.Settings.Default;
        /// <summary>
        /// Values of the three shared settings from before the constructor changes them; Dispose
        /// writes them back, so the cleared filters don't leak into other tests of the collection.
        /// </summary>
        private readonly (int typ, string rodzaj, bool okres) poprzednie;
        private readonly int kontrahent;

        public KasaTests()
        {
            poprzednie = (ustawienia.TypDokKasowy, ustawienia.FilterRodzajKasa, ustawienia.FilterOkresKasa);
            // An empty type filter and no period make the list show every cash document; the first
            // totals depend on this, and UseDateRange later switches a period on.
            ustawienia.FilterRodzajKasa = "";
            ustawienia.FilterOkresKasa = false;
            using var ctx = program.Kontekst();
            // This opening balance is what SaldoPoprzednie reports when no period is set.
            ctx.Podatnicy.Add(new Podatnik { Name = "Firma Testowa", StanPoczatkowyKasy = 1000m });
            ctx.Numeracje.RemoveRange(ctx.Numeracje); // w miejsce domyślnej numeracji NR/ROK
            var k = new Kotrahent { Name = "Jan Kowalski", PoziomCenowyID = ctx.PoziomyCenowe.First().PoziomCenowyID };
            ctx.Kotrahenci.Add(k);
            // Format TYP/NR/ROK counted from 1 gives the first KP KP/1/<current year> and the next
            // KP/2/..., independently of KW, BW and BP.
            foreach (var typ in new[] { TypyDokumentowEnum.KP, TypyDokumentowEnum.KW, TypyDokumentowEnum.BW, TypyDokumentowEnum.BP })
                ctx.Numeracje.Add(new Numeracja
                {
                    NumeracjaOD = 1,
                    TypNumeracji = new TypNumeracji { Name = typ.ToString(), Format = typ + "/NR/ROK" },
                    TypDokumentuID = ctx.TypyDokumentow.Single(x => x.TypyDokumentowEnum == typ).TypDokumentuID
                });
            ctx.SaveChanges();
            // Read after SaveChanges, once the database has assigned the key.
            kontrahent = k.KotrahentID;
        }

        public void Dispose()
        {
            // Listy, z których menu otwiera nowe dokumenty kasowe, słuchają komunikatów o zapisie.
            foreach (var d in program.Dokumenty.Documents)
                DevExpress.Mvvm.Messenger.Default.Unregister(((DevExpress.Mvvm.ISupportParentViewModel)d.Content).ParentViewModel);
            (ustawienia.TypDokKasowy, ustawienia.FilterRodzajKasa, ustawienia.FilterOkresKasa) = poprzednie;
            program.Dispose();
        }

        /// <summary>
        /// Runs a command expected to open a new cash document editor, fills contractor, amount and
        /// optionally the issue date, saves and returns the saved entity; without a date the
        /// editor's default date stays.
        /// </summary>
        private DokumentKasowy Wystaw(Action polecenie, decimal kwota, DateTime? data = null)
        {
            polecenie();
            var edytor = program.Dokumenty.Ostatni<DokumentKasowyViewModel>();
            edytor.Entity.KotrahentID = kontrahent;
            edytor.Entity.Kasa = kwota;
            if (data != null)
                edytor.Entity.DataWystawienia = data.Value;
            edytor.Save();
            // Still being new here would mean validation refused the save.
            Assert.False(edytor.IsNew());
            return edytor.Entity;
        }

        [Fact]
        public void KP_KW_BW_BP_z_menu_numerowane_wg_typu_i_raport_kasowy_ze_stanem_poczatkowym()
        {
            // Menu główne: każde polecenie tworzy listę dokumentów kasowych (także gdy są już
            // dokumenty) i dokument z typem z polecenia, numerowany w numeracji tego typu.
            var glowny = program.Przygotuj(FakturaDBContextViewModel.Create());
            var kp = Wystaw(glowny.NewKP, 100m);
            var kw = Wystaw(glowny.NewKW, 30m);
            var bw = Wystaw(glowny.NewBW, 50m);
            var bp = Wystaw(glowny.NewBP, 20m);
            // Each type starts at 1 in its own numbering, so all four documents get number 1.
            Assert.Equal(new[] { "KP", "KW", "BW", "BP" }.Select(t => t + "/1/" + DateTime.Now.Year), new[] { kp, kw, bw, bp }.Select(x => x.NumerDokumentu));
            // The same Kasa amount lands in income for KP and in expense for KW.
            Assert.Equal((100m, 0m), (kp.Przychod, kp.Rozchod));
            Assert.Equal((0m, 30m), (kw.Przychod, kw.Rozchod));

            // Lista kasy otwarta przy istniejących dokumentach; jej nowy KP ma kolejny numer KP.
            var lista = program.Przygotuj(DokumentKasowyCollectionViewModel.Create());
            Assert.Equal(4, lista.Entities.Count);
            // Although dated two months back, it takes the next KP number, 2, of the current year.
            var stary = Wystaw(lista.NowaWplataKP, 200m, DateTime.Today.AddMonths(-2));
            Assert.Equal("KP/2/" + DateTime.Now.Year, stary.NumerDokumentu);

            // Bez okresu: wszystkie dokumenty, saldo poprzednie = stan początkowy kasy.
            lista.Refresh();
            // Income 100 (KP) + 50 (BW) + 200 (back-dated KP) = 350; expenses 30 (KW) + 20 (BP) =
            // 50; balance 1000 + 350 − 50 = 1300.
            Assert.Equal(350m.ToString("c2"), lista.Wplaty);
            Assert.Equal(50m.ToString("c2"), lista.Wyplaty);
            Assert.Equal(1000m.ToString("c2"), lista.SaldoPoprzednie);
            Assert.Equal(1300m.ToString("c2"), lista.Saldo);
            // The first report covers today: income 100 + 50 = 150, expenses 50, balance 100; the
            // second report is the day of the back-dated KP.
            var dzis = lista.RaportyKasowe.First();
            Assert.Equal("RK/001/" + DateTime.Today.Year, dzis.NumerRaportu);
            Assert.Equal((150m, 50m, 100m), (dzis.Wplaty, dzis.Wyplaty, dzis.Saldo));
            Assert.Equal(2, lista.RaportyKasowe.Count);

            // Okres od miesiąca temu do dziś: KP sprzed okresu przechodzi do salda poprzedniego.
            lista.UseDateRange = true;
            Assert.Equal(150m.ToString("c2"), lista.Wplaty);
            Assert.Equal(1200m.ToString("c2"), lista.SaldoPoprzednie);
            Assert.Equal(1300m.ToString("c2"), lista.Saldo);
        }

        [Fact]
        public void Numeracja_z_krotkim_rokiem_daje_kolejny_numer()
        {
            using (var ctx = program.Kontekst())
            {
                // Every numbering type switches to a two-digit year, expected below as
                // DateTime.Now.ToString("yy").
                foreach (var t in ctx.TypyNumeracji) t.isShortYear = true;
                ctx.SaveChanges();
            }
            var glowny = program.Przygotuj(FakturaDBContextViewModel.Create());
            Wystaw(glowny.NewKP, 10m);
            // A second KP is opened but not saved; its number is already assigned on opening.
            glowny.NewKP();
            var edytor = program.Dokumenty.Ostatni<DokumentKasowyViewModel>();
            string oczekiwany = "KP/2/" + DateTime.Now.ToString("yy");
            Assert.Equal(oczekiwany, edytor.Entity.NumerDokumentu);
            // Recalculating the number on demand must yield the same KP/2 value again.
            edytor.CalculateDokumentNumberCommand.Execute(null);
            Assert.Equal(oczekiwany, edytor.Entity.NumerDokumentu);
        }
    }
}
