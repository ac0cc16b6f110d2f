/*
 * Tests the document list filters and the statistics view model, each test on a new DaneDokumentow
 * that is disposed afterwards. The first test combines tree nodes (document type, unsettled,
 * settled) with the cash-only setting and checks which numbers remain. The others check net
 * statistics across periods, that the count of documents without an exchange rate is recomputed on
 * each refresh, and that filtering by client group works.
 */
using System;
using System.Linq;
using Backend.Tests.Start;
using Desktop2.ViewModels;
using DevExpress.Mvvm.POCO;
using FakturaData;
using Xunit;

namespace Backend.Tests.Documents
{
    /// <summary>
    /// Filtry listy dokumentów: węzeł drzewa (typ dokumentu, rejestr płatności) i opcja
    /// „gotówkowe”, nałożone na siebie; sumy dokumentów w statystykach.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class FiltrowanieDokumentowTests : IDisposable
    {
        private readonly DaneDokumentow dane = new DaneDokumentow();

        public void Dispose() => dane.Dispose();

        [Fact]
        public void Wezel_typu_rejestr_platnosci_i_forma_platnosci_zawezaja_liste()
        {
            // Four documents: FV 1 cash and unpaid, FV 2 cash and paid below, FV 3 switched to
            // transfer below, and PF 1 a proforma; Dodaj gives each the Gotówka payment form.
            dane.Dodaj(TypyDokumentowEnum.FVSprzedaz, "FV 1", "Alfa", (100m, 23, 1m));
            int zaplacona = dane.Dodaj(TypyDokumentowEnum.FVSprzedaz, "FV 2", "Beta", (10m, 23, 1m));
            int przelew = dane.Dodaj(TypyDokumentowEnum.FVSprzedaz, "FV 3", "Gamma", (20m, 23, 1m));
            dane.Dodaj(TypyDokumentowEnum.FVProforma, "PF 1", "Alfa", (30m, 23, 1m));
            using (var ctx = dane.Baza.Kontekst())
            {
                var d = ctx.Dokumenty.Find(zaplacona);
                // FV 2 becomes fully paid, which puts it under the settled node.
                d.Zaplacono = d.WartoscBrutto;
                d.Pozostalo = 0m;
                ctx.Dokumenty.Find(przelew).FormaPlatnosciID = ctx.FormyPlatnosci.Single(f => f.Name == "Przelew").FormaPlatnosciID;
                ctx.SaveChanges();
            }
            var lista = dane.Lista(KategorieDokumentowEnum.DokumentySprzedazowe, "FV 1");
            string[] Numery() => lista.Entities.Select(x => x.NumerDokumentu).OrderBy(x => x).ToArray();
            Assert.Equal(new[] { "FV 1", "FV 2", "FV 3", "PF 1" }, Numery());

            // The children of all root nodes are flattened, with a null Children list treated as
            // empty.
            var drzewo = lista.TreeNodes.SelectMany(w => w.Children ?? Enumerable.Empty<DokumentTreeNode>()).ToList();
            lista.OnTreeNodeSelected(drzewo.First(w => w.TypEnum == TypyDokumentowEnum.FVProforma));
            Assert.Equal(new[] { "PF 1" }, Numery());

            // Choosing the unsettled node replaces the type filter: every type remains, minus the
            // paid FV 2.
            lista.OnTreeNodeSelected(drzewo.First(w => w.FilterRozliczone == false));
            Assert.Equal(new[] { "FV 1", "FV 3", "PF 1" }, Numery());

            // The cash-only setting drops FV 3, which is paid by transfer; DaneDokumentow reloads
            // the settings in Dispose.
            Desktop2.Properties.Settings.Default.Gotowkowe = true;
            lista.FiltryChangeCommand.Execute(null);
            Assert.Equal(new[] { "FV 1", "PF 1" }, Numery());

            // With cash-only still on, the settled node leaves only FV 2.
            lista.OnTreeNodeSelected(drzewo.First(w => w.FilterRozliczone == true));
            Assert.Equal(new[] { "FV 2" }, Numery());
        }

        [Fact]
        public void Statystyki_netto_w_kazdym_okresie_sumuja_pozycje_dokumentow()
        {
            // Net total 750 + 400 + 200 = 1350. Dodaj dates documents today, so each period
            // checked contains all of them.
            dane.Dodaj(TypyDokumentowEnum.FVSprzedaz, "FV 1", "Alfa", (750m, 23, 1m));
            dane.Dodaj(TypyDokumentowEnum.FVSprzedaz, "FV 2", "Beta", (400m, 23, 1m), (200m, 8, 1m));
            var statystyki = ViewModelSource.Create(() => new StatystykiViewModel());
            statystyki.SelectedWartoscRaportu = 2; // Netto
            decimal Suma(int rodzaj)
            {
                statystyki.SelectedRodzajRaportu = rodzaj;
                statystyki.CalculateCommand.Execute(null);
                return statystyki.Dane.Sum(d => d.Wartosc);
            }

            // Tydzień, miesiąc, rok, wybrany okres (ostatni miesiąc) i bieżący kwartał.
            int kwartal = 8 + (DateTime.Today.Month - 1) / 3;
            // kwartal maps months 1–3 to 8, 4–6 to 9, 7–9 to 10 and 10–12 to 11; in May, for
            // example, 8 + 4 / 3 = 9.
            Assert.Equal(new[] { 1350m, 1350m, 1350m, 1350m, 1350m }, new[] { 1, 3, 5, 7, kwartal }.Select(Suma));
        }

        [Fact]
        public void Statystyki_licza_dokumenty_bez_kursu_od_nowa_przy_kazdym_odswiezeniu()
        {
            int eur = dane.Dodaj(TypyDokumentowEnum.FVSprzedaz, "FV 1", "Alfa", (100m, 23, 1m));
            using (var ctx = dane.Baza.Kontekst())
            {
                // EUR with conversion requested but a rate of 0 makes this a document without an
                // exchange rate.
                var d = ctx.Dokumenty.Find(eur);
                d.WalutaID = ctx.Waluty.Single(w => w.Name == "EUR").WalutaID;
                d.CzyPrzeliczycWalute = true;
                d.PrzelicznikWaluty = 0m;
                ctx.SaveChanges();
            }
            var statystyki = ViewModelSource.Create(() => new StatystykiViewModel());
            statystyki.SelectedRodzajRaportu = 3; // bieżący miesiąc
            statystyki.CalculateCommand.Execute(null);
            // Running the calculation twice and still getting 1, not 2, shows the count starts
            // over on each refresh.
            statystyki.CalculateCommand.Execute(null);
            Assert.Equal(1, statystyki.DokumentowBezKursu);
        }

        [Fact]
        public void Statystyki_w_czasie_filtruja_grupe_klientow()
        {
            dane.Dodaj(TypyDokumentowEnum.FVSprzedaz, "FV 1", "Alfa", (100m, 23, 1m));
            dane.Dodaj(TypyDokumentowEnum.FVSprzedaz, "FV 2", "Beta", (50m, 23, 1m));
            int grupa;
            using (var ctx = dane.Baza.Kontekst())
            {
                var hurtownicy = new KotrahentGrupa { Name = "Hurtownicy" };
                // Only Alfa joins the group, so Beta's document must be left out.
                ctx.Kotrahenci.Single(k => k.Name == "Alfa").KotrahentGrupa = hurtownicy;
                ctx.SaveChanges();
                grupa = hurtownicy.KotrahentGrupaID;
            }
            var statystyki = ViewModelSource.Create(() => new StatystykiViewModel());
            statystyki.SelectedRodzajRaportu = 3; // bieżący miesiąc
            statystyki.SelectedTrybKlientow = 3; // grupa klientów
            statystyki.SelectedKotrahentGrupa = grupa;
            statystyki.CalculateCommand.Execute(null);
            // 123 is Alfa's 100 net at 23%; Beta's 61.50 does not count.
            Assert.Equal(123m, statystyki.Dane.Sum(d => d.Wartosc));
        }
    }
}
