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
    /// Kontrahenci z listy firm: dodanie w edytorze (pusta nazwa odrzucona), grupa, kontakt,
    /// zmiana i usunięcie — modele widoków jak w programie.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class KontrahenciTests : IDisposable
    {
        private readonly ProgramTestowy program = new ProgramTestowy(new Dictionary<string, Func<object>>
        {
            ["KotrahentView"] = () => KotrahentViewModel.Create(),
            ["KotrahentKontaktView"] = () => KotrahentKontaktViewModel.Create()
        });

        public void Dispose() => program.Dispose();

        [Fact]
        public void Dodanie_z_grupa_i_kontaktem_zmiana_i_usuniecie_kontrahenta()
        {
            int grupa;
            using (var ctx = program.Kontekst())
            {
                var g = new KotrahentGrupa { Name = "Hurtownie" };
                ctx.GrupyKotrahentow.Add(g);
                ctx.SaveChanges();
                grupa = g.KotrahentGrupaID;
            }
            var lista = program.Przygotuj(KotrahentCollectionViewModel.Create());
            Assert.Contains("Hurtownie", lista.FiltersGroups);

            lista.New();
            var edytor = program.Dokumenty.Ostatni<KotrahentViewModel>();
            Assert.False(edytor.CanSave());
            edytor.Save();
            Assert.Equal("Proszę podać nazwę kontrahenta.", program.Komunikaty.Pokazane.Last());
            using (var ctx = program.Kontekst())
                Assert.Empty(ctx.Kotrahenci);

            edytor.Entity.Name = "Alfa Sp. z o.o.";
            edytor.Entity.City = "Warszawa";
            edytor.Entity.KotrahentGrupaID = edytor.LookUpGrupyKotrahentow.Entities.Single().KotrahentGrupaID;
            edytor.Save();
            Assert.False(edytor.IsNew());

            // Kontakt z kontrahentem z zakładki kontaktów edytora.
            edytor.KotrahentKontaktyDetails.New();
            var kontakt = program.Dokumenty.Ostatni<KotrahentKontaktViewModel>();
            kontakt.Entity.OsobaKontaktowaKlienta = "Jan Kowalski";
            kontakt.Save();

            edytor.Close();
            lista.Refresh();
            var alfa = lista.Entities.Single();
            Assert.Equal(grupa, alfa.KotrahentGrupaID);

            lista.Edit(alfa);
            var zmiana = program.Dokumenty.Ostatni<KotrahentViewModel>();
            zmiana.Entity.City = "Kraków";
            zmiana.Save();
            using (var ctx = program.Kontekst())
            {
                var zapisany = ctx.Kotrahenci.Single();
                Assert.Equal("Kraków", zapisany.City);
                Assert.Equal("Hurtownie", zapisany.KotrahentGrupa.Name);
                Assert.Equal("Jan Kowalski", ctx.KotrahentKontakty.Single(x => x.KotrahentID == zapisany.KotrahentID).OsobaKontaktowaKlienta);
            }

            zmiana.Delete();
            using (var ctx = program.Kontekst())
                Assert.Empty(ctx.Kotrahenci);
        }
    }
}
