/*
 * Checks the document list as the program builds it: category switches, criteria search and order
 * status changes. The constructor sets the year time filter and the sales category, then seeds
 * four documents of three types for two contractors. Each test builds a fresh list with Lista(),
 * which shares one KomunikatyVat to record shown messages. Dispose reloads the settings and
 * releases the database.
 */
using System;
using System.Linq;
using Backend.Tests.Start;
using Backend.Tests.Vat;
using Desktop2;
using Desktop2.ViewModels;
using DevExpress.Mvvm;
using FakturaData;
using Xunit;

namespace Backend.Tests.Documents
{
    /// <summary>
    /// Lista dokumentów (DokumentCollectionViewModel, jak tworzy ją program): kategorie
    /// sprzedaż/zakup/zamówienia, wyszukiwanie wg kryteriów i zmiana statusu zamówienia.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class ListaDokumentowTests : IDisposable
    {
        /// <summary>
        /// Every document added in the constructor lives here; tests read it back through new
        /// contexts to see what the list saved.
        /// </summary>
        private readonly BazaDokumentow baza = new BazaDokumentow();
        /// <summary>
        /// Holds the shared default settings instance, so changes made here are visible to the list
        /// and are undone by Reload in Dispose.
        /// </summary>
        private readonly Desktop2.Properties.Settings ustawienia = Desktop2.Properties.Settings.Default;
        /// <summary>
        /// Records messages the list shows, so a test can assert on them after an action.
        /// </summary>
        private readonly KomunikatyVat komunikaty = new KomunikatyVat();

        public ListaDokumentowTests()
        {
            // Lista pokazuje dokumenty zarejestrowane w bieżącym roku.
            ustawienia.FilterTime = Desktop2.Properties.Resources.DokumentCollection_Time_Year;
            // The list starts in the category held by this static field, so it is set before any
            // list is created.
            Desktop2.GlobalVar.KategoriaDok = KategorieDokumentowEnum.DokumentySprzedazowe;
            // The context is disposed when the constructor ends, after the single SaveChanges
            // below.
            using var ctx = baza.Kontekst();
            int poziom = ctx.PoziomyCenowe.First().PoziomCenowyID;
            var alfa = new Kotrahent { Name = "Alfa Sp. z o.o.", NIP = "5250001009", PoziomCenowyID = poziom };
            var beta = new Kotrahent { Name = "Beta SA", NIP = "7740001454", PoziomCenowyID = poziom };
            // Two sales invoices, one purchase invoice and one customer order; both contractors
            // are added once and shared by reference between their documents.
            Dodaj(ctx, TypyDokumentowEnum.FVSprzedaz, "FV 1/2026", alfa, 123m);
            Dodaj(ctx, TypyDokumentowEnum.FVSprzedaz, "FV 2/2026", beta, 246m);
            Dodaj(ctx, TypyDokumentowEnum.FVZakup, "FZ 15/2026", alfa, 61.5m);
            Dodaj(ctx, TypyDokumentowEnum.ZamowienieOdKlienta, "ZO 1/2026", beta, 100m);
            ctx.SaveChanges();
        }

        /// <summary>
        /// Only adds to the context, it does not save; the caller saves all documents at once.
        /// </summary>
        private static void Dodaj(FakturaDBContext ctx, TypyDokumentowEnum typ, string numer, Kotrahent k, decimal brutto)
        {
            ctx.Dokumenty.Add(new Dokument
            {
                NumerDokumentu = numer,
                TypDokumentuID = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == typ).TypDokumentuID,
                Kotrahent = k,
                DataWystawienia = DateTime.Today,
                DataRejestracji = DateTime.Now,
                WartoscBrutto = brutto,
                Pozostalo = brutto
            });
        }

        public void Dispose()
        {
            // Reload replaces in-memory setting values with the stored ones, which undoes the
            // FilterTime change.
            ustawienia.Reload();
            baza.Dispose();
        }

        private DokumentCollectionViewModel Lista()
        {
            // A new list per call, so every test starts from the constructor's category and
            // filter.
            var lista = DokumentCollectionViewModel.Create(baza);
            ((ISupportServices)lista).ServiceContainer.RegisterService(komunikaty);
            return lista;
        }

        [Fact]
        public void Kategorie_i_wyszukiwanie_wg_odbiorcy_zawezaja_liste()
        {
            var lista = Lista();
            // Sorted because the list order is not part of what is checked.
            Assert.Equal(new[] { "FV 1/2026", "FV 2/2026" }, lista.Entities.Select(x => x.NumerDokumentu).OrderBy(x => x));

            // The category command alone is followed by FiltryChangeCommand before asserting, so
            // the list is reloaded for the purchase category.
            lista.ZakupCheckCommand.Execute(null);
            lista.FiltryChangeCommand.Execute(null);
            Assert.Equal(new[] { "FZ 15/2026" }, lista.Entities.Select(x => x.NumerDokumentu));

            lista.SprzedazCheckCommand.Execute(null);
            // The search applies within the sales category: of the two sales invoices, only the
            // one for Alfa remains.
            lista.ZastosujFiltrWyszukiwania(new WyszukiwarkaDokViewModel { WgNazwyOdbiorcy = true, NazwaFirmyOdbiorca = "Alfa" });
            Assert.Equal(new[] { "FV 1/2026" }, lista.Entities.Select(x => x.NumerDokumentu));

            // The number text "2/2026" matches only FV 2/2026 among the sales invoices.
            lista.ZastosujFiltrWyszukiwania(new WyszukiwarkaDokViewModel { WgNumeruDokumentu = true, NumerDokumentu = "2/2026" });
            Assert.Equal(new[] { "FV 2/2026" }, lista.Entities.Select(x => x.NumerDokumentu));
        }

        [Fact]
        public void Status_zamowienia_zmieniony_z_listy()
        {
            var lista = Lista();
            lista.ZamowieniaCheckCommand.Execute(null);
            lista.FiltryChangeCommand.Execute(null);
            // Single fails unless the order category holds exactly one document.
            lista.SelectedEntity = lista.Entities.Single();
            Assert.Equal("ZO 1/2026", lista.SelectedEntity.NumerDokumentu);

            // With the argument "3" the order's stored status becomes 2, and the list shows its
            // status-change message.
            lista.ZmienStatusZamowienia("3");

            using (var ctx = baza.Kontekst())
                Assert.Equal(2, ctx.Dokumenty.Single(x => x.NumerDokumentu == "ZO 1/2026").StatusZamowienia);
            Assert.Contains(Desktop2.Properties.Resources.DokumentCollection_ZmianaStatusuZamowienia, komunikaty.Pokazane);

            // Faktura nie jest zamówieniem: jej status się nie zmienia.
            lista.SprzedazCheckCommand.Execute(null);
            lista.FiltryChangeCommand.Execute(null);
            // An invoice is selected, so the same call must leave every FV document's status at 0.
            lista.SelectedEntity = lista.Entities.First();
            lista.ZmienStatusZamowienia("3");
            using (var ctx = baza.Kontekst())
                Assert.All(ctx.Dokumenty.Where(x => x.NumerDokumentu.StartsWith("FV")), d => Assert.Equal(0, d.StatusZamowienia));
        }
    }
}
