namespace Desktop2.Properties {
    /// <summary>
    ///   Klasa zasobu wyszukiwania z ustawieniami regionalnymi itp.
    /// </summary>
    // Ta klasa została wygenerowana automatycznie za pomocą narzędzia StronglyTypedResourceBuilder
    // klasa za pomocą narzędzia takiego, jak ResGen lub Visual Studio.
    // Aby dodać lub usunąć element, edytuj plik ResX, a następnie ponownie uruchom narzędzie ResGen
    // z opcją /str lub ponownie utwórz projekt programu VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public partial class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Zwraca buforowane wystąpienie klasy ResourceManager używanej przez tę klasę.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Desktop2.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Nadpisuje bieżącą właściwość CurrentUICulture wątku bieżącego przy użyciu
        ///   tej klasy zasobu wyszukiwania.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string Adres {
            get {
                return ResourceManager.GetString("Adres", resourceCulture);
            }
        }
        
        public static string AdresEMail {
            get {
                return ResourceManager.GetString("AdresEMail", resourceCulture);
            }
        }
        
        public static string Adresfirmy {
            get {
                return ResourceManager.GetString("Adresfirmy", resourceCulture);
            }
        }
        
        public static string Aktualizacje {
            get {
                return ResourceManager.GetString("Aktualizacje", resourceCulture);
            }
        }
        
        public static string Bank {
            get {
                return ResourceManager.GetString("Bank", resourceCulture);
            }
        }
        
        public static string Biuro {
            get {
                return ResourceManager.GetString("Biuro", resourceCulture);
            }
        }
        
        public static string Calosc {
            get {
                return ResourceManager.GetString("Calosc", resourceCulture);
            }
        }
        
        public static string CalyMiesiac {
            get {
                return ResourceManager.GetString("CalyMiesiac", resourceCulture);
            }
        }
        
        public static string CenaNetto {
            get {
                return ResourceManager.GetString("CenaNetto", resourceCulture);
            }
        }
        
        public static string DaneOsobiste {
            get {
                return ResourceManager.GetString("DaneOsobiste", resourceCulture);
            }
        }
        
        public static string DanePodatnika {
            get {
                return ResourceManager.GetString("DanePodatnika", resourceCulture);
            }
        }
        
        public static string DataWystawienia {
            get {
                return ResourceManager.GetString("DataWystawienia", resourceCulture);
            }
        }
        
        public static string Lista_DataWystawienia {
            get {
                return ResourceManager.GetString("Lista_DataWystawienia", resourceCulture);
            }
        }
        
        public static string Lista_Numer {
            get {
                return ResourceManager.GetString("Lista_Numer", resourceCulture);
            }
        }
        
        public static string Lista_TerminPlatnosci {
            get {
                return ResourceManager.GetString("Lista_TerminPlatnosci", resourceCulture);
            }
        }
        
        public static string DataZakonczenia {
            get {
                return ResourceManager.GetString("DataZakonczenia", resourceCulture);
            }
        }
        
        public static string DataZamowienia {
            get {
                return ResourceManager.GetString("DataZamowienia", resourceCulture);
            }
        }
        
        public static string Dodaj {
            get {
                return ResourceManager.GetString("Dodaj", resourceCulture);
            }
        }
        
        public static string DodajNowego {
            get {
                return ResourceManager.GetString("DodajNowego", resourceCulture);
            }
        }
        
        public static string dodajNowytowar {
            get {
                return ResourceManager.GetString("dodajNowytowar", resourceCulture);
            }
        }
        
        public static string dodajNowaUsluge {
            get {
                return ResourceManager.GetString("dodajNowaUsluge", resourceCulture);
            }
        }
        
        public static string Dodatki {
            get {
                return ResourceManager.GetString("Dodatki", resourceCulture);
            }
        }
        
        public static string Dodatkowe {
            get {
                return ResourceManager.GetString("Dodatkowe", resourceCulture);
            }
        }
        
        public static string DodatkowyOpis {
            get {
                return ResourceManager.GetString("DodatkowyOpis", resourceCulture);
            }
        }
        
        public static string dodatkowyTekstNadTabela {
            get {
                return ResourceManager.GetString("dodatkowyTekstNadTabela", resourceCulture);
            }
        }
        
        public static string Dokument {
            get {
                return ResourceManager.GetString("Dokument", resourceCulture);
            }
        }
        
        public static string DokumentacjaFirmowa {
            get {
                return ResourceManager.GetString("DokumentacjaFirmowa", resourceCulture);
            }
        }
        
        public static string DokumentKorygowany {
            get {
                return ResourceManager.GetString("DokumentKorygowany", resourceCulture);
            }
        }
        
        public static string DokumentMagazynowy {
            get {
                return ResourceManager.GetString("DokumentMagazynowy", resourceCulture);
            }
        }
        
        public static string Dokumenty {
            get {
                return ResourceManager.GetString("Dokumenty", resourceCulture);
            }
        }
        
        public static string DokumentyKasowe {
            get {
                return ResourceManager.GetString("DokumentyKasowe", resourceCulture);
            }
        }
        
        public static string DokumentyMagazynowe {
            get {
                return ResourceManager.GetString("DokumentyMagazynowe", resourceCulture);
            }
        }
        
        public static string Domyslny {
            get {
                return ResourceManager.GetString("Domyslny", resourceCulture);
            }
        }
        
        public static string DotyczyDokumentu {
            get {
                return ResourceManager.GetString("DotyczyDokumentu", resourceCulture);
            }
        }
        
        public static string DowodWplaty {
            get {
                return ResourceManager.GetString("DowodWplaty", resourceCulture);
            }
        }
        
        public static string DoZaplaty {
            get {
                return ResourceManager.GetString("DoZaplaty", resourceCulture);
            }
        }
        
        public static string DruczekNadania {
            get {
                return ResourceManager.GetString("DruczekNadania", resourceCulture);
            }
        }
        
        public static string Druki {
            get {
                return ResourceManager.GetString("Druki", resourceCulture);
            }
        }
        
        public static string DrukIExport {
            get {
                return ResourceManager.GetString("DrukIExport", resourceCulture);
            }
        }
        
        public static string DrukiFirmowe {
            get {
                return ResourceManager.GetString("DrukiFirmowe", resourceCulture);
            }
        }
        
        public static string DrukiPocztowe {
            get {
                return ResourceManager.GetString("DrukiPocztowe", resourceCulture);
            }
        }
        
        public static string DrukSeryjny {
            get {
                return ResourceManager.GetString("DrukSeryjny", resourceCulture);
            }
        }
        
        public static string Drukuj {
            get {
                return ResourceManager.GetString("Drukuj", resourceCulture);
            }
        }
        
        public static string DrukujRabat {
            get {
                return ResourceManager.GetString("DrukujRabat", resourceCulture);
            }
        }
        
        public static string AppMenu_Drukuj {
            get {
                return ResourceManager.GetString("AppMenu_Drukuj", resourceCulture);
            }
        }
        
        public static string AppMenu_UstawieniaDrukarki {
            get {
                return ResourceManager.GetString("AppMenu_UstawieniaDrukarki", resourceCulture);
            }
        }
        
        public static string AppMenu_ImportMobilnaFaktura {
            get {
                return ResourceManager.GetString("AppMenu_ImportMobilnaFaktura", resourceCulture);
            }
        }
        
        public static string AppMenu_UstawieniaKlientaKSeF {
            get {
                return ResourceManager.GetString("AppMenu_UstawieniaKlientaKSeF", resourceCulture);
            }
        }
        
        public static string AppMenu_SynchronizacjaMobilnaFaktura {
            get {
                return ResourceManager.GetString("AppMenu_SynchronizacjaMobilnaFaktura", resourceCulture);
            }
        }
        
        public static string AppMenu_Koniec {
            get {
                return ResourceManager.GetString("AppMenu_Koniec", resourceCulture);
            }
        }
        
        public static string AppMenu_NowyDokument {
            get {
                return ResourceManager.GetString("AppMenu_NowyDokument", resourceCulture);
            }
        }
        
        public static string AppMenu_Importuj {
            get {
                return ResourceManager.GetString("AppMenu_Importuj", resourceCulture);
            }
        }
        
        public static string AppMenu_CsvXml {
            get {
                return ResourceManager.GetString("AppMenu_CsvXml", resourceCulture);
            }
        }
        
        public static string AppMenu_ListaFirm {
            get {
                return ResourceManager.GetString("AppMenu_ListaFirm", resourceCulture);
            }
        }
        
        public static string AppMenu_Cennik {
            get {
                return ResourceManager.GetString("AppMenu_Cennik", resourceCulture);
            }
        }
        
        public static string AppMenu_DaneZFvat20112026 {
            get {
                return ResourceManager.GetString("AppMenu_DaneZFvat20112026", resourceCulture);
            }
        }
        
        public static string AppMenu_DaneKsiegowe {
            get {
                return ResourceManager.GetString("AppMenu_DaneKsiegowe", resourceCulture);
            }
        }
        
        public static string AppMenu_ZewnetrzneProgramy {
            get {
                return ResourceManager.GetString("AppMenu_ZewnetrzneProgramy", resourceCulture);
            }
        }
        
        public static string AppMenu_ImportSklepy {
            get {
                return ResourceManager.GetString("AppMenu_ImportSklepy", resourceCulture);
            }
        }
        
        public static string AppMenu_KSeF {
            get {
                return ResourceManager.GetString("AppMenu_KSeF", resourceCulture);
            }
        }
        
        public static string AppMenu_SynchronizacjaKSeF {
            get {
                return ResourceManager.GetString("AppMenu_SynchronizacjaKSeF", resourceCulture);
            }
        }
        
        public static string AppMenu_WlaczWylaczKSeF {
            get {
                return ResourceManager.GetString("AppMenu_WlaczWylaczKSeF", resourceCulture);
            }
        }
        
        public static string AppMenu_Eksportuj {
            get {
                return ResourceManager.GetString("AppMenu_Eksportuj", resourceCulture);
            }
        }
        
        public static string AppMenu_WyslijDokumentMailem {
            get {
                return ResourceManager.GetString("AppMenu_WyslijDokumentMailem", resourceCulture);
            }
        }
        
        public static string AppMenu_PotwierdzWystawienieFakturyMailem {
            get {
                return ResourceManager.GetString("AppMenu_PotwierdzWystawienieFakturyMailem", resourceCulture);
            }
        }
        
        public static string DokCollection_SzybkaFaktura {
            get {
                return ResourceManager.GetString("DokCollection_SzybkaFaktura", resourceCulture);
            }
        }
        
        public static string DokCollection_RozliczDokument {
            get {
                return ResourceManager.GetString("DokCollection_RozliczDokument", resourceCulture);
            }
        }
        
        public static string DokCollection_DrukujListeDokumentow {
            get {
                return ResourceManager.GetString("DokCollection_DrukujListeDokumentow", resourceCulture);
            }
        }
        
        public static string DokCollection_Import {
            get {
                return ResourceManager.GetString("DokCollection_Import", resourceCulture);
            }
        }
        
        public static string DokCollection_Eksport {
            get {
                return ResourceManager.GetString("DokCollection_Eksport", resourceCulture);
            }
        }
        
        public static string DokCollection_EksportDoExcel {
            get {
                return ResourceManager.GetString("DokCollection_EksportDoExcel", resourceCulture);
            }
        }
        
        public static string DokCollection_EksportDoPdf {
            get {
                return ResourceManager.GetString("DokCollection_EksportDoPdf", resourceCulture);
            }
        }
        
        public static string DokCollection_EksportZaznaczonychDoPdf {
            get {
                return ResourceManager.GetString("DokCollection_EksportZaznaczonychDoPdf", resourceCulture);
            }
        }
        
        public static string DokCollection_EksportCsv {
            get {
                return ResourceManager.GetString("DokCollection_EksportCsv", resourceCulture);
            }
        }
        
        public static string DokCollection_EksportDoXmlKir {
            get {
                return ResourceManager.GetString("DokCollection_EksportDoXmlKir", resourceCulture);
            }
        }
        
        public static string DokCollection_EksportDoXmlKirCompact {
            get {
                return ResourceManager.GetString("DokCollection_EksportDoXmlKirCompact", resourceCulture);
            }
        }
        
        public static string DokCollection_EksportJpkFa {
            get {
                return ResourceManager.GetString("DokCollection_EksportJpkFa", resourceCulture);
            }
        }
        
        public static string DokCollection_EksportKSeF {
            get {
                return ResourceManager.GetString("DokCollection_EksportKSeF", resourceCulture);
            }
        }
        
        public static string DokCollection_TylkoZaznaczoneKSeF {
            get {
                return ResourceManager.GetString("DokCollection_TylkoZaznaczoneKSeF", resourceCulture);
            }
        }
        
        public static string DokCollection_DoRewizoraGt {
            get {
                return ResourceManager.GetString("DokCollection_DoRewizoraGt", resourceCulture);
            }
        }
        
        public static string DokCollection_DoSzark {
            get {
                return ResourceManager.GetString("DokCollection_DoSzark", resourceCulture);
            }
        }
        
        public static string DokCollection_FiltrowanieDokumentow {
            get {
                return ResourceManager.GetString("DokCollection_FiltrowanieDokumentow", resourceCulture);
            }
        }
        
        public static string DokCollection_Nierozliczone {
            get {
                return ResourceManager.GetString("DokCollection_Nierozliczone", resourceCulture);
            }
        }
        
        public static string DokCollection_PlatnePrzelewem {
            get {
                return ResourceManager.GetString("DokCollection_PlatnePrzelewem", resourceCulture);
            }
        }
        
        public static string DokCollection_Gotowkowe {
            get {
                return ResourceManager.GetString("DokCollection_Gotowkowe", resourceCulture);
            }
        }
        
        public static string DokCollection_Pokaz {
            get {
                return ResourceManager.GetString("DokCollection_Pokaz", resourceCulture);
            }
        }
        
        public static string DokCollection_Typ {
            get {
                return ResourceManager.GetString("DokCollection_Typ", resourceCulture);
            }
        }
        
        public static string DokCollection_WybierzTyp {
            get {
                return ResourceManager.GetString("DokCollection_WybierzTyp", resourceCulture);
            }
        }
        
        public static string DokCollection_InneSposZaplaty {
            get {
                return ResourceManager.GetString("DokCollection_InneSposZaplaty", resourceCulture);
            }
        }
        
        public static string DokCollection_SplitPayment {
            get {
                return ResourceManager.GetString("DokCollection_SplitPayment", resourceCulture);
            }
        }
        
        public static string DokCollection_Kontrahent {
            get {
                return ResourceManager.GetString("DokCollection_Kontrahent", resourceCulture);
            }
        }
        
        public static string DokCollection_Od {
            get {
                return ResourceManager.GetString("DokCollection_Od", resourceCulture);
            }
        }
        
        public static string DokCollection_Do {
            get {
                return ResourceManager.GetString("DokCollection_Do", resourceCulture);
            }
        }
        
        public static string DokCollection_DataZaplaty {
            get {
                return ResourceManager.GetString("DokCollection_DataZaplaty", resourceCulture);
            }
        }
        
        public static string DokCollection_DniZwloki {
            get {
                return ResourceManager.GetString("DokCollection_DniZwloki", resourceCulture);
            }
        }
        
        public static string DokCollection_NumerKSeF {
            get {
                return ResourceManager.GetString("DokCollection_NumerKSeF", resourceCulture);
            }
        }
        
        public static string DokCollection_StatusKSeF {
            get {
                return ResourceManager.GetString("DokCollection_StatusKSeF", resourceCulture);
            }
        }
        
        public static string DokCollection_ZnajdzDokument {
            get {
                return ResourceManager.GetString("DokCollection_ZnajdzDokument", resourceCulture);
            }
        }
        
        public static string DokCollection_ZrobKorekte {
            get {
                return ResourceManager.GetString("DokCollection_ZrobKorekte", resourceCulture);
            }
        }
        
        public static string DokCollection_WystawNoteKorygujaca {
            get {
                return ResourceManager.GetString("DokCollection_WystawNoteKorygujaca", resourceCulture);
            }
        }
        
        public static string DokCollection_PodgladDokumentu {
            get {
                return ResourceManager.GetString("DokCollection_PodgladDokumentu", resourceCulture);
            }
        }
        
        public static string DokCollection_DrukujDokument {
            get {
                return ResourceManager.GetString("DokCollection_DrukujDokument", resourceCulture);
            }
        }
        
        public static string DokCollection_DrukujPrzelewDoFaktury {
            get {
                return ResourceManager.GetString("DokCollection_DrukujPrzelewDoFaktury", resourceCulture);
            }
        }
        
        public static string DokCollection_DrukujWzPzDoFaktury {
            get {
                return ResourceManager.GetString("DokCollection_DrukujWzPzDoFaktury", resourceCulture);
            }
        }
        
        public static string DokCollection_DrukujKpKwDoFaktury {
            get {
                return ResourceManager.GetString("DokCollection_DrukujKpKwDoFaktury", resourceCulture);
            }
        }
        
        public static string DokCollection_DrukujRaportPlatnosci {
            get {
                return ResourceManager.GetString("DokCollection_DrukujRaportPlatnosci", resourceCulture);
            }
        }
        
        public static string DokCollection_Zaznaczone {
            get {
                return ResourceManager.GetString("DokCollection_Zaznaczone", resourceCulture);
            }
        }
        
        public static string DokCollection_Wszystkie {
            get {
                return ResourceManager.GetString("DokCollection_Wszystkie", resourceCulture);
            }
        }
        
        public static string DokCollection_KlonujFakture {
            get {
                return ResourceManager.GetString("DokCollection_KlonujFakture", resourceCulture);
            }
        }
        
        public static string DokCollection_Adresowanie {
            get {
                return ResourceManager.GetString("DokCollection_Adresowanie", resourceCulture);
            }
        }
        
        public static string DokCollection_Listy {
            get {
                return ResourceManager.GetString("DokCollection_Listy", resourceCulture);
            }
        }
        
        public static string DokCollection_EtykietyAdresowe {
            get {
                return ResourceManager.GetString("DokCollection_EtykietyAdresowe", resourceCulture);
            }
        }
        
        public static string DokCollection_PotwierdzenieNadania {
            get {
                return ResourceManager.GetString("DokCollection_PotwierdzenieNadania", resourceCulture);
            }
        }
        
        public static string DokCollection_RozliczFakture {
            get {
                return ResourceManager.GetString("DokCollection_RozliczFakture", resourceCulture);
            }
        }
        
        public static string DokCollection_TerminyPlatnosci {
            get {
                return ResourceManager.GetString("DokCollection_TerminyPlatnosci", resourceCulture);
            }
        }
        
        public static string DokCollection_WydrukujWezwanieDoZaplaty {
            get {
                return ResourceManager.GetString("DokCollection_WydrukujWezwanieDoZaplaty", resourceCulture);
            }
        }
        
        public static string DokCollection_Przypomnienie {
            get {
                return ResourceManager.GetString("DokCollection_Przypomnienie", resourceCulture);
            }
        }
        
        public static string DokCollection_WezwanieOstateczne {
            get {
                return ResourceManager.GetString("DokCollection_WezwanieOstateczne", resourceCulture);
            }
        }
        
        public static string DokCollection_WyslijEmailZWezwaniemDoZaplaty {
            get {
                return ResourceManager.GetString("DokCollection_WyslijEmailZWezwaniemDoZaplaty", resourceCulture);
            }
        }
        
        public static string DokCollection_WyslijSmsZWezwaniemDoZaplaty {
            get {
                return ResourceManager.GetString("DokCollection_WyslijSmsZWezwaniemDoZaplaty", resourceCulture);
            }
        }
        
        public static string DokCollection_PotwierdzWystawienieFakturyMailem {
            get {
                return ResourceManager.GetString("DokCollection_PotwierdzWystawienieFakturyMailem", resourceCulture);
            }
        }
        
        public static string DokCollection_ZaznaczWszystko {
            get {
                return ResourceManager.GetString("DokCollection_ZaznaczWszystko", resourceCulture);
            }
        }
        
        public static string DokCollection_DoSchowkaClipboard {
            get {
                return ResourceManager.GetString("DokCollection_DoSchowkaClipboard", resourceCulture);
            }
        }
        
        public static string DokCollection_ImportujDokumenty {
            get {
                return ResourceManager.GetString("DokCollection_ImportujDokumenty", resourceCulture);
            }
        }
        
        public static string DokCollection_EksportDoArkuszaExcel {
            get {
                return ResourceManager.GetString("DokCollection_EksportDoArkuszaExcel", resourceCulture);
            }
        }
        
        public static string DokCollection_DrukujListe {
            get {
                return ResourceManager.GetString("DokCollection_DrukujListe", resourceCulture);
            }
        }
        
        public static string DokCollection_EksportDoXml {
            get {
                return ResourceManager.GetString("DokCollection_EksportDoXml", resourceCulture);
            }
        }
        
        public static string DokCollection_Kopiuj {
            get {
                return ResourceManager.GetString("DokCollection_Kopiuj", resourceCulture);
            }
        }
        
        public static string Edytuj {
            get {
                return ResourceManager.GetString("Edytuj", resourceCulture);
            }
        }
        
        public static string Etykiety {
            get {
                return ResourceManager.GetString("Etykiety", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT {
            get {
                return ResourceManager.GetString("EwidencjaVAT", resourceCulture);
            }
        }
        
        public static string Faktura {
            get {
                return ResourceManager.GetString("Faktura", resourceCulture);
            }
        }
        
        public static string FakturaProForma {
            get {
                return ResourceManager.GetString("FakturaProForma", resourceCulture);
            }
        }
        
        public static string FakturaUproszczona {
            get {
                return ResourceManager.GetString("FakturaUproszczona", resourceCulture);
            }
        }
        
        public static string Faktury {
            get {
                return ResourceManager.GetString("Faktury", resourceCulture);
            }
        }
        
        public static string FakturyCykliczne {
            get {
                return ResourceManager.GetString("FakturyCykliczne", resourceCulture);
            }
        }
        
        public static string Firmy {
            get {
                return ResourceManager.GetString("Firmy", resourceCulture);
            }
        }
        
        public static string FormaPlatnosci {
            get {
                return ResourceManager.GetString("FormaPlatnosci", resourceCulture);
            }
        }
        
        public static string FormyPlatnosci {
            get {
                return ResourceManager.GetString("FormyPlatnosci", resourceCulture);
            }
        }
        
        public static string Grupa {
            get {
                return ResourceManager.GetString("Grupa", resourceCulture);
            }
        }
        
        public static string Grupy {
            get {
                return ResourceManager.GetString("Grupy", resourceCulture);
            }
        }
        
        public static string Ilosc {
            get {
                return ResourceManager.GetString("Ilosc", resourceCulture);
            }
        }
        
        public static string Imie {
            get {
                return ResourceManager.GetString("Imie", resourceCulture);
            }
        }
        
        public static string ImieINazwisko {
            get {
                return ResourceManager.GetString("ImieINazwisko", resourceCulture);
            }
        }
        
        public static string Inne {
            get {
                return ResourceManager.GetString("Inne", resourceCulture);
            }
        }
        
        public static string JednostkiMiar {
            get {
                return ResourceManager.GetString("JednostkiMiar", resourceCulture);
            }
        }
        
        public static string Jezyk {
            get {
                return ResourceManager.GetString("Jezyk", resourceCulture);
            }
        }
        
        public static string Jm {
            get {
                return ResourceManager.GetString("Jm", resourceCulture);
            }
        }
        
        public static string KalendarzIOrganizer {
            get {
                return ResourceManager.GetString("KalendarzIOrganizer", resourceCulture);
            }
        }
        
        public static string Kalkulator {
            get {
                return ResourceManager.GetString("Kalkulator", resourceCulture);
            }
        }
        
        public static string KalkulatorOdsetkowy {
            get {
                return ResourceManager.GetString("KalkulatorOdsetkowy", resourceCulture);
            }
        }
        
        public static string Kartoteki {
            get {
                return ResourceManager.GetString("Kartoteki", resourceCulture);
            }
        }
        
        public static string Kasa {
            get {
                return ResourceManager.GetString("Kasa", resourceCulture);
            }
        }
        
        public static string Kilometrowka {
            get {
                return ResourceManager.GetString("Kilometrowka", resourceCulture);
            }
        }
        
        public static string Kod {
            get {
                return ResourceManager.GetString("Kod", resourceCulture);
            }
        }
        
        public static string KodMiejscowosc {
            get {
                return ResourceManager.GetString("KodMiejscowosc", resourceCulture);
            }
        }
        
        public static string KodyKreskowe {
            get {
                return ResourceManager.GetString("KodyKreskowe", resourceCulture);
            }
        }
        
        public static string KontaktZPomoca {
            get {
                return ResourceManager.GetString("KontaktZPomoca", resourceCulture);
            }
        }
        
        public static string Koperty {
            get {
                return ResourceManager.GetString("Koperty", resourceCulture);
            }
        }
        
        public static string Kotrahenci {
            get {
                return ResourceManager.GetString("Kotrahenci", resourceCulture);
            }
        }
        
        public static string Kotrahent {
            get {
                return ResourceManager.GetString("Kotrahent", resourceCulture);
            }
        }
        
        public static string KotrahentGrupa {
            get {
                return ResourceManager.GetString("KotrahentGrupa", resourceCulture);
            }
        }
        
        public static string KrajPrzeznaczenia {
            get {
                return ResourceManager.GetString("KrajPrzeznaczenia", resourceCulture);
            }
        }
        
        public static string KsiazkaNadawcza {
            get {
                return ResourceManager.GetString("KsiazkaNadawcza", resourceCulture);
            }
        }
        
        public static string Ksiegowosc {
            get {
                return ResourceManager.GetString("Ksiegowosc", resourceCulture);
            }
        }
        
        public static string KursyWalut {
            get {
                return ResourceManager.GetString("KursyWalut", resourceCulture);
            }
        }
        
        public static string KwotaVAT {
            get {
                return ResourceManager.GetString("KwotaVAT", resourceCulture);
            }
        }
        
        public static string KwotyPobrania {
            get {
                return ResourceManager.GetString("KwotyPobrania", resourceCulture);
            }
        }
        
        public static string ListaDokumentow {
            get {
                return ResourceManager.GetString("ListaDokumentow", resourceCulture);
            }
        }
        
        public static string ListaDokumentowMagazynowych {
            get {
                return ResourceManager.GetString("ListaDokumentowMagazynowych", resourceCulture);
            }
        }
        
        public static string ListaKont {
            get {
                return ResourceManager.GetString("ListaKont", resourceCulture);
            }
        }
        
        public static string ListaMagazynow {
            get {
                return ResourceManager.GetString("ListaMagazynow", resourceCulture);
            }
        }
        
        public static string Lp {
            get {
                return ResourceManager.GetString("Lp", resourceCulture);
            }
        }
        
        public static string Magazyn {
            get {
                return ResourceManager.GetString("Magazyn", resourceCulture);
            }
        }
        
        public static string MagazynDocelowy {
            get {
                return ResourceManager.GetString("MagazynDocelowy", resourceCulture);
            }
        }
        
        public static string Magazyny {
            get {
                return ResourceManager.GetString("Magazyny", resourceCulture);
            }
        }
        
        public static string MagazynZrodlowy {
            get {
                return ResourceManager.GetString("MagazynZrodlowy", resourceCulture);
            }
        }
        
        public static string MiejsceDostawy {
            get {
                return ResourceManager.GetString("MiejsceDostawy", resourceCulture);
            }
        }
        
        public static string MiejsceWystawienia {
            get {
                return ResourceManager.GetString("MiejsceWystawienia", resourceCulture);
            }
        }
        
        public static string Miejscowosc {
            get {
                return ResourceManager.GetString("Miejscowosc", resourceCulture);
            }
        }
        
        public static string MobilnaFaktura {
            get {
                return ResourceManager.GetString("MobilnaFaktura", resourceCulture);
            }
        }
        
        public static string Nawigacja {
            get {
                return ResourceManager.GetString("Nawigacja", resourceCulture);
            }
        }
        
        public static string NazwaFirmy {
            get {
                return ResourceManager.GetString("NazwaFirmy", resourceCulture);
            }
        }
        
        public static string NazwaiNrKonta {
            get {
                return ResourceManager.GetString("NazwaiNrKonta", resourceCulture);
            }
        }
        
        public static string NazwaTowaruLubUslugi {
            get {
                return ResourceManager.GetString("NazwaTowaruLubUslugi", resourceCulture);
            }
        }
        
        public static string Nazwisko {
            get {
                return ResourceManager.GetString("Nazwisko", resourceCulture);
            }
        }
        
        public static string NIP {
            get {
                return ResourceManager.GetString("NIP", resourceCulture);
            }
        }
        
        public static string NotaKorygujaca {
            get {
                return ResourceManager.GetString("NotaKorygujaca", resourceCulture);
            }
        }
        
        public static string NotaOdsetkowa {
            get {
                return ResourceManager.GetString("NotaOdsetkowa", resourceCulture);
            }
        }
        
        public static string Notatki {
            get {
                return ResourceManager.GetString("Notatki", resourceCulture);
            }
        }
        
        public static string NowaFaktura {
            get {
                return ResourceManager.GetString("NowaFaktura", resourceCulture);
            }
        }
        
        public static string Nowy {
            get {
                return ResourceManager.GetString("Nowy", resourceCulture);
            }
        }
        
        public static string nowyDokumentSprzedazy {
            get {
                return ResourceManager.GetString("nowyDokumentSprzedazy", resourceCulture);
            }
        }
        
        public static string nowyDokumentZakupu {
            get {
                return ResourceManager.GetString("nowyDokumentZakupu", resourceCulture);
            }
        }
        
        public static string NowyKP {
            get {
                return ResourceManager.GetString("NowyKP", resourceCulture);
            }
        }
        
        public static string NowyKW {
            get {
                return ResourceManager.GetString("NowyKW", resourceCulture);
            }
        }
        
        public static string NowyBP {
            get {
                return ResourceManager.GetString("NowyBP", resourceCulture);
            }
        }
        
        public static string NowyBW {
            get {
                return ResourceManager.GetString("NowyBW", resourceCulture);
            }
        }
        
        public static string NumerDokumentu {
            get {
                return ResourceManager.GetString("NumerDokumentu", resourceCulture);
            }
        }
        
        public static string NrZamowienia {
            get {
                return ResourceManager.GetString("NrZamowienia", resourceCulture);
            }
        }
        
        public static string NrPrzesylki {
            get {
                return ResourceManager.GetString("NrPrzesylki", resourceCulture);
            }
        }
        
        public static string NumerRachunku {
            get {
                return ResourceManager.GetString("NumerRachunku", resourceCulture);
            }
        }
        
        public static string Odbiorca {
            get {
                return ResourceManager.GetString("Odbiorca", resourceCulture);
            }
        }
        
        public static string OdbiorcaDokumentu {
            get {
                return ResourceManager.GetString("OdbiorcaDokumentu", resourceCulture);
            }
        }
        
        public static string Odswiez {
            get {
                return ResourceManager.GetString("Odswiez", resourceCulture);
            }
        }
        
        public static string OkreslenieOperacji {
            get {
                return ResourceManager.GetString("OkreslenieOperacji", resourceCulture);
            }
        }
        
        public static string OpisFaktury {
            get {
                return ResourceManager.GetString("OpisFaktury", resourceCulture);
            }
        }
        
        public static string OProgramie {
            get {
                return ResourceManager.GetString("OProgramie", resourceCulture);
            }
        }
        
        public static string Organizator {
            get {
                return ResourceManager.GetString("Organizator", resourceCulture);
            }
        }
        
        public static string OsoboaKontaktowa {
            get {
                return ResourceManager.GetString("OsoboaKontaktowa", resourceCulture);
            }
        }
        
        public static string Panstwo {
            get {
                return ResourceManager.GetString("Panstwo", resourceCulture);
            }
        }
        
        public static string Paragon {
            get {
                return ResourceManager.GetString("Paragon", resourceCulture);
            }
        }
        
        public static string Pesel {
            get {
                return ResourceManager.GetString("Pesel", resourceCulture);
            }
        }
        
        public static string Platnosci {
            get {
                return ResourceManager.GetString("Platnosci", resourceCulture);
            }
        }
        
        public static string PlatnosciMijajace {
            get {
                return ResourceManager.GetString("PlatnosciMijajace", resourceCulture);
            }
        }
        
        public static string PodatnikNieOsosba {
            get {
                return ResourceManager.GetString("PodatnikNieOsosba", resourceCulture);
            }
        }
        
        public static string PodgladWydruku {
            get {
                return ResourceManager.GetString("PodgladWydruku", resourceCulture);
            }
        }
        
        public static string Podstawowe {
            get {
                return ResourceManager.GetString("Podstawowe", resourceCulture);
            }
        }
        
        public static string PolaczZeStrona {
            get {
                return ResourceManager.GetString("PolaczZeStrona", resourceCulture);
            }
        }
        
        public static string Pomoc {
            get {
                return ResourceManager.GetString("Pomoc", resourceCulture);
            }
        }
    }
}
