/*
 * Checks that NewsService reads news from the address in Settings.AktualnosciUrl. Entries with an
 * empty title are dropped, a missing description becomes an empty string, and an unreachable
 * server yields an empty list rather than an exception.
 */
using System.Linq;
using Desktop2;
using Desktop2.Properties;
using UpdateServer;
using Xunit;

namespace Backend.Tests.ImportExport
{
    public class AktualnosciTests
    {
        [Fact]
        public void Aktualnosci_SaCzytaneZSerwera_BezTytuluPominiete()
        {
            using var serwer = new SerwerAktualizacji();
            serwer.UstawAktualnosci(new[]
            {
                new Aktualnosc { Tytul = "Nowa wersja programu", Data = "2025-03-01", Opis = "Obsługa KSeF", Url = "https://example.org/a" },
                new Aktualnosc { Tytul = "", Data = "2025-03-02", Opis = "bez tytułu" },
                new Aktualnosc { Tytul = "Zmiana stawek", Data = "2025-03-03" }
            });
            Settings.Default.AktualnosciUrl = serwer.AdresAktualnosci;

            var lista = new NewsService().FetchNews();

            Assert.Equal(new[] { "Nowa wersja programu", "Zmiana stawek" }, lista.Select(x => x.Title));
            Assert.Equal("Obsługa KSeF", lista[0].Description);
            Assert.Equal("https://example.org/a", lista[0].Url);
            // The third entry was published without Opis, and it comes back as an empty
            // description.
            Assert.Equal("", lista[1].Description);
        }

        [Fact]
        public void Aktualnosci_SerwerNiedostepny_PustaLista()
        {
            string adres;
            // The server is disposed before the fetch, so its address no longer answers.
            using (var serwer = new SerwerAktualizacji())
                adres = serwer.AdresAktualnosci;
            Settings.Default.AktualnosciUrl = adres;

            Assert.Empty(new NewsService().FetchNews());
        }
    }
}
