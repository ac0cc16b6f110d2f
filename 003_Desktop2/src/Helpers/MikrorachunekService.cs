using System.Linq;
using System.Numerics;

namespace Desktop2.Helpers
{
    /// <summary>
    /// Indywidualny rachunek podatkowy (mikrorachunek) z NIP: NRB o budowie
    /// KK 10100071 222 2 NNNNNNNNNN00 — numer rozliczeniowy NBP, stała 222, 2 = identyfikator NIP,
    /// NIP uzupełniony zerami z prawej do 12 znaków; KK to cyfry kontrolne IBAN (mod 97).
    /// </summary>
    public static class MikrorachunekService
    {
        /// <summary>26 cyfr mikrorachunku albo null, gdy NIP nie ma dokładnie 10 cyfr.</summary>
        public static string Generuj(string nip)
        {
            string cyfry = new string((nip ?? "").Where(c => c >= '0' && c <= '9').ToArray());
            if (cyfry.Length != 10)
                return null;

            string bban = "10100071" + "222" + "2" + cyfry + "00";
            // IBAN: BBAN + "PL" (P = 25, L = 21) + "00"; cyfry kontrolne = 98 - reszta z dzielenia przez 97.
            int reszta = (int)(BigInteger.Parse(bban + "252100") % 97);
            return (98 - reszta).ToString("00") + bban;
        }
    }
}
