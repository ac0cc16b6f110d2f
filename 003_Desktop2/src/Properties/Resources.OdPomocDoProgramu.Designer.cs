namespace Desktop2.Properties {
    public partial class Resources {
        
        public static string PomocDoProgramu {
            get {
                return ResourceManager.GetString("PomocDoProgramu", resourceCulture);
            }
        }
        
        public static string PoradaDnia {
            get {
                return ResourceManager.GetString("PoradaDnia", resourceCulture);
            }
        }
        
        public static string Pozostalo {
            get {
                return ResourceManager.GetString("Pozostalo", resourceCulture);
            }
        }
        
        public static string Przejazdy {
            get {
                return ResourceManager.GetString("Przejazdy", resourceCulture);
            }
        }
        
        public static string Przelewy {
            get {
                return ResourceManager.GetString("Przelewy", resourceCulture);
            }
        }
        
        public static string Przypomnienia {
            get {
                return ResourceManager.GetString("Przypomnienia", resourceCulture);
            }
        }
        
        public static string Rabat {
            get {
                return ResourceManager.GetString("Rabat", resourceCulture);
            }
        }
        
        public static string Rachunek {
            get {
                return ResourceManager.GetString("Rachunek", resourceCulture);
            }
        }
        
        public static string RaportKasowy {
            get {
                return ResourceManager.GetString("RaportKasowy", resourceCulture);
            }
        }
        
        public static string RaportProgramu {
            get {
                return ResourceManager.GetString("RaportProgramu", resourceCulture);
            }
        }
        
        public static string RaportSprzedazy {
            get {
                return ResourceManager.GetString("RaportSprzedazy", resourceCulture);
            }
        }
        
        public static string Raporty {
            get {
                return ResourceManager.GetString("Raporty", resourceCulture);
            }
        }
        
        public static string Rejestracja {
            get {
                return ResourceManager.GetString("Rejestracja", resourceCulture);
            }
        }
        
        public static string RejestrPlatnosci {
            get {
                return ResourceManager.GetString("RejestrPlatnosci", resourceCulture);
            }
        }
        
        public static string RejestrPrzelewow {
            get {
                return ResourceManager.GetString("RejestrPrzelewow", resourceCulture);
            }
        }
        
        public static string ResetujZmiany {
            get {
                return ResourceManager.GetString("ResetujZmiany", resourceCulture);
            }
        }
        
        public static string RodzajTransakcji {
            get {
                return ResourceManager.GetString("RodzajTransakcji", resourceCulture);
            }
        }
        
        public static string RodzajTransportu {
            get {
                return ResourceManager.GetString("RodzajTransportu", resourceCulture);
            }
        }
        
        public static string Rozliczone {
            get {
                return ResourceManager.GetString("Rozliczone", resourceCulture);
            }
        }
        
        public static string Saldo {
            get {
                return ResourceManager.GetString("Saldo", resourceCulture);
            }
        }
        
        public static string Samochody {
            get {
                return ResourceManager.GetString("Samochody", resourceCulture);
            }
        }
        
        public static string SeriaiNrDowodu {
            get {
                return ResourceManager.GetString("SeriaiNrDowodu", resourceCulture);
            }
        }
        
        public static string Sklepy {
            get {
                return ResourceManager.GetString("Sklepy", resourceCulture);
            }
        }
        
        public static string Slowniki {
            get {
                return ResourceManager.GetString("Slowniki", resourceCulture);
            }
        }
        
        public static string SposobRozliczenia {
            get {
                return ResourceManager.GetString("SposobRozliczenia", resourceCulture);
            }
        }
        
        public static string SposobSprzedazy {
            get {
                return ResourceManager.GetString("SposobSprzedazy", resourceCulture);
            }
        }
        
        public static string Sprzedaz {
            get {
                return ResourceManager.GetString("Sprzedaz", resourceCulture);
            }
        }
        
        public static string SprzedazIZakup {
            get {
                return ResourceManager.GetString("SprzedazIZakup", resourceCulture);
            }
        }
        
        public static string Statystyki {
            get {
                return ResourceManager.GetString("Statystyki", resourceCulture);
            }
        }
        
        public static string StawkiVAT {
            get {
                return ResourceManager.GetString("StawkiVAT", resourceCulture);
            }
        }
        
        public static string StronaGlowna {
            get {
                return ResourceManager.GetString("StronaGlowna", resourceCulture);
            }
        }
        
        public static string StronaWWW {
            get {
                return ResourceManager.GetString("StronaWWW", resourceCulture);
            }
        }
        
        public static string Symbol {
            get {
                return ResourceManager.GetString("Symbol", resourceCulture);
            }
        }
        
        public static string Synchronizuj {
            get {
                return ResourceManager.GetString("Synchronizuj", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz", resourceCulture);
            }
        }
        
        public static string Telefon {
            get {
                return ResourceManager.GetString("Telefon", resourceCulture);
            }
        }
        
        public static string TerminPlatnosci {
            get {
                return ResourceManager.GetString("TerminPlatnosci", resourceCulture);
            }
        }
        
        public static string TerminRealizacji {
            get {
                return ResourceManager.GetString("TerminRealizacji", resourceCulture);
            }
        }
        
        public static string TerminyPlatnosci {
            get {
                return ResourceManager.GetString("TerminyPlatnosci", resourceCulture);
            }
        }
        
        public static string TerminyZaplaty {
            get {
                return ResourceManager.GetString("TerminyZaplaty", resourceCulture);
            }
        }
        
        public static string TowarOtrzymano {
            get {
                return ResourceManager.GetString("TowarOtrzymano", resourceCulture);
            }
        }
        
        public static string Towary {
            get {
                return ResourceManager.GetString("Towary", resourceCulture);
            }
        }
        
        public static string Tresc {
            get {
                return ResourceManager.GetString("Tresc", resourceCulture);
            }
        }
        
        public static string Typ {
            get {
                return ResourceManager.GetString("Typ", resourceCulture);
            }
        }
        
        public static string TypDokumentu {
            get {
                return ResourceManager.GetString("TypDokumentu", resourceCulture);
            }
        }
        
        public static string TypyNumeracji {
            get {
                return ResourceManager.GetString("TypyNumeracji", resourceCulture);
            }
        }
        
        public static string Tytulem {
            get {
                return ResourceManager.GetString("Tytulem", resourceCulture);
            }
        }
        
        public static string Ulubione {
            get {
                return ResourceManager.GetString("Ulubione", resourceCulture);
            }
        }
        
        public static string UmowaKupna {
            get {
                return ResourceManager.GetString("UmowaKupna", resourceCulture);
            }
        }
        
        public static string Ustawienia {
            get {
                return ResourceManager.GetString("Ustawienia", resourceCulture);
            }
        }
        
        public static string Toolbar_ZapiszWszystko {
            get {
                return ResourceManager.GetString("Toolbar_ZapiszWszystko", resourceCulture);
            }
        }
        
        public static string Usun {
            get {
                return ResourceManager.GetString("Usun", resourceCulture);
            }
        }
        
        public static string Uwagi {
            get {
                return ResourceManager.GetString("Uwagi", resourceCulture);
            }
        }
        
        public static string VAT {
            get {
                return ResourceManager.GetString("VAT", resourceCulture);
            }
        }
        
        public static string VATWartosc {
            get {
                return ResourceManager.GetString("VATWartosc", resourceCulture);
            }
        }
        
        public static string Waluta {
            get {
                return ResourceManager.GetString("Waluta", resourceCulture);
            }
        }
        
        public static string Waluty {
            get {
                return ResourceManager.GetString("Waluty", resourceCulture);
            }
        }
        
        public static string Wartosc {
            get {
                return ResourceManager.GetString("Wartosc", resourceCulture);
            }
        }
        
        public static string WartoscBrutto {
            get {
                return ResourceManager.GetString("WartoscBrutto", resourceCulture);
            }
        }
        
        public static string WartoscNetto {
            get {
                return ResourceManager.GetString("WartoscNetto", resourceCulture);
            }
        }
        
        public static string WartzVAT {
            get {
                return ResourceManager.GetString("WartzVAT", resourceCulture);
            }
        }
        
        public static string WarunkiDostawy {
            get {
                return ResourceManager.GetString("WarunkiDostawy", resourceCulture);
            }
        }
        
        public static string WersjaJezykowa {
            get {
                return ResourceManager.GetString("WersjaJezykowa", resourceCulture);
            }
        }
        
        public static string Weryfikator {
            get {
                return ResourceManager.GetString("Weryfikator", resourceCulture);
            }
        }
        
        public static string WezwanieDoZaplaty {
            get {
                return ResourceManager.GetString("WezwanieDoZaplaty", resourceCulture);
            }
        }
        
        public static string Wplata {
            get {
                return ResourceManager.GetString("Wplata", resourceCulture);
            }
        }
        
        public static string WydanyDnia {
            get {
                return ResourceManager.GetString("WydanyDnia", resourceCulture);
            }
        }
        
        public static string WydanyPrzez {
            get {
                return ResourceManager.GetString("WydanyPrzez", resourceCulture);
            }
        }
        
        public static string Wydatki {
            get {
                return ResourceManager.GetString("Wydatki", resourceCulture);
            }
        }
        
        public static string Wyglad {
            get {
                return ResourceManager.GetString("Wyglad", resourceCulture);
            }
        }
        
        public static string WygladDokumentu {
            get {
                return ResourceManager.GetString("WygladDokumentu", resourceCulture);
            }
        }
        
        public static string Wyplata {
            get {
                return ResourceManager.GetString("Wyplata", resourceCulture);
            }
        }
        
        public static string Wyslijwiadomosc {
            get {
                return ResourceManager.GetString("Wyslijwiadomosc", resourceCulture);
            }
        }
        
        public static string Wystawca {
            get {
                return ResourceManager.GetString("Wystawca", resourceCulture);
            }
        }
        
        public static string WystawcaDokumentu {
            get {
                return ResourceManager.GetString("WystawcaDokumentu", resourceCulture);
            }
        }
        
        public static string WystawDokument {
            get {
                return ResourceManager.GetString("WystawDokument", resourceCulture);
            }
        }
        
        public static string Wystawil {
            get {
                return ResourceManager.GetString("Wystawil", resourceCulture);
            }
        }
        
        public static string WystawWZ {
            get {
                return ResourceManager.GetString("WystawWZ", resourceCulture);
            }
        }
        
        public static string WyszukajDokumenty {
            get {
                return ResourceManager.GetString("WyszukajDokumenty", resourceCulture);
            }
        }
        
        public static string Zadania {
            get {
                return ResourceManager.GetString("Zadania", resourceCulture);
            }
        }
        
        public static string Zakup {
            get {
                return ResourceManager.GetString("Zakup", resourceCulture);
            }
        }
        
        public static string ZakupProgramu {
            get {
                return ResourceManager.GetString("ZakupProgramu", resourceCulture);
            }
        }
        
        public static string Zamknij {
            get {
                return ResourceManager.GetString("Zamknij", resourceCulture);
            }
        }
        
        public static string Zamowienia {
            get {
                return ResourceManager.GetString("Zamowienia", resourceCulture);
            }
        }
        
        public static string Zamowienie {
            get {
                return ResourceManager.GetString("Zamowienie", resourceCulture);
            }
        }
        
        public static string Zapisz {
            get {
                return ResourceManager.GetString("Zapisz", resourceCulture);
            }
        }
        
        public static string ZapisziDodaj {
            get {
                return ResourceManager.GetString("ZapisziDodaj", resourceCulture);
            }
        }
        
        public static string ZapiszIZamknij {
            get {
                return ResourceManager.GetString("ZapiszIZamknij", resourceCulture);
            }
        }
        
        public static string Zaplacono {
            get {
                return ResourceManager.GetString("Zaplacono", resourceCulture);
            }
        }
        
        public static string ZarejestrujProgram {
            get {
                return ResourceManager.GetString("ZarejestrujProgram", resourceCulture);
            }
        }
        
        public static string ZgodaNaEFaktury {
            get {
                return ResourceManager.GetString("ZgodaNaEFaktury", resourceCulture);
            }
        }
        
        public static string ZnajdzFirme {
            get {
                return ResourceManager.GetString("ZnajdzFirme", resourceCulture);
            }
        }
        
        public static string KonfProgramu {
            get {
                return ResourceManager.GetString("KonfProgramu", resourceCulture);
            }
        }
        
        public static string KonfUzytkownicy {
            get {
                return ResourceManager.GetString("KonfUzytkownicy", resourceCulture);
            }
        }
        
        public static string KonfSciezkiDostepu {
            get {
                return ResourceManager.GetString("KonfSciezkiDostepu", resourceCulture);
            }
        }
        
        public static string KonfBazaDanych {
            get {
                return ResourceManager.GetString("KonfBazaDanych", resourceCulture);
            }
        }
        
        public static string KonfNumeracja {
            get {
                return ResourceManager.GetString("KonfNumeracja", resourceCulture);
            }
        }
        
        public static string KonfLiczbyIDaty {
            get {
                return ResourceManager.GetString("KonfLiczbyIDaty", resourceCulture);
            }
        }
        
        public static string KonfSposobDrukowania {
            get {
                return ResourceManager.GetString("KonfSposobDrukowania", resourceCulture);
            }
        }
        
        public static string KonfInternet {
            get {
                return ResourceManager.GetString("KonfInternet", resourceCulture);
            }
        }
        
        public static string KonfDrukarkaFiskalna {
            get {
                return ResourceManager.GetString("KonfDrukarkaFiskalna", resourceCulture);
            }
        }
        
        public static string KonfDF_Status {
            get {
                return ResourceManager.GetString("KonfDF_Status", resourceCulture);
            }
        }
        
        public static string KonfDF_StawkiVAT {
            get {
                return ResourceManager.GetString("KonfDF_StawkiVAT", resourceCulture);
            }
        }
        
        public static string KonfDF_Biblioteka {
            get {
                return ResourceManager.GetString("KonfDF_Biblioteka", resourceCulture);
            }
        }
        
        public static string KonfDF_Raporty {
            get {
                return ResourceManager.GetString("KonfDF_Raporty", resourceCulture);
            }
        }
        
        public static string KonfDF_FiskalizacjaDokumentow {
            get {
                return ResourceManager.GetString("KonfDF_FiskalizacjaDokumentow", resourceCulture);
            }
        }
        
        public static string KonfDF_StatusDrukarki {
            get {
                return ResourceManager.GetString("KonfDF_StatusDrukarki", resourceCulture);
            }
        }
        
        public static string KonfDF_AnulujParagon {
            get {
                return ResourceManager.GetString("KonfDF_AnulujParagon", resourceCulture);
            }
        }
        
        public static string KonfInne {
            get {
                return ResourceManager.GetString("KonfInne", resourceCulture);
            }
        }
        
        public static string KonfWyglad {
            get {
                return ResourceManager.GetString("KonfWyglad", resourceCulture);
            }
        }
        
        public static string KonfInternet_UstawieniaPoczty {
            get {
                return ResourceManager.GetString("KonfInternet_UstawieniaPoczty", resourceCulture);
            }
        }
        
        public static string KonfInternet_AdresEmail {
            get {
                return ResourceManager.GetString("KonfInternet_AdresEmail", resourceCulture);
            }
        }
        
        public static string KonfInternet_SerwerSMTP {
            get {
                return ResourceManager.GetString("KonfInternet_SerwerSMTP", resourceCulture);
            }
        }
        
        public static string KonfInternet_PortSMTP {
            get {
                return ResourceManager.GetString("KonfInternet_PortSMTP", resourceCulture);
            }
        }
        
        public static string KonfInternet_LoginSMTP {
            get {
                return ResourceManager.GetString("KonfInternet_LoginSMTP", resourceCulture);
            }
        }
        
        public static string KonfInternet_HasloSMTP {
            get {
                return ResourceManager.GetString("KonfInternet_HasloSMTP", resourceCulture);
            }
        }
        
        public static string KonfInternet_Uwierzytelnienie {
            get {
                return ResourceManager.GetString("KonfInternet_Uwierzytelnienie", resourceCulture);
            }
        }
        
        public static string KonfInternet_KlientPocztowy {
            get {
                return ResourceManager.GetString("KonfInternet_KlientPocztowy", resourceCulture);
            }
        }
        
        public static string KonfInternet_UzyjDomyslnegoKlienta {
            get {
                return ResourceManager.GetString("KonfInternet_UzyjDomyslnegoKlienta", resourceCulture);
            }
        }
        
        public static string KonfDruk_UstawieniaDrukowania {
            get {
                return ResourceManager.GetString("KonfDruk_UstawieniaDrukowania", resourceCulture);
            }
        }
        
        public static string KonfDruk_LiczbaKopii {
            get {
                return ResourceManager.GetString("KonfDruk_LiczbaKopii", resourceCulture);
            }
        }
        
        public static string KonfDruk_NumerowanieEgzemplarzy {
            get {
                return ResourceManager.GetString("KonfDruk_NumerowanieEgzemplarzy", resourceCulture);
            }
        }
        
        public static string KonfDruk_OpisKopii {
            get {
                return ResourceManager.GetString("KonfDruk_OpisKopii", resourceCulture);
            }
        }
        
        public static string KonfDruk_Oryginal {
            get {
                return ResourceManager.GetString("KonfDruk_Oryginal", resourceCulture);
            }
        }
        
        public static string KonfDruk_Kopia {
            get {
                return ResourceManager.GetString("KonfDruk_Kopia", resourceCulture);
            }
        }
        
        public static string KonfDruk_Duplikat {
            get {
                return ResourceManager.GetString("KonfDruk_Duplikat", resourceCulture);
            }
        }
        
        public static string KonfDruk_BezOpisu {
            get {
                return ResourceManager.GetString("KonfDruk_BezOpisu", resourceCulture);
            }
        }
        
        public static string KonfDruk_DolaczPrzelew {
            get {
                return ResourceManager.GetString("KonfDruk_DolaczPrzelew", resourceCulture);
            }
        }
        
        public static string KonfDruk_DolaczWZ {
            get {
                return ResourceManager.GetString("KonfDruk_DolaczWZ", resourceCulture);
            }
        }
        
        public static string KonfDruk_PokazWyborDrukarki {
            get {
                return ResourceManager.GetString("KonfDruk_PokazWyborDrukarki", resourceCulture);
            }
        }
        
        public static string KonfDruk_DrukujRabat {
            get {
                return ResourceManager.GetString("KonfDruk_DrukujRabat", resourceCulture);
            }
        }
        
        public static string KonfInne_OpcjeProgramu {
            get {
                return ResourceManager.GetString("KonfInne_OpcjeProgramu", resourceCulture);
            }
        }
        
        public static string KonfInne_AutoZapisDokumentu {
            get {
                return ResourceManager.GetString("KonfInne_AutoZapisDokumentu", resourceCulture);
            }
        }
        
        public static string KonfInne_AutoArchiwizacja {
            get {
                return ResourceManager.GetString("KonfInne_AutoArchiwizacja", resourceCulture);
            }
        }
        
        public static string KonfInne_SprawdzajAktualizacje {
            get {
                return ResourceManager.GetString("KonfInne_SprawdzajAktualizacje", resourceCulture);
            }
        }
        
        public static string KonfInne_ZamknijPoWydruku {
            get {
                return ResourceManager.GetString("KonfInne_ZamknijPoWydruku", resourceCulture);
            }
        }
        
        public static string KonfInne_ZamknijPoZapisie {
            get {
                return ResourceManager.GetString("KonfInne_ZamknijPoZapisie", resourceCulture);
            }
        }
        
        public static string KonfInne_AutoDodajTowar {
            get {
                return ResourceManager.GetString("KonfInne_AutoDodajTowar", resourceCulture);
            }
        }
        
        public static string KonfInne_PokazInfoPlatnosci {
            get {
                return ResourceManager.GetString("KonfInne_PokazInfoPlatnosci", resourceCulture);
            }
        }
        
        public static string KonfInne_DodawajRozliczone {
            get {
                return ResourceManager.GetString("KonfInne_DodawajRozliczone", resourceCulture);
            }
        }
        
        public static string KonfInne_BlokadaEdycjiPozycji {
            get {
                return ResourceManager.GetString("KonfInne_BlokadaEdycjiPozycji", resourceCulture);
            }
        }
        
        public static string KonfInne_LogowanieZdarzen {
            get {
                return ResourceManager.GetString("KonfInne_LogowanieZdarzen", resourceCulture);
            }
        }
        
        public static string KonfWyglad_WygladProgramu {
            get {
                return ResourceManager.GetString("KonfWyglad_WygladProgramu", resourceCulture);
            }
        }
        
        public static string KonfWyglad_Jezyk {
            get {
                return ResourceManager.GetString("KonfWyglad_Jezyk", resourceCulture);
            }
        }
        
        public static string KonfWyglad_Polski {
            get {
                return ResourceManager.GetString("KonfWyglad_Polski", resourceCulture);
            }
        }
        
        public static string KonfWyglad_Angielski {
            get {
                return ResourceManager.GetString("KonfWyglad_Angielski", resourceCulture);
            }
        }
        
        public static string KonfWyglad_Niemiecki {
            get {
                return ResourceManager.GetString("KonfWyglad_Niemiecki", resourceCulture);
            }
        }
        
        public static string KonfFiskal_ModelDrukarki {
            get {
                return ResourceManager.GetString("KonfFiskal_ModelDrukarki", resourceCulture);
            }
        }
        
        public static string KonfFiskal_Brak {
            get {
                return ResourceManager.GetString("KonfFiskal_Brak", resourceCulture);
            }
        }
        
        public static string KonfFiskal_PortCOM {
            get {
                return ResourceManager.GetString("KonfFiskal_PortCOM", resourceCulture);
            }
        }
        
        public static string KonfFiskal_Szybkosc {
            get {
                return ResourceManager.GetString("KonfFiskal_Szybkosc", resourceCulture);
            }
        }
        
        public static string KonfFiskal_TestujPolaczenie {
            get {
                return ResourceManager.GetString("KonfFiskal_TestujPolaczenie", resourceCulture);
            }
        }
        
        public static string KonfLiczby_FormatLiczbNaWydruku {
            get {
                return ResourceManager.GetString("KonfLiczby_FormatLiczbNaWydruku", resourceCulture);
            }
        }
        
        public static string KonfLiczby_TerminPlatnosciOd {
            get {
                return ResourceManager.GetString("KonfLiczby_TerminPlatnosciOd", resourceCulture);
            }
        }
        
        public static string KonfLiczby_DatyWystawienia {
            get {
                return ResourceManager.GetString("KonfLiczby_DatyWystawienia", resourceCulture);
            }
        }
        
        public static string KonfLiczby_DatyDostawy {
            get {
                return ResourceManager.GetString("KonfLiczby_DatyDostawy", resourceCulture);
            }
        }
        
        public static string KonfLiczby_ZaokraglanieVAT {
            get {
                return ResourceManager.GetString("KonfLiczby_ZaokraglanieVAT", resourceCulture);
            }
        }
        
        public static string KonfLiczby_Matematycznie {
            get {
                return ResourceManager.GetString("KonfLiczby_Matematycznie", resourceCulture);
            }
        }
        
        public static string KonfLiczby_WGore {
            get {
                return ResourceManager.GetString("KonfLiczby_WGore", resourceCulture);
            }
        }
        
        public static string KonfLiczby_WDol {
            get {
                return ResourceManager.GetString("KonfLiczby_WDol", resourceCulture);
            }
        }
        
        public static string KonfLiczby_WeryfikacjaNIP {
            get {
                return ResourceManager.GetString("KonfLiczby_WeryfikacjaNIP", resourceCulture);
            }
        }
        
        public static string KonfLiczby_ZaokraglanieKwotVAT {
            get {
                return ResourceManager.GetString("KonfLiczby_ZaokraglanieKwotVAT", resourceCulture);
            }
        }
        
        public static string KonfLiczby_ZaokraglanieKwotVATOpis {
            get {
                return ResourceManager.GetString("KonfLiczby_ZaokraglanieKwotVATOpis", resourceCulture);
            }
        }
        
        public static string KonfLiczby_SposobNaliczaniaVAT {
            get {
                return ResourceManager.GetString("KonfLiczby_SposobNaliczaniaVAT", resourceCulture);
            }
        }
        
        public static string KonfLiczby_NumeryNipRegon {
            get {
                return ResourceManager.GetString("KonfLiczby_NumeryNipRegon", resourceCulture);
            }
        }
        
        public static string KonfLiczby_VatSumaCzastkowych {
            get {
                return ResourceManager.GetString("KonfLiczby_VatSumaCzastkowych", resourceCulture);
            }
        }
        
        public static string KonfLiczby_VatOdCalosci {
            get {
                return ResourceManager.GetString("KonfLiczby_VatOdCalosci", resourceCulture);
            }
        }
        
        public static string KonfLiczby_VatPrzyklad {
            get {
                return ResourceManager.GetString("KonfLiczby_VatPrzyklad", resourceCulture);
            }
        }
        
        public static string KonfLiczby_VatOstrzezenieZmiana {
            get {
                return ResourceManager.GetString("KonfLiczby_VatOstrzezenieZmiana", resourceCulture);
            }
        }
        
        public static string KonfLiczby_Waluta {
            get {
                return ResourceManager.GetString("KonfLiczby_Waluta", resourceCulture);
            }
        }
        
        public static string KonfLiczby_FormatujNipKreski {
            get {
                return ResourceManager.GetString("KonfLiczby_FormatujNipKreski", resourceCulture);
            }
        }
        
        public static string KonfLiczby_FormatowanieLiczb {
            get {
                return ResourceManager.GetString("KonfLiczby_FormatowanieLiczb", resourceCulture);
            }
        }
        
        public static string KonfLiczby_MiejscaIlosc {
            get {
                return ResourceManager.GetString("KonfLiczby_MiejscaIlosc", resourceCulture);
            }
        }
        
        public static string KonfLiczby_MiejscaCeny {
            get {
                return ResourceManager.GetString("KonfLiczby_MiejscaCeny", resourceCulture);
            }
        }
        
        public static string KonfLiczby_MiejscaCenySprzedazy {
            get {
                return ResourceManager.GetString("KonfLiczby_MiejscaCenySprzedazy", resourceCulture);
            }
        }
        
        public static string KonfLiczby_MiejscaCenyZakupu {
            get {
                return ResourceManager.GetString("KonfLiczby_MiejscaCenyZakupu", resourceCulture);
            }
        }
        
        public static string KonfLiczby_PokazujSymbolWaluty {
            get {
                return ResourceManager.GetString("KonfLiczby_PokazujSymbolWaluty", resourceCulture);
            }
        }
        
        public static string KonfLiczby_PokazujSymbolWalutyOpis {
            get {
                return ResourceManager.GetString("KonfLiczby_PokazujSymbolWalutyOpis", resourceCulture);
            }
        }
        
        public static string KonfLiczby_Przyklad {
            get {
                return ResourceManager.GetString("KonfLiczby_Przyklad", resourceCulture);
            }
        }
        
        public static string KonfLiczby_FormatowanieLiczbOpis {
            get {
                return ResourceManager.GetString("KonfLiczby_FormatowanieLiczbOpis", resourceCulture);
            }
        }
        
        public static string KonfLiczby_ZmienNa {
            get {
                return ResourceManager.GetString("KonfLiczby_ZmienNa", resourceCulture);
            }
        }
        
        public static string KonfLiczby_FormatLiczbPodgladWydruk {
            get {
                return ResourceManager.GetString("KonfLiczby_FormatLiczbPodgladWydruk", resourceCulture);
            }
        }
        
        public static string KonfCeny {
            get {
                return ResourceManager.GetString("KonfCeny", resourceCulture);
            }
        }
        
        public static string KonfCeny_PoziomSprzedazy {
            get {
                return ResourceManager.GetString("KonfCeny_PoziomSprzedazy", resourceCulture);
            }
        }
        
        public static string KonfCeny_PoziomZakupu {
            get {
                return ResourceManager.GetString("KonfCeny_PoziomZakupu", resourceCulture);
            }
        }
        
        public static string KonfCeny_PoziomyEtykiety {
            get {
                return ResourceManager.GetString("KonfCeny_PoziomyEtykiety", resourceCulture);
            }
        }
        
        public static string KonfCeny_AutoRozliczanie {
            get {
                return ResourceManager.GetString("KonfCeny_AutoRozliczanie", resourceCulture);
            }
        }
        
        public static string AutoRozl_WybierzTypy {
            get {
                return ResourceManager.GetString("AutoRozl_WybierzTypy", resourceCulture);
            }
        }
        
        public static string AutoRozl_WybierzPlatnosci {
            get {
                return ResourceManager.GetString("AutoRozl_WybierzPlatnosci", resourceCulture);
            }
        }
        
        public static string AutoRozl_Potwierdz {
            get {
                return ResourceManager.GetString("AutoRozl_Potwierdz", resourceCulture);
            }
        }
        
        public static string WygladTab_Teksty {
            get {
                return ResourceManager.GetString("WygladTab_Teksty", resourceCulture);
            }
        }
        
        public static string WygladTab_DolnaStopka {
            get {
                return ResourceManager.GetString("WygladTab_DolnaStopka", resourceCulture);
            }
        }
        
        public static string WygladTab_Obiekty {
            get {
                return ResourceManager.GetString("WygladTab_Obiekty", resourceCulture);
            }
        }
        
        public static string WygladTab_Czcionki {
            get {
                return ResourceManager.GetString("WygladTab_Czcionki", resourceCulture);
            }
        }
        
        public static string WygladTab_LogoITlo {
            get {
                return ResourceManager.GetString("WygladTab_LogoITlo", resourceCulture);
            }
        }
        
        public static string WygladTab_Tabela {
            get {
                return ResourceManager.GetString("WygladTab_Tabela", resourceCulture);
            }
        }
        
        public static string WygladTab_Pieczatka {
            get {
                return ResourceManager.GetString("WygladTab_Pieczatka", resourceCulture);
            }
        }
        
        public static string WygladTab_StyleDokumentu {
            get {
                return ResourceManager.GetString("WygladTab_StyleDokumentu", resourceCulture);
            }
        }
        
        public static string WygladStopka_UzyjWlasnejStopki {
            get {
                return ResourceManager.GetString("WygladStopka_UzyjWlasnejStopki", resourceCulture);
            }
        }
        
        public static string WygladStopka_GenerowanieKoduQR {
            get {
                return ResourceManager.GetString("WygladStopka_GenerowanieKoduQR", resourceCulture);
            }
        }
        
        public static string WygladStopka_TypKoduQR {
            get {
                return ResourceManager.GetString("WygladStopka_TypKoduQR", resourceCulture);
            }
        }
        
        public static string WygladStopka_KonfiguracjaPayU {
            get {
                return ResourceManager.GetString("WygladStopka_KonfiguracjaPayU", resourceCulture);
            }
        }
        
        public static string WygladStopka_TrybTestowy {
            get {
                return ResourceManager.GetString("WygladStopka_TrybTestowy", resourceCulture);
            }
        }
        
        public static string WygladStopka_TekstGlowny {
            get {
                return ResourceManager.GetString("WygladStopka_TekstGlowny", resourceCulture);
            }
        }
        
        public static string WygladStopka_Lewy1 {
            get {
                return ResourceManager.GetString("WygladStopka_Lewy1", resourceCulture);
            }
        }
        
        public static string WygladStopka_Prawy1 {
            get {
                return ResourceManager.GetString("WygladStopka_Prawy1", resourceCulture);
            }
        }
        
        public static string WygladStopka_Lewy2 {
            get {
                return ResourceManager.GetString("WygladStopka_Lewy2", resourceCulture);
            }
        }
        
        public static string WygladStopka_Prawy2 {
            get {
                return ResourceManager.GetString("WygladStopka_Prawy2", resourceCulture);
            }
        }
        
        public static string WygladStopka_PozycjaTekstuStalego {
            get {
                return ResourceManager.GetString("WygladStopka_PozycjaTekstuStalego", resourceCulture);
            }
        }
        
        public static string WygladStopka_PozycjaPodpisow {
            get {
                return ResourceManager.GetString("WygladStopka_PozycjaPodpisow", resourceCulture);
            }
        }
        
        public static string WygladObj_BrakDanychSprzedawcy {
            get {
                return ResourceManager.GetString("WygladObj_BrakDanychSprzedawcy", resourceCulture);
            }
        }
        
        public static string WygladObj_DataSprzedazyEtc {
            get {
                return ResourceManager.GetString("WygladObj_DataSprzedazyEtc", resourceCulture);
            }
        }
        
        public static string WygladObj_BrakUwag {
            get {
                return ResourceManager.GetString("WygladObj_BrakUwag", resourceCulture);
            }
        }
        
        public static string WygladObj_UwagiRamka {
            get {
                return ResourceManager.GetString("WygladObj_UwagiRamka", resourceCulture);
            }
        }
        
        public static string WygladObj_PodpisOdbiorcy {
            get {
                return ResourceManager.GetString("WygladObj_PodpisOdbiorcy", resourceCulture);
            }
        }
        
        public static string WygladObj_PodpisWystawcy {
            get {
                return ResourceManager.GetString("WygladObj_PodpisWystawcy", resourceCulture);
            }
        }
    }
}
