using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Backend.Tests.Common
{
    /// <summary>
    /// Teksty Properties.Resources programu, które kod podaje jako filtr okna plików:
    /// FileDialog.Filter odrzuca tekst bez par „opis|wzorzec”.
    /// </summary>
    public sealed class ZasobyTests
    {
        [Fact]
        public void Filtry_okien_plikow_sa_parami_opis_wzorzec()
        {
            // Klucze, które kod podaje jako Filter okna otwierania plików (…_FiltrCsv, …Mdb).
            var filtry = Desktop2.Properties.Resources.ResourceManager
                .GetResourceSet(CultureInfo.InvariantCulture, true, true).Cast<DictionaryEntry>()
                .Where(e => Regex.IsMatch((string)e.Key, "_Filtr[A-Z][a-z]+$|Mdb$")).ToList();

            Assert.Equal(8, filtry.Count);
            Assert.All(filtry, e =>
            {
                var czesci = ((string)e.Value).Split('|');
                Assert.True(czesci.Length % 2 == 0 && czesci.All(c => c.Length > 0), (string)e.Key);
            });
        }
    }
}
