namespace Desktop2.Properties {
    public partial class Resources {
        
        public static string DrukSeryjnyFaktur_NaListach {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_NaListach", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyFaktur_NadrukAdresow {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_NadrukAdresow", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyFaktur_OpcjeDrukowaniaIWysylki {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_OpcjeDrukowaniaIWysylki", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyFaktur_OznaczJakoZaplacone {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_OznaczJakoZaplacone", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyFaktur_PotwierdzenieNadania {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_PotwierdzenieNadania", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyFaktur_Skrypt {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_Skrypt", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyFaktur_TylkoZapisBezDruku {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_TylkoZapisBezDruku", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyFaktur_UstawieniaDokumentu {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_UstawieniaDokumentu", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyFaktur_WczytajSkrypt {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_WczytajSkrypt", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyFaktur_WgCenBrutto {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_WgCenBrutto", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyFaktur_WgCenNetto {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_WgCenNetto", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyFaktur_WprowadzDoEwidencji {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_WprowadzDoEwidencji", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyFaktur_WstawTowary {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_WstawTowary", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyFaktur_WstawZListyFirm {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_WstawZListyFirm", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyFaktur_WszystkieWTymDniu {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_WszystkieWTymDniu", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyFaktur_WyslijDokumentyMailemPdf {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_WyslijDokumentyMailemPdf", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyFaktur_WyslijIDrukuj {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_WyslijIDrukuj", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyFaktur_Wystaw {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_Wystaw", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyFaktur_ZapiszSkrypt {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_ZapiszSkrypt", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyPrzelewow_PrzelewyDrukSeryjny {
            get {
                return ResourceManager.GetString("DrukSeryjnyPrzelewow_PrzelewyDrukSeryjny", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyPrzelewow_RazemKwota {
            get {
                return ResourceManager.GetString("DrukSeryjnyPrzelewow_RazemKwota", resourceCulture);
            }
        }
        
        public static string Drukowanie {
            get {
                return ResourceManager.GetString("Drukowanie", resourceCulture);
            }
        }
        
        public static string DrukujPrzelew {
            get {
                return ResourceManager.GetString("DrukujPrzelew", resourceCulture);
            }
        }
        
        public static string DrukujWykres {
            get {
                return ResourceManager.GetString("DrukujWykres", resourceCulture);
            }
        }
        
        public static string EMail {
            get {
                return ResourceManager.GetString("EMail", resourceCulture);
            }
        }
        
        public static string EksportujDoPdf {
            get {
                return ResourceManager.GetString("EksportujDoPdf", resourceCulture);
            }
        }
        
        public static string Etykiety2 {
            get {
                return ResourceManager.GetString("Etykiety2", resourceCulture);
            }
        }
        
        public static string Etykiety_BrakMiejsc {
            get {
                return ResourceManager.GetString("Etykiety_BrakMiejsc", resourceCulture);
            }
        }
        
        public static string Etykiety_WolneMiejsca {
            get {
                return ResourceManager.GetString("Etykiety_WolneMiejsca", resourceCulture);
            }
        }
        
        public static string Etykiety_WygladIPolozeniePoczatkowe {
            get {
                return ResourceManager.GetString("Etykiety_WygladIPolozeniePoczatkowe", resourceCulture);
            }
        }
        
        public static string Etykiety_ZacznijOd {
            get {
                return ResourceManager.GetString("Etykiety_ZacznijOd", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_BMpvProwizjaPosrednictwoBon {
            get {
                return ResourceManager.GetString("EwidencjaVAT_BMpvProwizjaPosrednictwoBon", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_BSpvDostawaDostawaDot {
            get {
                return ResourceManager.GetString("EwidencjaVAT_BSpvDostawaDostawaDot", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_BSpvTransferBonuJednego {
            get {
                return ResourceManager.GetString("EwidencjaVAT_BSpvTransferBonuJednego", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_BezNip {
            get {
                return ResourceManager.GetString("EwidencjaVAT_BezNip", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_EksportujDoPlikuTekstowegoCsv {
            get {
                return ResourceManager.GetString("EwidencjaVAT_EksportujDoPlikuTekstowegoCsv", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_FpDoParagonu {
            get {
                return ResourceManager.GetString("EwidencjaVAT_FpDoParagonu", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_Gtu {
            get {
                return ResourceManager.GetString("EwidencjaVAT_Gtu", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_Gtu01NapojeAlkoholowe {
            get {
                return ResourceManager.GetString("EwidencjaVAT_Gtu01NapojeAlkoholowe", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_Gtu02Paliwa {
            get {
                return ResourceManager.GetString("EwidencjaVAT_Gtu02Paliwa", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_Gtu03OlejeOpaloweSmarowe {
            get {
                return ResourceManager.GetString("EwidencjaVAT_Gtu03OlejeOpaloweSmarowe", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_Gtu04WyrobyTytoniowe {
            get {
                return ResourceManager.GetString("EwidencjaVAT_Gtu04WyrobyTytoniowe", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_Gtu05Odpady {
            get {
                return ResourceManager.GetString("EwidencjaVAT_Gtu05Odpady", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_Gtu06Elektronika {
            get {
                return ResourceManager.GetString("EwidencjaVAT_Gtu06Elektronika", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_Gtu07PojazdyCzesci {
            get {
                return ResourceManager.GetString("EwidencjaVAT_Gtu07PojazdyCzesci", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_Gtu08MetaleSzlachetne {
            get {
                return ResourceManager.GetString("EwidencjaVAT_Gtu08MetaleSzlachetne", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_Gtu09LekiWyrobyMed {
            get {
                return ResourceManager.GetString("EwidencjaVAT_Gtu09LekiWyrobyMed", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_Gtu10BudynkiGrunty {
            get {
                return ResourceManager.GetString("EwidencjaVAT_Gtu10BudynkiGrunty", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_Gtu11EmisjeGazow {
            get {
                return ResourceManager.GetString("EwidencjaVAT_Gtu11EmisjeGazow", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_Gtu12UslugiNiematerialne {
            get {
                return ResourceManager.GetString("EwidencjaVAT_Gtu12UslugiNiematerialne", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_Gtu13TransportMagazyny {
            get {
                return ResourceManager.GetString("EwidencjaVAT_Gtu13TransportMagazyny", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_I42WdtPoImporcie {
            get {
                return ResourceManager.GetString("EwidencjaVAT_I42WdtPoImporcie", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_I63WdtPoImporcie {
            get {
                return ResourceManager.GetString("EwidencjaVAT_I63WdtPoImporcie", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_IedDostawaPrzezInterfejsElektroniczny {
            get {
                return ResourceManager.GetString("EwidencjaVAT_IedDostawaPrzezInterfejsElektroniczny", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_NipOznaczenia {
            get {
                return ResourceManager.GetString("EwidencjaVAT_NipOznaczenia", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_Odlicz50Vat {
            get {
                return ResourceManager.GetString("EwidencjaVAT_Odlicz50Vat", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_Odliczenie {
            get {
                return ResourceManager.GetString("EwidencjaVAT_Odliczenie", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_OpcjeWyswietlania {
            get {
                return ResourceManager.GetString("EwidencjaVAT_OpcjeWyswietlania", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_OssWstoEe {
            get {
                return ResourceManager.GetString("EwidencjaVAT_OssWstoEe", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_PokazPozycje {
            get {
                return ResourceManager.GetString("EwidencjaVAT_PokazPozycje", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_Procedura {
            get {
                return ResourceManager.GetString("EwidencjaVAT_Procedura", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_ResetOdliczenia100 {
            get {
                return ResourceManager.GetString("EwidencjaVAT_ResetOdliczenia100", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_TtDTransakcjaTrojstronnaDostawa {
            get {
                return ResourceManager.GetString("EwidencjaVAT_TtDTransakcjaTrojstronnaDostawa", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_UstawGtu {
            get {
                return ResourceManager.GetString("EwidencjaVAT_UstawGtu", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_UstawProcedureFa {
            get {
                return ResourceManager.GetString("EwidencjaVAT_UstawProcedureFa", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_UsunGtuZPozycji {
            get {
                return ResourceManager.GetString("EwidencjaVAT_UsunGtuZPozycji", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_UsunProcedureZPozycji {
            get {
                return ResourceManager.GetString("EwidencjaVAT_UsunProcedureZPozycji", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_WstoEeWewnatrzwspSprzedazNa {
            get {
                return ResourceManager.GetString("EwidencjaVAT_WstoEeWewnatrzwspSprzedazNa", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_ZNip {
            get {
                return ResourceManager.GetString("EwidencjaVAT_ZNip", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_ZaokraglajKwoty {
            get {
                return ResourceManager.GetString("EwidencjaVAT_ZaokraglajKwoty", resourceCulture);
            }
        }
        
        public static string FakturaCykliczna_AutomatyczneDrukowanie {
            get {
                return ResourceManager.GetString("FakturaCykliczna_AutomatyczneDrukowanie", resourceCulture);
            }
        }
        
        public static string FakturaCykliczna_Czestotliwosc {
            get {
                return ResourceManager.GetString("FakturaCykliczna_Czestotliwosc", resourceCulture);
            }
        }
        
        public static string FakturaCykliczna_DataKoncowa {
            get {
                return ResourceManager.GetString("FakturaCykliczna_DataKoncowa", resourceCulture);
            }
        }
        
        public static string FakturaCykliczna_FakturaCykliczna {
            get {
                return ResourceManager.GetString("FakturaCykliczna_FakturaCykliczna", resourceCulture);
            }
        }
        
        public static string FakturaCykliczna_FakturaCykliczna2 {
            get {
                return ResourceManager.GetString("FakturaCykliczna_FakturaCykliczna2", resourceCulture);
            }
        }
        
        public static string FakturaCykliczna_GeerowanieFaktur {
            get {
                return ResourceManager.GetString("FakturaCykliczna_GeerowanieFaktur", resourceCulture);
            }
        }
        
        public static string FakturaCykliczna_GenerowanieFaktur {
            get {
                return ResourceManager.GetString("FakturaCykliczna_GenerowanieFaktur", resourceCulture);
            }
        }
        
        public static string FakturaCykliczna_Jm {
            get {
                return ResourceManager.GetString("FakturaCykliczna_Jm", resourceCulture);
            }
        }
        
        public static string FakturaCykliczna_NazwaUslugi {
            get {
                return ResourceManager.GetString("FakturaCykliczna_NazwaUslugi", resourceCulture);
            }
        }
        
        public static string FakturaCykliczna_OstatnioWystawiona {
            get {
                return ResourceManager.GetString("FakturaCykliczna_OstatnioWystawiona", resourceCulture);
            }
        }
        
        public static string FakturaCykliczna_ParametryDokumentu {
            get {
                return ResourceManager.GetString("FakturaCykliczna_ParametryDokumentu", resourceCulture);
            }
        }
        
        public static string FakturaCykliczna_Platnosc {
            get {
                return ResourceManager.GetString("FakturaCykliczna_Platnosc", resourceCulture);
            }
        }
        
        public static string FakturaCykliczna_PodatekIDataDostawy {
            get {
                return ResourceManager.GetString("FakturaCykliczna_PodatekIDataDostawy", resourceCulture);
            }
        }
        
        public static string FakturaCykliczna_PodatnikZwolnionyZVatAdnotacja {
            get {
                return ResourceManager.GetString("FakturaCykliczna_PodatnikZwolnionyZVatAdnotacja", resourceCulture);
            }
        }
        
        public static string FakturaCykliczna_PrzesuniecieDatyDostawyWykonaniaUslugi {
            get {
                return ResourceManager.GetString("FakturaCykliczna_PrzesuniecieDatyDostawyWykonaniaUslugi", resourceCulture);
            }
        }
        
        public static string FakturaCykliczna_UstawDateZakonczeniaFRy {
            get {
                return ResourceManager.GetString("FakturaCykliczna_UstawDateZakonczeniaFRy", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Allegro {
            get {
                return ResourceManager.GetString("FakturaDBContext_Allegro", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_AnalizaZyskuIMarzy {
            get {
                return ResourceManager.GetString("FakturaDBContext_AnalizaZyskuIMarzy", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Analizy {
            get {
                return ResourceManager.GetString("FakturaDBContext_Analizy", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_AnalizySprzedazy {
            get {
                return ResourceManager.GetString("FakturaDBContext_AnalizySprzedazy", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Baselinker {
            get {
                return ResourceManager.GetString("FakturaDBContext_Baselinker", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Cennik {
            get {
                return ResourceManager.GetString("FakturaDBContext_Cennik", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_CennikF4 {
            get {
                return ResourceManager.GetString("FakturaDBContext_CennikF4", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Czeski {
            get {
                return ResourceManager.GetString("FakturaDBContext_Czeski", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Demo {
            get {
                return ResourceManager.GetString("FakturaDBContext_Demo", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_DrukUpowaznienia {
            get {
                return ResourceManager.GetString("FakturaDBContext_DrukUpowaznienia", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Fa4 {
            get {
                return ResourceManager.GetString("FakturaDBContext_Fa4", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_FakturaCtrlF2 {
            get {
                return ResourceManager.GetString("FakturaDBContext_FakturaCtrlF2", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Francuski {
            get {
                return ResourceManager.GetString("FakturaDBContext_Francuski", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Hiszpanski {
            get {
                return ResourceManager.GetString("FakturaDBContext_Hiszpanski", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_JezykAplikacji {
            get {
                return ResourceManager.GetString("FakturaDBContext_JezykAplikacji", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_JpkFa {
            get {
                return ResourceManager.GetString("FakturaDBContext_JpkFa", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_JpkVat7m {
            get {
                return ResourceManager.GetString("FakturaDBContext_JpkVat7m", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Kolorystyka {
            get {
                return ResourceManager.GetString("FakturaDBContext_Kolorystyka", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_KupLicencje {
            get {
                return ResourceManager.GetString("FakturaDBContext_KupLicencje", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Layoutroot {
            get {
                return ResourceManager.GetString("FakturaDBContext_Layoutroot", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Licencja {
            get {
                return ResourceManager.GetString("FakturaDBContext_Licencja", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_MagazynUstawionyWCennikMagazyn {
            get {
                return ResourceManager.GetString("FakturaDBContext_MagazynUstawionyWCennikMagazyn", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Mm {
            get {
                return ResourceManager.GetString("FakturaDBContext_Mm", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Motyw {
            get {
                return ResourceManager.GetString("FakturaDBContext_Motyw", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_NajgorsiDostawcy {
            get {
                return ResourceManager.GetString("FakturaDBContext_NajgorsiDostawcy", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_NajgorsiKlienci {
            get {
                return ResourceManager.GetString("FakturaDBContext_NajgorsiKlienci", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_NajgorzejSprzedawaneTowary {
            get {
                return ResourceManager.GetString("FakturaDBContext_NajgorzejSprzedawaneTowary", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Otworz {
            get {
                return ResourceManager.GetString("FakturaDBContext_Otworz", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_OtworzDokumentZPlikuFkt {
            get {
                return ResourceManager.GetString("FakturaDBContext_OtworzDokumentZPlikuFkt", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_PodgladDokumentuWewnatrzAplikacji {
            get {
                return ResourceManager.GetString("FakturaDBContext_PodgladDokumentuWewnatrzAplikacji", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Prestashop {
            get {
                return ResourceManager.GetString("FakturaDBContext_Prestashop", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_PrzejdzDoSklepuBelvetroPl {
            get {
                return ResourceManager.GetString("FakturaDBContext_PrzejdzDoSklepuBelvetroPl", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Pw {
            get {
                return ResourceManager.GetString("FakturaDBContext_Pw", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Pz {
            get {
                return ResourceManager.GetString("FakturaDBContext_Pz", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Rw {
            get {
                return ResourceManager.GetString("FakturaDBContext_Rw", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_SprzedazWgKlientow {
            get {
                return ResourceManager.GetString("FakturaDBContext_SprzedazWgKlientow", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_SprzedazWgTowarow {
            get {
                return ResourceManager.GetString("FakturaDBContext_SprzedazWgTowarow", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_SprzedazWgUslug {
            get {
                return ResourceManager.GetString("FakturaDBContext_SprzedazWgUslug", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_SprzedazWybierzTyp {
            get {
                return ResourceManager.GetString("FakturaDBContext_SprzedazWybierzTyp", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_SumaBruttoPozycjiEdytowanegoDokumentu {
            get {
                return ResourceManager.GetString("FakturaDBContext_SumaBruttoPozycjiEdytowanegoDokumentu", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_SumaNettoPozycjiEdytowanegoDokumentu {
            get {
                return ResourceManager.GetString("FakturaDBContext_SumaNettoPozycjiEdytowanegoDokumentu", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Ukrainski {
            get {
                return ResourceManager.GetString("FakturaDBContext_Ukrainski", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_UproszczonyRejestrSprzedazy {
            get {
                return ResourceManager.GetString("FakturaDBContext_UproszczonyRejestrSprzedazy", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Vat7 {
            get {
                return ResourceManager.GetString("FakturaDBContext_Vat7", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Vat7k {
            get {
                return ResourceManager.GetString("FakturaDBContext_Vat7k", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Woocommerce {
            get {
                return ResourceManager.GetString("FakturaDBContext_Woocommerce", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_WpiszNipFirmyAbyAktywowac {
            get {
                return ResourceManager.GetString("FakturaDBContext_WpiszNipFirmyAbyAktywowac", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Wz {
            get {
                return ResourceManager.GetString("FakturaDBContext_Wz", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_ZakupWMiesiacach {
            get {
                return ResourceManager.GetString("FakturaDBContext_ZakupWMiesiacach", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_ZakupWybierzTyp {
            get {
                return ResourceManager.GetString("FakturaDBContext_ZakupWybierzTyp", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_ZakupyWgDostawcow {
            get {
                return ResourceManager.GetString("FakturaDBContext_ZakupyWgDostawcow", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_ZakupyWgTowarow {
            get {
                return ResourceManager.GetString("FakturaDBContext_ZakupyWgTowarow", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_ZamowienieWybierzTyp {
            get {
                return ResourceManager.GetString("FakturaDBContext_ZamowienieWybierzTyp", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_ZapasowaKopiaBezpieczenstwa {
            get {
                return ResourceManager.GetString("FakturaDBContext_ZapasowaKopiaBezpieczenstwa", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Zarejestruj {
            get {
                return ResourceManager.GetString("FakturaDBContext_Zarejestruj", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_ZglosProblemPropozycje {
            get {
                return ResourceManager.GetString("FakturaDBContext_ZglosProblemPropozycje", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_ZwinPasekDoIkonRozwin {
            get {
                return ResourceManager.GetString("FakturaDBContext_ZwinPasekDoIkonRozwin", resourceCulture);
            }
        }
        
        public static string FakturaPreviewControl_EksportujDokument {
            get {
                return ResourceManager.GetString("FakturaPreviewControl_EksportujDokument", resourceCulture);
            }
        }
        
        public static string FakturaPreviewControl_StylWydruku {
            get {
                return ResourceManager.GetString("FakturaPreviewControl_StylWydruku", resourceCulture);
            }
        }
        
        public static string FakturaPreviewControl_UstawieniaWygladuDokumentu {
            get {
                return ResourceManager.GetString("FakturaPreviewControl_UstawieniaWygladuDokumentu", resourceCulture);
            }
        }
        
        public static string FakturaPreviewControl_WyslijEMailemProgramPocztowy {
            get {
                return ResourceManager.GetString("FakturaPreviewControl_WyslijEMailemProgramPocztowy", resourceCulture);
            }
        }
        
        public static string FakturaPreview_EdytujWlasnySzablon {
            get {
                return ResourceManager.GetString("FakturaPreview_EdytujWlasnySzablon", resourceCulture);
            }
        }
        
        public static string FakturaPreview_Styl8Wlasny {
            get {
                return ResourceManager.GetString("FakturaPreview_Styl8Wlasny", resourceCulture);
            }
        }
        
        public static string FakturaPreview_StyleWydruku {
            get {
                return ResourceManager.GetString("FakturaPreview_StyleWydruku", resourceCulture);
            }
        }
        
        public static string FakturyCykliczne2 {
            get {
                return ResourceManager.GetString("FakturyCykliczne2", resourceCulture);
            }
        }
        
        public static string FiltrujWgDatySprzedazy {
            get {
                return ResourceManager.GetString("FiltrujWgDatySprzedazy", resourceCulture);
            }
        }
        
        public static string FiscalPrinterConfig_ElzabPrzezElzabdrDll {
            get {
                return ResourceManager.GetString("FiscalPrinterConfig_ElzabPrzezElzabdrDll", resourceCulture);
            }
        }
        
        public static string FiscalPrinterConfig_KonfiguracjaDrukarkiFiskalnej {
            get {
                return ResourceManager.GetString("FiscalPrinterConfig_KonfiguracjaDrukarkiFiskalnej", resourceCulture);
            }
        }
        
        public static string FiscalPrinterConfig_NovitusPrzezOicfiscalprinterOcx {
            get {
                return ResourceManager.GetString("FiscalPrinterConfig_NovitusPrzezOicfiscalprinterOcx", resourceCulture);
            }
        }
        
        public static string FiscalPrinterConfig_ObslugiwaneDrukarkiFiskalne {
            get {
                return ResourceManager.GetString("FiscalPrinterConfig_ObslugiwaneDrukarkiFiskalne", resourceCulture);
            }
        }
        
        public static string FiscalPrinterConfig_PosnetPrzezWinipDll {
            get {
                return ResourceManager.GetString("FiscalPrinterConfig_PosnetPrzezWinipDll", resourceCulture);
            }
        }
        
        public static string FiscalPrinterConfig_SterownikiZostanaDodaneWPrzyszlych {
            get {
                return ResourceManager.GetString("FiscalPrinterConfig_SterownikiZostanaDodaneWPrzyszlych", resourceCulture);
            }
        }
        
        public static string FormaPlatnosci_SposobyPlatnosci {
            get {
                return ResourceManager.GetString("FormaPlatnosci_SposobyPlatnosci", resourceCulture);
            }
        }
        
        public static string FunduszPromocji_FunduszPromocji {
            get {
                return ResourceManager.GetString("FunduszPromocji_FunduszPromocji", resourceCulture);
            }
        }
        
        public static string FunduszPromocji_FunduszPromocji2 {
            get {
                return ResourceManager.GetString("FunduszPromocji_FunduszPromocji2", resourceCulture);
            }
        }
        
        public static string GlsExport_DataNadania {
            get {
                return ResourceManager.GetString("GlsExport_DataNadania", resourceCulture);
            }
        }
        
        public static string GlsExport_GenerowaniePlikuTekstowegoDlaAplikacji {
            get {
                return ResourceManager.GetString("GlsExport_GenerowaniePlikuTekstowegoDlaAplikacji", resourceCulture);
            }
        }
        
        public static string GlsExport_ParametryPrzesylki {
            get {
                return ResourceManager.GetString("GlsExport_ParametryPrzesylki", resourceCulture);
            }
        }
        
        public static string GlsExport_SerwisCodPobranie {
            get {
                return ResourceManager.GetString("GlsExport_SerwisCodPobranie", resourceCulture);
            }
        }
        
        public static string GlsExport_SerwisDoGodz1000 {
            get {
                return ResourceManager.GetString("GlsExport_SerwisDoGodz1000", resourceCulture);
            }
        }
        
        public static string GlsExport_SerwisDoGodz1200 {
            get {
                return ResourceManager.GetString("GlsExport_SerwisDoGodz1200", resourceCulture);
            }
        }
        
        public static string GlsExport_SerwisDostawaWSobote {
            get {
                return ResourceManager.GetString("GlsExport_SerwisDostawaWSobote", resourceCulture);
            }
        }
        
        public static string GlsExport_SerwisExw {
            get {
                return ResourceManager.GetString("GlsExport_SerwisExw", resourceCulture);
            }
        }
    }
}
