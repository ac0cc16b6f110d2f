/*
 * Drives contractor handling through the view models the program uses: the company list opens
 * editors, and program.Dokumenty.Ostatni picks up the editor each command opened. Tests cover a
 * save refused for an empty name, group and contact, calendar appointments, the city found from a
 * postal code, editing and deleting, CSV and MDB imports, and NIP/REGON verification. Private
 * import members are reached by reflection, and MDB rows are built in memory by ListaFirm. Results
 * are checked through a fresh context from program.Kontekst.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Backend.Tests.Start;
using Desktop2.Importing;
using Desktop2.ViewModels;
using FakturaData;
using Xunit;

namespace Backend.Tests.Goods
{
    /// <summary>
    /// Kontrahenci z listy firm: dodanie w edytorze (pusta nazwa odrzucona), grupa, kontakt,
    /// spotkania z kalendarza, miejscowość z kodu pocztowego, zmiana i usunięcie — modele widoków
    /// jak w programie.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class KontrahenciTests : IDisposable
    {
        /// <summary>
        /// Factories for the contractor editor and for the contact editor opened from its contacts
        /// tab; tests find both again through program.Dokumenty.
        /// </summary>
        private readonly ProgramTestowy program = new ProgramTestowy(new Dictionary<string, Func<object>>
        {
            ["KotrahentView"] = () => KotrahentViewModel.Create(),
            ["KotrahentKontaktView"] = () => KotrahentKontaktViewModel.Create()
        });

        public void Dispose() => program.Dispose();

        [Fact]
        public void Dodanie_z_grupa_i_kontaktem_zmiana_i_usuniecie_kontrahenta()
        {
            // The group is stored before the list is created, so the list's group filters and the
            // editor's lookup already contain it.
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
            // CanSave is false with no name, but Save is called anyway to check that it shows the
            // message and writes nothing.
            Assert.False(edytor.CanSave());
            edytor.Save();
            Assert.Equal("Proszę podać nazwę kontrahenta.", program.Komunikaty.Pokazane.Last());
            using (var ctx = program.Kontekst())
                Assert.Empty(ctx.Kotrahenci);

            edytor.Entity.Name = "Alfa Sp. z o.o.";
            edytor.Entity.City = "Warszawa";
            // Single() relies on the lookup holding only the one seeded group.
            edytor.Entity.KotrahentGrupaID = edytor.LookUpGrupyKotrahentow.Entities.Single().KotrahentGrupaID;
            edytor.Save();
            Assert.False(edytor.IsNew());

            // Kontakt z kontrahentem z zakładki kontaktów edytora.
            edytor.KotrahentKontaktyDetails.New();
            var kontakt = program.Dokumenty.Ostatni<KotrahentKontaktViewModel>();
            kontakt.Entity.OsobaKontaktowaKlienta = "Jan Kowalski";
            kontakt.Save();

            // Closing the editor and refreshing the list makes Entities show the stored contractor
            // with the group key chosen from the lookup.
            edytor.Close();
            lista.Refresh();
            var alfa = lista.Entities.Single();
            Assert.Equal(grupa, alfa.KotrahentGrupaID);

            // Editing reopens the same contractor in a new editor; the save below must change the
            // city while keeping the group and the contact.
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

            // Deleting from the editor removes the contractor; only the contractors table is
            // checked afterwards.
            zmiana.Delete();
            using (var ctx = program.Kontekst())
                Assert.Empty(ctx.Kotrahenci);
        }

        [Fact]
        public void Spotkania_z_kalendarza_kontrahenta_zachowuja_temat_opis_i_czas()
        {
            var lista = program.Przygotuj(KotrahentCollectionViewModel.Create());
            lista.New();
            var edytor = program.Dokumenty.Ostatni<KotrahentViewModel>();
            edytor.Entity.Name = "Alfa Sp. z o.o.";
            edytor.Save();
            // Nine o'clock today, so the first appointment spans one hour and the second runs over
            // a whole day.
            var dzis = DateTime.Today.AddHours(9);
            // Dwa spotkania dodane w kalendarzu edytora (zdarzenie magazynu kalendarza).
            edytor.EntityChangedCommand.Execute(new List<object>
            {
                new Appointment { Subject = "Prezentacja oferty", Description = "Sala 2", Start = dzis, End = dzis.AddHours(1) },
                new Appointment { Subject = "Inwentaryzacja u klienta", Start = dzis.AddDays(1), End = dzis.AddDays(2), AllDay = true }
            });
            // The two appointments were handed as a List<object> to EntityChangedCommand; closing
            // with no further Save must still leave them stored, which reopening checks.
            edytor.Close();
            lista.Refresh();

            lista.Edit(lista.Entities.Single());
            // Ordered by Start because the stored order isn't part of what is checked.
            var spotkania = program.Dokumenty.Ostatni<KotrahentViewModel>().KotrahentAppointmentDetails.Entities.OrderBy(a => a.Start);
            // The second appointment had no Description, so null comes back, and its AllDay flag
            // is kept.
            Assert.Equal(new[] { ("Prezentacja oferty", "Sala 2", dzis, dzis.AddHours(1), false), ("Inwentaryzacja u klienta", (string)null, dzis.AddDays(1), dzis.AddDays(2), true) },
                spotkania.Select(a => (a.Subject, a.Description, a.Start, a.End, a.AllDay)));
        }

        [Fact]
        public void Kod_pocztowy_z_arkusza_programu_uzupelnia_miejscowosc()
        {
            var lista = program.Przygotuj(KotrahentCollectionViewModel.Create());
            lista.New();
            var edytor = program.Dokumenty.Ostatni<KotrahentViewModel>();
            // Both codes go through the same editor, so the second lookup must overwrite the city
            // set by the first.
            foreach (var (kod, miasto) in new[] { ("00-950", "Warszawa"), ("31-045", "Kraków") })
            {
                edytor.Entity.Code = kod;
                edytor.FindKodPocztowy();
                Assert.Equal(miasto, edytor.Entity.City);
            }
        }

        [Fact]
        public void Import_CSV_z_nowa_grupa_forma_i_terminem_zapisuje_kazda_firme_raz()
        {
            // A unique name in the temp folder, deleted in finally.
            string plik = Path.Combine(Path.GetTempPath(), "firmy-" + Guid.NewGuid().ToString("N") + ".csv");
            // Semicolon-separated header plus two rows that both name group Hurtownie, payment
            // form Barter and term 45.
            File.WriteAllText(plik, "nazwa;nip;grupa;formaplatnosci;termin\r\nAlfa;;Hurtownie;Barter;45\r\nBeta;;Hurtownie;Barter;45\r\n");
            try
            {
                // Ciąg dalszy importu CSV z listy firm po wyborze pliku w oknie Windows.
                var lista = program.Przygotuj(KotrahentCollectionViewModel.Create());
                // The private static default header list is read by reflection and passed to the
                // parser, so the file is parsed with the columns the list expects.
                var naglowki = (string[])typeof(KotrahentCollectionViewModel).GetField("ManualFirmDefaultHeaders", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                // ImportFirmRecords is private, so it is invoked by reflection with the parsed
                // records and a display file name; it returns the import report.
                var raport = (ManualImportReport)typeof(KotrahentCollectionViewModel).GetMethod("ImportFirmRecords", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(lista, new object[] { ManualImportParsers.ParseDelimitedFile(plik, naglowki), "firmy.csv" });

                Assert.Empty(raport.Errors);
                Assert.Equal(2, raport.ImportedCount);
                using var ctx = program.Kontekst();
                // Each firm appears once, ordered by name for a stable comparison.
                Assert.Equal(new[] { "Alfa", "Beta" }, ctx.Kotrahenci.OrderBy(x => x.Name).Select(x => x.Name));
                // Every imported firm must resolve its group, payment form and a term of 45 days
                // through navigation.
                Assert.All(ctx.Kotrahenci.ToList(), k => Assert.Equal(("Hurtownie", "Barter", 45), (k.KotrahentGrupa.Name, k.FormaPlatnosci.Name, k.TerminZaplaty.IloscDni)));
            }
            finally
            {
                File.Delete(plik);
            }
        }

        /// <summary>Tabela ListaFirm jak z Firmy.mdb starego programu: wiersze (nazwa firmy, forma płatności).</summary>
        private static System.Data.DataTable ListaFirm(params (string nazwa, string forma)[] firmy)
        {
            // Builds an in-memory table with the MDB column names; every column is text except the
            // bool zgoda_efaktura, and each row fills only the name, payment form and that flag,
            // leaving the rest DBNull.
            var tabela = new System.Data.DataTable("ListaFirm");
            foreach (var kolumna in new[] { "nazwa_firmy", "symbol", "grupa", "adres_firmy", "kod_firmy", "miejscowosc_firmy", "panstwo", "osoba_kontaktowa", "nip", "regon", "tel", "faks", "bank", "nr_rach", "email_firmy", "www_firmy", "kor_nazwisko", "kor_ulica", "kor_kod", "kor_miasto", "pesel", "dowod_seria", "dowod_data_wyd", "dowod_wyd_przez", "forma_platnosci" })
                tabela.Columns.Add(kolumna);
            tabela.Columns.Add("zgoda_efaktura", typeof(bool));
            foreach (var (nazwa, forma) in firmy)
            {
                var wiersz = tabela.NewRow();
                wiersz["nazwa_firmy"] = nazwa;
                wiersz["forma_platnosci"] = forma;
                wiersz["zgoda_efaktura"] = false;
                tabela.Rows.Add(wiersz);
            }
            return tabela;
        }

        [Fact]
        public void Import_mdb_dwie_firmy_z_nowa_forma_platnosci_tworza_jedna_forme()
        {
            // Both rows go through one unit of work with a single SaveChanges, so the second row
            // has to reuse the Barter form created for the first before anything is saved; only
            // one such form may end up stored.
            using (var uow = program.Fabryka.CreateUnitOfWork())
            {
                foreach (System.Data.DataRow wiersz in ListaFirm(("Alfa", "Barter"), ("Beta", "Barter")).Rows)
                    KotrahentCollectionViewModel.CreateKotrahent(uow, wiersz);
                uow.SaveChanges();
            }

            using var ctx = program.Kontekst();
            Assert.Single(ctx.FormyPlatnosci.Where(x => x.Name == "Barter"));
            Assert.All(ctx.Kotrahenci.ToList(), k => Assert.Equal("Barter", k.FormaPlatnosci.Name));
        }

        [Fact]
        public void Import_mdb_wiersz_bez_nazwy_nie_blokuje_zapisu_kolejnej_firmy()
        {
            // The first row has an empty name and an empty payment form.
            var tabela = ListaFirm(("", ""), ("Alfa", ""));
            using (var uow = program.Fabryka.CreateUnitOfWork())
            {
                // CreateKotrahent returns null for the nameless row, and the next row is still
                // created in the same unit of work.
                Assert.Null(KotrahentCollectionViewModel.CreateKotrahent(uow, tabela.Rows[0]));
                Assert.Equal("Alfa", KotrahentCollectionViewModel.CreateKotrahent(uow, tabela.Rows[1]).Name);
                uow.SaveChanges();
            }

            using var ctx = program.Kontekst();
            // Only Alfa is stored, so the skipped row left nothing behind that blocked
            // SaveChanges.
            Assert.Equal(new[] { "Alfa" }, ctx.Kotrahenci.Select(x => x.Name));
        }

        [Fact]
        public void NIP_z_reszta_10_odrzucony_REGON_z_reszta_10_i_cyfra_0_przyjety()
        {
            var ustawienia = Desktop2.Properties.Settings.Default;
            // The shared verification setting is switched on for this test and restored in
            // finally.
            bool weryfikacja = ustawienia.WeryfikacjaNIP;
            ustawienia.WeryfikacjaNIP = true;
            try
            {
                var lista = program.Przygotuj(KotrahentCollectionViewModel.Create());
                lista.New();
                var edytor = program.Dokumenty.Ostatni<KotrahentViewModel>();
                edytor.Entity.Name = "Alfa Sp. z o.o.";
                // With the NIP weights 6,5,7,2,3,4,5,6,7 the first nine digits of 1234567890 sum
                // to 230, remainder 10 mod 11, which matches no check digit.
                edytor.Entity.NIP = "1234567890";
                // REGON weights 8,9,2,3,4,5,6,7 give 142 for 12345616, remainder 10, which the
                // REGON rule turns into check digit 0, equal to the last digit.
                edytor.Entity.Regon = "123456160";
                edytor.Save();
                // The invalid NIP keeps the contractor unsaved and shows the resource message.
                Assert.True(edytor.IsNew());
                Assert.Equal(Desktop2.Properties.Resources.Kotrahent_NiepoprawnyNip, program.Komunikaty.Pokazane.Last());

                // 5260250274 gives 169 mod 11 = 4, equal to its last digit; the REGON is
                // unchanged, so a successful save shows it was accepted as well.
                edytor.Entity.NIP = "5260250274";
                edytor.Save();
                Assert.False(edytor.IsNew());
            }
            finally
            {
                ustawienia.WeryfikacjaNIP = weryfikacja;
            }
        }
    }
}
