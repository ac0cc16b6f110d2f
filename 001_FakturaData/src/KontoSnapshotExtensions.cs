/*
 * Keeps a document's bank account in two forms: the whole text in KontoBankowe and its parts (bank
 * name, number, SWIFT, currency, VAT flag). The setters fill both forms, either from a dictionary
 * account through KontoBankoweFormat.Opisz or from free text split by RozbijZVb6. The readers use
 * the parts when the number or bank name is filled in, and otherwise split the stored text again
 * on each call.
 */
namespace FakturaData
{
    /// <summary>
    /// Rachunek bankowy zapisany w dokumencie: tekst KontoBankowe i jego części (bank, numer,
    /// SWIFT, waluta, rachunek VAT). Części mają pierwszeństwo; bez nich odczyt rozkłada tekst.
    /// </summary>
    public static class KontoSnapshotExtensions
    {
        /// <summary>
        /// Only the number and the bank name count, so a document with just SWIFT or currency set
        /// is read from its text.
        /// </summary>
        public static bool MaRozbiteKonto(this Dokument dok)
            => dok != null && (!string.IsNullOrWhiteSpace(dok.KontoNumer) || !string.IsNullOrWhiteSpace(dok.KontoNazwaBanku));

        /// <summary>
        /// Tekst rachunku do wydruku: złożony z części, a bez nich tekst zapisany.
        /// </summary>
        public static string KontoTekstZFaktury(this Dokument dok)
        {
            if (dok == null)
                return string.Empty;
            if (dok.MaRozbiteKonto())
                return KontoBankoweFormat.Opisz(dok.KontoNazwaBanku, dok.KontoNumer, dok.KontoSwift, dok.KontoWaluta, dok.KontoVAT);
            return dok.KontoBankowe ?? string.Empty;
        }

        /// <summary>
        /// The indexes follow the order of the text: 0 bank, 1 number, 2 SWIFT, 3 currency; any
        /// other index reads the currency.
        /// </summary>
        public static string NumerKontaZFaktury(this Dokument dok) => Czesc(dok, 1);
        public static string NazwaBankuZFaktury(this Dokument dok) => Czesc(dok, 0);
        public static string SwiftZFaktury(this Dokument dok) => Czesc(dok, 2);
        public static string WalutaKontaZFaktury(this Dokument dok) => Czesc(dok, 3);

        private static string Czesc(Dokument dok, int ktora)
        {
            if (dok == null)
                return string.Empty;
            if (dok.MaRozbiteKonto())
                return (ktora == 0 ? dok.KontoNazwaBanku : ktora == 1 ? dok.KontoNumer : ktora == 2 ? dok.KontoSwift : dok.KontoWaluta) ?? string.Empty;
            // A text without semicolons lands in the bank part here, so NumerKontaZFaktury returns
            // an empty string for it.
            KontoBankoweFormat.RozbijZVb6(dok.KontoBankowe, out var bank, out var numer, out var swift, out var waluta, out _);
            return (ktora == 0 ? bank : ktora == 1 ? numer : ktora == 2 ? swift : waluta) ?? string.Empty;
        }

        /// <summary>
        /// Zapisuje w dokumencie konto ze słownika; null czyści rachunek.
        /// </summary>
        public static void UstawKontoZeSlownika(this Dokument dok, KontoBankowe konto)
        {
            // A null account clears every field, KontoOpis included; any other account leaves
            // KontoOpis as it was.
            if (konto == null)
            {
                dok.WyczyscKonto();
                return;
            }
            // The text is rebuilt by Opisz, with the number grouped as NRB and "VAT" added for a
            // VAT account, while the parts keep the dictionary values unformatted.
            dok.KontoBankowe = KontoBankoweFormat.Opisz(konto);
            dok.KontoNazwaBanku = konto.NazwaBanku;
            dok.KontoNumer = konto.NumerKonta;
            dok.KontoSwift = konto.Swift;
            dok.KontoWaluta = konto.Waluta;
            dok.KontoVAT = konto.KontoVAT;
        }

        /// <summary>
        /// Zapisuje rachunek podany tekstem (np. numer z karty kontrahenta) i rozkłada go na części.
        /// </summary>
        public static void UstawKontoZTekstu(this Dokument dok, string tekst)
        {
            // Clearing first means that blank text leaves no account and KontoVAT false.
            dok.WyczyscKonto();
            if (string.IsNullOrWhiteSpace(tekst))
                return;
            dok.KontoBankowe = tekst.Trim();
            KontoBankoweFormat.RozbijZVb6(tekst, out var bank, out var numer, out var swift, out var waluta, out var vat);
            // Sam numer (bez średników) jest numerem konta, nie nazwą banku.
            if (numer == null && bank != null && tekst.IndexOf(';') < 0)
            {
                // A bare account number with no semicolon is split into the bank part only, so it
                // is moved to the number; "Bank;" has a semicolon and stays the bank.
                numer = bank;
                bank = null;
            }
            dok.KontoNazwaBanku = bank;
            dok.KontoNumer = numer;
            dok.KontoSwift = swift;
            dok.KontoWaluta = waluta;
            dok.KontoVAT = vat;
        }

        /// <summary>
        /// Copies all seven fields, KontoOpis included; a null source leaves this document
        /// unchanged.
        /// </summary>
        public static void SkopiujKontoZ(this Dokument dok, Dokument zrodlo)
        {
            if (zrodlo == null)
                return;
            dok.KontoBankowe = zrodlo.KontoBankowe;
            dok.KontoNazwaBanku = zrodlo.KontoNazwaBanku;
            dok.KontoNumer = zrodlo.KontoNumer;
            dok.KontoSwift = zrodlo.KontoSwift;
            dok.KontoWaluta = zrodlo.KontoWaluta;
            dok.KontoOpis = zrodlo.KontoOpis;
            dok.KontoVAT = zrodlo.KontoVAT;
        }

        public static void WyczyscKonto(this Dokument dok)
        {
            dok.KontoBankowe = null;
            dok.KontoNazwaBanku = null;
            dok.KontoNumer = null;
            dok.KontoSwift = null;
            dok.KontoWaluta = null;
            dok.KontoOpis = null;
            dok.KontoVAT = false;
        }
    }
}
