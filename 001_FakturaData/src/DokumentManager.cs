namespace FakturaData
{
    /// <summary>
    /// Nagłówki kolumn pozycji w ręcznym imporcie dokumentu z pliku.
    /// </summary>
    public static class DokumentManager
    {
        public const string ConstNazwaKolumnyIlosc = "Ilość";
        public const string ConstNazwaKolumnyKodTowaru = "Kod towaru";
        public const string ConstNazwaKolumnyCena = "Cena";
        public const string ConstNazwaKolumnyCenaNetto = "Cena netto";
        public const string ConstNazwaKolumnyVAT = "VAT";
        public const string ConstNazwaKolumnyNetto = "Netto";
        public const string ConstNazwaKolumnyWartoscNetto = "Wartość netto";
        public const string ConstNazwaKolumnyBrutto = "Brutto";
        public const string ConstNazwaKolumnyWartoscBrutto = "Wartość brutto";
    }

    /// <summary>
    /// Kody walut ze słownika domyślnego (SlownikiDomyslne.Waluty).
    /// </summary>
    public enum WalutaISO
    {
        PLN, EUR, USD, GBP, CZK, DKK, SEK
    }

    /// <summary>
    /// Stan sesji widoczny dla warstwy danych: czy zalogowany użytkownik jest administratorem.
    /// </summary>
    public static class GlobalVar
    {
        public static bool isAdmin { get; set; }
    }
}
