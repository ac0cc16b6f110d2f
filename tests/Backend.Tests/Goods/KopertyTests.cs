/*
 * Checks that contractors chosen on the company list reach the envelope and postal-receipt models,
 * and what the postal receipt prints for them. The constructor seeds three contractors in a fresh
 * database for each test. One test selects them on the company list and calls DrukujKoperty; the
 * other sends SelectKotrahenciMessage itself. Dispose clears the static Wybrane fields on both
 * receiving models, so the next test in the shared collection does not start with this test's
 * selection.
 */
using System;
using System.Linq;
using Backend.Tests.Start;
using Desktop2.Reports;
using Desktop2.ViewModels;
using FakturaData;
using Xunit;

namespace Backend.Tests.Goods
{
    /// <summary>
    /// Koperty i druczki nadania: zaznaczeni na liście firm kontrahenci trafiają do adresowania kopert
    /// (DrukujKoperty → SelectKotrahenciMessage); bez adresatów drukowanie prosi o zaznaczenie.
    /// Sam wydruk koperty (KopertaReport) buduje czcionki System.Drawing, których na Linuksie nie ma.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class KopertyTests : IDisposable
    {
        private readonly ProgramTestowy program = new ProgramTestowy();

        public KopertyTests()
        {
            using var ctx = program.Kontekst();
            // Each contractor gets the id of the first price level the new database already holds.
            int poziom = ctx.PoziomyCenowe.First().PoziomCenowyID;
            ctx.Kotrahenci.Add(new Kotrahent { Name = "Alfa", City = "Warszawa", PoziomCenowyID = poziom });
            // Only Beta has a postal code, which the receipt test expects on the line "30-002
            // Kraków".
            ctx.Kotrahenci.Add(new Kotrahent { Name = "Beta", Code = "30-002", City = "Kraków", PoziomCenowyID = poziom });
            ctx.Kotrahenci.Add(new Kotrahent { Name = "Gamma", City = "Gdańsk", PoziomCenowyID = poziom });
            ctx.SaveChanges();
        }

        public void Dispose()
        {
            AdresowanieKopertViewModel.Wybrane = null;
            DruczekNadaniaViewModel.Wybrane = null;
            program.Dispose();
        }

        [Fact]
        public void Zaznaczeni_na_liscie_firm_sa_adresatami_kopert()
        {
            // With nobody selected, printing from an envelope model shows the prompt to select
            // addressees.
            var pusta = program.Przygotuj(AdresowanieKopertViewModel.Create());
            pusta.Drukuj();
            Assert.Equal(Desktop2.Properties.Resources.AdresowanieKopert_ZaznaczAdresatow, program.Komunikaty.Pokazane.Last());

            var firmy = program.Przygotuj(KotrahentCollectionViewModel.Create());
            foreach (var k in firmy.Entities.Where(x => x.Name != "Beta"))
                firmy.SelectedEntities.Add(k);
            // Created before DrukujKoperty, so it is already registered when the message goes out.
            // All three contractors are listed, and only the two selected ones are marked.
            var koperty = program.Przygotuj(AdresowanieKopertViewModel.Create());
            firmy.DrukujKoperty();

            Assert.Equal(3, koperty.Entities.Count);
            Assert.Equal(new[] { "Alfa", "Gamma" }, koperty.SelectedEntities.Select(x => x.Name));
        }

        [Fact]
        public void Druczek_nadania_dla_kontrahentow_wybranych_na_liscie_z_uslugami()
        {
            var druczek = program.Przygotuj(DruczekNadaniaViewModel.Create());
            using (var ctx = program.Kontekst())
                DevExpress.Mvvm.Messenger.Default.Send(new SelectKotrahenciMessage(new System.Collections.ObjectModel.ObservableCollection<Kotrahent>(ctx.Kotrahenci.Where(x => x.Name != "Alfa").ToList())));
            Assert.Equal(3, druczek.Entities.Count);
            Assert.Equal(new[] { "Beta", "Gamma" }, druczek.SelectedEntities.Select(x => x.Name));
            druczek.Priorytet = true;
            druczek.SMS = "600100200";

            // Raport jak w DruczekNadaniaViewModel.Drukuj (podgląd wydruku to okno WPF).
            var raport = new DruczekNadaniaReport();
            ((DevExpress.DataAccess.ObjectBinding.ObjectDataSource)raport.DataSource).DataSource = druczek;
            raport.CreateDocument();

            // There is one page per selected contractor. Beta's page carries its code and city,
            // followed by the priority and SMS lines set above.
            Assert.Equal(2, raport.Pages.Count);
            Assert.Equal(new[] { "POTWIERDZENIE NADANIA", "Adresat: Beta", "30-002 Kraków", "Przesyłka priorytetowa", "Powiadomienie SMS: 600100200" },
                raport.Pages[0].Lines);
            Assert.Equal("Adresat: Gamma", raport.Pages[1].Lines[1]);
        }
    }
}
