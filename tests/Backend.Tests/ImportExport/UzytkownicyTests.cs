/*
 * Checks login and permission rules through SesjaUzytkownika, whose session state is static and
 * shared by all tests. Each test gets a fresh database, and Dispose switches the session back to
 * no-login mode before removing the database, so no logged-in user leaks into later tests in the
 * collection. Users are created either directly in the context or through
 * UzytkownikViewModel.Save. The tests then check password login, per-group and per-module rights,
 * the administrator profile given to the first user, protection of the last administrator, and the
 * profile a second user receives.
 */
using System;
using System.Linq;
using Backend.Tests.Start;
using Backend.Tests.Vat;
using Desktop2.Helpers;
using Desktop2.ViewModels;
using DevExpress.Mvvm;
using FakturaData;
using Xunit;

namespace Backend.Tests.ImportExport
{
    /// <summary>
    /// Użytkownicy i profile uprawnień: logowanie, prawa do grup dokumentów, administrator.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class UzytkownicyTests : IDisposable
    {
        private readonly BazaProgramu baza = new BazaProgramu();

        public void Dispose()
        {
            SesjaUzytkownika.TrybBezLogowania();
            baza.Dispose();
        }

        /// <summary>Logowanie jak w oknie logowania: użytkownik po nazwie i sprawdzenie hasła.</summary>
        private static Uzytkownik Zaloguj(string nazwa, string haslo)
        {
            // Looks up the user by exact name. An unknown name or a failed password check returns
            // null without touching the session, so whoever was logged in before stays logged in.
            Uzytkownik u;
            using (var db = new FakturaDBContext())
                u = db.Uzytkownicy.FirstOrDefault(x => x.Name == nazwa);
            if (u == null || !PasswordHasher.Zweryfikuj(haslo, u.Password))
                return null;
            SesjaUzytkownika.Zaloguj(u);
            return u;
        }

        [Fact]
        public void Uzytkownik_bez_prawa_nie_wystawia_i_nie_usuwa_dokumentow_grupy_a_administrator_moze_wszystko()
        {
            using (var ctx = new FakturaDBContext())
            {
                // Profil jak zapisany w oknie profili: moduły i grupy dokumentów z flagami.
                var sprzedawca = new FakturaData.Profil { Name = "Sprzedawca", Moduly = new System.Collections.Generic.List<ProfilModul>
                {
                    new ProfilModul { Modul = ModulAplikacji.Faktury, Dozwolony = true },
                    new ProfilModul { Modul = ModulAplikacji.Magazyn, Dozwolony = false },
                } };
                // Faktury allows editing only, Paragon allows everything, and the Magazyn module
                // is explicitly denied. Zakupy has no entry at all.
                ctx.Profile.Add(sprzedawca);
                ctx.ProfilGrupyDokumentow.Add(new ProfilGrupaDokumentu { Profil = sprzedawca, Grupa = GrupaDokumentow.Faktury, Wystawianie = false, Edycja = true, Usuwanie = false });
                ctx.ProfilGrupyDokumentow.Add(new ProfilGrupaDokumentu { Profil = sprzedawca, Grupa = GrupaDokumentow.Paragon, Wystawianie = true, Edycja = true, Usuwanie = true });
                ctx.Uzytkownicy.Add(new Uzytkownik { Name = "anna", Password = "Tajne1", Profil = sprzedawca });
                // The admin user gets the seeded profile flagged CzyAdministrator; Single requires
                // exactly one such profile to exist.
                ctx.Uzytkownicy.Add(new Uzytkownik { Name = "admin", Password = "Adm!n", Profil = ctx.Profile.Single(p => p.CzyAdministrator) });
                ctx.SaveChanges();
            }

            // The password check is case sensitive: 'tajne1' fails and 'Tajne1' succeeds.
            Assert.Null(Zaloguj("anna", "tajne1"));
            Assert.NotNull(Zaloguj("anna", "Tajne1"));
            Assert.False(SesjaUzytkownika.CzyAdministrator);
            // The global isAdmin flag must agree with the session after a non-admin login.
            Assert.False(FakturaData.GlobalVar.isAdmin);
            // The only profile entry denying issue is Faktury, so this false result ties
            // FVSprzedaz to that group, while Paragon is allowed by its own entry.
            Assert.False(SesjaUzytkownika.MoznaWystawic(TypyDokumentowEnum.FVSprzedaz));
            Assert.False(SesjaUzytkownika.MoznaUsunac(GrupaDokumentow.Faktury));
            Assert.True(SesjaUzytkownika.MoznaEdytowac(GrupaDokumentow.Faktury));
            Assert.True(SesjaUzytkownika.MoznaWystawic(TypyDokumentowEnum.Paragon));
            // Grupa bez wpisu w profilu jest dozwolona.
            Assert.True(SesjaUzytkownika.MoznaUsunac(GrupaDokumentow.Zakupy));
            Assert.True(SesjaUzytkownika.MaDostepDoModulu(ModulAplikacji.Faktury));
            Assert.False(SesjaUzytkownika.MaDostepDoModulu(ModulAplikacji.Magazyn));

            // Logging in as admin replaces the session user. Rights then hold even for the group
            // and module the other profile denied.
            Assert.NotNull(Zaloguj("admin", "Adm!n"));
            Assert.True(SesjaUzytkownika.CzyAdministrator);
            Assert.True(SesjaUzytkownika.MoznaWystawic(GrupaDokumentow.Faktury));
            Assert.True(SesjaUzytkownika.MoznaUsunac(GrupaDokumentow.Faktury));
            Assert.True(SesjaUzytkownika.MaDostepDoModulu(ModulAplikacji.Magazyn));

            // Reset hasła administratora wymaga kodu serwisowego producenta; program nie przyjmuje żadnego.
            Assert.False(KodSerwisowy.Zweryfikuj("1234-5678"));
        }

        [Fact]
        public void Pierwszy_uzytkownik_dostaje_profil_administratora_a_ostatniego_administratora_nie_mozna_usunac()
        {
            var komunikaty = new KomunikatyVat();
            var edytor = UzytkownikViewModel.Create(baza.Fabryka());
            ((ISupportServices)edytor).ServiceContainer.RegisterService(komunikaty);
            ((ISupportParameter)edytor).Parameter = (Action<Uzytkownik>)(u => { u.Name = "szef"; u.Password = "x"; });
            // The parameter is an action that fills the new user's name and password before Save.
            // On an empty user table, the saved user ends up with the administrator profile.
            edytor.Save();

            int adminId;
            using (var ctx = new FakturaDBContext())
            {
                var szef = ctx.Uzytkownicy.Single(u => u.Name == "szef");
                Assert.True(ctx.Profile.Single(p => p.ProfilID == szef.ProfilID).CzyAdministrator);
                adminId = szef.UzytkownikID;
                // A second user is added directly, with no profile set, as a deletable
                // counterpart.
                ctx.Uzytkownicy.Add(new Uzytkownik { Name = "kasjer" });
                ctx.SaveChanges();
            }

            var lista = UzytkownikCollectionViewModel.Create(baza.Fabryka());
            var admin = lista.Entities.Single(u => u.UzytkownikID == adminId);
            // CanDelete refuses the only administrator but allows the other user.
            Assert.False(lista.CanDelete(admin));
            Assert.True(lista.CanDelete(lista.Entities.Single(u => u.Name == "kasjer")));
            // The profile list offered by the user list includes the administrator profile, and
            // that profile is also marked as a system profile.
            Assert.Contains(lista.ProfileLista, p => p.CzyAdministrator && p.CzySystemowy);
        }

        [Fact]
        public void Drugi_uzytkownik_dostaje_profil_Pracownik_wystawia_dokumenty_bez_konfiguracji()
        {
            // Both users are saved through the editor in this order, so kasjer is the second user.
            foreach (var (nazwa, haslo) in new[] { ("szef", "Szef1"), ("kasjer", "Kasa1") })
            {
                var edytor = UzytkownikViewModel.Create(baza.Fabryka());
                ((ISupportServices)edytor).ServiceContainer.RegisterService(new KomunikatyVat());
                ((ISupportParameter)edytor).Parameter = (Action<Uzytkownik>)(u => { u.Name = nazwa; u.Password = haslo; });
                edytor.Save();
            }

            // A non-admin second user can issue sales invoices although no profile was configured
            // for them.
            Assert.NotNull(Zaloguj("kasjer", "Kasa1"));
            Assert.False(SesjaUzytkownika.CzyAdministrator);
            Assert.True(SesjaUzytkownika.MoznaWystawic(TypyDokumentowEnum.FVSprzedaz));
            // The Konfiguracja navigation entry stays hidden for this non-admin session.
            Assert.True(FakturaDBContextViewModel.Create().Modules.Single(m => m.DocumentType == "NAV:Konfiguracja").UkryjWNawigacji);
        }
    }
}
