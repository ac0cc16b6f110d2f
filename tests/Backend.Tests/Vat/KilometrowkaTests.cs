/*
 * Tests of the mileage log view models. Cars, trips and expenses are created through their view
 * models, with a shared KomunikatyVat collecting the messages shown to the user.
 * KiloCollectionViewModel then builds a yearly table with one row per month from the saved data.
 * The second test changes the database behind an open list and checks what Refresh recomputes and
 * which property changes it raises.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Desktop2.ViewModels;
using DevExpress.Mvvm;
using FakturaData;
using Xunit;

namespace Backend.Tests.Vat
{
    public class KilometrowkaTests
    {
        /// <summary>
        /// Registers the message sink as a service on the view model and passes ustaw as its
        /// Parameter, through which each test fills the new entity's fields before Save. Returning
        /// vm lets Create and setup fit in one expression.
        /// </summary>
        private static T Nowy<T, TEntity>(T vm, KomunikatyVat komunikaty, Action<TEntity> ustaw)
        {
            ((ISupportServices)vm).ServiceContainer.RegisterService(komunikaty);
            ((ISupportParameter)vm).Parameter = ustaw;
            return vm;
        }

        [Fact]
        public void Samochod_przejazdy_i_wydatki_daja_roczna_tabele_kilometrowki()
        {
            using var dane = new DaneVat();
            // All view models and the list read the same database through this factory, so the
            // list later sees what each Save wrote.
            var fabryka = new FabrykaVat(dane.Baza);
            var komunikaty = new KomunikatyVat();

            var samochod = Nowy<SamochodViewModel, Samochod>(SamochodViewModel.Create(fabryka), komunikaty,
                s => { s.Name = "Skoda Octavia"; s.NumerRejestracyjny = "WA 12345"; s.StawkaKilometrowki = 0.89m; });
            samochod.Save();
            Assert.False(samochod.IsNew());
            // The id assigned on save links the trips and expenses below to this car.
            int id = samochod.Entity.SamochodId;

            // Ten sam numer rejestracyjny (inna wielkość liter, spacje) nie zostaje zapisany.
            var drugi = Nowy<SamochodViewModel, Samochod>(SamochodViewModel.Create(fabryka), komunikaty,
                s => { s.Name = "Drugi"; s.NumerRejestracyjny = " wa 12345 "; });
            drugi.Save();
            Assert.True(drugi.IsNew());
            // The rejected duplicate is the only message shown so far.
            Assert.Single(komunikaty.Pokazane);

            foreach (var (data, km) in new[] { (new DateTime(2025, 1, 10), 100), (new DateTime(2025, 2, 3), 50) })
            {
                var przejazd = Nowy<PrzejazdViewModel, Przejazd>(PrzejazdViewModel.Create(fabryka), komunikaty,
                    p => { p.SamochodId = id; p.Data = data; p.Dystans = km; p.Stawka = 0.89m; p.Koszt = km * 0.89m; p.Cel = "Wizyta u klienta"; p.Trasa = "Warszawa - Radom"; });
                przejazd.Save();
                Assert.False(przejazd.IsNew());
            }
            var bezDystansu = Nowy<PrzejazdViewModel, Przejazd>(PrzejazdViewModel.Create(fabryka), komunikaty,
                p => { p.SamochodId = id; p.Stawka = 0.89m; p.Cel = "Poczta"; });
            // Without Dystans the trip is refused, stays new, and a message is shown.
            bezDystansu.Save();
            Assert.True(bezDystansu.IsNew());
            Assert.Equal("Dystans musi być większy od zera.", komunikaty.Pokazane.Last());

            foreach (var (data, kwota) in new[] { (new DateTime(2025, 1, 15), 50m), (new DateTime(2025, 2, 20), 200m) })
            {
                var wydatek = Nowy<KilometrowkaWydatekViewModel, KilometrowkaWydatek>(KilometrowkaWydatekViewModel.Create(fabryka), komunikaty,
                    w => { w.SamochodId = id; w.DataWydatku = data; w.KwotaWydatku = kwota; w.NazwaKosztu = "Paliwo"; });
                wydatek.Save();
                Assert.False(wydatek.IsNew());
            }
            var bezKwoty = Nowy<KilometrowkaWydatekViewModel, KilometrowkaWydatek>(KilometrowkaWydatekViewModel.Create(fabryka), komunikaty,
                w => { w.SamochodId = id; w.NazwaKosztu = "Myjnia"; });
            bezKwoty.Save();
            Assert.True(bezKwoty.IsNew());
            Assert.Equal("Kwota wydatku musi być większa od zera.", komunikaty.Pokazane.Last());

            using (var ctx = dane.Kontekst())
            {
                Assert.Equal(2, ctx.Przejazdy.Count(p => p.SamochodId == id));
                // Only the two valid expenses were stored: 50 + 200 = 250.
                Assert.Equal(250m, ctx.Wydatki.Where(w => w.SamochodId == id).ToList().Sum(w => w.KwotaWydatku));
            }

            // Tabela roku: koszty przejazdów księgowane najwyżej do wysokości poniesionych wydatków.
            var lista = KiloCollectionViewModel.Create(fabryka);
            Assert.Single(lista.Entities);
            // Selecting 2025 fills KilometryC with a row for each month, twelve in all.
            lista.WybranyRok = lista.Lata.Single(r => r.Liczba == 2025);
            var styczen = lista.KilometryC[0];
            var luty = lista.KilometryC[1];
            Assert.StartsWith("styczeń 2025", styczen.Miesiac);
            // In January, 100 km × 0.89 gives 89 of cost against 50 of expenses, so only 50 is
            // booked.
            Assert.Equal((100, 89m, 50m, 50m), (styczen.KM, styczen.Koszty, styczen.Wydatki, styczen.Ksiegowanie));
            // Niewykorzystany w styczniu limit (89 - 50) przechodzi na luty: razem zaksięgowane 133,50 = min(133,50; 250).
            Assert.Equal((150, 133.50m, 250m, 83.50m), (luty.NKM, luty.NKoszty, luty.NWydatki, luty.Ksiegowanie));
            Assert.Equal(12, lista.KilometryC.Count);
        }

        [Fact]
        public void Po_odswiezeniu_listy_widok_dostaje_nowe_lata_pojazdy_i_wybrany_rok()
        {
            using var dane = new DaneVat();
            using (var ctx = dane.Kontekst())
            {
                var samochod = new Samochod { Name = "Skoda Octavia", NumerRejestracyjny = "WA 12345" };
                // A single trip from 2020 puts 2020 on the list of years.
                samochod.Przejazdy.Add(new Przejazd { Data = new DateTime(2020, 5, 4), Dystans = 10, Cel = "Poczta" });
                ctx.Samochody.Add(samochod);
                ctx.SaveChanges();
            }
            var lista = KiloCollectionViewModel.Create(new FabrykaVat(dane.Baza));
            lista.WybranyRok = lista.Lata.Single(r => r.Liczba == 2020);
            var zmiany = new List<string>();
            ((INotifyPropertyChanged)lista).PropertyChanged += (s, e) => zmiany.Add(e.PropertyName);

            // Bez przejazdu z 2020 roku nie ma na liście lat; wybrany zostaje rok bieżący.
            using (var ctx = dane.Kontekst())
            {
                ctx.Przejazdy.RemoveRange(ctx.Przejazdy);
                ctx.SaveChanges();
            }
            // Refresh after the trips are deleted must rebuild the years, cars, selected year and
            // table, raising a change for each of them.
            lista.Refresh();
            // With no trip from 2020 left, the selection falls back to the current year.
            Assert.Equal(DateTime.Now.Year, lista.WybranyRok.Liczba);
            Assert.Contains(nameof(KiloCollectionViewModel.Lata), zmiany);
            Assert.Contains(nameof(KiloCollectionViewModel.WybranyRok), zmiany);
            Assert.Contains(nameof(KiloCollectionViewModel.SamochodyDoWyboru), zmiany);
            Assert.Contains(nameof(KiloCollectionViewModel.WybranySamochodFilter), zmiany);
            Assert.Contains(nameof(KiloCollectionViewModel.KilometryC), zmiany);
        }
    }
}
