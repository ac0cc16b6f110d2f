namespace Desktop2.Properties {
    public partial class Resources {
        
        public static string Konfiguracja_WygladListITabel {
            get {
                return ResourceManager.GetString("Konfiguracja_WygladListITabel", resourceCulture);
            }
        }
        
        public static string Konfiguracja_WylogowanieKasjera {
            get {
                return ResourceManager.GetString("Konfiguracja_WylogowanieKasjera", resourceCulture);
            }
        }
        
        public static string Konfiguracja_ZakladkiRibbonNawigacja {
            get {
                return ResourceManager.GetString("Konfiguracja_ZakladkiRibbonNawigacja", resourceCulture);
            }
        }
        
        public static string Konfiguracja_ZamkniecieDrukarkiFiskalnej {
            get {
                return ResourceManager.GetString("Konfiguracja_ZamkniecieDrukarkiFiskalnej", resourceCulture);
            }
        }
        
        public static string Konfiguracja_ZapisPlikuLoguSledzenieKomunikacji {
            get {
                return ResourceManager.GetString("Konfiguracja_ZapisPlikuLoguSledzenieKomunikacji", resourceCulture);
            }
        }
        
        public static string Konfiguracja_Zastosuj {
            get {
                return ResourceManager.GetString("Konfiguracja_Zastosuj", resourceCulture);
            }
        }
        
        public static string Konfiguracja_ZmianaZrodlaDanychZaczynaObowiazywac {
            get {
                return ResourceManager.GetString("Konfiguracja_ZmianaZrodlaDanychZaczynaObowiazywac", resourceCulture);
            }
        }
        
        public static string Konfiguracja_ZwinPasekNarzedziZIkonami {
            get {
                return ResourceManager.GetString("Konfiguracja_ZwinPasekNarzedziZIkonami", resourceCulture);
            }
        }
        
        public static string KoniecLicencji_CoZyskaszDziekiRejestracji {
            get {
                return ResourceManager.GetString("KoniecLicencji_CoZyskaszDziekiRejestracji", resourceCulture);
            }
        }
        
        public static string KoniecLicencji_JakZarejestrowacProgram {
            get {
                return ResourceManager.GetString("KoniecLicencji_JakZarejestrowacProgram", resourceCulture);
            }
        }
        
        public static string KoniecLicencji_KliknijPrzyciskRejestracjaWprowadzNip {
            get {
                return ResourceManager.GetString("KoniecLicencji_KliknijPrzyciskRejestracjaWprowadzNip", resourceCulture);
            }
        }
        
        public static string KoniecLicencji_KontynuujBezLicencji {
            get {
                return ResourceManager.GetString("KoniecLicencji_KontynuujBezLicencji", resourceCulture);
            }
        }
        
        public static string KoniecLicencji_OdblokowanieWszystkichFunkcjiProgramuBrak {
            get {
                return ResourceManager.GetString("KoniecLicencji_OdblokowanieWszystkichFunkcjiProgramuBrak", resourceCulture);
            }
        }
        
        public static string KoniecLicencji_WersjaDemo {
            get {
                return ResourceManager.GetString("KoniecLicencji_WersjaDemo", resourceCulture);
            }
        }
        
        public static string Kontakty {
            get {
                return ResourceManager.GetString("Kontakty", resourceCulture);
            }
        }
        
        public static string KontoBankowe_DomyslneKonto {
            get {
                return ResourceManager.GetString("KontoBankowe_DomyslneKonto", resourceCulture);
            }
        }
        
        public static string KontoBankowe_KontaBankowe {
            get {
                return ResourceManager.GetString("KontoBankowe_KontaBankowe", resourceCulture);
            }
        }
        
        public static string KontoBankowe_KontoBankowe {
            get {
                return ResourceManager.GetString("KontoBankowe_KontoBankowe", resourceCulture);
            }
        }
        
        public static string KontoBankowe_NazwaINumerKontaStare {
            get {
                return ResourceManager.GetString("KontoBankowe_NazwaINumerKontaStare", resourceCulture);
            }
        }
        
        public static string KontoBankowe_RachunekVat {
            get {
                return ResourceManager.GetString("KontoBankowe_RachunekVat", resourceCulture);
            }
        }
        
        public static string KontoBankowe_RachunekVatMechanizmPodzielonejPlatnosci {
            get {
                return ResourceManager.GetString("KontoBankowe_RachunekVatMechanizmPodzielonejPlatnosci", resourceCulture);
            }
        }
        
        public static string KontoBankowe_Swift {
            get {
                return ResourceManager.GetString("KontoBankowe_Swift", resourceCulture);
            }
        }
        
        public static string KontoBankowe_SwiftBic {
            get {
                return ResourceManager.GetString("KontoBankowe_SwiftBic", resourceCulture);
            }
        }
        
        public static string KontoBankowe_UstawJakoDomyslne {
            get {
                return ResourceManager.GetString("KontoBankowe_UstawJakoDomyslne", resourceCulture);
            }
        }
        
        public static string KontoBankowe_ZnajdzKonto {
            get {
                return ResourceManager.GetString("KontoBankowe_ZnajdzKonto", resourceCulture);
            }
        }
        
        public static string KopiaSerwisowa {
            get {
                return ResourceManager.GetString("KopiaSerwisowa", resourceCulture);
            }
        }
        
        public static string KopiaSerwisowa_DolaczPlikiFaktur {
            get {
                return ResourceManager.GetString("KopiaSerwisowa_DolaczPlikiFaktur", resourceCulture);
            }
        }
        
        public static string KopiaSerwisowa_KopiaSerwisowaDlaPomocyTechnicznej {
            get {
                return ResourceManager.GetString("KopiaSerwisowa_KopiaSerwisowaDlaPomocyTechnicznej", resourceCulture);
            }
        }
        
        public static string KopiaSerwisowa_ProgramSerwisowyDlaAplikacjiFaktura {
            get {
                return ResourceManager.GetString("KopiaSerwisowa_ProgramSerwisowyDlaAplikacjiFaktura", resourceCulture);
            }
        }
        
        public static string KopiaSerwisowa_Przegladaj {
            get {
                return ResourceManager.GetString("KopiaSerwisowa_Przegladaj", resourceCulture);
            }
        }
        
        public static string KopiaSerwisowa_WykonanaWTenSposobKopia {
            get {
                return ResourceManager.GetString("KopiaSerwisowa_WykonanaWTenSposobKopia", resourceCulture);
            }
        }
        
        public static string KopiaZapasowa_DostepneKopieZapasowe {
            get {
                return ResourceManager.GetString("KopiaZapasowa_DostepneKopieZapasowe", resourceCulture);
            }
        }
        
        public static string KopiaZapasowa_MiejscePrzechowywaniaDanych {
            get {
                return ResourceManager.GetString("KopiaZapasowa_MiejscePrzechowywaniaDanych", resourceCulture);
            }
        }
        
        public static string KosztyBR16a {
            get {
                return ResourceManager.GetString("KosztyBR16a", resourceCulture);
            }
        }
        
        public static string KosztyBROdlicz16b {
            get {
                return ResourceManager.GetString("KosztyBROdlicz16b", resourceCulture);
            }
        }
        
        public static string Kotrahent2 {
            get {
                return ResourceManager.GetString("Kotrahent2", resourceCulture);
            }
        }
        
        public static string KotrahentGrupa_GrupaKotrahentow {
            get {
                return ResourceManager.GetString("KotrahentGrupa_GrupaKotrahentow", resourceCulture);
            }
        }
        
        public static string KotrahentGrupa_GrupyKotrahentow {
            get {
                return ResourceManager.GetString("KotrahentGrupa_GrupyKotrahentow", resourceCulture);
            }
        }
        
        public static string KotrahentGrupa_NazwaGrupy {
            get {
                return ResourceManager.GetString("KotrahentGrupa_NazwaGrupy", resourceCulture);
            }
        }
        
        public static string Kotrahent_AdresDoKorespondencji {
            get {
                return ResourceManager.GetString("Kotrahent_AdresDoKorespondencji", resourceCulture);
            }
        }
        
        public static string Kotrahent_Crm {
            get {
                return ResourceManager.GetString("Kotrahent_Crm", resourceCulture);
            }
        }
        
        public static string Kotrahent_DaneKontrahenta {
            get {
                return ResourceManager.GetString("Kotrahent_DaneKontrahenta", resourceCulture);
            }
        }
        
        public static string Kotrahent_DaneKorespondencyjne {
            get {
                return ResourceManager.GetString("Kotrahent_DaneKorespondencyjne", resourceCulture);
            }
        }
        
        public static string Kotrahent_DataKontaktu {
            get {
                return ResourceManager.GetString("Kotrahent_DataKontaktu", resourceCulture);
            }
        }
        
        public static string Kotrahent_DodajKontakt {
            get {
                return ResourceManager.GetString("Kotrahent_DodajKontakt", resourceCulture);
            }
        }
        
        public static string Kotrahent_DodajSpotkanie {
            get {
                return ResourceManager.GetString("Kotrahent_DodajSpotkanie", resourceCulture);
            }
        }
        
        public static string Kotrahent_DodajZadanie {
            get {
                return ResourceManager.GetString("Kotrahent_DodajZadanie", resourceCulture);
            }
        }
        
        public static string Kotrahent_EtykietSamoprzylepnych {
            get {
                return ResourceManager.GetString("Kotrahent_EtykietSamoprzylepnych", resourceCulture);
            }
        }
        
        public static string Kotrahent_ImportowanieDanychZeSchowkaCtrl {
            get {
                return ResourceManager.GetString("Kotrahent_ImportowanieDanychZeSchowkaCtrl", resourceCulture);
            }
        }
        
        public static string Kotrahent_InneKopertyDlItp {
            get {
                return ResourceManager.GetString("Kotrahent_InneKopertyDlItp", resourceCulture);
            }
        }
        
        public static string Kotrahent_JakoPlikCsv {
            get {
                return ResourceManager.GetString("Kotrahent_JakoPlikCsv", resourceCulture);
            }
        }
        
        public static string Kotrahent_JakoPlikExcel {
            get {
                return ResourceManager.GetString("Kotrahent_JakoPlikExcel", resourceCulture);
            }
        }
        
        public static string Kotrahent_JakoPlikTekstowy {
            get {
                return ResourceManager.GetString("Kotrahent_JakoPlikTekstowy", resourceCulture);
            }
        }
        
        public static string Kotrahent_JakoPlikXml {
            get {
                return ResourceManager.GetString("Kotrahent_JakoPlikXml", resourceCulture);
            }
        }
        
        public static string Kotrahent_JakoStronaHtml {
            get {
                return ResourceManager.GetString("Kotrahent_JakoStronaHtml", resourceCulture);
            }
        }
        
        public static string Kotrahent_JakoTabelaSql {
            get {
                return ResourceManager.GetString("Kotrahent_JakoTabelaSql", resourceCulture);
            }
        }
        
        public static string Kotrahent_KontaktMailowy {
            get {
                return ResourceManager.GetString("Kotrahent_KontaktMailowy", resourceCulture);
            }
        }
        
        public static string Kotrahent_KontaktTelefoniczny {
            get {
                return ResourceManager.GetString("Kotrahent_KontaktTelefoniczny", resourceCulture);
            }
        }
        
        public static string Kotrahent_List {
            get {
                return ResourceManager.GetString("Kotrahent_List", resourceCulture);
            }
        }
        
        public static string Kotrahent_ListuKopertaZOkienkiem {
            get {
                return ResourceManager.GetString("Kotrahent_ListuKopertaZOkienkiem", resourceCulture);
            }
        }
        
        public static string Kotrahent_Mailowy {
            get {
                return ResourceManager.GetString("Kotrahent_Mailowy", resourceCulture);
            }
        }
        
        public static string Kotrahent_NaszaOsobaKontaktowa {
            get {
                return ResourceManager.GetString("Kotrahent_NaszaOsobaKontaktowa", resourceCulture);
            }
        }
        
        public static string Kotrahent_OpisSpotkania {
            get {
                return ResourceManager.GetString("Kotrahent_OpisSpotkania", resourceCulture);
            }
        }
        
        public static string Kotrahent_OsobaKontaktowaKlienta {
            get {
                return ResourceManager.GetString("Kotrahent_OsobaKontaktowaKlienta", resourceCulture);
            }
        }
        
        public static string Kotrahent_PobierzDaneZGus {
            get {
                return ResourceManager.GetString("Kotrahent_PobierzDaneZGus", resourceCulture);
            }
        }
        
        public static string Kotrahent_PokazFakturyDlaTegoKontrahenta {
            get {
                return ResourceManager.GetString("Kotrahent_PokazFakturyDlaTegoKontrahenta", resourceCulture);
            }
        }
        
        public static string Kotrahent_PolaczZeStronaWww {
            get {
                return ResourceManager.GetString("Kotrahent_PolaczZeStronaWww", resourceCulture);
            }
        }
        
        public static string Kotrahent_RodzajKontaktu {
            get {
                return ResourceManager.GetString("Kotrahent_RodzajKontaktu", resourceCulture);
            }
        }
        
        public static string Kotrahent_RolaPodmiotuWgSchematuKsef {
            get {
                return ResourceManager.GetString("Kotrahent_RolaPodmiotuWgSchematuKsef", resourceCulture);
            }
        }
        
        public static string Kotrahent_Sortowanie {
            get {
                return ResourceManager.GetString("Kotrahent_Sortowanie", resourceCulture);
            }
        }
        
        public static string Kotrahent_Spotkanie {
            get {
                return ResourceManager.GetString("Kotrahent_Spotkanie", resourceCulture);
            }
        }
        
        public static string Kotrahent_SprawdzWWykazieVatBiala {
            get {
                return ResourceManager.GetString("Kotrahent_SprawdzWWykazieVatBiala", resourceCulture);
            }
        }
        
        public static string Kotrahent_Telefoniczny {
            get {
                return ResourceManager.GetString("Kotrahent_Telefoniczny", resourceCulture);
            }
        }
        
        public static string Kotrahent_WskazanyDomyslnyPoziomCenDotyczy {
            get {
                return ResourceManager.GetString("Kotrahent_WskazanyDomyslnyPoziomCenDotyczy", resourceCulture);
            }
        }
        
        public static string Kotrahent_Wszystkie {
            get {
                return ResourceManager.GetString("Kotrahent_Wszystkie", resourceCulture);
            }
        }
        
        public static string Kotrahent_WykonajTelefon {
            get {
                return ResourceManager.GetString("Kotrahent_WykonajTelefon", resourceCulture);
            }
        }
        
        public static string Kotrahent_WyslijEMail {
            get {
                return ResourceManager.GetString("Kotrahent_WyslijEMail", resourceCulture);
            }
        }
        
        public static string Kotrahent_WyslijMailem {
            get {
                return ResourceManager.GetString("Kotrahent_WyslijMailem", resourceCulture);
            }
        }
        
        public static string Kotrahent_WyslijWiadomoscEMail {
            get {
                return ResourceManager.GetString("Kotrahent_WyslijWiadomoscEMail", resourceCulture);
            }
        }
        
        public static string Kotrahent_WyslijWiadomoscEMailDo {
            get {
                return ResourceManager.GetString("Kotrahent_WyslijWiadomoscEMailDo", resourceCulture);
            }
        }
        
        public static string Kotrahent_WystawDokumentDlaTegoKontrahenta {
            get {
                return ResourceManager.GetString("Kotrahent_WystawDokumentDlaTegoKontrahenta", resourceCulture);
            }
        }
        
        public static string Kotrahent_Zadanie {
            get {
                return ResourceManager.GetString("Kotrahent_Zadanie", resourceCulture);
            }
        }
        
        public static string Kotrahent_ZastosujMetodePodzielonejPlatnosciMpp {
            get {
                return ResourceManager.GetString("Kotrahent_ZastosujMetodePodzielonejPlatnosciMpp", resourceCulture);
            }
        }
        
        public static string Kotrahent_ZnajdzFirme {
            get {
                return ResourceManager.GetString("Kotrahent_ZnajdzFirme", resourceCulture);
            }
        }
        
        public static string KsefWizualizacja {
            get {
                return ResourceManager.GetString("KsefWizualizacja", resourceCulture);
            }
        }
        
        public static string KsiazkaNadawcza_Adresat {
            get {
                return ResourceManager.GetString("KsiazkaNadawcza_Adresat", resourceCulture);
            }
        }
        
        public static string KsiazkaNadawcza_GenerujNumery {
            get {
                return ResourceManager.GetString("KsiazkaNadawcza_GenerujNumery", resourceCulture);
            }
        }
        
        public static string KsiazkaNadawcza_KwotaPobraniaZl {
            get {
                return ResourceManager.GetString("KsiazkaNadawcza_KwotaPobraniaZl", resourceCulture);
            }
        }
        
        public static string KsiazkaNadawcza_MasaKg {
            get {
                return ResourceManager.GetString("KsiazkaNadawcza_MasaKg", resourceCulture);
            }
        }
        
        public static string KsiazkaNadawcza_MiejscePrzeznaczenia {
            get {
                return ResourceManager.GetString("KsiazkaNadawcza_MiejscePrzeznaczenia", resourceCulture);
            }
        }
        
        public static string KsiazkaNadawcza_NrNadawczy {
            get {
                return ResourceManager.GetString("KsiazkaNadawcza_NrNadawczy", resourceCulture);
            }
        }
        
        public static string KsiazkaNadawcza_Opcje {
            get {
                return ResourceManager.GetString("KsiazkaNadawcza_Opcje", resourceCulture);
            }
        }
        
        public static string KsiazkaNadawcza_OplataZl {
            get {
                return ResourceManager.GetString("KsiazkaNadawcza_OplataZl", resourceCulture);
            }
        }
        
        public static string KsiazkaNadawcza_WartoscZl {
            get {
                return ResourceManager.GetString("KsiazkaNadawcza_WartoscZl", resourceCulture);
            }
        }
        
        public static string KursyWalut_DodajInformacjeOKursieWalut {
            get {
                return ResourceManager.GetString("KursyWalut_DodajInformacjeOKursieWalut", resourceCulture);
            }
        }
        
        public static string KursyWalut_KalkulatorWalut {
            get {
                return ResourceManager.GetString("KursyWalut_KalkulatorWalut", resourceCulture);
            }
        }
        
        public static string KursyWalut_KursKupna {
            get {
                return ResourceManager.GetString("KursyWalut_KursKupna", resourceCulture);
            }
        }
        
        public static string KursyWalut_KursSprzedazy {
            get {
                return ResourceManager.GetString("KursyWalut_KursSprzedazy", resourceCulture);
            }
        }
        
        public static string KursyWalut_KursSredni {
            get {
                return ResourceManager.GetString("KursyWalut_KursSredni", resourceCulture);
            }
        }
        
        public static string KursyWalut_NazwaWaluty {
            get {
                return ResourceManager.GetString("KursyWalut_NazwaWaluty", resourceCulture);
            }
        }
        
        public static string KursyWalut_PrzeliczWszystkieWartosci {
            get {
                return ResourceManager.GetString("KursyWalut_PrzeliczWszystkieWartosci", resourceCulture);
            }
        }
        
        public static string KursyWalut_ZArchiwum {
            get {
                return ResourceManager.GetString("KursyWalut_ZArchiwum", resourceCulture);
            }
        }
        
        public static string KursyWalut_ZBrutto {
            get {
                return ResourceManager.GetString("KursyWalut_ZBrutto", resourceCulture);
            }
        }
        
        public static string KursyWalut_ZNetto {
            get {
                return ResourceManager.GetString("KursyWalut_ZNetto", resourceCulture);
            }
        }
        
        public static string Kwota {
            get {
                return ResourceManager.GetString("Kwota", resourceCulture);
            }
        }
        
        public static string KwotyPobrania_EtykietyKwotyPobrania {
            get {
                return ResourceManager.GetString("KwotyPobrania_EtykietyKwotyPobrania", resourceCulture);
            }
        }
        
        public static string Label {
            get {
                return ResourceManager.GetString("Label", resourceCulture);
            }
        }
        
        public static string LewyPionowyPasekNawigacyjnySidebar {
            get {
                return ResourceManager.GetString("LewyPionowyPasekNawigacyjnySidebar", resourceCulture);
            }
        }
        
        public static string Licencjonowanie_KlikajacDalejPotwierdzamZeZapoznalem {
            get {
                return ResourceManager.GetString("Licencjonowanie_KlikajacDalejPotwierdzamZeZapoznalem", resourceCulture);
            }
        }
        
        public static string Licencjonowanie_PolitykePrywatnosci {
            get {
                return ResourceManager.GetString("Licencjonowanie_PolitykePrywatnosci", resourceCulture);
            }
        }
        
        public static string Licencjonowanie_RejestracjaProgramu {
            get {
                return ResourceManager.GetString("Licencjonowanie_RejestracjaProgramu", resourceCulture);
            }
        }
        
        public static string Licencjonowanie_VatEu {
            get {
                return ResourceManager.GetString("Licencjonowanie_VatEu", resourceCulture);
            }
        }
        
        public static string LocalizedStringsForPrinting_Identyfikator {
            get {
                return ResourceManager.GetString("LocalizedStringsForPrinting_Identyfikator", resourceCulture);
            }
        }
        
        public static string LocalizedStringsForPrinting_LocalizedStringsForPrintingTasks {
            get {
                return ResourceManager.GetString("LocalizedStringsForPrinting_LocalizedStringsForPrintingTasks", resourceCulture);
            }
        }
        
        public static string LogImportu {
            get {
                return ResourceManager.GetString("LogImportu", resourceCulture);
            }
        }
        
        public static string Log_DziennikZdarzen {
            get {
                return ResourceManager.GetString("Log_DziennikZdarzen", resourceCulture);
            }
        }
        
        public static string Log_OpisOperacji {
            get {
                return ResourceManager.GetString("Log_OpisOperacji", resourceCulture);
            }
        }
        
        public static string Log_ZnajdzOperacje {
            get {
                return ResourceManager.GetString("Log_ZnajdzOperacje", resourceCulture);
            }
        }
        
        public static string Login_WeryfikacjaUzytkownika {
            get {
                return ResourceManager.GetString("Login_WeryfikacjaUzytkownika", resourceCulture);
            }
        }
        
        public static string Login_WpiszNazweUzytkownika {
            get {
                return ResourceManager.GetString("Login_WpiszNazweUzytkownika", resourceCulture);
            }
        }
        
        public static string Login_ZaLoguj {
            get {
                return ResourceManager.GetString("Login_ZaLoguj", resourceCulture);
            }
        }
        
        public static string Login_ZapomnialemHaslaAdministratora {
            get {
                return ResourceManager.GetString("Login_ZapomnialemHaslaAdministratora", resourceCulture);
            }
        }
        
        public static string Lp2 {
            get {
                return ResourceManager.GetString("Lp2", resourceCulture);
            }
        }
        
        public static string Magazyn_NazwaMagazynu {
            get {
                return ResourceManager.GetString("Magazyn_NazwaMagazynu", resourceCulture);
            }
        }
        
        public static string Magazyn_ZnajdzMagazyn {
            get {
                return ResourceManager.GetString("Magazyn_ZnajdzMagazyn", resourceCulture);
            }
        }
        
        public static string Magazyny2 {
            get {
                return ResourceManager.GetString("Magazyny2", resourceCulture);
            }
        }
        
        public static string MailSettings_Mail {
            get {
                return ResourceManager.GetString("MailSettings_Mail", resourceCulture);
            }
        }
        
        public static string MailSettings_SerwerWymagaUwierzytelnienia {
            get {
                return ResourceManager.GetString("MailSettings_SerwerWymagaUwierzytelnienia", resourceCulture);
            }
        }
        
        public static string MailSettings_Sms {
            get {
                return ResourceManager.GetString("MailSettings_Sms", resourceCulture);
            }
        }
        
        public static string MailSettings_UzyjDomyslnegoSerweraSms {
            get {
                return ResourceManager.GetString("MailSettings_UzyjDomyslnegoSerweraSms", resourceCulture);
            }
        }
        
        public static string MailSettings_UzyjSerweraSmtp {
            get {
                return ResourceManager.GetString("MailSettings_UzyjSerweraSmtp", resourceCulture);
            }
        }
        
        public static string MailSettings_UzyjWlasnegoSerweraSms {
            get {
                return ResourceManager.GetString("MailSettings_UzyjWlasnegoSerweraSms", resourceCulture);
            }
        }
        
        public static string MailSettings_WysylkaPrzezDomyslnyProgramPocztowy {
            get {
                return ResourceManager.GetString("MailSettings_WysylkaPrzezDomyslnyProgramPocztowy", resourceCulture);
            }
        }
        
        public static string MarkaIModel {
            get {
                return ResourceManager.GetString("MarkaIModel", resourceCulture);
            }
        }
        
        public static string Miasto {
            get {
                return ResourceManager.GetString("Miasto", resourceCulture);
            }
        }
        
        public static string MiastoAdresKorespondencyjny {
            get {
                return ResourceManager.GetString("MiastoAdresKorespondencyjny", resourceCulture);
            }
        }
        
        public static string N1ZlozeniePoRazPierwszy {
            get {
                return ResourceManager.GetString("N1ZlozeniePoRazPierwszy", resourceCulture);
            }
        }
        
        public static string N2Korekta {
            get {
                return ResourceManager.GetString("N2Korekta", resourceCulture);
            }
        }
        
        public static string NazwaBanku {
            get {
                return ResourceManager.GetString("NazwaBanku", resourceCulture);
            }
        }
        
        public static string NazwaUzytkownika {
            get {
                return ResourceManager.GetString("NazwaUzytkownika", resourceCulture);
            }
        }
        
        public static string Netto {
            get {
                return ResourceManager.GetString("Netto", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_FakturaUproszczona {
            get {
                return ResourceManager.GetString("NewDokumentPicker_FakturaUproszczona", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_NaPodstawieKosztorysuZProgramu {
            get {
                return ResourceManager.GetString("NewDokumentPicker_NaPodstawieKosztorysuZProgramu", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_SplitPayment {
            get {
                return ResourceManager.GetString("NewDokumentPicker_SplitPayment", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_SzybkieWystawianieDokumentow {
            get {
                return ResourceManager.GetString("NewDokumentPicker_SzybkieWystawianieDokumentow", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_WyliczenieKosztowKonserwacjiIDojazdow {
            get {
                return ResourceManager.GetString("NewDokumentPicker_WyliczenieKosztowKonserwacjiIDojazdow", resourceCulture);
            }
        }
        
        public static string NewKreator_DanePlatnika {
            get {
                return ResourceManager.GetString("NewKreator_DanePlatnika", resourceCulture);
            }
        }
        
        public static string NewKreator_Witaj {
            get {
                return ResourceManager.GetString("NewKreator_Witaj", resourceCulture);
            }
        }
        
        public static string NewKreator_WitajTenKreatorPomozeCi {
            get {
                return ResourceManager.GetString("NewKreator_WitajTenKreatorPomozeCi", resourceCulture);
            }
        }
        
        public static string NotaKorygujaca_DoZaplaty {
            get {
                return ResourceManager.GetString("NotaKorygujaca_DoZaplaty", resourceCulture);
            }
        }
        
        public static string NotaKorygujaca_DomyslnieDaneZFaktury {
            get {
                return ResourceManager.GetString("NotaKorygujaca_DomyslnieDaneZFaktury", resourceCulture);
            }
        }
        
        public static string NotaKorygujaca_DrukowanieIExport {
            get {
                return ResourceManager.GetString("NotaKorygujaca_DrukowanieIExport", resourceCulture);
            }
        }
        
        public static string NotaKorygujaca_DrukujNote {
            get {
                return ResourceManager.GetString("NotaKorygujaca_DrukujNote", resourceCulture);
            }
        }
        
        public static string NotaKorygujaca_NMmRrrr {
            get {
                return ResourceManager.GetString("NotaKorygujaca_NMmRrrr", resourceCulture);
            }
        }
        
        public static string NotaKorygujaca_NRr {
            get {
                return ResourceManager.GetString("NotaKorygujaca_NRr", resourceCulture);
            }
        }
        
        public static string NotaKorygujaca_NRrrr {
            get {
                return ResourceManager.GetString("NotaKorygujaca_NRrrr", resourceCulture);
            }
        }
        
        public static string NotaKorygujaca_NotyKorygujace {
            get {
                return ResourceManager.GetString("NotaKorygujaca_NotyKorygujace", resourceCulture);
            }
        }
        
        public static string NotaKorygujaca_NumerFaktury {
            get {
                return ResourceManager.GetString("NotaKorygujaca_NumerFaktury", resourceCulture);
            }
        }
        
        public static string NotaKorygujaca_RodzajFaktury {
            get {
                return ResourceManager.GetString("NotaKorygujaca_RodzajFaktury", resourceCulture);
            }
        }
        
        public static string NotaKorygujaca_TrescPo {
            get {
                return ResourceManager.GetString("NotaKorygujaca_TrescPo", resourceCulture);
            }
        }
        
        public static string NotaKorygujaca_TrescPrzed {
            get {
                return ResourceManager.GetString("NotaKorygujaca_TrescPrzed", resourceCulture);
            }
        }
        
        public static string NotaObciazeniowa {
            get {
                return ResourceManager.GetString("NotaObciazeniowa", resourceCulture);
            }
        }
        
        public static string NotaObciazeniowaPozycja_NotaObciazeniowaPozycje {
            get {
                return ResourceManager.GetString("NotaObciazeniowaPozycja_NotaObciazeniowaPozycje", resourceCulture);
            }
        }
        
        public static string NotaObciazeniowa_Dluznik {
            get {
                return ResourceManager.GetString("NotaObciazeniowa_Dluznik", resourceCulture);
            }
        }
        
        public static string NotaObciazeniowa_KwotaCalosc {
            get {
                return ResourceManager.GetString("NotaObciazeniowa_KwotaCalosc", resourceCulture);
            }
        }
        
        public static string NotaObciazeniowa_NotyObciazeniowe {
            get {
                return ResourceManager.GetString("NotaObciazeniowa_NotyObciazeniowe", resourceCulture);
            }
        }
        
        public static string NotaObciazeniowa_OpisObciazenia {
            get {
                return ResourceManager.GetString("NotaObciazeniowa_OpisObciazenia", resourceCulture);
            }
        }
        
        public static string NotaOdsetkowaPozycja_NotaOdsetkowaPozycje {
            get {
                return ResourceManager.GetString("NotaOdsetkowaPozycja_NotaOdsetkowaPozycje", resourceCulture);
            }
        }
        
        public static string NotaOdsetkowa_DataINrFaktur {
            get {
                return ResourceManager.GetString("NotaOdsetkowa_DataINrFaktur", resourceCulture);
            }
        }
        
        public static string NotaOdsetkowa_KliknijOlowekAbyZarzadzacLista {
            get {
                return ResourceManager.GetString("NotaOdsetkowa_KliknijOlowekAbyZarzadzacLista", resourceCulture);
            }
        }
        
        public static string NotaOdsetkowa_NotyOdsetkowe {
            get {
                return ResourceManager.GetString("NotaOdsetkowa_NotyOdsetkowe", resourceCulture);
            }
        }
        
        public static string NotaOdsetkowa_Odsetki {
            get {
                return ResourceManager.GetString("NotaOdsetkowa_Odsetki", resourceCulture);
            }
        }
        
        public static string NotaOdsetkowa_OdsetkiCalosc {
            get {
                return ResourceManager.GetString("NotaOdsetkowa_OdsetkiCalosc", resourceCulture);
            }
        }
        
        public static string NotaOdsetkowa_Stawki {
            get {
                return ResourceManager.GetString("NotaOdsetkowa_Stawki", resourceCulture);
            }
        }
        
        public static string NowaPozycja_CenaZakupuNetto {
            get {
                return ResourceManager.GetString("NowaPozycja_CenaZakupuNetto", resourceCulture);
            }
        }
        
        public static string NowaPozycja_Gtu {
            get {
                return ResourceManager.GetString("NowaPozycja_Gtu", resourceCulture);
            }
        }
        
        public static string NowaPozycja_KlawiaturaEkranowaWpisywanieMyszka {
            get {
                return ResourceManager.GetString("NowaPozycja_KlawiaturaEkranowaWpisywanieMyszka", resourceCulture);
            }
        }
        
        public static string NowaPozycja_KsiegujJakoSrodekTrwaly {
            get {
                return ResourceManager.GetString("NowaPozycja_KsiegujJakoSrodekTrwaly", resourceCulture);
            }
        }
        
        public static string NowaPozycja_NazwaTowaruLubUslugi {
            get {
                return ResourceManager.GetString("NowaPozycja_NazwaTowaruLubUslugi", resourceCulture);
            }
        }
    }
}
