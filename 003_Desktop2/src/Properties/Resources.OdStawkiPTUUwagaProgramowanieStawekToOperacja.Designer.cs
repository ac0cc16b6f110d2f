namespace Desktop2.Properties {
    public partial class Resources {

        public static string StawkiPTU_UwagaProgramowanieStawekToOperacja {
            get {
                return ResourceManager.GetString("StawkiPTU_UwagaProgramowanieStawekToOperacja", resourceCulture);
            }
        }

        public static string StawkiPTU_Wartosc {
            get {
                return ResourceManager.GetString("StawkiPTU_Wartosc", resourceCulture);
            }
        }

        public static string Suma {
            get {
                return ResourceManager.GetString("Suma", resourceCulture);
            }
        }

        public static string SumowanieKPiR_KolumnaIOkreslenie {
            get {
                return ResourceManager.GetString("SumowanieKPiR_KolumnaIOkreslenie", resourceCulture);
            }
        }

        public static string SumowanieKPiR_SumowanieKpir {
            get {
                return ResourceManager.GetString("SumowanieKPiR_SumowanieKpir", resourceCulture);
            }
        }

        public static string SzablonEmail_Kategoria {
            get {
                return ResourceManager.GetString("SzablonEmail_Kategoria", resourceCulture);
            }
        }

        public static string SzablonEmail_SzablonEMail {
            get {
                return ResourceManager.GetString("SzablonEmail_SzablonEMail", resourceCulture);
            }
        }

        public static string SzablonEmail_TypSzablonu {
            get {
                return ResourceManager.GetString("SzablonEmail_TypSzablonu", resourceCulture);
            }
        }

        public static string SzablonEmail_ZnacznikiPodstawianeAutomatyczniePrzyWysylce {
            get {
                return ResourceManager.GetString("SzablonEmail_ZnacznikiPodstawianeAutomatyczniePrzyWysylce", resourceCulture);
            }
        }

        public static string Temat {
            get {
                return ResourceManager.GetString("Temat", resourceCulture);
            }
        }

        public static string Termin {
            get {
                return ResourceManager.GetString("Termin", resourceCulture);
            }
        }

        public static string TerminZaplaty_IloscDni {
            get {
                return ResourceManager.GetString("TerminZaplaty_IloscDni", resourceCulture);
            }
        }

        public static string TerminZaplaty_ZnajdzTermin {
            get {
                return ResourceManager.GetString("TerminZaplaty_ZnajdzTermin", resourceCulture);
            }
        }

        public static string TerminyPlatnosci_PokazToOknoZawszePrzy {
            get {
                return ResourceManager.GetString("TerminyPlatnosci_PokazToOknoZawszePrzy", resourceCulture);
            }
        }

        public static string Tips_CzyWieszZe {
            get {
                return ResourceManager.GetString("Tips_CzyWieszZe", resourceCulture);
            }
        }

        public static string Towar_CenyZakupu {
            get {
                return ResourceManager.GetString("Towar_CenyZakupu", resourceCulture);
            }
        }

        public static string Towar_DrukujOferte {
            get {
                return ResourceManager.GetString("Towar_DrukujOferte", resourceCulture);
            }
        }

        public static string Towar_DrukujStanyMagazynowe {
            get {
                return ResourceManager.GetString("Towar_DrukujStanyMagazynowe", resourceCulture);
            }
        }

        public static string Towar_EksportDoKasyFiskalnej {
            get {
                return ResourceManager.GetString("Towar_EksportDoKasyFiskalnej", resourceCulture);
            }
        }

        public static string Towar_EksportHtml {
            get {
                return ResourceManager.GetString("Towar_EksportHtml", resourceCulture);
            }
        }

        public static string Towar_EksportSql {
            get {
                return ResourceManager.GetString("Towar_EksportSql", resourceCulture);
            }
        }

        public static string Towar_EksportXml {
            get {
                return ResourceManager.GetString("Towar_EksportXml", resourceCulture);
            }
        }

        public static string Towar_KlonujPozycjeBezCen {
            get {
                return ResourceManager.GetString("Towar_KlonujPozycjeBezCen", resourceCulture);
            }
        }

        public static string Towar_KlonujPozycjeZCena {
            get {
                return ResourceManager.GetString("Towar_KlonujPozycjeZCena", resourceCulture);
            }
        }

        public static string Towar_KodCn {
            get {
                return ResourceManager.GetString("Towar_KodCn", resourceCulture);
            }
        }

        public static string Towar_KodGtu {
            get {
                return ResourceManager.GetString("Towar_KodGtu", resourceCulture);
            }
        }

        public static string Towar_KodGtu2 {
            get {
                return ResourceManager.GetString("Towar_KodGtu2", resourceCulture);
            }
        }

        public static string Towar_NaprawCennik {
            get {
                return ResourceManager.GetString("Towar_NaprawCennik", resourceCulture);
            }
        }
        
        public static string Towar_ObliczMarze {
            get {
                return ResourceManager.GetString("Towar_ObliczMarze", resourceCulture);
            }
        }
        
        public static string Towar_ObliczUpust {
            get {
                return ResourceManager.GetString("Towar_ObliczUpust", resourceCulture);
            }
        }
        
        public static string Towar_PokazZdjecieProduktu {
            get {
                return ResourceManager.GetString("Towar_PokazZdjecieProduktu", resourceCulture);
            }
        }
        
        public static string Towar_PustyArkusz {
            get {
                return ResourceManager.GetString("Towar_PustyArkusz", resourceCulture);
            }
        }
        
        public static string Towar_PustyArkuszZNazwamiTowarow {
            get {
                return ResourceManager.GetString("Towar_PustyArkuszZNazwamiTowarow", resourceCulture);
            }
        }
        
        public static string Towar_WypelnionyArkusz {
            get {
                return ResourceManager.GetString("Towar_WypelnionyArkusz", resourceCulture);
            }
        }
        
        public static string Towar_WyslijCennik {
            get {
                return ResourceManager.GetString("Towar_WyslijCennik", resourceCulture);
            }
        }
        
        public static string Towar_ZapisujMagazynCyklicznie {
            get {
                return ResourceManager.GetString("Towar_ZapisujMagazynCyklicznie", resourceCulture);
            }
        }
        
        public static string Towar_ZarzadzanieCechami {
            get {
                return ResourceManager.GetString("Towar_ZarzadzanieCechami", resourceCulture);
            }
        }
        
        public static string Towar_ZmienMagazyn {
            get {
                return ResourceManager.GetString("Towar_ZmienMagazyn", resourceCulture);
            }
        }
        
        public static string TypDokumentu_SposobRozliczenia {
            get {
                return ResourceManager.GetString("TypDokumentu_SposobRozliczenia", resourceCulture);
            }
        }
        
        public static string TypDokumentu_TypDokumentuTasks {
            get {
                return ResourceManager.GetString("TypDokumentu_TypDokumentuTasks", resourceCulture);
            }
        }
        
        public static string TypNumeracji_Format {
            get {
                return ResourceManager.GetString("TypNumeracji_Format", resourceCulture);
            }
        }
        
        public static string TypNumeracji_Id {
            get {
                return ResourceManager.GetString("TypNumeracji_Id", resourceCulture);
            }
        }
        
        public static string TypNumeracji_Mies {
            get {
                return ResourceManager.GetString("TypNumeracji_Mies", resourceCulture);
            }
        }
        
        public static string TypNumeracji_NpNrMiesRokSymbol {
            get {
                return ResourceManager.GetString("TypNumeracji_NpNrMiesRokSymbol", resourceCulture);
            }
        }
        
        public static string TypNumeracji_Nr {
            get {
                return ResourceManager.GetString("TypNumeracji_Nr", resourceCulture);
            }
        }
        
        public static string TypNumeracji_Rok {
            get {
                return ResourceManager.GetString("TypNumeracji_Rok", resourceCulture);
            }
        }
        
        public static string TypNumeracji_Rok2 {
            get {
                return ResourceManager.GetString("TypNumeracji_Rok2", resourceCulture);
            }
        }
        
        public static string TypNumeracji_RokDwucyfrowyRr {
            get {
                return ResourceManager.GetString("TypNumeracji_RokDwucyfrowyRr", resourceCulture);
            }
        }
        
        public static string TypNumeracji_RokDwucyfrowyRrDlaTokenu {
            get {
                return ResourceManager.GetString("TypNumeracji_RokDwucyfrowyRrDlaTokenu", resourceCulture);
            }
        }
        
        public static string TypNumeracji_Symbol {
            get {
                return ResourceManager.GetString("TypNumeracji_Symbol", resourceCulture);
            }
        }
        
        public static string TypNumeracji_TypNumeracjiTasks {
            get {
                return ResourceManager.GetString("TypNumeracji_TypNumeracjiTasks", resourceCulture);
            }
        }
        
        public static string TypNumeracji_Wstaw {
            get {
                return ResourceManager.GetString("TypNumeracji_Wstaw", resourceCulture);
            }
        }
        
        public static string TypWezwania {
            get {
                return ResourceManager.GetString("TypWezwania", resourceCulture);
            }
        }
        
        public static string TypWezwania_Tytul {
            get {
                return ResourceManager.GetString("TypWezwania_Tytul", resourceCulture);
            }
        }
        
        public static string TypWezwania_ZnacznikiPodstawianeAutomatycznieNaWezwaniu {
            get {
                return ResourceManager.GetString("TypWezwania_ZnacznikiPodstawianeAutomatycznieNaWezwaniu", resourceCulture);
            }
        }
        
        public static string TypZobowiazania_OdsetkiWSkaliRoku {
            get {
                return ResourceManager.GetString("TypZobowiazania_OdsetkiWSkaliRoku", resourceCulture);
            }
        }
        
        public static string TypZobowiazania_TypZobowiazania {
            get {
                return ResourceManager.GetString("TypZobowiazania_TypZobowiazania", resourceCulture);
            }
        }
        
        public static string TypZobowiazania_TypyZobowiazan {
            get {
                return ResourceManager.GetString("TypZobowiazania_TypyZobowiazan", resourceCulture);
            }
        }
        
        public static string TytulAukcji {
            get {
                return ResourceManager.GetString("TytulAukcji", resourceCulture);
            }
        }
        
        public static string UmowaKupnaSprzedazy {
            get {
                return ResourceManager.GetString("UmowaKupnaSprzedazy", resourceCulture);
            }
        }
        
        public static string UmowaKupnaSprzedazy_SprzedajacymJestMojaFirmaKontrahent {
            get {
                return ResourceManager.GetString("UmowaKupnaSprzedazy_SprzedajacymJestMojaFirmaKontrahent", resourceCulture);
            }
        }
        
        public static string UmowaKupnaSprzedazy_UmowaKunaSprzedazy {
            get {
                return ResourceManager.GetString("UmowaKupnaSprzedazy_UmowaKunaSprzedazy", resourceCulture);
            }
        }
        
        public static string UmowaKupnaSprzedazy_UmowyKupnaSprzedazy {
            get {
                return ResourceManager.GetString("UmowaKupnaSprzedazy_UmowyKupnaSprzedazy", resourceCulture);
            }
        }
        
        public static string UmowaKupnaSprzedazy_ZaplaconoDrukujAdnotacjeZaplacono {
            get {
                return ResourceManager.GetString("UmowaKupnaSprzedazy_ZaplaconoDrukujAdnotacjeZaplacono", resourceCulture);
            }
        }
        
        public static string UmowaKupnaSprzedazy_ZnajdzUmowe {
            get {
                return ResourceManager.GetString("UmowaKupnaSprzedazy_ZnajdzUmowe", resourceCulture);
            }
        }
        
        public static string UproszczonyRejestrSprzedazy_DodajWpis {
            get {
                return ResourceManager.GetString("UproszczonyRejestrSprzedazy_DodajWpis", resourceCulture);
            }
        }
        
        public static string UproszczonyRejestrSprzedazy_KwotaNarastajaco {
            get {
                return ResourceManager.GetString("UproszczonyRejestrSprzedazy_KwotaNarastajaco", resourceCulture);
            }
        }
        
        public static string UproszczonyRejestrSprzedazy_KwotaSprzedazy {
            get {
                return ResourceManager.GetString("UproszczonyRejestrSprzedazy_KwotaSprzedazy", resourceCulture);
            }
        }
        
        public static string UproszczonyRejestrSprzedazy_PozycjaRejestru {
            get {
                return ResourceManager.GetString("UproszczonyRejestrSprzedazy_PozycjaRejestru", resourceCulture);
            }
        }
        
        public static string UproszczonyRejestrSprzedazy_UsunZaznaczony {
            get {
                return ResourceManager.GetString("UproszczonyRejestrSprzedazy_UsunZaznaczony", resourceCulture);
            }
        }
        
        public static string UstawJakoDomyslna {
            get {
                return ResourceManager.GetString("UstawJakoDomyslna", resourceCulture);
            }
        }
        
        public static string UstawieniaMobilna_KierunekSynchronizacji {
            get {
                return ResourceManager.GetString("UstawieniaMobilna_KierunekSynchronizacji", resourceCulture);
            }
        }
        
        public static string UstawieniaMobilna_PamietajHaslo {
            get {
                return ResourceManager.GetString("UstawieniaMobilna_PamietajHaslo", resourceCulture);
            }
        }
        
        public static string UstawieniaMobilna_SynchronizacjaImportEksport {
            get {
                return ResourceManager.GetString("UstawieniaMobilna_SynchronizacjaImportEksport", resourceCulture);
            }
        }
        
        public static string UstawieniaMobilna_TylkoEksport {
            get {
                return ResourceManager.GetString("UstawieniaMobilna_TylkoEksport", resourceCulture);
            }
        }
        
        public static string UstawieniaMobilna_TylkoImport {
            get {
                return ResourceManager.GetString("UstawieniaMobilna_TylkoImport", resourceCulture);
            }
        }
        
        public static string UstawieniaMobilna_TypDanych {
            get {
                return ResourceManager.GetString("UstawieniaMobilna_TypDanych", resourceCulture);
            }
        }
        
        public static string UstawieniaMobilna_UstawieniaPolaczenia {
            get {
                return ResourceManager.GetString("UstawieniaMobilna_UstawieniaPolaczenia", resourceCulture);
            }
        }
        
        public static string Uwagi_UsunWszystko {
            get {
                return ResourceManager.GetString("Uwagi_UsunWszystko", resourceCulture);
            }
        }
        
        public static string Uwagi_UwagiTasks {
            get {
                return ResourceManager.GetString("Uwagi_UwagiTasks", resourceCulture);
            }
        }
        
        public static string UwzglednijFiltr {
            get {
                return ResourceManager.GetString("UwzglednijFiltr", resourceCulture);
            }
        }
        
        public static string Uzytkownik {
            get {
                return ResourceManager.GetString("Uzytkownik", resourceCulture);
            }
        }
        
        public static string Uzytkownik_DaneUzytkownika {
            get {
                return ResourceManager.GetString("Uzytkownik_DaneUzytkownika", resourceCulture);
            }
        }
        
        public static string Uzytkownik_Uzytkownik {
            get {
                return ResourceManager.GetString("Uzytkownik_Uzytkownik", resourceCulture);
            }
        }
        
        public static string WRealizacji {
            get {
                return ResourceManager.GetString("WRealizacji", resourceCulture);
            }
        }
        
        public static string Waluta_KodWaluty {
            get {
                return ResourceManager.GetString("Waluta_KodWaluty", resourceCulture);
            }
        }
        
        public static string Waluta_KodWalutyNpEurUsd {
            get {
                return ResourceManager.GetString("Waluta_KodWalutyNpEurUsd", resourceCulture);
            }
        }
        
        public static string Waluta_NazwaCzesciSetnychWSlowniku {
            get {
                return ResourceManager.GetString("Waluta_NazwaCzesciSetnychWSlowniku", resourceCulture);
            }
        }
        
        public static string Waluta_NazwaJednostkiWSlownikuKwot {
            get {
                return ResourceManager.GetString("Waluta_NazwaJednostkiWSlownikuKwot", resourceCulture);
            }
        }
        
        public static string Waluta_NpEurUsdGbp {
            get {
                return ResourceManager.GetString("Waluta_NpEurUsdGbp", resourceCulture);
            }
        }
        
        public static string Waluta_NpEuroDolarFrank {
            get {
                return ResourceManager.GetString("Waluta_NpEuroDolarFrank", resourceCulture);
            }
        }
        
        public static string Waluta_NpEurocentCent {
            get {
                return ResourceManager.GetString("Waluta_NpEurocentCent", resourceCulture);
            }
        }
        
        public static string Waluta_WalutaTasks {
            get {
                return ResourceManager.GetString("Waluta_WalutaTasks", resourceCulture);
            }
        }
        
        public static string Weryfikator_Ean13 {
            get {
                return ResourceManager.GetString("Weryfikator_Ean13", resourceCulture);
            }
        }
        
        public static string Weryfikator_Ean18 {
            get {
                return ResourceManager.GetString("Weryfikator_Ean18", resourceCulture);
            }
        }
        
        public static string Weryfikator_Ean8 {
            get {
                return ResourceManager.GetString("Weryfikator_Ean8", resourceCulture);
            }
        }
        
        public static string Weryfikator_Isbn {
            get {
                return ResourceManager.GetString("Weryfikator_Isbn", resourceCulture);
            }
        }
        
        public static string Weryfikator_Ismn {
            get {
                return ResourceManager.GetString("Weryfikator_Ismn", resourceCulture);
            }
        }
        
        public static string Weryfikator_Issn {
            get {
                return ResourceManager.GetString("Weryfikator_Issn", resourceCulture);
            }
        }
        
        public static string Weryfikator_KartaPlatnicza {
            get {
                return ResourceManager.GetString("Weryfikator_KartaPlatnicza", resourceCulture);
            }
        }
        
        public static string Weryfikator_NipDoSprawdzenia {
            get {
                return ResourceManager.GetString("Weryfikator_NipDoSprawdzenia", resourceCulture);
            }
        }
        
        public static string Weryfikator_NumerFormalniePoprawny {
            get {
                return ResourceManager.GetString("Weryfikator_NumerFormalniePoprawny", resourceCulture);
            }
        }
        
        public static string Weryfikator_Pesel {
            get {
                return ResourceManager.GetString("Weryfikator_Pesel", resourceCulture);
            }
        }
        
        public static string Weryfikator_RachunekOpcjonalnie {
            get {
                return ResourceManager.GetString("Weryfikator_RachunekOpcjonalnie", resourceCulture);
            }
        }
        
        public static string Weryfikator_Regon {
            get {
                return ResourceManager.GetString("Weryfikator_Regon", resourceCulture);
            }
        }
        
        public static string Weryfikator_WykazPodatnikowVatBialaLista {
            get {
                return ResourceManager.GetString("Weryfikator_WykazPodatnikowVatBialaLista", resourceCulture);
            }
        }
        
        public static string Weryfikator_WynikWeryfikacjiPojawiSieTutaj {
            get {
                return ResourceManager.GetString("Weryfikator_WynikWeryfikacjiPojawiSieTutaj", resourceCulture);
            }
        }
        
        public static string WezwanieDoZaplaty_DataPlatnosci {
            get {
                return ResourceManager.GetString("WezwanieDoZaplaty_DataPlatnosci", resourceCulture);
            }
        }
        
        public static string WezwanieDoZaplaty_DomyslnyTekst {
            get {
                return ResourceManager.GetString("WezwanieDoZaplaty_DomyslnyTekst", resourceCulture);
            }
        }
        
        public static string WezwanieDoZaplaty_DrukujWDolnejCzesciAdres {
            get {
                return ResourceManager.GetString("WezwanieDoZaplaty_DrukujWDolnejCzesciAdres", resourceCulture);
            }
        }
        
        public static string WezwanieDoZaplaty_WezwaniaDoZaplaty {
            get {
                return ResourceManager.GetString("WezwanieDoZaplaty_WezwaniaDoZaplaty", resourceCulture);
            }
        }
        
        public static string WezwanieDoZaplaty_ZnajdzWezwanie {
            get {
                return ResourceManager.GetString("WezwanieDoZaplaty_ZnajdzWezwanie", resourceCulture);
            }
        }
        
        public static string WyborOkresuJpkMag_EksportJpkMagWyborOkresu {
            get {
                return ResourceManager.GetString("WyborOkresuJpkMag_EksportJpkMagWyborOkresu", resourceCulture);
            }
        }
        
        public static string WyborProfili_Profil {
            get {
                return ResourceManager.GetString("WyborProfili_Profil", resourceCulture);
            }
        }
        
        public static string WyborProfili_ProszeWybracProfilNaPodstawie {
            get {
                return ResourceManager.GetString("WyborProfili_ProszeWybracProfilNaPodstawie", resourceCulture);
            }
        }
        
        public static string WyborSkladowania_BazaPozostajeZrodlemListPliki {
            get {
                return ResourceManager.GetString("WyborSkladowania_BazaPozostajeZrodlemListPliki", resourceCulture);
            }
        }
        
        public static string WyborSkladowania_NowoczesnySposobPrzechowywania {
            get {
                return ResourceManager.GetString("WyborSkladowania_NowoczesnySposobPrzechowywania", resourceCulture);
            }
        }
        
        public static string WyborSkladowania_PelnaZgodnoscZeStarszymiWersjami {
            get {
                return ResourceManager.GetString("WyborSkladowania_PelnaZgodnoscZeStarszymiWersjami", resourceCulture);
            }
        }
        
        public static string WyborSkladowania_PlikiFktKlasycznie {
            get {
                return ResourceManager.GetString("WyborSkladowania_PlikiFktKlasycznie", resourceCulture);
            }
        }
        
        public static string WyborSkladowania_SposobPrzechowywaniaDokumentow {
            get {
                return ResourceManager.GetString("WyborSkladowania_SposobPrzechowywaniaDokumentow", resourceCulture);
            }
        }
        
        public static string WyborSkladowania_SzybkieListyRaportyIWyszukiwanie {
            get {
                return ResourceManager.GetString("WyborSkladowania_SzybkieListyRaportyIWyszukiwanie", resourceCulture);
            }
        }
        
        public static string WyborSkladowania_WykrytoDokumentyWPlikachFkt {
            get {
                return ResourceManager.GetString("WyborSkladowania_WykrytoDokumentyWPlikachFkt", resourceCulture);
            }
        }
        
        public static string WyborSkladowania_ZgodnoscZFakturaVat2002 {
            get {
                return ResourceManager.GetString("WyborSkladowania_ZgodnoscZFakturaVat2002", resourceCulture);
            }
        }
        
        public static string Wydruk_4DruczekPrzelewu {
            get {
                return ResourceManager.GetString("Wydruk_4DruczekPrzelewu", resourceCulture);
            }
        }
        
        public static string Wydruk_8Wlasny {
            get {
                return ResourceManager.GetString("Wydruk_8Wlasny", resourceCulture);
            }
        }
        
        public static string Wydruk_AdresDlaKopertyDl {
            get {
                return ResourceManager.GetString("Wydruk_AdresDlaKopertyDl", resourceCulture);
            }
        }
        
        public static string Wydruk_DrukDwustronny {
            get {
                return ResourceManager.GetString("Wydruk_DrukDwustronny", resourceCulture);
            }
        }
        
        public static string Wydruk_DrukujPodsumowanieKorekty {
            get {
                return ResourceManager.GetString("Wydruk_DrukujPodsumowanieKorekty", resourceCulture);
            }
        }
        
        public static string Wydruk_DrukujPoleceniePrzelewu {
            get {
                return ResourceManager.GetString("Wydruk_DrukujPoleceniePrzelewu", resourceCulture);
            }
        }
        
        public static string Wydruk_DrukujZaleglosciKlientaNaFakturze {
            get {
                return ResourceManager.GetString("Wydruk_DrukujZaleglosciKlientaNaFakturze", resourceCulture);
            }
        }
        
        public static string Wydruk_JedenEgzPdf {
            get {
                return ResourceManager.GetString("Wydruk_JedenEgzPdf", resourceCulture);
            }
        }
        
        public static string Wydruk_LiczbaEgzemplarzy {
            get {
                return ResourceManager.GetString("Wydruk_LiczbaEgzemplarzy", resourceCulture);
            }
        }
        
        public static string Wydruk_NiePokazujTegoOkna {
            get {
                return ResourceManager.GetString("Wydruk_NiePokazujTegoOkna", resourceCulture);
            }
        }
        
        public static string Wydruk_OpcjeWydrukuFaktury {
            get {
                return ResourceManager.GetString("Wydruk_OpcjeWydrukuFaktury", resourceCulture);
            }
        }
        
        public static string Wydruk_OryginalDwieKopie {
            get {
                return ResourceManager.GetString("Wydruk_OryginalDwieKopie", resourceCulture);
            }
        }
        
        public static string Wydruk_OryginalKopia {
            get {
                return ResourceManager.GetString("Wydruk_OryginalKopia", resourceCulture);
            }
        }
        
        public static string Wydruk_OswiadczenieNabywcyWyrobowWeglowych {
            get {
                return ResourceManager.GetString("Wydruk_OswiadczenieNabywcyWyrobowWeglowych", resourceCulture);
            }
        }
        
        public static string Wydruk_SaldoDrukowaneWKolorze {
            get {
                return ResourceManager.GetString("Wydruk_SaldoDrukowaneWKolorze", resourceCulture);
            }
        }
        
        public static string Wydruk_StylDruku {
            get {
                return ResourceManager.GetString("Wydruk_StylDruku", resourceCulture);
            }
        }
        
        public static string Wydruk_Wydruk {
            get {
                return ResourceManager.GetString("Wydruk_Wydruk", resourceCulture);
            }
        }
        
        public static string Wydruk_ZamknijDokumentPoWydruku {
            get {
                return ResourceManager.GetString("Wydruk_ZamknijDokumentPoWydruku", resourceCulture);
            }
        }
        
        public static string WygladDokumentu_DostepnyWPodgladzieFakturyWystawianej {
            get {
                return ResourceManager.GetString("WygladDokumentu_DostepnyWPodgladzieFakturyWystawianej", resourceCulture);
            }
        }
        
        public static string WygladDokumentu_EdytujSzablonStyluWlasnego {
            get {
                return ResourceManager.GetString("WygladDokumentu_EdytujSzablonStyluWlasnego", resourceCulture);
            }
        }
        
        public static string WygladDokumentu_Styl {
            get {
                return ResourceManager.GetString("WygladDokumentu_Styl", resourceCulture);
            }
        }
        
        public static string WygladDokumentu_Styl8Wlasny {
            get {
                return ResourceManager.GetString("WygladDokumentu_Styl8Wlasny", resourceCulture);
            }
        }
        
        public static string Wykres {
            get {
                return ResourceManager.GetString("Wykres", resourceCulture);
            }
        }
        
        public static string WyslijEMailem {
            get {
                return ResourceManager.GetString("WyslijEMailem", resourceCulture);
            }
        }
        
        public static string WysokoscNaleznychSkladek {
            get {
                return ResourceManager.GetString("WysokoscNaleznychSkladek", resourceCulture);
            }
        }
        
        public static string WysokoscSkladekZaplaconych {
            get {
                return ResourceManager.GetString("WysokoscSkladekZaplaconych", resourceCulture);
            }
        }
        
        public static string WystawFakture {
            get {
                return ResourceManager.GetString("WystawFakture", resourceCulture);
            }
        }
        
        public static string Wystawianie {
            get {
                return ResourceManager.GetString("Wystawianie", resourceCulture);
            }
        }
        
        public static string WyszukiwarkaDok_NieChowajTegoOkna {
            get {
                return ResourceManager.GetString("WyszukiwarkaDok_NieChowajTegoOkna", resourceCulture);
            }
        }
        
        public static string ZUS_OpcjeSkladek {
            get {
                return ResourceManager.GetString("ZUS_OpcjeSkladek", resourceCulture);
            }
        }
        
        public static string Zalaczniki_Zalaczniki {
            get {
                return ResourceManager.GetString("Zalaczniki_Zalaczniki", resourceCulture);
            }
        }
        
        public static string ZapiszINowy {
            get {
                return ResourceManager.GetString("ZapiszINowy", resourceCulture);
            }
        }
        
        public static string ZapiszIZamknij2 {
            get {
                return ResourceManager.GetString("ZapiszIZamknij2", resourceCulture);
            }
        }
        
        public static string ZapiszJakoObraz {
            get {
                return ResourceManager.GetString("ZapiszJakoObraz", resourceCulture);
            }
        }
        
        public static string Zaplacono2 {
            get {
                return ResourceManager.GetString("Zaplacono2", resourceCulture);
            }
        }
        
        public static string ZarzadzajGrupamiDodajEdytujUsun {
            get {
                return ResourceManager.GetString("ZarzadzajGrupamiDodajEdytujUsun", resourceCulture);
            }
        }
        
        public static string ZarzadzajListaDodajEdytujUsun {
            get {
                return ResourceManager.GetString("ZarzadzajListaDodajEdytujUsun", resourceCulture);
            }
        }
        
        public static string ZarzadzajListaFirmDodajEdytuj {
            get {
                return ResourceManager.GetString("ZarzadzajListaFirmDodajEdytuj", resourceCulture);
            }
        }
        
        public static string ZdarzenieGospodarcze_KosztyDzialalnosciBadawczoRozwojowejKol {
            get {
                return ResourceManager.GetString("ZdarzenieGospodarcze_KosztyDzialalnosciBadawczoRozwojowejKol", resourceCulture);
            }
        }
        
        public static string ZdarzenieGospodarcze_OkresKsiegowaniaNiezaleznyOdDaty {
            get {
                return ResourceManager.GetString("ZdarzenieGospodarcze_OkresKsiegowaniaNiezaleznyOdDaty", resourceCulture);
            }
        }
        
        public static string ZdarzenieGospodarcze_WybierzZeSlownika {
            get {
                return ResourceManager.GetString("ZdarzenieGospodarcze_WybierzZeSlownika", resourceCulture);
            }
        }
        
        public static string Zestawienie {
            get {
                return ResourceManager.GetString("Zestawienie", resourceCulture);
            }
        }
        
        public static string ZmianaStawekVAT_1StawkaVat {
            get {
                return ResourceManager.GetString("ZmianaStawekVAT_1StawkaVat", resourceCulture);
            }
        }
        
        public static string ZmianaStawekVAT_2Opcje {
            get {
                return ResourceManager.GetString("ZmianaStawekVAT_2Opcje", resourceCulture);
            }
        }
        
        public static string ZmianaStawekVAT_3TowaryIUslugi {
            get {
                return ResourceManager.GetString("ZmianaStawekVAT_3TowaryIUslugi", resourceCulture);
            }
        }
        
        public static string ZmianaStawekVAT_AktCBrutto {
            get {
                return ResourceManager.GetString("ZmianaStawekVAT_AktCBrutto", resourceCulture);
            }
        }
        
        public static string ZmianaStawekVAT_AktCNetto {
            get {
                return ResourceManager.GetString("ZmianaStawekVAT_AktCNetto", resourceCulture);
            }
        }
        
        public static string ZmianaStawekVAT_NowaCBrutto {
            get {
                return ResourceManager.GetString("ZmianaStawekVAT_NowaCBrutto", resourceCulture);
            }
        }
        
        public static string ZmianaStawekVAT_NowaCNetto {
            get {
                return ResourceManager.GetString("ZmianaStawekVAT_NowaCNetto", resourceCulture);
            }
        }
        
        public static string Znajdz {
            get {
                return ResourceManager.GetString("Znajdz", resourceCulture);
            }
        }
        
        public static string ZnajdzDokument {
            get {
                return ResourceManager.GetString("ZnajdzDokument", resourceCulture);
            }
        }
        
        public static string ZnajdzGrupe {
            get {
                return ResourceManager.GetString("ZnajdzGrupe", resourceCulture);
            }
        }
        
        public static string ZnajdzNote {
            get {
                return ResourceManager.GetString("ZnajdzNote", resourceCulture);
            }
        }
        
        public static string Zrealizowane {
            get {
                return ResourceManager.GetString("Zrealizowane", resourceCulture);
            }
        }
        
        public static string ZrodloDanych {
            get {
                return ResourceManager.GetString("ZrodloDanych", resourceCulture);
            }
        }
        
        public static string Zus {
            get {
                return ResourceManager.GetString("Zus", resourceCulture);
            }
        }
        
        public static string AdresowanieKopert_ZaznaczAdresatow {
            get {
                return ResourceManager.GetString("AdresowanieKopert_ZaznaczAdresatow", resourceCulture);
            }
        }
        
        public static string AllegroUzytkownikCollection_PolaczenieNieudane {
            get {
                return ResourceManager.GetString("AllegroUzytkownikCollection_PolaczenieNieudane", resourceCulture);
            }
        }
        
        public static string AllegroUzytkownikCollection_PolaczenieUdane {
            get {
                return ResourceManager.GetString("AllegroUzytkownikCollection_PolaczenieUdane", resourceCulture);
            }
        }
    }
}
