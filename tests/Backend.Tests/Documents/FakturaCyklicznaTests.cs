/*
 * Exercises issuing overdue invoices from a recurring-invoice template, through both the template
 * list view model and the template editor, against a test document database. Each test seeds one
 * template with DodajWzorzec and runs the Wystaw command. It then reads Dokumenty and Numeracje
 * back through a fresh context to check counts, numbers, dates, issuer and amounts. Running the
 * command twice checks that periods already issued are not issued again. The class belongs to the
 * StanGlobalny collection, so it does not run in parallel with other classes in that collection.
 */
using System;
using System.Linq;
using Backend.Tests.Start;
using Desktop2.ViewModels;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace Backend.Tests.Documents
{
    /// <summary>
    /// Faktura cykliczna: z listy wzorców wystawiane są zaległe faktury, jedna na każdego
    /// kontrahenta wzorca i każdy okres, z pozycjami wzorca i kolejnymi numerami.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class FakturaCyklicznaTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a class instance for each test, so every test gets a fresh BazaDokumentow,
        /// which Dispose releases.
        /// </summary>
        private readonly BazaDokumentow baza = new BazaDokumentow();

        public void Dispose() => baza.Dispose();

        /// <summary>Wzorzec miesięczny od 10.01.2025 do 10.03.2025 dla dwóch najemców, jedna pozycja 1000 + 23% VAT.</summary>
        private int DodajWzorzec(OdbiorcaDokumentu wystawca = null)
        {
            using (var ctx = baza.Kontekst())
            {
                ctx.Podatnicy.Add(new Podatnik { Name = "Sprzedawca Sp. z o.o.", NIP = "5250001009" });
                // Leaves the FV type with exactly one numbering row, which the first test reads
                // back with Single to check the counter.
                ctx.Numeracje.RemoveRange(ctx.Numeracje); // w miejsce domyślnej numeracji NR/ROK
                var fv = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz);
                // The counter starts at 1, and the format puts number, symbol and year in that
                // order, so invoices issued in 2025 are numbered 1/FV/2025, 2/FV/2025 and so on.
                ctx.Numeracje.Add(new Numeracja { TypDokumentu = fv, NumeracjaOD = 1, TypNumeracji = new TypNumeracji { Name = "roczna", Format = "NR/SYMBOL/ROK" } });
                int poziom = ctx.PoziomyCenowe.First().PoziomCenowyID;
                // DataWystawieniaOD and DataWystawieniaDO bound the issue dates.
                // DataDostawyOffsetDni = 2 makes each invoice's DataZakonczenia two days after its
                // DataWystawienia.
                var wzorzec = new FakturaCykliczna
                {
                    TypDokumentu = fv,
                    DataWystawieniaOD = new DateTime(2025, 1, 10),
                    DataWystawieniaDO = new DateTime(2025, 3, 10),
                    DataDostawyOffsetDni = 2,
                    Interwal = new Interwal { Name = "co miesiąc", IloscDni = 1, TypInterwalu = TypInterwalu.miesiac },
                    FormaPlatnosciID = ctx.FormyPlatnosci.First().FormaPlatnosciID,
                };
                // Two contractors, so every period yields two invoices.
                wzorzec.Kotrahenci.Add(new Kotrahent { Name = "Najemca A", PoziomCenowyID = poziom });
                wzorzec.Kotrahenci.Add(new Kotrahent { Name = "Najemca B", PoziomCenowyID = poziom });
                // The single item is 1 × 1000 net plus 230 VAT, giving 1230 gross. Every issued
                // invoice is expected to carry and owe this amount.
                wzorzec.PozycjeDokumentu.Add(new PozycjaDokumentu
                {
                    NazwaPozycji = "Najem lokalu", Ilosc = 1, CenaNetto = 1000m, CenaBrutto = 1230m, WartoscNetto = 1000m, KwotaVAT = 230m, WartoscBrutto = 1230m,
                    JednostkaMiaryID = ctx.JednostkiMiary.First().JednostkaMiaryID,
                    StawkaVATID = ctx.StawkiVAT.First().StawkaVATID,
                });
                // Null by default. The tests that pass an OdbiorcaDokumentu check that its Name
                // becomes the issuer of each invoice.
                wzorzec.OdbiorcaDokumentu = wystawca;
                ctx.FakturyCykliczne.Add(wzorzec);
                ctx.SaveChanges();
                // The id is assigned by SaveChanges; the editor test passes it to the view model
                // as its parameter.
                return wzorzec.FakturaCyklicznaID;
            }
        }

        [Fact]
        public void Wzorzec_miesieczny_wystawia_fakture_kazdemu_kontrahentowi_za_kazdy_okres()
        {
            DodajWzorzec();

            var lista = FakturaCyklicznaCollectionViewModel.Create(baza);
            // Only one template is seeded, so Entities.Single picks the template the command acts
            // on.
            lista.SelectedEntity = lista.Entities.Single();
            Assert.True(lista.WystawCommand.CanExecute(null));
            lista.WystawCommand.Execute(null);

            using (var ctx = baza.Kontekst())
            {
                var faktury = ctx.Dokumenty.Include(d => d.Kotrahent).Include(d => d.PozycjeDokumentu)
                    .OrderBy(d => d.NumerAsInt).ToList();
                // Two periods × two contractors = 4 invoices, dated 10.02 and 10.03. The start
                // date 10.01 itself yields none.
                Assert.Equal(4, faktury.Count);
                // Ordered by NumerAsInt, the numbers run from 1 to 4 in the NR/SYMBOL/ROK format
                // set by DodajWzorzec.
                Assert.Equal(new[] { "1/FV/2025", "2/FV/2025", "3/FV/2025", "4/FV/2025" }, faktury.Select(d => d.NumerDokumentu));
                Assert.Equal(new[] { new DateTime(2025, 2, 10), new DateTime(2025, 3, 10) }, faktury.Select(d => d.DataWystawienia).Distinct());
                // With the 2-day offset, an invoice issued on 10.02 ends on 12.02.
                Assert.All(faktury, d => Assert.Equal(d.DataWystawienia.AddDays(2), d.DataZakonczenia));
                Assert.Equal(new[] { "Najemca A", "Najemca B" }, faktury.Where(d => d.DataWystawienia.Month == 2).Select(d => d.Kotrahent.Name).OrderBy(n => n));
                Assert.All(faktury, d => Assert.Equal((1230m, "Najem lokalu"), (d.PozycjeDokumentu.Single().WartoscBrutto, d.PozycjeDokumentu.Single().NazwaPozycji)));
                // Nothing is paid, so Pozostalo equals the full 1230 gross.
                Assert.All(faktury, d => Assert.Equal(1230m, d.Pozostalo));
                // The counter has moved past the four numbers used, so the next invoice would get
                // 5.
                Assert.Equal(5, ctx.Numeracje.Single().NumeracjaOD);
            }
        }

        [Fact]
        public void Z_edytora_wzorca_wystawca_z_wzorca_i_ponowne_wystawienie_bez_duplikatow()
        {
            // The issuer has Name Jan and Nazwisko Kowalski; only the Name is expected in
            // WystawcaDokumentu.
            int id = DodajWzorzec(new OdbiorcaDokumentu { Name = "Jan", Nazwisko = "Kowalski" });

            // The template id is handed to the editor through ISupportParameter.
            var edytor = FakturaCyklicznaViewModel.Create(baza);
            ((DevExpress.Mvvm.ISupportParameter)edytor).Parameter = id;
            Assert.True(edytor.WystawCommand.CanExecute(null));
            edytor.WystawCommand.Execute(null);
            // A second run over the same periods must add nothing, so the count below stays 4.
            edytor.WystawCommand.Execute(null);

            using (var ctx = baza.Kontekst())
            {
                var faktury = ctx.Dokumenty.ToList();
                Assert.Equal(4, faktury.Count);
                Assert.All(faktury, d => Assert.Equal("Jan", d.WystawcaDokumentu));
                // Each invoice keeps a link back to its template through FakturaCyklicznaID.
                Assert.All(faktury, d => Assert.Equal(id, d.FakturaCyklicznaID));
            }
        }

        [Fact]
        public void Z_listy_wzorcow_wystawca_z_wzorca()
        {
            // Same issuer check as the editor test, but going through the list command.
            DodajWzorzec(new OdbiorcaDokumentu { Name = "Jan", Nazwisko = "Kowalski" });

            var lista = FakturaCyklicznaCollectionViewModel.Create(baza);
            lista.SelectedEntity = lista.Entities.Single();
            lista.WystawCommand.Execute(null);

            using (var ctx = baza.Kontekst())
            {
                var faktury = ctx.Dokumenty.ToList();
                Assert.Equal(4, faktury.Count);
                Assert.All(faktury, d => Assert.Equal("Jan", d.WystawcaDokumentu));
            }
        }

        [Fact]
        public void Wzorzec_codzienny_wystawiony_ponownie_nie_powtarza_ostatniego_dnia()
        {
            DodajWzorzec();
            using (var ctx = baza.Kontekst())
            {
                var wzorzec = ctx.FakturyCykliczne.Include(f => f.Interwal).Single();
                // Switched to a daily interval that starts two days ago and has no end date, so
                // issuing runs up to today.
                wzorzec.Interwal.TypInterwalu = TypInterwalu.dzien;
                wzorzec.DataWystawieniaOD = DateTime.Today.AddDays(-2);
                wzorzec.DataWystawieniaDO = null;
                ctx.SaveChanges();
            }

            var lista = FakturaCyklicznaCollectionViewModel.Create(baza);
            lista.SelectedEntity = lista.Entities.Single();
            lista.WystawCommand.Execute(null);
            // A second run on the same day must not repeat today's invoices.
            lista.WystawCommand.Execute(null);

            using (var ctx = baza.Kontekst())
            {
                // Od dnia początkowego do dziś, każdy dzień raz, dla obu najemców.
                var dni = ctx.Dokumenty.Select(d => d.DataWystawienia).ToList();
                // Three days (today−2, today−1, today) × two contractors = 6.
                Assert.Equal(6, dni.Count);
                Assert.Equal(new[] { DateTime.Today.AddDays(-2), DateTime.Today.AddDays(-1), DateTime.Today }, dni.Distinct().OrderBy(d => d));
            }
        }
    }
}
