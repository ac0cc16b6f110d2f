/*
 * Drives the goods editor through the same view models the program uses: the list view model opens
 * a new editor, the test fills in fields, runs the pricing commands and saves. The stored row is
 * then read back through a fresh context. Each test gets its own ProgramTestowy, built with a
 * factory for the "TowarView" document and disposed afterwards. The class runs in the StanGlobalny
 * collection. The pricing checks cover gross from net and VAT rate, price B from a margin, margin
 * and discount recalculated from typed prices, and currency conversion of price A.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Backend.Tests.Start;
using Desktop2.ViewModels;
using FakturaData;
using Xunit;

namespace Backend.Tests.Goods
{
    /// <summary>
    /// Nowy towar z listy towarów: cena netto A i stawka VAT dają brutto, marża daje cenę B.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class TowarNowyTests : IDisposable
    {
        /// <summary>
        /// Registers a factory under "TowarView"; the tests rely on lista.New() producing a
        /// TowarViewModel that Dokumenty.Ostatni then returns.
        /// </summary>
        private readonly ProgramTestowy program = new ProgramTestowy(new Dictionary<string, Func<object>>
        {
            ["TowarView"] = () => TowarViewModel.Create()
        });

        public void Dispose() => program.Dispose();

        [Fact]
        public void Nowy_towar_z_cena_VAT_i_marza_zapisany()
        {
            var lista = program.Przygotuj(TowarCollectionViewModel.Create());
            lista.New();
            var edytor = program.Dokumenty.Ostatni<TowarViewModel>();

            edytor.Entity.Name = "Śruba M8";
            edytor.Entity.Symbol = "SR8";
            edytor.Entity.JednostkaMiaryID = edytor.LookUpJednostkiMiary.Entities.Single(x => x.Name == "szt.").JednostkaMiaryID;
            edytor.Entity.StawkaVATID = edytor.LookUpStawkiVAT.Entities.Single(x => x.Name == "23%").StawkaVATID;
            edytor.Entity.CenaNettoA = 100m;
            // The "A" argument picks the price tier. Worked: net 100 at 23% gives 100 × 1.23 = 123
            // gross A.
            edytor.CalculateBruttoCommand.Execute("A");
            Assert.Equal(123m, edytor.Entity.CenaBruttoA);

            edytor.Marza = 25;
            // A 25% margin on net A gives 100 × 1.25 = 125 net B. With 23% VAT that becomes 125 ×
            // 1.23 = 153.75 gross B. The recalculation is triggered by the explicit MarzaChange
            // call.
            edytor.MarzaChange();
            Assert.Equal(125m, edytor.Entity.CenaNettoB);
            Assert.Equal(153.75m, edytor.Entity.CenaBruttoB);
            edytor.Save();

            // A new context shows what Save actually persisted, not the editor's in-memory entity.
            using var ctx = program.Kontekst();
            var towar = ctx.Towary.Single();
            Assert.Equal("Śruba M8", towar.Name);
            Assert.Equal(123m, towar.CenaBruttoA);
            Assert.Equal(125m, towar.CenaNettoB);
            Assert.Equal("23%", towar.StawkaVAT.Name);
        }

        [Fact]
        public void Nowy_towar_z_polem_Towar_zapisany_jako_towar_z_kodem_CN()
        {
            var lista = program.Przygotuj(TowarCollectionViewModel.Create());
            lista.New();
            var edytor = program.Dokumenty.Ostatni<TowarViewModel>();
            edytor.Entity.Name = "Wiertarka";
            edytor.Entity.Symbol = "WRT-1";
            edytor.Entity.JednostkaMiaryID = edytor.LookUpJednostkiMiary.Entities.Single(x => x.Name == "szt.").JednostkaMiaryID;
            edytor.Entity.StawkaVATID = edytor.LookUpStawkiVAT.Entities.Single(x => x.Name == "23%").StawkaVATID;
            // The CN code stays disabled until the item is marked as the Towar type.
            Assert.False(edytor.CNEnabled);

            // Pole „Towar” w TowarView (IsTowarRodzaj) włącza kod CN.
            edytor.IsTowarRodzaj = true;
            Assert.True(edytor.CNEnabled);
            edytor.Entity.CN = "8467";
            edytor.Save();

            using var ctx = program.Kontekst();
            var towar = ctx.Towary.Single();
            // The tuple compares the type and the CN code in one assertion.
            Assert.Equal((TypTowaruEnum.Towar, "8467"), (towar.TypTowaruEnum, towar.CN));
        }

        [Fact]
        public void Oblicz_marze_i_upust_zostawiaja_wpisane_ceny_B_i_C()
        {
            var lista = program.Przygotuj(TowarCollectionViewModel.Create());
            lista.New();
            var edytor = program.Dokumenty.Ostatni<TowarViewModel>();
            // Pola Marża % i Upust % w TowarView: zmiana ich wartości uruchamia MarzaChange/UpustChange.
            ((INotifyPropertyChanged)edytor).PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(edytor.Marza)) edytor.MarzaChange();
                if (e.PropertyName == nameof(edytor.Upust)) edytor.UpustChange();
            };
            edytor.Entity.CenaNettoA = 3.33m;
            edytor.Entity.CenaNettoB = 4.00m;
            edytor.Entity.CenaNettoC = 2.90m;

            // Worked: the margin is 4.00 / 3.33 − 1 ≈ 20.12% and the discount is 1 − 2.90 / 3.33 ≈
            // 12.91%.
            edytor.ObliczMarze();
            edytor.ObliczUpust();

            Assert.Equal((20.12f, 12.91f), (edytor.Marza, edytor.Upust));
            // Setting Marza and Upust fires the handler above, which reruns MarzaChange and
            // UpustChange. This assertion checks that the typed B and C prices survive that
            // recalculation.
            Assert.Equal((4.00m, 2.90m), (edytor.Entity.CenaNettoB, edytor.Entity.CenaNettoC));
        }

        [Fact]
        public void Przeliczenie_waluty_z_sama_cena_A_zostawia_ceny_B_i_C()
        {
            var lista = program.Przygotuj(TowarCollectionViewModel.Create());
            lista.New();
            var edytor = program.Dokumenty.Ostatni<TowarViewModel>();
            edytor.Entity.CenaNettoB = 50m;
            edytor.Entity.CenaNettoC = 40m;
            edytor.Waluty.Add(new DataItem { Symbol = "PLN", KursSredni = "1", Przelicznik = "1" });
            // EUR uses average rate 4 with multiplier 1, and PLN is added to the currency list
            // beside it.
            edytor.SelectedWaluta = new DataItem { Symbol = "EUR", KursSredni = "4", Przelicznik = "1" };
            edytor.CenaNettoAKurs = 10m;

            // Worked: 10 EUR × 4 / 1 = 40 becomes net A, while B (50) and C (40) must stay as
            // entered.
            edytor.PrzeliczWalute();

            Assert.Equal((40m, 50m, 40m), (edytor.Entity.CenaNettoA, edytor.Entity.CenaNettoB, edytor.Entity.CenaNettoC));
        }
    }
}
