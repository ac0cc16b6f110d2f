using System.Collections.Generic;
using Backend.Tests.Integrations;
using Backend.Tests.Start;
using Desktop2.ViewModels;
using Xunit;

namespace Backend.Tests.Widoki
{
    /// <summary>Analiza zysku: po przeliczeniu ekran dostaje zmianę tabeli i serii wykresu.</summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class AnalizaZyskuTests
    {
        [Fact]
        public void Przelicz_zglasza_zmiane_wierszy_i_serii_wykresu()
        {
            using var baza = new BazaProgramu();
            var vm = new AnalizaZyskuViewModel();
            var zmiany = new List<string>();
            vm.PropertyChanged += (s, e) => zmiany.Add(e.PropertyName);

            vm.CalculateCommand.Execute(null);

            Assert.Contains(nameof(vm.Wiersze), zmiany);
            Assert.Contains(nameof(vm.SeriePunktow), zmiany);
            Assert.Equal(12, vm.SeriePunktow[0].Points.Count);
        }
    }
}
