/*
 * Tests two desktop view models against a temporary program database and test settings. The first
 * is the taxpayer view model's company profile list, whose names, locations and statuses are kept
 * as parallel semicolon-separated settings. The second is the set of setup wizard steps, whose
 * documentType values are sent over the default Messenger to the main window view model. Both
 * fixtures are created for each test and disposed in reverse order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Backend.Tests.Integrations;
using Backend.Tests.Start;
using Backend.Tests.Vat;
using Desktop2.ViewModels;
using DevExpress.Mvvm;
using Xunit;

namespace Backend.Tests.ImportExport
{
    /// <summary>
    /// Profile firm (lista profili w danych podatnika) i kroki kreatora konfiguracji.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class ProfileIKreatorTests : IDisposable
    {
        /// <summary>
        /// Created before the settings fixture; its constructor points the program's default
        /// database at a fresh temporary file.
        /// </summary>
        private readonly BazaProgramu baza = new BazaProgramu();
        private readonly UstawieniaTestowe ustawienia = new UstawieniaTestowe { ZapisywanePrzezProgram = true };

        /// <summary>
        /// Settings are released before the database, the reverse of the field initialisation
        /// order.
        /// </summary>
        public void Dispose()
        {
            ustawienia.Dispose();
            baza.Dispose();
        }

        /// <summary>
        /// Registers the given KomunikatyVat as a service, so any message the view model shows is
        /// recorded in its Pokazane list and can be counted.
        /// </summary>
        private PodatnikViewModel DanePodatnika(KomunikatyVat komunikaty)
        {
            var vm = PodatnikViewModel.Create();
            ((ISupportServices)vm).ServiceContainer.RegisterService(komunikaty);
            return vm;
        }

        [Fact]
        public void Profile_firm_dodanie_i_usuniecie_a_aktywnego_nie_mozna_usunac()
        {
            // Seeds one existing profile. Each of the three settings holds one entry per profile,
            // in the same order, and this profile is marked active.
            ustawienia.Ustaw("ProfilesNazwy", "Firma Nowak").Ustaw("ProfilesLokalizacje", "C:\\Dane\\Nowak").Ustaw("ProfilesStatusy", "aktywny");
            var komunikaty = new KomunikatyVat();
            var vm = DanePodatnika(komunikaty);

            vm.ProfileNewNazwa = "Firma";
            vm.AddNewProfile();
            vm.ProfileNewNazwa = "Sklep";
            vm.AddNewProfile();
            // New profiles are appended after the seeded one, in the order they were added.
            Assert.Equal(new[] { "Firma Nowak", "Firma", "Sklep" }, vm.Profiles.Select(p => p.Nazwa));
            // A newly added profile starts inactive, so only the seeded profile is active.
            Assert.Equal("nieaktywny", vm.Profiles[1].Status);

            // Aktywnego profilu nie można usunąć.
            vm.SelectedProfile = vm.Profiles[0];
            // The delete is refused: exactly one message is shown and all three profiles remain.
            vm.DeleteProfile();
            Assert.Single(komunikaty.Pokazane);
            Assert.Equal(3, vm.Profiles.Count);

            // Usuwany jest dokładnie wskazany profil, także gdy jego nazwa zaczyna nazwę innego.
            vm.SelectedProfile = vm.Profiles[1];
            vm.DeleteProfile();
            Assert.Equal(new[] { "Firma Nowak", "Sklep" }, vm.Profiles.Select(p => p.Nazwa));
            // After the delete, each setting still has one entry per remaining profile, in list
            // order. The profile added in this test was stored with the location text
            // 'lokalizacja'.
            Assert.Equal("C:\\Dane\\Nowak;lokalizacja", Desktop2.Properties.Settings.Default.ProfilesLokalizacje);
            Assert.Equal("aktywny;nieaktywny", Desktop2.Properties.Settings.Default.ProfilesStatusy);
        }

        [Fact]
        public void Kroki_kreatora_otwieraja_swoje_ekrany_w_glownym_oknie()
        {
            // SelectedModule on this view model, read after each send, shows which screen the step
            // opened.
            var glowny = FakturaDBContextViewModel.Create();
            var ekrany = new Dictionary<string, string>();

            // Odpowiedź "Tak" w kroku wysyła do głównego okna komunikat z documentType kroku
            // (kroki Podatnik i Kopia otwierają swoje okna same).
            foreach (var krok in KreatorData.GetKreatory().Where(k => k.documentType != null && k.documentType != "ShowPodatnik" && k.documentType != "ShowKopia"))
            {
                // The message text is the same for every step, and only the token (the step's
                // documentType) changes. So the different modules expected below show that the
                // main window picks the screen by token.
                Messenger.Default.Send<string>("KotrahentGrupaCollectionView", krok.documentType);
                // A step that selects no module records null, which makes the dictionary
                // comparison fail.
                ekrany[krok.Krok] = glowny.SelectedModule?.DocumentType;
            }

            // Dictionary equality requires exactly these six step labels, each mapped to its
            // screen, with no other steps present.
            Assert.Equal(new Dictionary<string, string>
            {
                ["Krok 1 z 9"] = "NumeracjaCollectionView",
                ["Krok 2 z 9"] = "WygladDokumentuView",
                ["Krok 5 z 9"] = "JednostkaMiaryCollectionView",
                ["Krok 6 z 9"] = "KontoBankoweCollectionView",
                ["Krok 7 z 9"] = "FormaPlatnosciCollectionView",
                ["Krok 8 z 9"] = "UzytkownikCollectionView",
            }, ekrany);
        }
    }
}
