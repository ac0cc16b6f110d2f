namespace Desktop2.Properties {
    public partial class Resources {

        public static string App_BladAplikacjiTytul {
            get {
                return ResourceManager.GetString("App_BladAplikacjiTytul", resourceCulture);
            }
        }
        
        public static string App_BladWysylkiRaportuTytul {
            get {
                return ResourceManager.GetString("App_BladWysylkiRaportuTytul", resourceCulture);
            }
        }
        
        public static string App_KrytycznyBladPrompt {
            get {
                return ResourceManager.GetString("App_KrytycznyBladPrompt", resourceCulture);
            }
        }
        
        public static string App_NieznanyBladWysylki {
            get {
                return ResourceManager.GetString("App_NieznanyBladWysylki", resourceCulture);
            }
        }
        
        public static string App_RaportNieWyslany {
            get {
                return ResourceManager.GetString("App_RaportNieWyslany", resourceCulture);
            }
        }
        
        public static string App_RaportWyslany {
            get {
                return ResourceManager.GetString("App_RaportWyslany", resourceCulture);
            }
        }
        
        public static string App_RaportWyslanyTytul {
            get {
                return ResourceManager.GetString("App_RaportWyslanyTytul", resourceCulture);
            }
        }
        
        public static string DeklaracjaVIUDPozycja_StawkaVatUjemna {
            get {
                return ResourceManager.GetString("DeklaracjaVIUDPozycja_StawkaVatUjemna", resourceCulture);
            }
        }
        
        public static string DeklaracjaVIUDPozycja_WartoscNettoUjemna {
            get {
                return ResourceManager.GetString("DeklaracjaVIUDPozycja_WartoscNettoUjemna", resourceCulture);
            }
        }
        
        public static string DeklaracjaVIUDPozycja_WybierzKrajKonsumpcji {
            get {
                return ResourceManager.GetString("DeklaracjaVIUDPozycja_WybierzKrajKonsumpcji", resourceCulture);
            }
        }
        
        public static string DeklaracjaVIUD_DodajPozycje {
            get {
                return ResourceManager.GetString("DeklaracjaVIUD_DodajPozycje", resourceCulture);
            }
        }
        
        public static string DeklaracjaVIUD_PodajKwartal {
            get {
                return ResourceManager.GetString("DeklaracjaVIUD_PodajKwartal", resourceCulture);
            }
        }
        
        public static string DeklaracjaVIUD_PodajPodatnika {
            get {
                return ResourceManager.GetString("DeklaracjaVIUD_PodajPodatnika", resourceCulture);
            }
        }
        
        public static string DeklaracjaVIUD_PodajRok {
            get {
                return ResourceManager.GetString("DeklaracjaVIUD_PodajRok", resourceCulture);
            }
        }
        
        public static string DokumentCollection_BrakKryterium {
            get {
                return ResourceManager.GetString("DokumentCollection_BrakKryterium", resourceCulture);
            }
        }
        
        public static string DokumentCollection_BrakTypuWezwaniaWBazie {
            get {
                return ResourceManager.GetString("DokumentCollection_BrakTypuWezwaniaWBazie", resourceCulture);
            }
        }
        
        public static string DokumentCollection_EksportFktBlad {
            get {
                return ResourceManager.GetString("DokumentCollection_EksportFktBlad", resourceCulture);
            }
        }
        
        public static string DokumentCollection_EksportFktWynik {
            get {
                return ResourceManager.GetString("DokumentCollection_EksportFktWynik", resourceCulture);
            }
        }
        
        public static string DokumentCollection_EksportPdfBledy {
            get {
                return ResourceManager.GetString("DokumentCollection_EksportPdfBledy", resourceCulture);
            }
        }
        
        public static string DokumentCollection_EksportPdfWynik {
            get {
                return ResourceManager.GetString("DokumentCollection_EksportPdfWynik", resourceCulture);
            }
        }
        
        public static string DokumentCollection_EksportXlsWPrzygotowaniu {
            get {
                return ResourceManager.GetString("DokumentCollection_EksportXlsWPrzygotowaniu", resourceCulture);
            }
        }
        
        public static string DokumentCollection_EksportXmlWynik {
            get {
                return ResourceManager.GetString("DokumentCollection_EksportXmlWynik", resourceCulture);
            }
        }
        
        public static string DokumentCollection_GlsBlad {
            get {
                return ResourceManager.GetString("DokumentCollection_GlsBlad", resourceCulture);
            }
        }
        
        public static string DokumentCollection_GlsBrakKontrahentow {
            get {
                return ResourceManager.GetString("DokumentCollection_GlsBrakKontrahentow", resourceCulture);
            }
        }
        
        public static string DokumentCollection_GlsWygenerowano {
            get {
                return ResourceManager.GetString("DokumentCollection_GlsWygenerowano", resourceCulture);
            }
        }
        
        public static string DokumentCollection_ImportFormatNieobslugiwany {
            get {
                return ResourceManager.GetString("DokumentCollection_ImportFormatNieobslugiwany", resourceCulture);
            }
        }
        
        public static string DokumentCollection_ImportNiePowiodlSie {
            get {
                return ResourceManager.GetString("DokumentCollection_ImportNiePowiodlSie", resourceCulture);
            }
        }
        
        public static string DokumentCollection_ImportTytul {
            get {
                return ResourceManager.GetString("DokumentCollection_ImportTytul", resourceCulture);
            }
        }
        
        public static string DokumentCollection_JpkBladGenerowania {
            get {
                return ResourceManager.GetString("DokumentCollection_JpkBladGenerowania", resourceCulture);
            }
        }
        
        public static string DokumentCollection_JpkBrakDokumentowWOkresie {
            get {
                return ResourceManager.GetString("DokumentCollection_JpkBrakDokumentowWOkresie", resourceCulture);
            }
        }
        
        public static string DokumentCollection_JpkBrakDokumentowWOkresieMc {
            get {
                return ResourceManager.GetString("DokumentCollection_JpkBrakDokumentowWOkresieMc", resourceCulture);
            }
        }
        
        public static string DokumentCollection_JpkEwpNiedostepny {
            get {
                return ResourceManager.GetString("DokumentCollection_JpkEwpNiedostepny", resourceCulture);
            }
        }
        
        public static string DokumentCollection_JpkFaBlad {
            get {
                return ResourceManager.GetString("DokumentCollection_JpkFaBlad", resourceCulture);
            }
        }
        
        public static string DokumentCollection_JpkFaBrakDokumentowWOkresie {
            get {
                return ResourceManager.GetString("DokumentCollection_JpkFaBrakDokumentowWOkresie", resourceCulture);
            }
        }
        
        public static string DokumentCollection_JpkFaWygenerowano {
            get {
                return ResourceManager.GetString("DokumentCollection_JpkFaWygenerowano", resourceCulture);
            }
        }
        
        public static string DokumentCollection_JpkFormatWycofany {
            get {
                return ResourceManager.GetString("DokumentCollection_JpkFormatWycofany", resourceCulture);
            }
        }
        
        public static string DokumentCollection_JpkWygenerowanoEwidencja {
            get {
                return ResourceManager.GetString("DokumentCollection_JpkWygenerowanoEwidencja", resourceCulture);
            }
        }
        
        public static string DokumentCollection_JpkWygenerowanoPytanie {
            get {
                return ResourceManager.GetString("DokumentCollection_JpkWygenerowanoPytanie", resourceCulture);
            }
        }
        
        public static string DokumentCollection_KSeFFakturaPrzetwarzana {
            get {
                return ResourceManager.GetString("DokumentCollection_KSeFFakturaPrzetwarzana", resourceCulture);
            }
        }
        
        public static string DokumentCollection_KSeFNieMoznaEdytowac {
            get {
                return ResourceManager.GetString("DokumentCollection_KSeFNieMoznaEdytowac", resourceCulture);
            }
        }
        
        public static string DokumentCollection_KSeFNieMoznaUsunac {
            get {
                return ResourceManager.GetString("DokumentCollection_KSeFNieMoznaUsunac", resourceCulture);
            }
        }
        
        public static string DokumentCollection_KSeFRegenBlad {
            get {
                return ResourceManager.GetString("DokumentCollection_KSeFRegenBlad", resourceCulture);
            }
        }
        
        public static string DokumentCollection_KSeFRegenBrakArchiwum {
            get {
                return ResourceManager.GetString("DokumentCollection_KSeFRegenBrakArchiwum", resourceCulture);
            }
        }
        
        public static string DokumentCollection_KSeFRegenBrakPlikow {
            get {
                return ResourceManager.GetString("DokumentCollection_KSeFRegenBrakPlikow", resourceCulture);
            }
        }
        
        public static string DokumentCollection_KSeFRegenPodsumowanie {
            get {
                return ResourceManager.GetString("DokumentCollection_KSeFRegenPodsumowanie", resourceCulture);
            }
        }
        
        public static string DokumentCollection_KSeFRegenPotwierdzenie {
            get {
                return ResourceManager.GetString("DokumentCollection_KSeFRegenPotwierdzenie", resourceCulture);
            }
        }
        
        public static string DokumentCollection_KSeFRegenZaznaczFaktury {
            get {
                return ResourceManager.GetString("DokumentCollection_KSeFRegenZaznaczFaktury", resourceCulture);
            }
        }
        
        public static string DokumentCollection_KSeFReimportBlad {
            get {
                return ResourceManager.GetString("DokumentCollection_KSeFReimportBlad", resourceCulture);
            }
        }
        
        public static string DokumentCollection_KSeFReimportPotwierdzenie {
            get {
                return ResourceManager.GetString("DokumentCollection_KSeFReimportPotwierdzenie", resourceCulture);
            }
        }
        
        public static string DokumentCollection_KSeFReimportZrobione {
            get {
                return ResourceManager.GetString("DokumentCollection_KSeFReimportZrobione", resourceCulture);
            }
        }
        
        public static string DokumentCollection_KSeFUsunOstrzezenie {
            get {
                return ResourceManager.GetString("DokumentCollection_KSeFUsunOstrzezenie", resourceCulture);
            }
        }
        
        public static string DokumentCollection_KSeFZaznaczDoWyslania {
            get {
                return ResourceManager.GetString("DokumentCollection_KSeFZaznaczDoWyslania", resourceCulture);
            }
        }
        
        public static string DokumentCollection_KonwersjaTytul {
            get {
                return ResourceManager.GetString("DokumentCollection_KonwersjaTytul", resourceCulture);
            }
        }
        
        public static string DokumentCollection_KorektaZerujacaTytul {
            get {
                return ResourceManager.GetString("DokumentCollection_KorektaZerujacaTytul", resourceCulture);
            }
        }
        
        public static string DokumentCollection_KorektaZerujacaUtworzona {
            get {
                return ResourceManager.GetString("DokumentCollection_KorektaZerujacaUtworzona", resourceCulture);
            }
        }
        
        public static string DokumentCollection_KsefBladEksportu {
            get {
                return ResourceManager.GetString("DokumentCollection_KsefBladEksportu", resourceCulture);
            }
        }
        
        public static string DokumentCollection_KsefBrakDanychPodatnika {
            get {
                return ResourceManager.GetString("DokumentCollection_KsefBrakDanychPodatnika", resourceCulture);
            }
        }
        
        public static string DokumentCollection_KsefBrakDoEksportu {
            get {
                return ResourceManager.GetString("DokumentCollection_KsefBrakDoEksportu", resourceCulture);
            }
        }
        
        public static string DokumentCollection_KsefNieZaznaczono {
            get {
                return ResourceManager.GetString("DokumentCollection_KsefNieZaznaczono", resourceCulture);
            }
        }
        
        public static string DokumentCollection_KsefWyeksportowano {
            get {
                return ResourceManager.GetString("DokumentCollection_KsefWyeksportowano", resourceCulture);
            }
        }
        
        public static string DokumentCollection_NieOtwartoPrzegladarki {
            get {
                return ResourceManager.GetString("DokumentCollection_NieOtwartoPrzegladarki", resourceCulture);
            }
        }
        
        public static string DokumentCollection_PayUNiedostepne {
            get {
                return ResourceManager.GetString("DokumentCollection_PayUNiedostepne", resourceCulture);
            }
        }
        
        public static string DokumentCollection_RewizorWyeksportowano {
            get {
                return ResourceManager.GetString("DokumentCollection_RewizorWyeksportowano", resourceCulture);
            }
        }
        
        public static string DokumentCollection_SkadPobracCeneTytul {
            get {
                return ResourceManager.GetString("DokumentCollection_SkadPobracCeneTytul", resourceCulture);
            }
        }
        
        public static string DokumentCollection_SkadPobracKwotePrzelewu {
            get {
                return ResourceManager.GetString("DokumentCollection_SkadPobracKwotePrzelewu", resourceCulture);
            }
        }
        
        public static string DokumentCollection_SkopiowanoDoSchowka {
            get {
                return ResourceManager.GetString("DokumentCollection_SkopiowanoDoSchowka", resourceCulture);
            }
        }
        
        public static string DokumentCollection_SmsBrakKonfiguracji {
            get {
                return ResourceManager.GetString("DokumentCollection_SmsBrakKonfiguracji", resourceCulture);
            }
        }
        
        public static string DokumentCollection_SmsBrakTelefonu {
            get {
                return ResourceManager.GetString("DokumentCollection_SmsBrakTelefonu", resourceCulture);
            }
        }
        
        public static string DokumentCollection_SzarkWyeksportowano {
            get {
                return ResourceManager.GetString("DokumentCollection_SzarkWyeksportowano", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TytulEksportFkt {
            get {
                return ResourceManager.GetString("DokumentCollection_TytulEksportFkt", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TytulEksportGlsAde {
            get {
                return ResourceManager.GetString("DokumentCollection_TytulEksportGlsAde", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TytulEksportJpk {
            get {
                return ResourceManager.GetString("DokumentCollection_TytulEksportJpk", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TytulEksportKsefFa3 {
            get {
                return ResourceManager.GetString("DokumentCollection_TytulEksportKsefFa3", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TytulEksportRewizorGt {
            get {
                return ResourceManager.GetString("DokumentCollection_TytulEksportRewizorGt", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TytulEksportSzark {
            get {
                return ResourceManager.GetString("DokumentCollection_TytulEksportSzark", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TytulJpkV7K3 {
            get {
                return ResourceManager.GetString("DokumentCollection_TytulJpkV7K3", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TytulJpkV7M3 {
            get {
                return ResourceManager.GetString("DokumentCollection_TytulJpkV7M3", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TytulKlientJpkWeb {
            get {
                return ResourceManager.GetString("DokumentCollection_TytulKlientJpkWeb", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TytulSchowek {
            get {
                return ResourceManager.GetString("DokumentCollection_TytulSchowek", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TytulWyczyscKsef {
            get {
                return ResourceManager.GetString("DokumentCollection_TytulWyczyscKsef", resourceCulture);
            }
        }
        
        public static string DokumentCollection_UstawNrProformyJakoZamowienia {
            get {
                return ResourceManager.GetString("DokumentCollection_UstawNrProformyJakoZamowienia", resourceCulture);
            }
        }
        
        public static string DokumentCollection_UtworzonoNowyDokument {
            get {
                return ResourceManager.GetString("DokumentCollection_UtworzonoNowyDokument", resourceCulture);
            }
        }
        
        public static string DokumentCollection_WezwanieBladUtworzenia {
            get {
                return ResourceManager.GetString("DokumentCollection_WezwanieBladUtworzenia", resourceCulture);
            }
        }
        
        public static string DokumentCollection_WezwanieZbiorczeRozniKontrahenci {
            get {
                return ResourceManager.GetString("DokumentCollection_WezwanieZbiorczeRozniKontrahenci", resourceCulture);
            }
        }
        
        public static string DokumentCollection_WezwanieZbiorczeTytul {
            get {
                return ResourceManager.GetString("DokumentCollection_WezwanieZbiorczeTytul", resourceCulture);
            }
        }
        
        public static string DokumentCollection_WyczyscKsefBrakFaktur {
            get {
                return ResourceManager.GetString("DokumentCollection_WyczyscKsefBrakFaktur", resourceCulture);
            }
        }
        
        public static string DokumentCollection_WyczyscKsefProdBlokada {
            get {
                return ResourceManager.GetString("DokumentCollection_WyczyscKsefProdBlokada", resourceCulture);
            }
        }
        
        public static string DokumentCollection_WyczyscKsefPytanie {
            get {
                return ResourceManager.GetString("DokumentCollection_WyczyscKsefPytanie", resourceCulture);
            }
        }
        
        public static string DokumentCollection_WyczyscKsefWynik {
            get {
                return ResourceManager.GetString("DokumentCollection_WyczyscKsefWynik", resourceCulture);
            }
        }
        
        public static string DokumentCollection_WyczyscKsefZaznaczonych {
            get {
                return ResourceManager.GetString("DokumentCollection_WyczyscKsefZaznaczonych", resourceCulture);
            }
        }
        
        public static string DokumentCollection_ZmianaStatusuZamowienia {
            get {
                return ResourceManager.GetString("DokumentCollection_ZmianaStatusuZamowienia", resourceCulture);
            }
        }
        
        public static string DokumentExt_AutoRozliczeniePytanie {
            get {
                return ResourceManager.GetString("DokumentExt_AutoRozliczeniePytanie", resourceCulture);
            }
        }
        
        public static string DokumentExt_AutoRozliczenieTytul {
            get {
                return ResourceManager.GetString("DokumentExt_AutoRozliczenieTytul", resourceCulture);
            }
        }
        
        public static string DokumentExt_FiskalizacjaBrakPolaczenia {
            get {
                return ResourceManager.GetString("DokumentExt_FiskalizacjaBrakPolaczenia", resourceCulture);
            }
        }
        
        public static string DokumentExt_FiskalizacjaWydrukNiepowodzenie {
            get {
                return ResourceManager.GetString("DokumentExt_FiskalizacjaWydrukNiepowodzenie", resourceCulture);
            }
        }
        
        public static string DokumentExt_GusBladWyszukiwania {
            get {
                return ResourceManager.GetString("DokumentExt_GusBladWyszukiwania", resourceCulture);
            }
        }
        
        public static string DokumentExt_GusBrakPolaczenia {
            get {
                return ResourceManager.GetString("DokumentExt_GusBrakPolaczenia", resourceCulture);
            }
        }
        
        public static string DokumentExt_GusNieZnaleziono {
            get {
                return ResourceManager.GetString("DokumentExt_GusNieZnaleziono", resourceCulture);
            }
        }
        
        public static string DokumentExt_GusTytul {
            get {
                return ResourceManager.GetString("DokumentExt_GusTytul", resourceCulture);
            }
        }
        
        public static string DokumentExt_KoszNiezapisaneZmiany {
            get {
                return ResourceManager.GetString("DokumentExt_KoszNiezapisaneZmiany", resourceCulture);
            }
        }
        
        public static string DokumentKasowyCollection_BrakNowychGotowkowych {
            get {
                return ResourceManager.GetString("DokumentKasowyCollection_BrakNowychGotowkowych", resourceCulture);
            }
        }
        
        public static string DokumentKasowyCollection_PytanieWpisyKP {
            get {
                return ResourceManager.GetString("DokumentKasowyCollection_PytanieWpisyKP", resourceCulture);
            }
        }
        
        public static string DokumentKasowyCollection_UtworzonoWpisyKP {
            get {
                return ResourceManager.GetString("DokumentKasowyCollection_UtworzonoWpisyKP", resourceCulture);
            }
        }
        
        public static string DokumentMagCollection_BrakTypuDokumentuDocelowego {
            get {
                return ResourceManager.GetString("DokumentMagCollection_BrakTypuDokumentuDocelowego", resourceCulture);
            }
        }
        
        public static string DokumentMag_BrakDanychPlatnika {
            get {
                return ResourceManager.GetString("DokumentMag_BrakDanychPlatnika", resourceCulture);
            }
        }
        
        public static string Dokument_CsvImportBladOdczytu {
            get {
                return ResourceManager.GetString("Dokument_CsvImportBladOdczytu", resourceCulture);
            }
        }
        
        public static string Dokument_CsvImportBrakPozycji {
            get {
                return ResourceManager.GetString("Dokument_CsvImportBrakPozycji", resourceCulture);
            }
        }
        
        public static string Dokument_CsvImportPodsumowanie {
            get {
                return ResourceManager.GetString("Dokument_CsvImportPodsumowanie", resourceCulture);
            }
        }
        
        public static string Dokument_CsvImportPominieto {
            get {
                return ResourceManager.GetString("Dokument_CsvImportPominieto", resourceCulture);
            }
        }
        
        public static string Dokument_CsvImportTytul {
            get {
                return ResourceManager.GetString("Dokument_CsvImportTytul", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyFaktur_BrakZaznaczonychDoWystawienia {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_BrakZaznaczonychDoWystawienia", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyFaktur_BrakZaznaczonychPozycji {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_BrakZaznaczonychPozycji", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyFaktur_FirmyNieIstniejaWKartotece {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_FirmyNieIstniejaWKartotece", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyFaktur_NajpierwWczytajPlik {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_NajpierwWczytajPlik", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyFaktur_NieWczytanoSkryptu {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_NieWczytanoSkryptu", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyFaktur_NieZapisanoSkryptu {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_NieZapisanoSkryptu", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyFaktur_RaportBledy {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_RaportBledy", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyFaktur_RaportWyslanoMaili {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_RaportWyslanoMaili", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyFaktur_RaportWystawiono {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_RaportWystawiono", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyFaktur_WybierzRodzajDokumentu {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_WybierzRodzajDokumentu", resourceCulture);
            }
        }
        
        public static string DrukSeryjnyFaktur_ZaznaczWiersze {
            get {
                return ResourceManager.GetString("DrukSeryjnyFaktur_ZaznaczWiersze", resourceCulture);
            }
        }
        
        public static string ElzabFiscalPrinterService_BladDrukarki {
            get {
                return ResourceManager.GetString("ElzabFiscalPrinterService_BladDrukarki", resourceCulture);
            }
        }
        
        public static string ElzabFiscalPrinterService_BladOtwarciaSzuflady {
            get {
                return ResourceManager.GetString("ElzabFiscalPrinterService_BladOtwarciaSzuflady", resourceCulture);
            }
        }
        
        public static string ElzabFiscalPrinterService_BladPolaczenia {
            get {
                return ResourceManager.GetString("ElzabFiscalPrinterService_BladPolaczenia", resourceCulture);
            }
        }
        
        public static string ElzabFiscalPrinterService_BladPozycjiParagonu {
            get {
                return ResourceManager.GetString("ElzabFiscalPrinterService_BladPozycjiParagonu", resourceCulture);
            }
        }
        
        public static string ElzabFiscalPrinterService_BladRaportuDobowego {
            get {
                return ResourceManager.GetString("ElzabFiscalPrinterService_BladRaportuDobowego", resourceCulture);
            }
        }
        
        public static string ElzabFiscalPrinterService_BladZamknieciaParagonu {
            get {
                return ResourceManager.GetString("ElzabFiscalPrinterService_BladZamknieciaParagonu", resourceCulture);
            }
        }
        
        public static string ElzabFiscalPrinterService_DllNiedostepna {
            get {
                return ResourceManager.GetString("ElzabFiscalPrinterService_DllNiedostepna", resourceCulture);
            }
        }
        
        public static string ElzabFiscalPrinterService_DllNiedostepnaOdczytStawek {
            get {
                return ResourceManager.GetString("ElzabFiscalPrinterService_DllNiedostepnaOdczytStawek", resourceCulture);
            }
        }
        
        public static string ElzabFiscalPrinterService_DllNiedostepnaProgramowanieStawek {
            get {
                return ResourceManager.GetString("ElzabFiscalPrinterService_DllNiedostepnaProgramowanieStawek", resourceCulture);
            }
        }
        
        public static string ElzabFiscalPrinterService_DllNiedostepnaSzczegoly {
            get {
                return ResourceManager.GetString("ElzabFiscalPrinterService_DllNiedostepnaSzczegoly", resourceCulture);
            }
        }
        
        public static string ElzabFiscalPrinterService_NieprawidlowyZestawStawek {
            get {
                return ResourceManager.GetString("ElzabFiscalPrinterService_NieprawidlowyZestawStawek", resourceCulture);
            }
        }
        
        public static string ElzabFiscalPrinterService_TytulDrukarka {
            get {
                return ResourceManager.GetString("ElzabFiscalPrinterService_TytulDrukarka", resourceCulture);
            }
        }
        
        public static string ElzabFiscalPrinterService_TytulStawkiVat {
            get {
                return ResourceManager.GetString("ElzabFiscalPrinterService_TytulStawkiVat", resourceCulture);
            }
        }
        
        public static string ElzabFiscalPrinterService_WyjatekDrukowanieParagonu {
            get {
                return ResourceManager.GetString("ElzabFiscalPrinterService_WyjatekDrukowanieParagonu", resourceCulture);
            }
        }
        
        public static string ElzabFiscalPrinterService_WyjatekLaczenie {
            get {
                return ResourceManager.GetString("ElzabFiscalPrinterService_WyjatekLaczenie", resourceCulture);
            }
        }
        
        public static string ElzabFiscalPrinterService_WyjatekOdczytStawek {
            get {
                return ResourceManager.GetString("ElzabFiscalPrinterService_WyjatekOdczytStawek", resourceCulture);
            }
        }
        
        public static string ElzabFiscalPrinterService_WyjatekProgramowanieStawek {
            get {
                return ResourceManager.GetString("ElzabFiscalPrinterService_WyjatekProgramowanieStawek", resourceCulture);
            }
        }
        
        public static string ElzabFiscalPrinterService_ZainstalujSterownik {
            get {
                return ResourceManager.GetString("ElzabFiscalPrinterService_ZainstalujSterownik", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_BrakPozycjiDoEksportu {
            get {
                return ResourceManager.GetString("EwidencjaVAT_BrakPozycjiDoEksportu", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_BrakPozycjiDoWydruku {
            get {
                return ResourceManager.GetString("EwidencjaVAT_BrakPozycjiDoWydruku", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_EksportPdfWKolejnymKroku {
            get {
                return ResourceManager.GetString("EwidencjaVAT_EksportPdfWKolejnymKroku", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_SkopiowanoDoSchowka {
            get {
                return ResourceManager.GetString("EwidencjaVAT_SkopiowanoDoSchowka", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_WyeksportowanoJpkVat {
            get {
                return ResourceManager.GetString("EwidencjaVAT_WyeksportowanoJpkVat", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_WyeksportowanoXml {
            get {
                return ResourceManager.GetString("EwidencjaVAT_WyeksportowanoXml", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_AktualizacjaProgramu {
            get {
                return ResourceManager.GetString("FakturaDBContext_AktualizacjaProgramu", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_BladKopiiSerwisowej {
            get {
                return ResourceManager.GetString("FakturaDBContext_BladKopiiSerwisowej", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_BladOtwieraniaPlikuFkt {
            get {
                return ResourceManager.GetString("FakturaDBContext_BladOtwieraniaPlikuFkt", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_BrakDokumentowWOkresie {
            get {
                return ResourceManager.GetString("FakturaDBContext_BrakDokumentowWOkresie", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_BrakDostepuKalkulator {
            get {
                return ResourceManager.GetString("FakturaDBContext_BrakDostepuKalkulator", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_FunkcjaDodatkowWPrzygotowaniu {
            get {
                return ResourceManager.GetString("FakturaDBContext_FunkcjaDodatkowWPrzygotowaniu", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_KopiaSerwisowaUtworzona {
            get {
                return ResourceManager.GetString("FakturaDBContext_KopiaSerwisowaUtworzona", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_MaszNajnowszaWersje {
            get {
                return ResourceManager.GetString("FakturaDBContext_MaszNajnowszaWersje", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_NieMoznaWyslacZgloszenia {
            get {
                return ResourceManager.GetString("FakturaDBContext_NieMoznaWyslacZgloszenia", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_NieUdaloSieSprawdzicAktualizacji {
            get {
                return ResourceManager.GetString("FakturaDBContext_NieUdaloSieSprawdzicAktualizacji", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_NieUdaloSieUruchomicInstalatora {
            get {
                return ResourceManager.GetString("FakturaDBContext_NieUdaloSieUruchomicInstalatora", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_NieUdaloSieWczytacPlikuFkt {
            get {
                return ResourceManager.GetString("FakturaDBContext_NieUdaloSieWczytacPlikuFkt", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_OdtwarzanieTylkoLokalnaBaza {
            get {
                return ResourceManager.GetString("FakturaDBContext_OdtwarzanieTylkoLokalnaBaza", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_OpiszProblemLubPropozycje {
            get {
                return ResourceManager.GetString("FakturaDBContext_OpiszProblemLubPropozycje", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_OtworzDokument {
            get {
                return ResourceManager.GetString("FakturaDBContext_OtworzDokument", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_OtworzDokumentAbyWydrukowac {
            get {
                return ResourceManager.GetString("FakturaDBContext_OtworzDokumentAbyWydrukowac", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_PodajAdresEmail {
            get {
                return ResourceManager.GetString("FakturaDBContext_PodajAdresEmail", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_PodajImieINazwisko {
            get {
                return ResourceManager.GetString("FakturaDBContext_PodajImieINazwisko", resourceCulture);
            }
        }
    }
}
