namespace Desktop2.Properties {
    
    
    public partial class Resources {
        
        public static string NowaPozycja_NieZamykajTegoOkna {
            get {
                return ResourceManager.GetString("NowaPozycja_NieZamykajTegoOkna", resourceCulture);
            }
        }
        
        public static string NowaPozycja_NumerPozycji1 {
            get {
                return ResourceManager.GetString("NowaPozycja_NumerPozycji1", resourceCulture);
            }
        }
        
        public static string NowaPozycja_ProceduraFa3JpkDla {
            get {
                return ResourceManager.GetString("NowaPozycja_ProceduraFa3JpkDla", resourceCulture);
            }
        }
        
        public static string NowaPozycja_Procedury {
            get {
                return ResourceManager.GetString("NowaPozycja_Procedury", resourceCulture);
            }
        }
        
        public static string NowaPozycja_PrzezroczystaForma {
            get {
                return ResourceManager.GetString("NowaPozycja_PrzezroczystaForma", resourceCulture);
            }
        }
        
        public static string NowaPozycja_SprawdzajPisownie {
            get {
                return ResourceManager.GetString("NowaPozycja_SprawdzajPisownie", resourceCulture);
            }
        }
        
        public static string NrRejestracyjny {
            get {
                return ResourceManager.GetString("NrRejestracyjny", resourceCulture);
            }
        }
        
        public static string NumerAukcji {
            get {
                return ResourceManager.GetString("NumerAukcji", resourceCulture);
            }
        }
        
        public static string NumerKonta {
            get {
                return ResourceManager.GetString("NumerKonta", resourceCulture);
            }
        }
        
        public static string NumerNoty {
            get {
                return ResourceManager.GetString("NumerNoty", resourceCulture);
            }
        }
        
        public static string Numeracja_Autonumeracja {
            get {
                return ResourceManager.GetString("Numeracja_Autonumeracja", resourceCulture);
            }
        }
        
        public static string Numeracja_BiezacyNumer {
            get {
                return ResourceManager.GetString("Numeracja_BiezacyNumer", resourceCulture);
            }
        }
        
        public static string Numeracja_FormatNumeracji {
            get {
                return ResourceManager.GetString("Numeracja_FormatNumeracji", resourceCulture);
            }
        }
        
        public static string Numeracja_Numeracje {
            get {
                return ResourceManager.GetString("Numeracja_Numeracje", resourceCulture);
            }
        }
        
        public static string Numeracja_ResetujCoMiesiac {
            get {
                return ResourceManager.GetString("Numeracja_ResetujCoMiesiac", resourceCulture);
            }
        }
        
        public static string Numeracja_TypNumeracji {
            get {
                return ResourceManager.GetString("Numeracja_TypNumeracji", resourceCulture);
            }
        }
        
        public static string OdbiorcaDokumentu_Email {
            get {
                return ResourceManager.GetString("OdbiorcaDokumentu_Email", resourceCulture);
            }
        }
        
        public static string OdbiorcaDokumentu_OdbiorcaWystawca {
            get {
                return ResourceManager.GetString("OdbiorcaDokumentu_OdbiorcaWystawca", resourceCulture);
            }
        }
        
        public static string OdbiorcaDokumentu_Resetuj {
            get {
                return ResourceManager.GetString("OdbiorcaDokumentu_Resetuj", resourceCulture);
            }
        }
        
        public static string OdbiorcaDokumentu_ZapiszINowy {
            get {
                return ResourceManager.GetString("OdbiorcaDokumentu_ZapiszINowy", resourceCulture);
            }
        }
        
        public static string Odswiez2 {
            get {
                return ResourceManager.GetString("Odswiez2", resourceCulture);
            }
        }
        
        public static string Okres {
            get {
                return ResourceManager.GetString("Okres", resourceCulture);
            }
        }
        
        public static string OkresITyp {
            get {
                return ResourceManager.GetString("OkresITyp", resourceCulture);
            }
        }
        
        public static string OpcjaSkladekZUS_OpcjeZus {
            get {
                return ResourceManager.GetString("OpcjaSkladekZUS_OpcjeZus", resourceCulture);
            }
        }
        
        public static string OpisKosztuBR {
            get {
                return ResourceManager.GetString("OpisKosztuBR", resourceCulture);
            }
        }
        
        public static string OtwierajOknaProgramuPozaAplikacja {
            get {
                return ResourceManager.GetString("OtwierajOknaProgramuPozaAplikacja", resourceCulture);
            }
        }
        
        public static string PanelTerminow_BrakNadchodzacychTerminow {
            get {
                return ResourceManager.GetString("PanelTerminow_BrakNadchodzacychTerminow", resourceCulture);
            }
        }
        
        public static string PanelTerminow_TerminyPodatkowe {
            get {
                return ResourceManager.GetString("PanelTerminow_TerminyPodatkowe", resourceCulture);
            }
        }
        
        public static string PlatnosciStatus {
            get {
                return ResourceManager.GetString("PlatnosciStatus", resourceCulture);
            }
        }
        
        public static string Podatnik_CzlonekGrupyVatGv {
            get {
                return ResourceManager.GetString("Podatnik_CzlonekGrupyVatGv", resourceCulture);
            }
        }
        
        public static string Podatnik_Kraj {
            get {
                return ResourceManager.GetString("Podatnik_Kraj", resourceCulture);
            }
        }
        
        public static string Podatnik_NazwaUrzedu {
            get {
                return ResourceManager.GetString("Podatnik_NazwaUrzedu", resourceCulture);
            }
        }
        
        public static string Podatnik_OsobaWypelniajacaVat {
            get {
                return ResourceManager.GetString("Podatnik_OsobaWypelniajacaVat", resourceCulture);
            }
        }
        
        public static string Podatnik_PodatnikZwolnionyZVat {
            get {
                return ResourceManager.GetString("Podatnik_PodatnikZwolnionyZVat", resourceCulture);
            }
        }
        
        public static string Podatnik_UrzadSkarbowy {
            get {
                return ResourceManager.GetString("Podatnik_UrzadSkarbowy", resourceCulture);
            }
        }
        
        public static string Podatnik_Wojewodztwo {
            get {
                return ResourceManager.GetString("Podatnik_Wojewodztwo", resourceCulture);
            }
        }
        
        public static string Podatnik_WygenerujMikrorachunekPodatkowyZNip {
            get {
                return ResourceManager.GetString("Podatnik_WygenerujMikrorachunekPodatkowyZNip", resourceCulture);
            }
        }
        
        public static string Podatnik_WygenerujZNip {
            get {
                return ResourceManager.GetString("Podatnik_WygenerujZNip", resourceCulture);
            }
        }
        
        public static string PodgladWydruku2 {
            get {
                return ResourceManager.GetString("PodgladWydruku2", resourceCulture);
            }
        }
        
        public static string PolaczenieSklepu_AllegroClientId {
            get {
                return ResourceManager.GetString("PolaczenieSklepu_AllegroClientId", resourceCulture);
            }
        }
        
        public static string PolaczenieSklepu_AutoryzujWAllegro {
            get {
                return ResourceManager.GetString("PolaczenieSklepu_AutoryzujWAllegro", resourceCulture);
            }
        }
        
        public static string PolaczenieSklepu_Polaczenie {
            get {
                return ResourceManager.GetString("PolaczenieSklepu_Polaczenie", resourceCulture);
            }
        }
        
        public static string PolaczenieSklepu_PolaczenieSklepuTasks {
            get {
                return ResourceManager.GetString("PolaczenieSklepu_PolaczenieSklepuTasks", resourceCulture);
            }
        }
        
        public static string PolaczenieSklepu_ProcessingCompletedPusteDomyslne {
            get {
                return ResourceManager.GetString("PolaczenieSklepu_ProcessingCompletedPusteDomyslne", resourceCulture);
            }
        }
        
        public static string PomocTechniczna_DaneKontaktowe {
            get {
                return ResourceManager.GetString("PomocTechniczna_DaneKontaktowe", resourceCulture);
            }
        }
        
        public static string PomocTechniczna_DolaczLogiDiagnostycznePomagaW {
            get {
                return ResourceManager.GetString("PomocTechniczna_DolaczLogiDiagnostycznePomagaW", resourceCulture);
            }
        }
        
        public static string PozycjaDokumentuMag_DokumentMag {
            get {
                return ResourceManager.GetString("PozycjaDokumentuMag_DokumentMag", resourceCulture);
            }
        }
        
        public static string PozycjaDokumentu_BezZaliczek {
            get {
                return ResourceManager.GetString("PozycjaDokumentu_BezZaliczek", resourceCulture);
            }
        }
        
        public static string PozycjaDokumentu_CenaJednostkowa {
            get {
                return ResourceManager.GetString("PozycjaDokumentu_CenaJednostkowa", resourceCulture);
            }
        }
        
        public static string PozycjaDokumentu_EksportDoCsv {
            get {
                return ResourceManager.GetString("PozycjaDokumentu_EksportDoCsv", resourceCulture);
            }
        }
        
        public static string PozycjaDokumentu_FragmentSymbolu {
            get {
                return ResourceManager.GetString("PozycjaDokumentu_FragmentSymbolu", resourceCulture);
            }
        }
        
        public static string PozycjaDokumentu_GrupaTowaru {
            get {
                return ResourceManager.GetString("PozycjaDokumentu_GrupaTowaru", resourceCulture);
            }
        }
        
        public static string PozycjaDokumentu_KodTowaru {
            get {
                return ResourceManager.GetString("PozycjaDokumentu_KodTowaru", resourceCulture);
            }
        }
        
        public static string PozycjaDokumentu_Okres {
            get {
                return ResourceManager.GetString("PozycjaDokumentu_Okres", resourceCulture);
            }
        }
        
        public static string PozycjaDokumentu_OpcjeITowar {
            get {
                return ResourceManager.GetString("PozycjaDokumentu_OpcjeITowar", resourceCulture);
            }
        }
        
        public static string PozycjaDokumentu_PolaczIndeksy {
            get {
                return ResourceManager.GetString("PozycjaDokumentu_PolaczIndeksy", resourceCulture);
            }
        }
        
        public static string PozycjaDokumentu_Przelicznik {
            get {
                return ResourceManager.GetString("PozycjaDokumentu_Przelicznik", resourceCulture);
            }
        }
        
        public static string PozycjaDokumentu_Sprzedawca {
            get {
                return ResourceManager.GetString("PozycjaDokumentu_Sprzedawca", resourceCulture);
            }
        }
        
        public static string PozycjaDokumentu_Wartosc {
            get {
                return ResourceManager.GetString("PozycjaDokumentu_Wartosc", resourceCulture);
            }
        }
        
        public static string PozycjaDokumentu_WybierzDate {
            get {
                return ResourceManager.GetString("PozycjaDokumentu_WybierzDate", resourceCulture);
            }
        }
        
        public static string PozycjaDokumentu_ZnajdzRekord {
            get {
                return ResourceManager.GetString("PozycjaDokumentu_ZnajdzRekord", resourceCulture);
            }
        }
        
        public static string PozycjaDrukuDanychAdresata {
            get {
                return ResourceManager.GetString("PozycjaDrukuDanychAdresata", resourceCulture);
            }
        }
        
        public static string PozycjaUmowy_UmowaKupnaSprzedazyPozycja {
            get {
                return ResourceManager.GetString("PozycjaUmowy_UmowaKupnaSprzedazyPozycja", resourceCulture);
            }
        }
        
        public static string Pozycje {
            get {
                return ResourceManager.GetString("Pozycje", resourceCulture);
            }
        }
        
        public static string Priorytet {
            get {
                return ResourceManager.GetString("Priorytet", resourceCulture);
            }
        }
        
        public static string ProfilUprawnien {
            get {
                return ResourceManager.GetString("ProfilUprawnien", resourceCulture);
            }
        }
        
        public static string ProfilUprawnienia_DodajProfil {
            get {
                return ResourceManager.GetString("ProfilUprawnienia_DodajProfil", resourceCulture);
            }
        }
        
        public static string ProfilUprawnienia_Edycja {
            get {
                return ResourceManager.GetString("ProfilUprawnienia_Edycja", resourceCulture);
            }
        }
        
        public static string ProfilUprawnienia_Moduly {
            get {
                return ResourceManager.GetString("ProfilUprawnienia_Moduly", resourceCulture);
            }
        }
        
        public static string ProfilUprawnienia_NazwaNowegoProfilu {
            get {
                return ResourceManager.GetString("ProfilUprawnienia_NazwaNowegoProfilu", resourceCulture);
            }
        }
        
        public static string ProfilUprawnienia_ProfileIUprawnieniaModulow {
            get {
                return ResourceManager.GetString("ProfilUprawnienia_ProfileIUprawnieniaModulow", resourceCulture);
            }
        }
        
        public static string ProfilUprawnienia_USunProfil {
            get {
                return ResourceManager.GetString("ProfilUprawnienia_USunProfil", resourceCulture);
            }
        }
        
        public static string ProfilUprawnienia_ZaznaczModulyDostepneDlaUzytkownikow {
            get {
                return ResourceManager.GetString("ProfilUprawnienia_ZaznaczModulyDostepneDlaUzytkownikow", resourceCulture);
            }
        }
        
        public static string Przejazd_Cel {
            get {
                return ResourceManager.GetString("Przejazd_Cel", resourceCulture);
            }
        }
        
        public static string Przejazd_Dystans {
            get {
                return ResourceManager.GetString("Przejazd_Dystans", resourceCulture);
            }
        }
        
        public static string Przejazd_Koszt {
            get {
                return ResourceManager.GetString("Przejazd_Koszt", resourceCulture);
            }
        }
        
        public static string Przejazd_SkadDokad {
            get {
                return ResourceManager.GetString("Przejazd_SkadDokad", resourceCulture);
            }
        }
        
        public static string Przejazd_ZnajdzPrzejazd {
            get {
                return ResourceManager.GetString("Przejazd_ZnajdzPrzejazd", resourceCulture);
            }
        }
        
        public static string PrzelewUS_DaneUrzeduSkarbowego {
            get {
                return ResourceManager.GetString("PrzelewUS_DaneUrzeduSkarbowego", resourceCulture);
            }
        }
        
        public static string PrzelewUS_DoUrzeduSkarbowego {
            get {
                return ResourceManager.GetString("PrzelewUS_DoUrzeduSkarbowego", resourceCulture);
            }
        }
        
        public static string PrzelewUS_DodajPrzelew {
            get {
                return ResourceManager.GetString("PrzelewUS_DodajPrzelew", resourceCulture);
            }
        }
        
        public static string PrzelewUS_Druk {
            get {
                return ResourceManager.GetString("PrzelewUS_Druk", resourceCulture);
            }
        }
        
        public static string PrzelewUS_DrukSeryjny {
            get {
                return ResourceManager.GetString("PrzelewUS_DrukSeryjny", resourceCulture);
            }
        }
        
        public static string PrzelewUS_DrukujRejestr {
            get {
                return ResourceManager.GetString("PrzelewUS_DrukujRejestr", resourceCulture);
            }
        }
        
        public static string PrzelewUS_EksportListyDoHtml {
            get {
                return ResourceManager.GetString("PrzelewUS_EksportListyDoHtml", resourceCulture);
            }
        }
        
        public static string PrzelewUS_Name {
            get {
                return ResourceManager.GetString("PrzelewUS_Name", resourceCulture);
            }
        }
        
        public static string PrzelewUS_NowyBankPoczta {
            get {
                return ResourceManager.GetString("PrzelewUS_NowyBankPoczta", resourceCulture);
            }
        }
        
        public static string PrzelewUS_NowyPrzelewZwykly {
            get {
                return ResourceManager.GetString("PrzelewUS_NowyPrzelewZwykly", resourceCulture);
            }
        }
        
        public static string PrzelewUS_NowyUs {
            get {
                return ResourceManager.GetString("PrzelewUS_NowyUs", resourceCulture);
            }
        }
        
        public static string PrzelewUS_NowyZus {
            get {
                return ResourceManager.GetString("PrzelewUS_NowyZus", resourceCulture);
            }
        }
        
        public static string PrzelewUS_PokazPrzelewy {
            get {
                return ResourceManager.GetString("PrzelewUS_PokazPrzelewy", resourceCulture);
            }
        }
        
        public static string PrzelewUS_PrzelewUs {
            get {
                return ResourceManager.GetString("PrzelewUS_PrzelewUs", resourceCulture);
            }
        }
        
        public static string PrzelewUS_Rejestr {
            get {
                return ResourceManager.GetString("PrzelewUS_Rejestr", resourceCulture);
            }
        }
        
        public static string PrzelewUS_RejestrPrzelewow {
            get {
                return ResourceManager.GetString("PrzelewUS_RejestrPrzelewow", resourceCulture);
            }
        }
        
        public static string PrzelewUS_Usun {
            get {
                return ResourceManager.GetString("PrzelewUS_Usun", resourceCulture);
            }
        }
        
        public static string PrzelewUS_UsunPrzelew {
            get {
                return ResourceManager.GetString("PrzelewUS_UsunPrzelew", resourceCulture);
            }
        }
        
        public static string PrzelewUS_WyczyscRejestr {
            get {
                return ResourceManager.GetString("PrzelewUS_WyczyscRejestr", resourceCulture);
            }
        }
        
        public static string PrzelewUS_ZnajdzPrzelew {
            get {
                return ResourceManager.GetString("PrzelewUS_ZnajdzPrzelew", resourceCulture);
            }
        }
        
        public static string PrzelewUS_Zwykly {
            get {
                return ResourceManager.GetString("PrzelewUS_Zwykly", resourceCulture);
            }
        }
        
        public static string PrzelewZwykly_PrzelewZwykly {
            get {
                return ResourceManager.GetString("PrzelewZwykly_PrzelewZwykly", resourceCulture);
            }
        }
        
        public static string PrzelewZwykly_WyczyscOdbiorca {
            get {
                return ResourceManager.GetString("PrzelewZwykly_WyczyscOdbiorca", resourceCulture);
            }
        }
        
        public static string PrzelewZwykly_ZapiszIDrukuj {
            get {
                return ResourceManager.GetString("PrzelewZwykly_ZapiszIDrukuj", resourceCulture);
            }
        }
        
        public static string PrzesylkaPobraniowa {
            get {
                return ResourceManager.GetString("PrzesylkaPobraniowa", resourceCulture);
            }
        }
        
        public static string PrzesylkaPobraniowa_KwotePrzekazacNaRachunek {
            get {
                return ResourceManager.GetString("PrzesylkaPobraniowa_KwotePrzekazacNaRachunek", resourceCulture);
            }
        }
        
        public static string PrzesylkaPobraniowa_PotwierdzenieOdbioru {
            get {
                return ResourceManager.GetString("PrzesylkaPobraniowa_PotwierdzenieOdbioru", resourceCulture);
            }
        }
        
        public static string PrzesylkaPobraniowa_Priorytetowa {
            get {
                return ResourceManager.GetString("PrzesylkaPobraniowa_Priorytetowa", resourceCulture);
            }
        }
        
        public static string PrzesylkaPobraniowa_SprawdzenieZawartosci {
            get {
                return ResourceManager.GetString("PrzesylkaPobraniowa_SprawdzenieZawartosci", resourceCulture);
            }
        }
        
        public static string PrzychodyZaplaty {
            get {
                return ResourceManager.GetString("PrzychodyZaplaty", resourceCulture);
            }
        }
        
        public static string PrzychodyZaplaty_PozostaloDoZaplaty {
            get {
                return ResourceManager.GetString("PrzychodyZaplaty_PozostaloDoZaplaty", resourceCulture);
            }
        }
        
        public static string PrzychodyZaplaty_PrzychodyWystawiono {
            get {
                return ResourceManager.GetString("PrzychodyZaplaty_PrzychodyWystawiono", resourceCulture);
            }
        }
        
        public static string PrzychodyZaplaty_PrzychodyZaplatyPozostalo {
            get {
                return ResourceManager.GetString("PrzychodyZaplaty_PrzychodyZaplatyPozostalo", resourceCulture);
            }
        }
        
        public static string Przyjete {
            get {
                return ResourceManager.GetString("Przyjete", resourceCulture);
            }
        }
        
        public static string Przypomnienia_DataWysylki {
            get {
                return ResourceManager.GetString("Przypomnienia_DataWysylki", resourceCulture);
            }
        }
        
        public static string Przypomnienia_DniPoTerminie {
            get {
                return ResourceManager.GetString("Przypomnienia_DniPoTerminie", resourceCulture);
            }
        }
        
        public static string Przypomnienia_OstatniePrzypomnienie {
            get {
                return ResourceManager.GetString("Przypomnienia_OstatniePrzypomnienie", resourceCulture);
            }
        }
        
        public static string Przypomnienia_PonizszeDokumentySaNieoplaconeI {
            get {
                return ResourceManager.GetString("Przypomnienia_PonizszeDokumentySaNieoplaconeI", resourceCulture);
            }
        }
        
        public static string Przypomnienia_PrzypomnieniaOPlatnosciach {
            get {
                return ResourceManager.GetString("Przypomnienia_PrzypomnieniaOPlatnosciach", resourceCulture);
            }
        }
        
        public static string Przypomnienia_Wyslano {
            get {
                return ResourceManager.GetString("Przypomnienia_Wyslano", resourceCulture);
            }
        }
        
        public static string Przypomnienia_WyslijJako {
            get {
                return ResourceManager.GetString("Przypomnienia_WyslijJako", resourceCulture);
            }
        }
        
        public static string Przypomnienia_WyslijPrzypomnienia {
            get {
                return ResourceManager.GetString("Przypomnienia_WyslijPrzypomnienia", resourceCulture);
            }
        }
        
        public static string Raport {
            get {
                return ResourceManager.GetString("Raport", resourceCulture);
            }
        }
        
        public static string RemoveItems {
            get {
                return ResourceManager.GetString("RemoveItems", resourceCulture);
            }
        }
        
        public static string ResetHasla_KodSerwisowy {
            get {
                return ResourceManager.GetString("ResetHasla_KodSerwisowy", resourceCulture);
            }
        }
        
        public static string ResetHasla_NoweHaslo {
            get {
                return ResourceManager.GetString("ResetHasla_NoweHaslo", resourceCulture);
            }
        }
        
        public static string ResetHasla_PodajKodSerwisowyINowe {
            get {
                return ResourceManager.GetString("ResetHasla_PodajKodSerwisowyINowe", resourceCulture);
            }
        }
        
        public static string ResetHasla_PowtorzNoweHaslo {
            get {
                return ResourceManager.GetString("ResetHasla_PowtorzNoweHaslo", resourceCulture);
            }
        }
        
        public static string ResetHasla_ResetHaslaAdministratora {
            get {
                return ResourceManager.GetString("ResetHasla_ResetHaslaAdministratora", resourceCulture);
            }
        }
        
        public static string ResetHasla_WpiszKodSerwisowy {
            get {
                return ResourceManager.GetString("ResetHasla_WpiszKodSerwisowy", resourceCulture);
            }
        }
        
        public static string ResetHasla_ZResetujHaslo {
            get {
                return ResourceManager.GetString("ResetHasla_ZResetujHaslo", resourceCulture);
            }
        }
        
        public static string ResetujZmiany2 {
            get {
                return ResourceManager.GetString("ResetujZmiany2", resourceCulture);
            }
        }
        
        public static string Rodzaj {
            get {
                return ResourceManager.GetString("Rodzaj", resourceCulture);
            }
        }
        
        public static string RodzajStawki {
            get {
                return ResourceManager.GetString("RodzajStawki", resourceCulture);
            }
        }
        
        public static string RodzajStawkiVAT_RodzajStawkiVatTasks {
            get {
                return ResourceManager.GetString("RodzajStawkiVAT_RodzajStawkiVatTasks", resourceCulture);
            }
        }
        
        public static string Rozmiar {
            get {
                return ResourceManager.GetString("Rozmiar", resourceCulture);
            }
        }
        
        public static string Samochod {
            get {
                return ResourceManager.GetString("Samochod", resourceCulture);
            }
        }
        
        public static string Samochod_Badanie {
            get {
                return ResourceManager.GetString("Samochod_Badanie", resourceCulture);
            }
        }
        
        public static string Samochod_Ciezarowy {
            get {
                return ResourceManager.GetString("Samochod_Ciezarowy", resourceCulture);
            }
        }
        
        public static string Samochod_OcAutocasco {
            get {
                return ResourceManager.GetString("Samochod_OcAutocasco", resourceCulture);
            }
        }
        
        public static string Samochod_Ogolne {
            get {
                return ResourceManager.GetString("Samochod_Ogolne", resourceCulture);
            }
        }
        
        public static string Samochod_Pojazd {
            get {
                return ResourceManager.GetString("Samochod_Pojazd", resourceCulture);
            }
        }
        
        public static string Samochod_Pojemnosc {
            get {
                return ResourceManager.GetString("Samochod_Pojemnosc", resourceCulture);
            }
        }
        
        public static string Samochod_Polisa {
            get {
                return ResourceManager.GetString("Samochod_Polisa", resourceCulture);
            }
        }
        
        public static string Samochod_PrzebiegKm {
            get {
                return ResourceManager.GetString("Samochod_PrzebiegKm", resourceCulture);
            }
        }
        
        public static string Samochod_PrzegladKm {
            get {
                return ResourceManager.GetString("Samochod_PrzegladKm", resourceCulture);
            }
        }
        
        public static string Samochod_TylkoOc {
            get {
                return ResourceManager.GetString("Samochod_TylkoOc", resourceCulture);
            }
        }
        
        public static string Samochod_Wlasciciel {
            get {
                return ResourceManager.GetString("Samochod_Wlasciciel", resourceCulture);
            }
        }
        
        public static string Samochod_ZnajdzSamochod {
            get {
                return ResourceManager.GetString("Samochod_ZnajdzSamochod", resourceCulture);
            }
        }
        
        public static string SkladkaZUS_DodajRok {
            get {
                return ResourceManager.GetString("SkladkaZUS_DodajRok", resourceCulture);
            }
        }
        
        public static string SkladkaZUS_EdytujOpcje {
            get {
                return ResourceManager.GetString("SkladkaZUS_EdytujOpcje", resourceCulture);
            }
        }
        
        public static string SkladkaZUS_OpcjeSkladek {
            get {
                return ResourceManager.GetString("SkladkaZUS_OpcjeSkladek", resourceCulture);
            }
        }
        
        public static string SkladkaZUS_PodstawaUbpSpoleczne {
            get {
                return ResourceManager.GetString("SkladkaZUS_PodstawaUbpSpoleczne", resourceCulture);
            }
        }
        
        public static string SkladkaZUS_PodstawaUbpZdrowotne {
            get {
                return ResourceManager.GetString("SkladkaZUS_PodstawaUbpZdrowotne", resourceCulture);
            }
        }
        
        public static string SkladkaZUS_SkladkaZus {
            get {
                return ResourceManager.GetString("SkladkaZUS_SkladkaZus", resourceCulture);
            }
        }
        
        public static string SkladkaZUS_Spoleczne {
            get {
                return ResourceManager.GetString("SkladkaZUS_Spoleczne", resourceCulture);
            }
        }
        
        public static string Sklepy_Klient {
            get {
                return ResourceManager.GetString("Sklepy_Klient", resourceCulture);
            }
        }
        
        public static string Sklepy_NazwaPolaczenia {
            get {
                return ResourceManager.GetString("Sklepy_NazwaPolaczenia", resourceCulture);
            }
        }
        
        public static string Sklepy_NumeryDokumentowZeSklepu {
            get {
                return ResourceManager.GetString("Sklepy_NumeryDokumentowZeSklepu", resourceCulture);
            }
        }
        
        public static string Sklepy_SposobPlatnosci {
            get {
                return ResourceManager.GetString("Sklepy_SposobPlatnosci", resourceCulture);
            }
        }
        
        public static string Sklepy_ZaznaczoneDokumentDostajeNumerZe {
            get {
                return ResourceManager.GetString("Sklepy_ZaznaczoneDokumentDostajeNumerZe", resourceCulture);
            }
        }
        
        public static string Sklepy_ZnajdzTowarLubUsluge {
            get {
                return ResourceManager.GetString("Sklepy_ZnajdzTowarLubUsluge", resourceCulture);
            }
        }
        
        public static string SposobRozliczenia_SposobRozliczeniaTasks {
            get {
                return ResourceManager.GetString("SposobRozliczenia_SposobRozliczeniaTasks", resourceCulture);
            }
        }
        
        public static string StanMagazynowy_StanMagazynowyTasks {
            get {
                return ResourceManager.GetString("StanMagazynowy_StanMagazynowyTasks", resourceCulture);
            }
        }
        
        public static string StanyMagazynowe {
            get {
                return ResourceManager.GetString("StanyMagazynowe", resourceCulture);
            }
        }
        
        public static string Start {
            get {
                return ResourceManager.GetString("Start", resourceCulture);
            }
        }
        
        public static string StartSplash_Ksef20Integration {
            get {
                return ResourceManager.GetString("StartSplash_Ksef20Integration", resourceCulture);
            }
        }
        
        public static string Statystyki_AktualnyStan {
            get {
                return ResourceManager.GetString("Statystyki_AktualnyStan", resourceCulture);
            }
        }
        
        public static string Statystyki_GrupaTowarowFiltr {
            get {
                return ResourceManager.GetString("Statystyki_GrupaTowarowFiltr", resourceCulture);
            }
        }
        
        public static string Statystyki_KierunekRankingu {
            get {
                return ResourceManager.GetString("Statystyki_KierunekRankingu", resourceCulture);
            }
        }
        
        public static string Statystyki_Klienci {
            get {
                return ResourceManager.GetString("Statystyki_Klienci", resourceCulture);
            }
        }
        
        public static string Statystyki_KwotyPrzeliczoneNaPln {
            get {
                return ResourceManager.GetString("Statystyki_KwotyPrzeliczoneNaPln", resourceCulture);
            }
        }
        
        public static string Statystyki_MagazynFiltr {
            get {
                return ResourceManager.GetString("Statystyki_MagazynFiltr", resourceCulture);
            }
        }
        
        public static string Statystyki_WalutaFiltr {
            get {
                return ResourceManager.GetString("Statystyki_WalutaFiltr", resourceCulture);
            }
        }
        
        public static string Statystyki_RodzajTowaruFiltr {
            get {
                return ResourceManager.GetString("Statystyki_RodzajTowaruFiltr", resourceCulture);
            }
        }
        
        public static string Statystyki_SprzedazWgPodzial {
            get {
                return ResourceManager.GetString("Statystyki_SprzedazWgPodzial", resourceCulture);
            }
        }
        
        public static string Statystyki_UwzgledniajKorekty {
            get {
                return ResourceManager.GetString("Statystyki_UwzgledniajKorekty", resourceCulture);
            }
        }
        
        public static string Statystyki_UzytkownikFiltr {
            get {
                return ResourceManager.GetString("Statystyki_UzytkownikFiltr", resourceCulture);
            }
        }
        
        public static string Statystyki_ZestawienieDanych {
            get {
                return ResourceManager.GetString("Statystyki_ZestawienieDanych", resourceCulture);
            }
        }
        
        public static string Stawka {
            get {
                return ResourceManager.GetString("Stawka", resourceCulture);
            }
        }
        
        public static string StawkaVAT_PrzeniesWDol {
            get {
                return ResourceManager.GetString("StawkaVAT_PrzeniesWDol", resourceCulture);
            }
        }
        
        public static string StawkaVAT_PrzeniesWGore {
            get {
                return ResourceManager.GetString("StawkaVAT_PrzeniesWGore", resourceCulture);
            }
        }
        
        public static string StawkaVAT_StawkaTekst {
            get {
                return ResourceManager.GetString("StawkaVAT_StawkaTekst", resourceCulture);
            }
        }
        
        public static string StawkaVAT_StawkaWartosc {
            get {
                return ResourceManager.GetString("StawkaVAT_StawkaWartosc", resourceCulture);
            }
        }
        
        public static string StawkaVAT_ZnajdzStawke {
            get {
                return ResourceManager.GetString("StawkaVAT_ZnajdzStawke", resourceCulture);
            }
        }
        
        public static string StawkiPTU_OdczytStawekJestBezpiecznyDla {
            get {
                return ResourceManager.GetString("StawkiPTU_OdczytStawekJestBezpiecznyDla", resourceCulture);
            }
        }
        
        public static string StawkiPTU_OpisNpZw {
            get {
                return ResourceManager.GetString("StawkiPTU_OpisNpZw", resourceCulture);
            }
        }
        
        public static string StawkiPTU_StawkiVatWDrukarceFiskalnej {
            get {
                return ResourceManager.GetString("StawkiPTU_StawkiVatWDrukarceFiskalnej", resourceCulture);
            }
        }
        
        public static string StawkiPTU_UwagaOperacjaSerwisowaBledneStawki {
            get {
                return ResourceManager.GetString("StawkiPTU_UwagaOperacjaSerwisowaBledneStawki", resourceCulture);
            }
        }
    }
}
