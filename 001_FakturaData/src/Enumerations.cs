/*
 * Declares the enumerations shared across the FakturaData namespace, with no logic of their own.
 * They cover database providers, document groups, categories and types, bank statement formats
 * with operation direction and state, email template kinds, logged events and similar fixed sets
 * of choices. Some enums give their members explicit integer values. The rest take their values
 * from declaration order, so the position of each member decides its underlying int.
 */
namespace FakturaData;


/// <summary>
/// With no explicit values, Sqlite is 0, SqlServer 1 and MySql 2, so default(DatabaseProvider) is
/// Sqlite.
/// </summary>
public enum DatabaseProvider
{
    Sqlite,
    SqlServer,
    MySql
}

public enum FormatWyciagu
{
    MT940,  // SWIFT format
    CSV,    // CSV format
    Reczny  // Manual entry
}

/// <summary>
/// Numbering starts at 1, so an unset GrupaDokumentow field holds 0, which matches no named member.
/// </summary>
public enum GrupaDokumentow
{
    Faktury = 1,
    Paragon = 2,
    Rachunek = 3,
    Magazynowe = 4,
    OfertyZamowienia = 5,
    Kasowe = 6,
    Zakupy = 7
}

public enum KategorieDokumentowEnum
{
    DokumentySprzedazowe = 0, 
    DokumentyZakupowe = 1, 
    DokumentyZamowienia = 2, 
    DokumentyMagazynowe = 3, 
    DokumentyKasowe = 4
}

public enum KierunekOperacji
{
    Uznanie = 0,    // Credit (+)
    Obciazenie = 1  // Debit (-)
}

public enum KolumnaKPiR
{
    ZakupTowarowHandlowych,
    KosztyUboczneZakupu,
    Wynagrodzenie,
    PozostaleWydatki,
    KosztyBR
}

/// <summary>
/// Rodzaj koperty.
/// </summary>
public enum KopertaTypEnum
{
    C6,
    DL,
    B5,
    C5
}

/// <summary>
/// Like GrupaDokumentow, values run from 1 to 10, so the default value 0 is not a named module.
/// </summary>
public enum ModulAplikacji
{
    Faktury = 1,
    Magazyn = 2,
    Kasa = 3,
    Raporty = 4,
    Ksiegowosc = 5,
    Platnosci = 6,
    Druki = 7,
    Ustawienia = 8,
    Inne = 9,
    Pomoc = 10
}

public enum RodzajPodatnikaEnum
{
    OsobaFizyczna = 0,
    NieOsobafizyczna = 1
}

public enum RodzajPrzelewuEnum
{
    US = 0,
    ZUS = 1,
    Zwykly = 2
}

/// <summary>
/// Określa sposób wprowadzania kwot na dokumentach: brutto (domyślny) lub netto.
/// </summary>
public enum SposobSprzedazy
{
    /// <summary>
    /// Because brutto is 0, default(SposobSprzedazy) yields brutto, which gives the default the
    /// summary describes.
    /// </summary>
    brutto = 0,
    netto = 1
}

public enum StanOperacji
{
    Nierozliczona = 0,           // Unsettled
    Zaproponowana = 1,           // Proposed
    CzesciowoRozliczona = 2,     // Partially settled
    Rozliczona = 3,              // Settled
    Zignorowana = 4              // Ignored
}

public enum SzablonEmailTyp
{
    Ogolny = 0,
    DokumentySprzedazy = 1,
    Zamowienia = 2,
    Wezwania = 3,
    ZestawieniaDokumentow = 4,
    DokumentyMagazynowe = 5,
    DokumentyKasowe = 6,
    NotyOdsetkowe = 7,
    NotyKsiegowe = 8,
    WezwaniaPrzypomnienie = 9,
    WezwaniaWezwanie = 10,
    WezwaniaOstateczne = 11
}

public enum TypInterwalu
{
    /// <summary>
    /// Values come from order: dzien 0, tydzien 1, miesiac 2, rok 3.
    /// </summary>
    dzien, tydzien, miesiac, rok
}

public enum TypKsiegowania
{
    Przychodu,
    Remanentu,
    Koszta
}

public enum TypSpotkaniaEnum
{
    Telefoniczny,
    Mailowy,
    Osobisty,
    Oferta,
    List
}

public enum TypTlumaczenia
{
    Opis, Naglowek, Dokumenty
}



public enum TypTowaruEnum
{
    Towar, Usluga, Produkt
}

public enum TypUzytkownikaEnum
{
    Administrator,
    Ograniczone
}

public enum TypWezwaniaEnum
{
    Przypomnienie = 0,
    Wezwanie = 1,
    WezwanieOstateczne = 2
}

public enum TypZdarzeniaEnum
{
    UruchomienieProgramu,
    ZakonczenieProgramu,
    Zalogowanie,
    NowyDokument,
    WczytanieDokumentu,
    DrukowanieDokumentu,
    DodanieKotrahenta,
    UsuniecieDokumentu,
    WydrukowanieEtykiety,
    KopiaZapasowa,
    WyslaneWezwanieDoZaplaty,
    DokumentyWyslaneMailem
}

/// <summary>
/// Values follow declaration order across the wrapped lines: WZ is 0, FVSprzedaz 7 and BP 35.
/// Inserting a member anywhere but the end shifts every later value.
/// </summary>
public enum TypyDokumentowEnum
{
    WZ, PZ, MM,
    RW, PW, KP,
    KW, FVSprzedaz, FVZakup,
    FVMP, FVProforma,FKorekta, Fzaliczkowa,
    Fkoncowa, FRR, Feksportowa, Rachunek,
    RachunekZakupu,Paragon, ParagonZakupu, Fmarza,
    Fwewnetrzna, Fzbiorcza, FWDT,
    FWNT,ZamowienieOdKlienta, ZamowienieDlaDostawcy,
    ZlecenieWewnetrzne,Oferta, CommercialInvoice,
    CommercialInvoiceProforma,DowodWewnetrzny, FakturaZlom,
    Refaktura, BW,BP
}

public enum ZrodloDanychEnum
{
    osCommerce,
    VirtueMart,
    PretaShop,
    OpenCart,
    Magneto,
    PrestaShop,
    WooCommerce,
    Allegro,
    BaseLinker
}

public enum ZrodloPlatnosci
{
    WyciagBankowy,
    Gotowka,
    Reczna,
    Kompensata,
    Migracja
}
