using System;
using System.Linq;
using Backend.Tests.Start;
using Desktop2.ViewModels;
using FakturaData;
using Xunit;

namespace Backend.Tests.Goods
{
    /// <summary>
    /// Etykiety adresowe: zaznaczeni na liście firm kontrahenci (DrukujEtykiety → SelectKotrahenciMessage)
    /// trafiają na arkusz etykiet; miejsca przed „Zacznij od” zostają puste.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class EtykietyTests : IDisposable
    {
        private readonly ProgramTestowy program = new ProgramTestowy();

        public EtykietyTests()
        {
            using var ctx = program.Kontekst();
            int poziom = ctx.PoziomyCenowe.First().PoziomCenowyID;
            ctx.Kotrahenci.Add(new Kotrahent { Name = "Alfa", Adress = "Długa 1", Code = "00-001", City = "Warszawa", PoziomCenowyID = poziom });
            ctx.Kotrahenci.Add(new Kotrahent { Name = "Beta", Adress = "Krzywa 3", Code = "30-002", City = "Kraków", PoziomCenowyID = poziom });
            ctx.Kotrahenci.Add(new Kotrahent { Name = "Gamma", City = "Gdańsk", PoziomCenowyID = poziom });
            ctx.SaveChanges();
        }

        public void Dispose()
        {
            EtykietyViewModel.Wybrane = null;
            program.Dispose();
        }

        [Fact]
        public void Etykiety_zaznaczonych_firm_od_trzeciego_miejsca_arkusza()
        {
            var firmy = program.Przygotuj(KotrahentCollectionViewModel.Create());
            foreach (var k in firmy.Entities.Where(x => x.Name != "Gamma"))
                firmy.SelectedEntities.Add(k);
            var etykiety = program.Przygotuj(EtykietyViewModel.Create());
            firmy.DrukujEtykiety();
            Assert.Equal(3, etykiety.Entities.Count);
            Assert.Equal(new[] { "Alfa", "Beta" }, etykiety.SelectedEntities.Select(x => x.Name));
            etykiety.ZacznijOd = 3;

            // Raport, który Drukuj pokazuje w podglądzie (jego właścicielem jest okno główne WPF).
            var raport = etykiety.UtworzRaport();
            raport.CreateDocument();

            // Teksty etykiety w kolejności kontrolek panelu: kod i miasto, adres, nazwa; pusta etykieta daje " ".
            Assert.Equal(new[] { " ", " ", "00-001 Warszawa", "Długa 1", "Alfa", "30-002 Kraków", "Krzywa 3", "Beta" },
                raport.Pages.Single().Lines);
        }
    }
}
