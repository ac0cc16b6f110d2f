namespace Desktop2.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
        
        public static string GlsExport_SerwisRod {
            get {
                return ResourceManager.GetString("GlsExport_SerwisRod", resourceCulture);
            }
        }
        
        public static string GlsExport_Uslugi {
            get {
                return ResourceManager.GetString("GlsExport_Uslugi", resourceCulture);
            }
        }
        
        public static string GlsExport_WagaPaczkiKg {
            get {
                return ResourceManager.GetString("GlsExport_WagaPaczkiKg", resourceCulture);
            }
        }
        
        public static string GlsExport_ZastosujPowyzszaKonfiguracjeUslugDla {
            get {
                return ResourceManager.GetString("GlsExport_ZastosujPowyzszaKonfiguracjeUslugDla", resourceCulture);
            }
        }
        
        public static string GlsGenerujPlikDlaProgramu {
            get {
                return ResourceManager.GetString("GlsGenerujPlikDlaProgramu", resourceCulture);
            }
        }
        
        public static string GrupaTowarow_GrupaTowarow {
            get {
                return ResourceManager.GetString("GrupaTowarow_GrupaTowarow", resourceCulture);
            }
        }
        
        public static string GrupaTowarow_GrupyTowarow {
            get {
                return ResourceManager.GetString("GrupaTowarow_GrupyTowarow", resourceCulture);
            }
        }
        
        public static string GrupyKontrahentow {
            get {
                return ResourceManager.GetString("GrupyKontrahentow", resourceCulture);
            }
        }
        
        public static string Haslo {
            get {
                return ResourceManager.GetString("Haslo", resourceCulture);
            }
        }
        
        public static string ImportFirm_ZPlikuCsv {
            get {
                return ResourceManager.GetString("ImportFirm_ZPlikuCsv", resourceCulture);
            }
        }
        
        public static string ImportFirm_ZPlikuTekstowego {
            get {
                return ResourceManager.GetString("ImportFirm_ZPlikuTekstowego", resourceCulture);
            }
        }
        
        public static string ImportFirm_ZProgramuFakturaVatFirmy {
            get {
                return ResourceManager.GetString("ImportFirm_ZProgramuFakturaVatFirmy", resourceCulture);
            }
        }
        
        public static string ImportFirm_ZeSchowka {
            get {
                return ResourceManager.GetString("ImportFirm_ZeSchowka", resourceCulture);
            }
        }
        
        public static string ImportJpkFa_FakturyWPliku {
            get {
                return ResourceManager.GetString("ImportJpkFa_FakturyWPliku", resourceCulture);
            }
        }
        
        public static string ImportJpkFa_ImportDokumentowZJpkFa {
            get {
                return ResourceManager.GetString("ImportJpkFa_ImportDokumentowZJpkFa", resourceCulture);
            }
        }
        
        public static string ImportJpkFa_PlikJpkFa4 {
            get {
                return ResourceManager.GetString("ImportJpkFa_PlikJpkFa4", resourceCulture);
            }
        }
        
        public static string ImportJpkFa_Pozycji {
            get {
                return ResourceManager.GetString("ImportJpkFa_Pozycji", resourceCulture);
            }
        }
        
        public static string ImportJpkV7_ImportDanychKsiegowychZJpk {
            get {
                return ResourceManager.GetString("ImportJpkV7_ImportDanychKsiegowychZJpk", resourceCulture);
            }
        }
        
        public static string ImportJpkV7_KontrahentDostawca {
            get {
                return ResourceManager.GetString("ImportJpkV7_KontrahentDostawca", resourceCulture);
            }
        }
        
        public static string ImportJpkV7_PlikJpkV7m {
            get {
                return ResourceManager.GetString("ImportJpkV7_PlikJpkV7m", resourceCulture);
            }
        }
        
        public static string ImportJpkV7_WierszeEwidencjiWPliku {
            get {
                return ResourceManager.GetString("ImportJpkV7_WierszeEwidencjiWPliku", resourceCulture);
            }
        }
        
        public static string ImportWizard_CennikTowary {
            get {
                return ResourceManager.GetString("ImportWizard_CennikTowary", resourceCulture);
            }
        }
        
        public static string ImportWizard_DodawajNoweFirmyDoListy {
            get {
                return ResourceManager.GetString("ImportWizard_DodawajNoweFirmyDoListy", resourceCulture);
            }
        }
        
        public static string ImportWizard_DodawajNoweTowaryUslugiDo {
            get {
                return ResourceManager.GetString("ImportWizard_DodawajNoweTowaryUslugiDo", resourceCulture);
            }
        }
        
        public static string ImportWizard_FakturyDokumenty {
            get {
                return ResourceManager.GetString("ImportWizard_FakturyDokumenty", resourceCulture);
            }
        }
        
        public static string ImportWizard_ImportDanychZFakturaVat {
            get {
                return ResourceManager.GetString("ImportWizard_ImportDanychZFakturaVat", resourceCulture);
            }
        }
        
        public static string ImportWizard_KontrahenciListaFirm {
            get {
                return ResourceManager.GetString("ImportWizard_KontrahenciListaFirm", resourceCulture);
            }
        }
        
        public static string ImportWizard_KpKw {
            get {
                return ResourceManager.GetString("ImportWizard_KpKw", resourceCulture);
            }
        }
        
        public static string ImportWizard_ModulyDoImportu {
            get {
                return ResourceManager.GetString("ImportWizard_ModulyDoImportu", resourceCulture);
            }
        }
        
        public static string ImportWizard_NumeracjaDokumentow {
            get {
                return ResourceManager.GetString("ImportWizard_NumeracjaDokumentow", resourceCulture);
            }
        }
        
        public static string ImportWizard_OpcjeImportuDokumentu {
            get {
                return ResourceManager.GetString("ImportWizard_OpcjeImportuDokumentu", resourceCulture);
            }
        }
        
        public static string ImportWizard_Postep {
            get {
                return ResourceManager.GetString("ImportWizard_Postep", resourceCulture);
            }
        }
        
        public static string ImportWizard_UstawieniaKSeF {
            get {
                return ResourceManager.GetString("ImportWizard_UstawieniaKSeF", resourceCulture);
            }
        }
        
        public static string ImportWizard_UstawieniaKSeF_Nadpisac {
            get {
                return ResourceManager.GetString("ImportWizard_UstawieniaKSeF_Nadpisac", resourceCulture);
            }
        }
        
        public static string ImportWizard_UstawieniaKSeF_Tooltip {
            get {
                return ResourceManager.GetString("ImportWizard_UstawieniaKSeF_Tooltip", resourceCulture);
            }
        }
        
        public static string ImportWizard_UstawieniaPozostale {
            get {
                return ResourceManager.GetString("ImportWizard_UstawieniaPozostale", resourceCulture);
            }
        }
        
        public static string ImportWizard_WersjaILokalizacja {
            get {
                return ResourceManager.GetString("ImportWizard_WersjaILokalizacja", resourceCulture);
            }
        }
        
        public static string ImportWizard_WersjaProgramu {
            get {
                return ResourceManager.GetString("ImportWizard_WersjaProgramu", resourceCulture);
            }
        }
        
        public static string ImportWizard_WzPz {
            get {
                return ResourceManager.GetString("ImportWizard_WzPz", resourceCulture);
            }
        }
        
        public static string Indeks {
            get {
                return ResourceManager.GetString("Indeks", resourceCulture);
            }
        }
        
        public static string JednostkaMiary {
            get {
                return ResourceManager.GetString("JednostkaMiary", resourceCulture);
            }
        }
        
        public static string JednostkaMiary_JednostkiMiary {
            get {
                return ResourceManager.GetString("JednostkaMiary_JednostkiMiary", resourceCulture);
            }
        }
        
        public static string JednostkaMiary_JednostkiMiary2 {
            get {
                return ResourceManager.GetString("JednostkaMiary_JednostkiMiary2", resourceCulture);
            }
        }
        
        public static string JednostkaMiary_ZnajdzJednostke {
            get {
                return ResourceManager.GetString("JednostkaMiary_ZnajdzJednostke", resourceCulture);
            }
        }
        
        public static string JednostkaSamorzaduTerytorialnegoJst {
            get {
                return ResourceManager.GetString("JednostkaSamorzaduTerytorialnegoJst", resourceCulture);
            }
        }
        
        public static string JpkDeklaracjaEdit_PolaWyliczonoAutomatycznieZDokumentow {
            get {
                return ResourceManager.GetString("JpkDeklaracjaEdit_PolaWyliczonoAutomatycznieZDokumentow", resourceCulture);
            }
        }
        
        public static string JpkDeklaracjaEdit_Pole {
            get {
                return ResourceManager.GetString("JpkDeklaracjaEdit_Pole", resourceCulture);
            }
        }
        
        public static string JpkDeklaracjaEdit_RecznaEdycjaPolDeklaracjiP {
            get {
                return ResourceManager.GetString("JpkDeklaracjaEdit_RecznaEdycjaPolDeklaracjiP", resourceCulture);
            }
        }
        
        public static string JpkDeklaracjaEdit_WartoscZl {
            get {
                return ResourceManager.GetString("JpkDeklaracjaEdit_WartoscZl", resourceCulture);
            }
        }
        
        public static string JpkFaParametry_2ZlozenieKorekty {
            get {
                return ResourceManager.GetString("JpkFaParametry_2ZlozenieKorekty", resourceCulture);
            }
        }
        
        public static string JpkFaParametry_DataDo {
            get {
                return ResourceManager.GetString("JpkFaParametry_DataDo", resourceCulture);
            }
        }
        
        public static string JpkFaParametry_DataOd {
            get {
                return ResourceManager.GetString("JpkFaParametry_DataOd", resourceCulture);
            }
        }
        
        public static string JpkFaParametry_ParametryJpkFa {
            get {
                return ResourceManager.GetString("JpkFaParametry_ParametryJpkFa", resourceCulture);
            }
        }
        
        public static string JpkV7M3Parametry_FormaRozliczenia {
            get {
                return ResourceManager.GetString("JpkV7M3Parametry_FormaRozliczenia", resourceCulture);
            }
        }
        
        public static string JpkV7M3Parametry_KodUs {
            get {
                return ResourceManager.GetString("JpkV7M3Parametry_KodUs", resourceCulture);
            }
        }
        
        public static string JpkV7M3Parametry_Kwartalna {
            get {
                return ResourceManager.GetString("JpkV7M3Parametry_Kwartalna", resourceCulture);
            }
        }
        
        public static string JpkV7M3Parametry_Miesieczna {
            get {
                return ResourceManager.GetString("JpkV7M3Parametry_Miesieczna", resourceCulture);
            }
        }
        
        public static string JpkV7M3Parametry_TylkoCzescEwidencyjna {
            get {
                return ResourceManager.GetString("JpkV7M3Parametry_TylkoCzescEwidencyjna", resourceCulture);
            }
        }
        
        public static string JpkV7M3Parametry_TypFaktury {
            get {
                return ResourceManager.GetString("JpkV7M3Parametry_TypFaktury", resourceCulture);
            }
        }
        
        public static string JpkV7M3Parametry_Typdok {
            get {
                return ResourceManager.GetString("JpkV7M3Parametry_Typdok", resourceCulture);
            }
        }
        
        public static string JpkV7M3Parametry_UzasadnienieKorektyPOrdzu {
            get {
                return ResourceManager.GetString("JpkV7M3Parametry_UzasadnienieKorektyPOrdzu", resourceCulture);
            }
        }
        
        public static string JpkV7M3Parametry_UzupelnijReczniePolaDeklaracji {
            get {
                return ResourceManager.GetString("JpkV7M3Parametry_UzupelnijReczniePolaDeklaracji", resourceCulture);
            }
        }
        
        public static string JpkV7M3Parametry_WgDatyWystawienia {
            get {
                return ResourceManager.GetString("JpkV7M3Parametry_WgDatyWystawienia", resourceCulture);
            }
        }
        
        public static string JpkV7M3Parametry_WybierzParametryJpkV7m3 {
            get {
                return ResourceManager.GetString("JpkV7M3Parametry_WybierzParametryJpkV7m3", resourceCulture);
            }
        }
        
        public static string JpkV7M3Parametry_WybierzUrzadZListyLub {
            get {
                return ResourceManager.GetString("JpkV7M3Parametry_WybierzUrzadZListyLub", resourceCulture);
            }
        }
        
        public static string JpkV7MParametry_DokumentyZWybranegoOkresuZostana {
            get {
                return ResourceManager.GetString("JpkV7MParametry_DokumentyZWybranegoOkresuZostana", resourceCulture);
            }
        }
        
        public static string JpkV7MParametry_EdytujPolaDeklaracjiRecznieP {
            get {
                return ResourceManager.GetString("JpkV7MParametry_EdytujPolaDeklaracjiRecznieP", resourceCulture);
            }
        }
        
        public static string JpkV7MParametry_ParametryJpkV7m {
            get {
                return ResourceManager.GetString("JpkV7MParametry_ParametryJpkV7m", resourceCulture);
            }
        }
        
        public static string JpkV7MParametry_UzasadnieniePrzyczynKorektyPOrdzu {
            get {
                return ResourceManager.GetString("JpkV7MParametry_UzasadnieniePrzyczynKorektyPOrdzu", resourceCulture);
            }
        }
        
        public static string KPiR_AltM {
            get {
                return ResourceManager.GetString("KPiR_AltM", resourceCulture);
            }
        }
        
        public static string KPiR_EksportJpkPkpir {
            get {
                return ResourceManager.GetString("KPiR_EksportJpkPkpir", resourceCulture);
            }
        }
        
        public static string KPiR_PrzenumerujLP {
            get {
                return ResourceManager.GetString("KPiR_PrzenumerujLP", resourceCulture);
            }
        }
        
        public static string KPiR_StatusMiesiaca {
            get {
                return ResourceManager.GetString("KPiR_StatusMiesiaca", resourceCulture);
            }
        }
        
        public static string KPiR_Sumowanie {
            get {
                return ResourceManager.GetString("KPiR_Sumowanie", resourceCulture);
            }
        }
        
        public static string KPiR_UsunZaznaczone {
            get {
                return ResourceManager.GetString("KPiR_UsunZaznaczone", resourceCulture);
            }
        }
        
        public static string KSeFSyncProgress_KopiujWszystko {
            get {
                return ResourceManager.GetString("KSeFSyncProgress_KopiujWszystko", resourceCulture);
            }
        }
        
        public static string KSeFSyncProgress_KopiujZaznaczone {
            get {
                return ResourceManager.GetString("KSeFSyncProgress_KopiujZaznaczone", resourceCulture);
            }
        }
        
        public static string KSeFSyncProgress_SynchronizacjaKsef {
            get {
                return ResourceManager.GetString("KSeFSyncProgress_SynchronizacjaKsef", resourceCulture);
            }
        }
        
        public static string KSeFSyncProgress_Zamknij {
            get {
                return ResourceManager.GetString("KSeFSyncProgress_Zamknij", resourceCulture);
            }
        }
        
        public static string KSeFSyncProgress_ZaznaczWszystko {
            get {
                return ResourceManager.GetString("KSeFSyncProgress_ZaznaczWszystko", resourceCulture);
            }
        }
        
        public static string KalkulatorOdsetkowy_Konfiguracja {
            get {
                return ResourceManager.GetString("KalkulatorOdsetkowy_Konfiguracja", resourceCulture);
            }
        }
        
        public static string KalkulatorOdsetkowy_Obliczenia {
            get {
                return ResourceManager.GetString("KalkulatorOdsetkowy_Obliczenia", resourceCulture);
            }
        }
        
        public static string KalkulatorOdsetkowy_RodzajOdsetek {
            get {
                return ResourceManager.GetString("KalkulatorOdsetkowy_RodzajOdsetek", resourceCulture);
            }
        }
        
        public static string KalkulatorOdsetkowy_Stawka {
            get {
                return ResourceManager.GetString("KalkulatorOdsetkowy_Stawka", resourceCulture);
            }
        }
        
        public static string KalkulatorOdsetkowy_StawkiOdsetekUzywaneDoObliczen {
            get {
                return ResourceManager.GetString("KalkulatorOdsetkowy_StawkiOdsetekUzywaneDoObliczen", resourceCulture);
            }
        }
        
        public static string KilometrowkaPrzejazdy {
            get {
                return ResourceManager.GetString("KilometrowkaPrzejazdy", resourceCulture);
            }
        }
        
        public static string KilometrowkaWydatek_KilometrowkaWydatki {
            get {
                return ResourceManager.GetString("KilometrowkaWydatek_KilometrowkaWydatki", resourceCulture);
            }
        }
        
        public static string KilometrowkaWydatek_Wydatek {
            get {
                return ResourceManager.GetString("KilometrowkaWydatek_Wydatek", resourceCulture);
            }
        }
        
        public static string KilometrowkaWydatek_ZnajdzWydatek {
            get {
                return ResourceManager.GetString("KilometrowkaWydatek_ZnajdzWydatek", resourceCulture);
            }
        }
        
        public static string KodAdresKorespondencyjny {
            get {
                return ResourceManager.GetString("KodAdresKorespondencyjny", resourceCulture);
            }
        }
        
        public static string KodEan {
            get {
                return ResourceManager.GetString("KodEan", resourceCulture);
            }
        }
        
        public static string KodTowaru {
            get {
                return ResourceManager.GetString("KodTowaru", resourceCulture);
            }
        }
        
        public static string KodUrzeduSkarbowego {
            get {
                return ResourceManager.GetString("KodUrzeduSkarbowego", resourceCulture);
            }
        }
        
        public static string KodyKreskowe_Centrowanie {
            get {
                return ResourceManager.GetString("KodyKreskowe_Centrowanie", resourceCulture);
            }
        }
        
        public static string KodyKreskowe_DrukCeny {
            get {
                return ResourceManager.GetString("KodyKreskowe_DrukCeny", resourceCulture);
            }
        }
        
        public static string KodyKreskowe_DrukNazwy {
            get {
                return ResourceManager.GetString("KodyKreskowe_DrukNazwy", resourceCulture);
            }
        }
        
        public static string KodyKreskowe_KodyKreskowe {
            get {
                return ResourceManager.GetString("KodyKreskowe_KodyKreskowe", resourceCulture);
            }
        }
        
        public static string KodyKreskowe_UstawieniaDruku {
            get {
                return ResourceManager.GetString("KodyKreskowe_UstawieniaDruku", resourceCulture);
            }
        }
        
        public static string KodyKreskowe_ZnajdzTowar {
            get {
                return ResourceManager.GetString("KodyKreskowe_ZnajdzTowar", resourceCulture);
            }
        }
        
        public static string Konfiguracja_AutomatyczneBudowanieSlownikow {
            get {
                return ResourceManager.GetString("Konfiguracja_AutomatyczneBudowanieSlownikow", resourceCulture);
            }
        }
        
        public static string Konfiguracja_AutomatycznieDodawajNoweFirmyDo {
            get {
                return ResourceManager.GetString("Konfiguracja_AutomatycznieDodawajNoweFirmyDo", resourceCulture);
            }
        }
        
        public static string Konfiguracja_AutomatycznieDodawajNoweTowaryUslugi {
            get {
                return ResourceManager.GetString("Konfiguracja_AutomatycznieDodawajNoweTowaryUslugi", resourceCulture);
            }
        }
        
        public static string Konfiguracja_BazaDanychDomyslnie {
            get {
                return ResourceManager.GetString("Konfiguracja_BazaDanychDomyslnie", resourceCulture);
            }
        }
        
        public static string Konfiguracja_CechyTowarow {
            get {
                return ResourceManager.GetString("Konfiguracja_CechyTowarow", resourceCulture);
            }
        }
        
        public static string Konfiguracja_Do {
            get {
                return ResourceManager.GetString("Konfiguracja_Do", resourceCulture);
            }
        }
        
        public static string Konfiguracja_DodatkoweTeksty {
            get {
                return ResourceManager.GetString("Konfiguracja_DodatkoweTeksty", resourceCulture);
            }
        }
        
        public static string Konfiguracja_DomyslnieKatalogProgramuFaktury {
            get {
                return ResourceManager.GetString("Konfiguracja_DomyslnieKatalogProgramuFaktury", resourceCulture);
            }
        }
        
        public static string Konfiguracja_DostepneTylkoGdyWlaczoneSa {
            get {
                return ResourceManager.GetString("Konfiguracja_DostepneTylkoGdyWlaczoneSa", resourceCulture);
            }
        }
        
        public static string Konfiguracja_DotyczyWygladuWszystkichListI {
            get {
                return ResourceManager.GetString("Konfiguracja_DotyczyWygladuWszystkichListI", resourceCulture);
            }
        }
        
        public static string Konfiguracja_DowolnaKombinacjaOpcji {
            get {
                return ResourceManager.GetString("Konfiguracja_DowolnaKombinacjaOpcji", resourceCulture);
            }
        }
        
        public static string Konfiguracja_EdycjaPozycjiBezposrednioWTabeli {
            get {
                return ResourceManager.GetString("Konfiguracja_EdycjaPozycjiBezposrednioWTabeli", resourceCulture);
            }
        }
        
        public static string Konfiguracja_Firmy {
            get {
                return ResourceManager.GetString("Konfiguracja_Firmy", resourceCulture);
            }
        }
        
        public static string Konfiguracja_FlowControl {
            get {
                return ResourceManager.GetString("Konfiguracja_FlowControl", resourceCulture);
            }
        }
        
        public static string Konfiguracja_FontDotyczyEtykietPolEdycyjnych {
            get {
                return ResourceManager.GetString("Konfiguracja_FontDotyczyEtykietPolEdycyjnych", resourceCulture);
            }
        }
        
        public static string Konfiguracja_FormatyNumeracji {
            get {
                return ResourceManager.GetString("Konfiguracja_FormatyNumeracji", resourceCulture);
            }
        }
        
        public static string Konfiguracja_FormyPlatnosci {
            get {
                return ResourceManager.GetString("Konfiguracja_FormyPlatnosci", resourceCulture);
            }
        }
        
        public static string Konfiguracja_GotoweUwagi {
            get {
                return ResourceManager.GetString("Konfiguracja_GotoweUwagi", resourceCulture);
            }
        }
        
        public static string Konfiguracja_GrupyTowarow {
            get {
                return ResourceManager.GetString("Konfiguracja_GrupyTowarow", resourceCulture);
            }
        }
        
        public static string Konfiguracja_Kasa {
            get {
                return ResourceManager.GetString("Konfiguracja_Kasa", resourceCulture);
            }
        }
        
        public static string Konfiguracja_Kasjer {
            get {
                return ResourceManager.GetString("Konfiguracja_Kasjer", resourceCulture);
            }
        }
        
        public static string Konfiguracja_KatalogDomyslnyLogiAplikacji {
            get {
                return ResourceManager.GetString("Konfiguracja_KatalogDomyslnyLogiAplikacji", resourceCulture);
            }
        }
        
        public static string Konfiguracja_KatalogPlikuLogu {
            get {
                return ResourceManager.GetString("Konfiguracja_KatalogPlikuLogu", resourceCulture);
            }
        }
        
        public static string Konfiguracja_Klasyczna {
            get {
                return ResourceManager.GetString("Konfiguracja_Klasyczna", resourceCulture);
            }
        }
        
        public static string Konfiguracja_Login {
            get {
                return ResourceManager.GetString("Konfiguracja_Login", resourceCulture);
            }
        }
        
        public static string Konfiguracja_LogowanieKasjera {
            get {
                return ResourceManager.GetString("Konfiguracja_LogowanieKasjera", resourceCulture);
            }
        }
        
        public static string Konfiguracja_LogowanieZintegrowaneWindowsTylkoMs {
            get {
                return ResourceManager.GetString("Konfiguracja_LogowanieZintegrowaneWindowsTylkoMs", resourceCulture);
            }
        }
        
        public static string Konfiguracja_Maksymalna {
            get {
                return ResourceManager.GetString("Konfiguracja_Maksymalna", resourceCulture);
            }
        }
        
        public static string Konfiguracja_MenuOpcjiDodatkowychJakoHamburger {
            get {
                return ResourceManager.GetString("Konfiguracja_MenuOpcjiDodatkowychJakoHamburger", resourceCulture);
            }
        }
        
        public static string Konfiguracja_MinimalnaDlugoscNazwyTowaru {
            get {
                return ResourceManager.GetString("Konfiguracja_MinimalnaDlugoscNazwyTowaru", resourceCulture);
            }
        }
        
        public static string Konfiguracja_NazwaBazyDanych {
            get {
                return ResourceManager.GetString("Konfiguracja_NazwaBazyDanych", resourceCulture);
            }
        }
        
        public static string Konfiguracja_NazwaSerweraFvatDalnemexMysql {
            get {
                return ResourceManager.GetString("Konfiguracja_NazwaSerweraFvatDalnemexMysql", resourceCulture);
            }
        }
        
        public static string Konfiguracja_NieZmieniaj {
            get {
                return ResourceManager.GetString("Konfiguracja_NieZmieniaj", resourceCulture);
            }
        }
        
        public static string Konfiguracja_Nowoczesna {
            get {
                return ResourceManager.GetString("Konfiguracja_Nowoczesna", resourceCulture);
            }
        }
        
        public static string Konfiguracja_OdbiorcyIWystawcy {
            get {
                return ResourceManager.GetString("Konfiguracja_OdbiorcyIWystawcy", resourceCulture);
            }
        }
        
        public static string Konfiguracja_OknaNowegoDokumentuOtwieraneWewnatrz {
            get {
                return ResourceManager.GetString("Konfiguracja_OknaNowegoDokumentuOtwieraneWewnatrz", resourceCulture);
            }
        }
        
        public static string Konfiguracja_OperacjeKasowe {
            get {
                return ResourceManager.GetString("Konfiguracja_OperacjeKasowe", resourceCulture);
            }
        }
        
        public static string Konfiguracja_OsobneOknaPrzyciskiNaDole {
            get {
                return ResourceManager.GetString("Konfiguracja_OsobneOknaPrzyciskiNaDole", resourceCulture);
            }
        }
        
        public static string Konfiguracja_OtworzSzuflade {
            get {
                return ResourceManager.GetString("Konfiguracja_OtworzSzuflade", resourceCulture);
            }
        }
        
        public static string Konfiguracja_PasekNarzedziWewnatrzOknaOtwartego {
            get {
                return ResourceManager.GetString("Konfiguracja_PasekNarzedziWewnatrzOknaOtwartego", resourceCulture);
            }
        }
        
        public static string Konfiguracja_PlikiFktZgodnoscZFaktura {
            get {
                return ResourceManager.GetString("Konfiguracja_PlikiFktZgodnoscZFaktura", resourceCulture);
            }
        }
        
        public static string Konfiguracja_PobierzBiblioteke {
            get {
                return ResourceManager.GetString("Konfiguracja_PobierzBiblioteke", resourceCulture);
            }
        }
        
        public static string Konfiguracja_Podatki {
            get {
                return ResourceManager.GetString("Konfiguracja_Podatki", resourceCulture);
            }
        }
        
        public static string Konfiguracja_PodgladWydrukuDokumentuOtwieranyWewnatrz {
            get {
                return ResourceManager.GetString("Konfiguracja_PodgladWydrukuDokumentuOtwieranyWewnatrz", resourceCulture);
            }
        }
        
        public static string Konfiguracja_PoziomA {
            get {
                return ResourceManager.GetString("Konfiguracja_PoziomA", resourceCulture);
            }
        }
        
        public static string Konfiguracja_PoziomB {
            get {
                return ResourceManager.GetString("Konfiguracja_PoziomB", resourceCulture);
            }
        }
        
        public static string Konfiguracja_PoziomC {
            get {
                return ResourceManager.GetString("Konfiguracja_PoziomC", resourceCulture);
            }
        }
        
        public static string Konfiguracja_ProfilWygladu {
            get {
                return ResourceManager.GetString("Konfiguracja_ProfilWygladu", resourceCulture);
            }
        }
        
        public static string Konfiguracja_PrzechowywanieDokumentow {
            get {
                return ResourceManager.GetString("Konfiguracja_PrzechowywanieDokumentow", resourceCulture);
            }
        }
        
        public static string Konfiguracja_PrzeslijDaneNaSerwer {
            get {
                return ResourceManager.GetString("Konfiguracja_PrzeslijDaneNaSerwer", resourceCulture);
            }
        }
        
        public static string Konfiguracja_PrzyciskiCrudIEksportuW {
            get {
                return ResourceManager.GetString("Konfiguracja_PrzyciskiCrudIEksportuW", resourceCulture);
            }
        }
        
        public static string Konfiguracja_PrzydatneGdyGlownyPasekNarzedzi {
            get {
                return ResourceManager.GetString("Konfiguracja_PrzydatneGdyGlownyPasekNarzedzi", resourceCulture);
            }
        }
        
        public static string Konfiguracja_RaportDobowy {
            get {
                return ResourceManager.GetString("Konfiguracja_RaportDobowy", resourceCulture);
            }
        }
        
        public static string Konfiguracja_RaportKasyZmiany {
            get {
                return ResourceManager.GetString("Konfiguracja_RaportKasyZmiany", resourceCulture);
            }
        }
        
        public static string Konfiguracja_RaportOkresowy {
            get {
                return ResourceManager.GetString("Konfiguracja_RaportOkresowy", resourceCulture);
            }
        }
        
        public static string Konfiguracja_RaportOkresowyOd {
            get {
                return ResourceManager.GetString("Konfiguracja_RaportOkresowyOd", resourceCulture);
            }
        }
        
        public static string Konfiguracja_RaportTowarowZablokowanych {
            get {
                return ResourceManager.GetString("Konfiguracja_RaportTowarowZablokowanych", resourceCulture);
            }
        }
        
        public static string Konfiguracja_Serwer {
            get {
                return ResourceManager.GetString("Konfiguracja_Serwer", resourceCulture);
            }
        }
        
        public static string Konfiguracja_Smtp {
            get {
                return ResourceManager.GetString("Konfiguracja_Smtp", resourceCulture);
            }
        }
        
        public static string Konfiguracja_SprawdzObecnoscBiblioteki {
            get {
                return ResourceManager.GetString("Konfiguracja_SprawdzObecnoscBiblioteki", resourceCulture);
            }
        }
        
        public static string Konfiguracja_SprawdzPolaczenie {
            get {
                return ResourceManager.GetString("Konfiguracja_SprawdzPolaczenie", resourceCulture);
            }
        }
        
        public static string Konfiguracja_SprawdzaDostepnoscNowejWersjiPrzy {
            get {
                return ResourceManager.GetString("Konfiguracja_SprawdzaDostepnoscNowejWersjiPrzy", resourceCulture);
            }
        }
        
        public static string Konfiguracja_StanGotowkiWKasie {
            get {
                return ResourceManager.GetString("Konfiguracja_StanGotowkiWKasie", resourceCulture);
            }
        }
        
        public static string Konfiguracja_SynchronizujCzas {
            get {
                return ResourceManager.GetString("Konfiguracja_SynchronizujCzas", resourceCulture);
            }
        }
        
        public static string Konfiguracja_SystemBazyDanych {
            get {
                return ResourceManager.GetString("Konfiguracja_SystemBazyDanych", resourceCulture);
            }
        }
        
        public static string Konfiguracja_SzablonyEMail {
            get {
                return ResourceManager.GetString("Konfiguracja_SzablonyEMail", resourceCulture);
            }
        }
        
        public static string Konfiguracja_SzablonyWezwan {
            get {
                return ResourceManager.GetString("Konfiguracja_SzablonyWezwan", resourceCulture);
            }
        }
        
        public static string Konfiguracja_TylkoWystawianieFakturPozostaleFunkcje {
            get {
                return ResourceManager.GetString("Konfiguracja_TylkoWystawianieFakturPozostaleFunkcje", resourceCulture);
            }
        }
        
        public static string Konfiguracja_UprawnieniaUzytkownikow {
            get {
                return ResourceManager.GetString("Konfiguracja_UprawnieniaUzytkownikow", resourceCulture);
            }
        }
        
        public static string Konfiguracja_UstawTrescWiadomosciEMail {
            get {
                return ResourceManager.GetString("Konfiguracja_UstawTrescWiadomosciEMail", resourceCulture);
            }
        }
        
        public static string Konfiguracja_UstawieniaOptymalneDlugosci {
            get {
                return ResourceManager.GetString("Konfiguracja_UstawieniaOptymalneDlugosci", resourceCulture);
            }
        }
        
        public static string Konfiguracja_UstawieniaSmtp {
            get {
                return ResourceManager.GetString("Konfiguracja_UstawieniaSmtp", resourceCulture);
            }
        }
        
        public static string Konfiguracja_UstawieniaWydruku {
            get {
                return ResourceManager.GetString("Konfiguracja_UstawieniaWydruku", resourceCulture);
            }
        }
        
        public static string Konfiguracja_Wlasna {
            get {
                return ResourceManager.GetString("Konfiguracja_Wlasna", resourceCulture);
            }
        }
    }
}
