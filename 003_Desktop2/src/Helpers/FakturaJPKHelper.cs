/*
 * Small value types: a three-field address struct and a two-value row kind.
 */
namespace Desktop2.Helpers
{
    public struct JpkFaAdres
    {
        public string Ulica, KodPocztowy, Miejscowosc;
    }

    public enum JpkV7TypWiersza
    {
        Sprzedaz,
        Zakup
    }
}
