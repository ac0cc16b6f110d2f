/*
 * Adds any missing European Union countries to the Kraje table, matching on the ISO symbol and
 * marking each added row as an EU member, then saves. Existing rows with a matching symbol are
 * left as they are, even if their name or EU flag differs.
 */
using System.Linq;

namespace FakturaData
{
    public static class FakturaDBInitializer
    {
        /// <summary>
        /// Państwa Unii Europejskiej (symbol ISO, nazwa); dodaje brakujące po symbolu.
        /// </summary>
        private static readonly (string Iso, string Nazwa)[] KrajeUE =
        {
            ("AT", "Austria"), ("BE", "Belgia"), ("BG", "Bułgaria"), ("HR", "Chorwacja"), ("CY", "Cypr"),
            ("CZ", "Czechy"), ("DK", "Dania"), ("EE", "Estonia"), ("FI", "Finlandia"), ("FR", "Francja"),
            ("EL", "Grecja"), ("ES", "Hiszpania"), ("NL", "Holandia"), ("IE", "Irlandia"), ("LT", "Litwa"),
            ("LU", "Luksemburg"), ("LV", "Łotwa"), ("MT", "Malta"), ("DE", "Niemcy"), ("PL", "Polska"),
            ("PT", "Portugalia"), ("RO", "Rumunia"), ("SK", "Słowacja"), ("SI", "Słowenia"), ("SE", "Szwecja"),
            ("HU", "Węgry"), ("IT", "Włochy")
        };

        public static void UzupelnijKraje(FakturaDBContext ctx)
        {
            // The loop sends one query per country, 27 in all. Added rows are still pending, so
            // Any would not see them and would not catch a symbol repeated in the array.
            foreach (var (iso, nazwa) in KrajeUE)
                if (!ctx.Kraje.Any(x => x.SymbolISO == iso))
                    ctx.Kraje.Add(new Kraj { SymbolISO = iso, Name = nazwa, CzyUE = true });
            // The save goes through the context's validating SaveChanges and runs even when
            // nothing was added.
            ctx.SaveChanges();
        }
    }
}
