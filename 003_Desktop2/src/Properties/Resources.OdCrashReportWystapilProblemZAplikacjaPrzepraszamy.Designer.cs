namespace Desktop2.Properties {
    public partial class Resources {

        public static string CrashReport_WystapilProblemZAplikacjaPrzepraszamy {
        get {
            return ResourceManager.GetString("CrashReport_WystapilProblemZAplikacjaPrzepraszamy", resourceCulture);
        }
        }

        public static string Dane {
        get {
            return ResourceManager.GetString("Dane", resourceCulture);
        }
        }

        public static string DaneDoPrzelewu {
        get {
            return ResourceManager.GetString("DaneDoPrzelewu", resourceCulture);
        }
        }

        public static string DaneOdbiorcy {
        get {
            return ResourceManager.GetString("DaneOdbiorcy", resourceCulture);
        }
        }

        public static string DaneZleceniodawcy {
        get {
            return ResourceManager.GetString("DaneZleceniodawcy", resourceCulture);
        }
        }

        public static string Dashboard_Aktualnosci {
        get {
            return ResourceManager.GetString("Dashboard_Aktualnosci", resourceCulture);
        }
        }

        public static string Dashboard_DoZaplatyOgolem {
        get {
            return ResourceManager.GetString("Dashboard_DoZaplatyOgolem", resourceCulture);
        }
        }

        public static string Dashboard_FakturyWMiesiacu {
        get {
            return ResourceManager.GetString("Dashboard_FakturyWMiesiacu", resourceCulture);
        }
        }

        public static string Dashboard_LadowanieAktualnosci {
        get {
            return ResourceManager.GetString("Dashboard_LadowanieAktualnosci", resourceCulture);
        }
        }

        public static string Dashboard_NajblizszyTermin {
        get {
            return ResourceManager.GetString("Dashboard_NajblizszyTermin", resourceCulture);
        }
        }

        public static string Dashboard_Naleznosci {
        get {
            return ResourceManager.GetString("Dashboard_Naleznosci", resourceCulture);
        }
        }

        public static string Dashboard_PoTerminiePlatnosci {
        get {
            return ResourceManager.GetString("Dashboard_PoTerminiePlatnosci", resourceCulture);
        }
        }

        public static string Dashboard_Przeterminowane {
        get {
            return ResourceManager.GetString("Dashboard_Przeterminowane", resourceCulture);
        }
        }

        public static string Dashboard_SprzedazBrutto {
        get {
            return ResourceManager.GetString("Dashboard_SprzedazBrutto", resourceCulture);
        }
        }

        public static string Dashboard_SprzedazMiesiecznaOstatnie12Miesiecy {
        get {
            return ResourceManager.GetString("Dashboard_SprzedazMiesiecznaOstatnie12Miesiecy", resourceCulture);
        }
        }

        public static string Dashboard_SprzedazWgFormyPlatnosciBiezacy {
        get {
            return ResourceManager.GetString("Dashboard_SprzedazWgFormyPlatnosciBiezacy", resourceCulture);
        }
        }

        public static string Dashboard_Top5KontrahentowBiezacyRok {
        get {
            return ResourceManager.GetString("Dashboard_Top5KontrahentowBiezacyRok", resourceCulture);
        }
        }

        public static string Dashboard_Wykresy {
        get {
            return ResourceManager.GetString("Dashboard_Wykresy", resourceCulture);
        }
        }

        public static string Dashboard_WystawionychDokumentow {
        get {
            return ResourceManager.GetString("Dashboard_WystawionychDokumentow", resourceCulture);
        }
        }

        public static string Data {
        get {
            return ResourceManager.GetString("Data", resourceCulture);
        }
        }

        public static string DataZakonczenia2 {
        get {
            return ResourceManager.GetString("DataZakonczenia2", resourceCulture);
        }
        }

        public static string DeklaracjaVIUDPozycja_DeklaracjaViuDPozycja {
        get {
            return ResourceManager.GetString("DeklaracjaVIUDPozycja_DeklaracjaViuDPozycja", resourceCulture);
        }
        }

        public static string DeklaracjaVIUDPozycja_DostawaZPolskiOdznaczDla {
        get {
            return ResourceManager.GetString("DeklaracjaVIUDPozycja_DostawaZPolskiOdznaczDla", resourceCulture);
        }
        }

        public static string DeklaracjaVIUDPozycja_Obnizona {
        get {
            return ResourceManager.GetString("DeklaracjaVIUDPozycja_Obnizona", resourceCulture);
        }
        }

        public static string DeklaracjaVIUDPozycja_Podstawowa {
        get {
            return ResourceManager.GetString("DeklaracjaVIUDPozycja_Podstawowa", resourceCulture);
        }
        }

        public static string DeklaracjaVIUD_DeklaracjeViuD {
        get {
            return ResourceManager.GetString("DeklaracjaVIUD_DeklaracjeViuD", resourceCulture);
        }
        }

        public static string DeklaracjaVIUD_KorektaDeklaracji {
        get {
            return ResourceManager.GetString("DeklaracjaVIUD_KorektaDeklaracji", resourceCulture);
        }
        }

        public static string DeklaracjaVIUD_KrajKonsumpcji {
        get {
            return ResourceManager.GetString("DeklaracjaVIUD_KrajKonsumpcji", resourceCulture);
        }
        }

        public static string DeklaracjaVIUD_KrajWysylki {
        get {
            return ResourceManager.GetString("DeklaracjaVIUD_KrajWysylki", resourceCulture);
        }
        }

        public static string DeklaracjaVIUD_Kwartal {
        get {
            return ResourceManager.GetString("DeklaracjaVIUD_Kwartal", resourceCulture);
        }
        }

        public static string DeklaracjaVIUD_Podatnik {
        get {
            return ResourceManager.GetString("DeklaracjaVIUD_Podatnik", resourceCulture);
        }
        }

        public static string DeklaracjaVIUD_Sekcja {
        get {
            return ResourceManager.GetString("DeklaracjaVIUD_Sekcja", resourceCulture);
        }
        }

        public static string DeklaracjaVIUD_Stawka {
        get {
            return ResourceManager.GetString("DeklaracjaVIUD_Stawka", resourceCulture);
        }
        }

        public static string DeklaracjaVIUD_VatDoZaplaty {
        get {
            return ResourceManager.GetString("DeklaracjaVIUD_VatDoZaplaty", resourceCulture);
        }
        }

        public static string DeklaracjaVIUD_ZlozenieDeklaracji {
        get {
            return ResourceManager.GetString("DeklaracjaVIUD_ZlozenieDeklaracji", resourceCulture);
        }
        }

        public static string DeklaracjaVIUD_ZnajdzDeklaracje {
        get {
            return ResourceManager.GetString("DeklaracjaVIUD_ZnajdzDeklaracje", resourceCulture);
        }
        }

        public static string DeklaracjaViuD {
        get {
            return ResourceManager.GetString("DeklaracjaViuD", resourceCulture);
        }
        }

        public static string DialogboxKoniecLicencji_LicencjaWygasla {
        get {
            return ResourceManager.GetString("DialogboxKoniecLicencji_LicencjaWygasla", resourceCulture);
        }
        }

        public static string DialogboxKoniecLicencji_NiestetyUplynalJuzTerminUzytkowania {
        get {
            return ResourceManager.GetString("DialogboxKoniecLicencji_NiestetyUplynalJuzTerminUzytkowania", resourceCulture);
        }
        }

        public static string DialogboxKoniecLicencji_OdnowLicencjePrzejscieDoSklepu {
        get {
            return ResourceManager.GetString("DialogboxKoniecLicencji_OdnowLicencjePrzejscieDoSklepu", resourceCulture);
        }
        }

        public static string DialogboxKoniecLicencji_RejestracjaRejestracjaProgramu {
        get {
            return ResourceManager.GetString("DialogboxKoniecLicencji_RejestracjaRejestracjaProgramu", resourceCulture);
        }
        }

        public static string DialogboxKoniecLicencji_StatusLicencji {
        get {
            return ResourceManager.GetString("DialogboxKoniecLicencji_StatusLicencji", resourceCulture);
        }
        }

        public static string DialogboxKoniecLicencji_ZakonczWyjscieZProgramu {
        get {
            return ResourceManager.GetString("DialogboxKoniecLicencji_ZakonczWyjscieZProgramu", resourceCulture);
        }
        }

        public static string DoSchowkaClipboard {
        get {
            return ResourceManager.GetString("DoSchowkaClipboard", resourceCulture);
        }
        }

        public static string DodatkowyTekst_DodatkowyTekstTasks {
        get {
            return ResourceManager.GetString("DodatkowyTekst_DodatkowyTekstTasks", resourceCulture);
        }
        }

        public static string Dok4KPiR_FakturyVat {
        get {
            return ResourceManager.GetString("Dok4KPiR_FakturyVat", resourceCulture);
        }
        }

        public static string Dok4KPiR_InneDowodyFakturyWewnetrzne {
        get {
            return ResourceManager.GetString("Dok4KPiR_InneDowodyFakturyWewnetrzne", resourceCulture);
        }
        }

        public static string Dok4KPiR_ParagonyZakupu {
        get {
            return ResourceManager.GetString("Dok4KPiR_ParagonyZakupu", resourceCulture);
        }
        }

        public static string Dok4KPiR_RachunkiZakupu {
        get {
            return ResourceManager.GetString("Dok4KPiR_RachunkiZakupu", resourceCulture);
        }
        }

        public static string Dok4KPiR_ZaksiegujDokumentyZakupoweJako {
        get {
            return ResourceManager.GetString("Dok4KPiR_ZaksiegujDokumentyZakupoweJako", resourceCulture);
        }
        }

        public static string Dok4KPiR_ZwolnionyZVat {
        get {
            return ResourceManager.GetString("Dok4KPiR_ZwolnionyZVat", resourceCulture);
        }
        }

        public static string DokDlaKPiR_WybierzFaktury {
        get {
            return ResourceManager.GetString("DokDlaKPiR_WybierzFaktury", resourceCulture);
        }
        }

        public static string DokumentKasowy_AktualneSaldo {
        get {
            return ResourceManager.GetString("DokumentKasowy_AktualneSaldo", resourceCulture);
        }
        }

        public static string DokumentKasowy_DodajRozliczoneGotowka {
        get {
            return ResourceManager.GetString("DokumentKasowy_DodajRozliczoneGotowka", resourceCulture);
        }
        }

        public static string DokumentKasowy_DrukujDokument {
        get {
            return ResourceManager.GetString("DokumentKasowy_DrukujDokument", resourceCulture);
        }
        }

        public static string DokumentKasowy_NowaWplataKp {
        get {
            return ResourceManager.GetString("DokumentKasowy_NowaWplataKp", resourceCulture);
        }
        }

        public static string DokumentKasowy_NowaWyplataKw {
        get {
            return ResourceManager.GetString("DokumentKasowy_NowaWyplataKw", resourceCulture);
        }
        }

        public static string DokumentKasowy_NowyBpBankPrzyjmie {
        get {
            return ResourceManager.GetString("DokumentKasowy_NowyBpBankPrzyjmie", resourceCulture);
        }
        }

        public static string DokumentKasowy_NowyBwBankWyda {
        get {
            return ResourceManager.GetString("DokumentKasowy_NowyBwBankWyda", resourceCulture);
        }
        }

        public static string DokumentKasowy_NrRaportu {
        get {
            return ResourceManager.GetString("DokumentKasowy_NrRaportu", resourceCulture);
        }
        }

        public static string DokumentKasowy_PozycjeRaportuDokumentyKpKw {
        get {
            return ResourceManager.GetString("DokumentKasowy_PozycjeRaportuDokumentyKpKw", resourceCulture);
        }
        }

        public static string DokumentKasowy_RaportyKasowe {
        get {
            return ResourceManager.GetString("DokumentKasowy_RaportyKasowe", resourceCulture);
        }
        }

        public static string DokumentKasowy_SaldoPoprzednie {
        get {
            return ResourceManager.GetString("DokumentKasowy_SaldoPoprzednie", resourceCulture);
        }
        }

        public static string DokumentKasowy_StanPocz {
        get {
            return ResourceManager.GetString("DokumentKasowy_StanPocz", resourceCulture);
        }
        }

        public static string DokumentKasowy_UwzglednijOkres {
        get {
            return ResourceManager.GetString("DokumentKasowy_UwzglednijOkres", resourceCulture);
        }
        }

        public static string DokumentKasowy_WplataBlankietowa {
        get {
            return ResourceManager.GetString("DokumentKasowy_WplataBlankietowa", resourceCulture);
        }
        }

        public static string DokumentKasowy_Wplaty {
        get {
            return ResourceManager.GetString("DokumentKasowy_Wplaty", resourceCulture);
        }
        }

        public static string DokumentKasowy_Wplaty2 {
        get {
            return ResourceManager.GetString("DokumentKasowy_Wplaty2", resourceCulture);
        }
        }

        public static string DokumentKasowy_WybierzKotrahentaLubWyszukaj {
        get {
            return ResourceManager.GetString("DokumentKasowy_WybierzKotrahentaLubWyszukaj", resourceCulture);
        }
        }

        public static string DokumentKasowy_WyplataBlankietowa {
        get {
            return ResourceManager.GetString("DokumentKasowy_WyplataBlankietowa", resourceCulture);
        }
        }

        public static string DokumentKasowy_Wyplaty {
        get {
            return ResourceManager.GetString("DokumentKasowy_Wyplaty", resourceCulture);
        }
        }

        public static string DokumentKasowy_Wyplaty2 {
        get {
            return ResourceManager.GetString("DokumentKasowy_Wyplaty2", resourceCulture);
        }
        }

        public static string DokumentMag_EksportJpkMag {
        get {
            return ResourceManager.GetString("DokumentMag_EksportJpkMag", resourceCulture);
        }
        }

        public static string DokumentMag_Kotrahent {
        get {
            return ResourceManager.GetString("DokumentMag_Kotrahent", resourceCulture);
        }
        }

        public static string DokumentMag_PzFakturaZakupu {
        get {
            return ResourceManager.GetString("DokumentMag_PzFakturaZakupu", resourceCulture);
        }
        }

        public static string DokumentMag_TowarLubUsluga {
        get {
            return ResourceManager.GetString("DokumentMag_TowarLubUsluga", resourceCulture);
        }
        }

        public static string DokumentMag_WyszukajKotrahenta {
        get {
            return ResourceManager.GetString("DokumentMag_WyszukajKotrahenta", resourceCulture);
        }
        }

        public static string DokumentMag_WzFaktura {
        get {
            return ResourceManager.GetString("DokumentMag_WzFaktura", resourceCulture);
        }
        }

        public static string Dokument_AnulujZaznaczenie {
        get {
            return ResourceManager.GetString("Dokument_AnulujZaznaczenie", resourceCulture);
        }
        }

        public static string Dokument_DataWydania {
        get {
            return ResourceManager.GetString("Dokument_DataWydania", resourceCulture);
        }
        }

        public static string Dokument_DoArkuszaExcela {
        get {
            return ResourceManager.GetString("Dokument_DoArkuszaExcela", resourceCulture);
        }
        }

        public static string Dokument_DoJpk {
        get {
            return ResourceManager.GetString("Dokument_DoJpk", resourceCulture);
        }
        }

        public static string Dokument_DoJpkEwp {
        get {
            return ResourceManager.GetString("Dokument_DoJpkEwp", resourceCulture);
        }
        }

        public static string Dokument_DoJpkFa4 {
        get {
            return ResourceManager.GetString("Dokument_DoJpkFa4", resourceCulture);
        }
        }

        public static string Dokument_DoJpkV7k3 {
        get {
            return ResourceManager.GetString("Dokument_DoJpkV7k3", resourceCulture);
        }
        }

        public static string Dokument_DoJpkV7m3 {
        get {
            return ResourceManager.GetString("Dokument_DoJpkV7m3", resourceCulture);
        }
        }

        public static string Dokument_DoJpkV7mK2 {
        get {
            return ResourceManager.GetString("Dokument_DoJpkV7mK2", resourceCulture);
        }
        }

        public static string Dokument_DoJpkVat3 {
        get {
            return ResourceManager.GetString("Dokument_DoJpkVat3", resourceCulture);
        }
        }

        public static string Dokument_DoKosza {
        get {
            return ResourceManager.GetString("Dokument_DoKosza", resourceCulture);
        }
        }

        public static string Dokument_DoPlikuCsvSzark {
        get {
            return ResourceManager.GetString("Dokument_DoPlikuCsvSzark", resourceCulture);
        }
        }

        public static string Dokument_DoPoprawienia {
        get {
            return ResourceManager.GetString("Dokument_DoPoprawienia", resourceCulture);
        }
        }

        public static string Dokument_DoSklonowania {
        get {
            return ResourceManager.GetString("Dokument_DoSklonowania", resourceCulture);
        }
        }

        public static string Dokument_DoSprawdzenia {
        get {
            return ResourceManager.GetString("Dokument_DoSprawdzenia", resourceCulture);
        }
        }

        public static string Dokument_DoWyslaniaListownie {
        get {
            return ResourceManager.GetString("Dokument_DoWyslaniaListownie", resourceCulture);
        }
        }

        public static string Dokument_DoWyslaniaMailem {
        get {
            return ResourceManager.GetString("Dokument_DoWyslaniaMailem", resourceCulture);
        }
        }

        public static string Dokument_DoXml {
        get {
            return ResourceManager.GetString("Dokument_DoXml", resourceCulture);
        }
        }

        public static string Dokument_DodajNowaPozycje {
        get {
            return ResourceManager.GetString("Dokument_DodajNowaPozycje", resourceCulture);
        }
        }

        public static string Dokument_DodajPozycjeZListyCtrl {
        get {
            return ResourceManager.GetString("Dokument_DodajPozycjeZListyCtrl", resourceCulture);
        }
        }

        public static string Dokument_DokDoFkt {
        get {
            return ResourceManager.GetString("Dokument_DokDoFkt", resourceCulture);
        }
        }

        public static string Dokument_DokDoPdf {
        get {
            return ResourceManager.GetString("Dokument_DokDoPdf", resourceCulture);
        }
        }

        public static string Dokument_DokDoXmlKir {
        get {
            return ResourceManager.GetString("Dokument_DokDoXmlKir", resourceCulture);
        }
        }

        public static string Dokument_DrukujDuplikat {
        get {
            return ResourceManager.GetString("Dokument_DrukujDuplikat", resourceCulture);
        }
        }

        public static string Dokument_DrukujKopie {
        get {
            return ResourceManager.GetString("Dokument_DrukujKopie", resourceCulture);
        }
        }

        public static string Dokument_DrukujKpDoFaktury {
        get {
            return ResourceManager.GetString("Dokument_DrukujKpDoFaktury", resourceCulture);
        }
        }

        public static string Dokument_DrukujListe {
        get {
            return ResourceManager.GetString("Dokument_DrukujListe", resourceCulture);
        }
        }

        public static string Dokument_DrukujPzDoFaktury {
        get {
            return ResourceManager.GetString("Dokument_DrukujPzDoFaktury", resourceCulture);
        }
        }

        public static string Dokument_DrukujUpowaznienie {
        get {
            return ResourceManager.GetString("Dokument_DrukujUpowaznienie", resourceCulture);
        }
        }

        public static string Dokument_DrukujWzDoFaktury {
        get {
            return ResourceManager.GetString("Dokument_DrukujWzDoFaktury", resourceCulture);
        }
        }

        public static string Dokument_EksportTabeliDoSchowka {
        get {
            return ResourceManager.GetString("Dokument_EksportTabeliDoSchowka", resourceCulture);
        }
        }

        public static string Dokument_EtykietyAdresowej {
        get {
            return ResourceManager.GetString("Dokument_EtykietyAdresowej", resourceCulture);
        }
        }

        public static string Dokument_FakturaProFormaFaktura {
        get {
            return ResourceManager.GetString("Dokument_FakturaProFormaFaktura", resourceCulture);
        }
        }

        public static string Dokument_ImportujPozycjeZPlikuCsv {
        get {
            return ResourceManager.GetString("Dokument_ImportujPozycjeZPlikuCsv", resourceCulture);
        }
        }

        public static string Dokument_KliknijOlowekAbyZarzadzacLista {
        get {
            return ResourceManager.GetString("Dokument_KliknijOlowekAbyZarzadzacLista", resourceCulture);
        }
        }

        public static string Dokument_KlonujFakture {
        get {
            return ResourceManager.GetString("Dokument_KlonujFakture", resourceCulture);
        }
        }

        public static string Dokument_KontrahentIOkres {
        get {
            return ResourceManager.GetString("Dokument_KontrahentIOkres", resourceCulture);
        }
        }

        public static string Dokument_Kopert {
        get {
            return ResourceManager.GetString("Dokument_Kopert", resourceCulture);
        }
        }

        public static string Dokument_KopiujPozycje {
        get {
            return ResourceManager.GetString("Dokument_KopiujPozycje", resourceCulture);
        }
        }

        public static string Dokument_KsefSynchronizacja {
        get {
            return ResourceManager.GetString("Dokument_KsefSynchronizacja", resourceCulture);
        }
        }

        public static string Dokument_KsefSynchronizacja2 {
        get {
            return ResourceManager.GetString("Dokument_KsefSynchronizacja2", resourceCulture);
        }
        }

        public static string Dokument_ListaDokumentow {
        get {
            return ResourceManager.GetString("Dokument_ListaDokumentow", resourceCulture);
        }
        }

        public static string Dokument_Listu {
        get {
            return ResourceManager.GetString("Dokument_Listu", resourceCulture);
        }
        }

        public static string Dokument_Nowy {
        get {
            return ResourceManager.GetString("Dokument_Nowy", resourceCulture);
        }
        }

        public static string Dokument_NrZamowienia {
        get {
            return ResourceManager.GetString("Dokument_NrZamowienia", resourceCulture);
        }
        }

        public static string Dokument_OfertaFaktura {
        get {
            return ResourceManager.GetString("Dokument_OfertaFaktura", resourceCulture);
        }
        }

        public static string Dokument_OfertaFakturaProForma {
        get {
            return ResourceManager.GetString("Dokument_OfertaFakturaProForma", resourceCulture);
        }
        }

        public static string Dokument_OtworzKlientJpkWeb {
        get {
            return ResourceManager.GetString("Dokument_OtworzKlientJpkWeb", resourceCulture);
        }
        }

        public static string Dokument_ParagonFaktura {
        get {
            return ResourceManager.GetString("Dokument_ParagonFaktura", resourceCulture);
        }
        }

        public static string Dokument_PodwojneKlikniecieOtwieraUstawieniaNumeracji {
        get {
            return ResourceManager.GetString("Dokument_PodwojneKlikniecieOtwieraUstawieniaNumeracji", resourceCulture);
        }
        }

        public static string Dokument_PokazToOknoPrzyStarcie {
        get {
            return ResourceManager.GetString("Dokument_PokazToOknoPrzyStarcie", resourceCulture);
        }
        }

        public static string Dokument_Popraw {
        get {
            return ResourceManager.GetString("Dokument_Popraw", resourceCulture);
        }
        }

        public static string Dokument_ProceduryJpkAdnotacjeKsefWielokrotny {
        get {
            return ResourceManager.GetString("Dokument_ProceduryJpkAdnotacjeKsefWielokrotny", resourceCulture);
        }
        }

        public static string Dokument_ProceduryJpkV7IAdnotacje {
        get {
            return ResourceManager.GetString("Dokument_ProceduryJpkV7IAdnotacje", resourceCulture);
        }
        }

        public static string Dokument_PrzedKorekta {
        get {
            return ResourceManager.GetString("Dokument_PrzedKorekta", resourceCulture);
        }
        }

        public static string Dokument_PrzelaczMiedzyWyboremPojedynczegoTypu {
        get {
            return ResourceManager.GetString("Dokument_PrzelaczMiedzyWyboremPojedynczegoTypu", resourceCulture);
        }
        }

        public static string Dokument_PrzesunWDol {
        get {
            return ResourceManager.GetString("Dokument_PrzesunWDol", resourceCulture);
        }
        }

        public static string Dokument_PrzesunWGore {
        get {
            return ResourceManager.GetString("Dokument_PrzesunWGore", resourceCulture);
        }
        }

        public static string Dokument_Rabat {
        get {
            return ResourceManager.GetString("Dokument_Rabat", resourceCulture);
        }
        }

        public static string Dokument_SerwisRegenerujPonownieZKsef {
        get {
            return ResourceManager.GetString("Dokument_SerwisRegenerujPonownieZKsef", resourceCulture);
        }
        }

        public static string Dokument_SerwisReimportFakturZakupowychZ {
        get {
            return ResourceManager.GetString("Dokument_SerwisReimportFakturZakupowychZ", resourceCulture);
        }
        }

        public static string Dokument_StatusPlatnosciPayu {
        get {
            return ResourceManager.GetString("Dokument_StatusPlatnosciPayu", resourceCulture);
        }
        }

        public static string Dokument_SymbolPkwiu {
        get {
            return ResourceManager.GetString("Dokument_SymbolPkwiu", resourceCulture);
        }
        }

        public static string Dokument_Synchronizacja {
        get {
            return ResourceManager.GetString("Dokument_Synchronizacja", resourceCulture);
        }
        }

        public static string Dokument_Szukaj {
        get {
            return ResourceManager.GetString("Dokument_Szukaj", resourceCulture);
        }
        }

        public static string Dokument_SzukajAltS {
        get {
            return ResourceManager.GetString("Dokument_SzukajAltS", resourceCulture);
        }
        }

        public static string Dokument_TylkoZaznaczone {
        get {
            return ResourceManager.GetString("Dokument_TylkoZaznaczone", resourceCulture);
        }
        }

        public static string Dokument_TypyDokumentow {
        get {
            return ResourceManager.GetString("Dokument_TypyDokumentow", resourceCulture);
        }
        }

        public static string Dokument_Vat {
        get {
            return ResourceManager.GetString("Dokument_Vat", resourceCulture);
        }
        }

        public static string Dokument_WartVat {
        get {
            return ResourceManager.GetString("Dokument_WartVat", resourceCulture);
        }
        }

        public static string Dokument_WklejPozycje {
        get {
            return ResourceManager.GetString("Dokument_WklejPozycje", resourceCulture);
        }
        }

        public static string Dokument_WlWylKolumny {
        get {
            return ResourceManager.GetString("Dokument_WlWylKolumny", resourceCulture);
        }
        }

        public static string Dokument_WprowadzKwoteZaliczki {
        get {
            return ResourceManager.GetString("Dokument_WprowadzKwoteZaliczki", resourceCulture);
        }
        }

        public static string Dokument_WstawPozycjeZInnychDokumentow {
        get {
            return ResourceManager.GetString("Dokument_WstawPozycjeZInnychDokumentow", resourceCulture);
        }
        }

        public static string Dokument_WybierzKonkretnaDateZKalendarza {
        get {
            return ResourceManager.GetString("Dokument_WybierzKonkretnaDateZKalendarza", resourceCulture);
        }
        }

        public static string Dokument_WybierzKontrahentaZBazy {
        get {
            return ResourceManager.GetString("Dokument_WybierzKontrahentaZBazy", resourceCulture);
        }
        }

        public static string Dokument_WyslijDoKontrahentaAltW {
        get {
            return ResourceManager.GetString("Dokument_WyslijDoKontrahentaAltW", resourceCulture);
        }
        }

        public static string Dokument_WyslijDoKsefTylkoFaktury {
        get {
            return ResourceManager.GetString("Dokument_WyslijDoKsefTylkoFaktury", resourceCulture);
        }
        }

        public static string Dokument_WyslijDokumentYMailem {
        get {
            return ResourceManager.GetString("Dokument_WyslijDokumentYMailem", resourceCulture);
        }
        }

        public static string Dokument_Zamowienie {
        get {
            return ResourceManager.GetString("Dokument_Zamowienie", resourceCulture);
        }
        }

        public static string Dokument_ZarzadzajPlikamiZalaczonymiDoDokumentu {
        get {
            return ResourceManager.GetString("Dokument_ZarzadzajPlikamiZalaczonymiDoDokumentu", resourceCulture);
        }
        }

        public static string Dokument_ZaznaczJako {
        get {
            return ResourceManager.GetString("Dokument_ZaznaczJako", resourceCulture);
        }
        }

        public static string Dokument_ZmianaStatusuZamowienia {
        get {
            return ResourceManager.GetString("Dokument_ZmianaStatusuZamowienia", resourceCulture);
        }
        }

        public static string Dokument_ZrobKorekteZerujaca {
        get {
            return ResourceManager.GetString("Dokument_ZrobKorekteZerujaca", resourceCulture);
        }
        }

        public static string DolnyPasekEdytora_ZapiszCtrlS {
        get {
            return ResourceManager.GetString("DolnyPasekEdytora_ZapiszCtrlS", resourceCulture);
        }
        }

        public static string DolnyPasekEdytora_ZapiszIZamknijEnter {
        get {
            return ResourceManager.GetString("DolnyPasekEdytora_ZapiszIZamknijEnter", resourceCulture);
        }
        }

        public static string Domyslna {
        get {
            return ResourceManager.GetString("Domyslna", resourceCulture);
        }
        }

        public static string DowodWplaty_RozbicieVat {
        get {
            return ResourceManager.GetString("DowodWplaty_RozbicieVat", resourceCulture);
        }
        }

        public static string DowodWplaty_Vat {
        get {
            return ResourceManager.GetString("DowodWplaty_Vat", resourceCulture);
        }
        }

        public static string DruczekNadania_PotwierdzenieDoreczeniaAlboZwrotu {
        get {
            return ResourceManager.GetString("DruczekNadania_PotwierdzenieDoreczeniaAlboZwrotu", resourceCulture);
        }
        }

        public static string DruczekNadania_PotwierdzenieOdbioru {
        get {
            return ResourceManager.GetString("DruczekNadania_PotwierdzenieOdbioru", resourceCulture);
        }
        }

        public static string DrukIEksport {
        get {
            return ResourceManager.GetString("DrukIEksport", resourceCulture);
        }
        }

        public static string DrukNaFormularzu {
        get {
            return ResourceManager.GetString("DrukNaFormularzu", resourceCulture);
        }
        }

        public static string DrukSeryjnyFaktur_DrukSeryjnyAbonament {
        get {
            return ResourceManager.GetString("DrukSeryjnyFaktur_DrukSeryjnyAbonament", resourceCulture);
        }
        }

        public static string DrukSeryjnyFaktur_EdycjaPliku {
        get {
            return ResourceManager.GetString("DrukSeryjnyFaktur_EdycjaPliku", resourceCulture);
        }
        }

        public static string DrukSeryjnyFaktur_Forma {
        get {
            return ResourceManager.GetString("DrukSeryjnyFaktur_Forma", resourceCulture);
        }
        }

        public static string DrukSeryjnyFaktur_Ilosci {
        get {
            return ResourceManager.GetString("DrukSeryjnyFaktur_Ilosci", resourceCulture);
        }
        }

        public static string DrukSeryjnyFaktur_KodIMiejscowosc {
        get {
            return ResourceManager.GetString("DrukSeryjnyFaktur_KodIMiejscowosc", resourceCulture);
        }
        }

        public static string DrukSeryjnyFaktur_KodyTowarow {
        get {
            return ResourceManager.GetString("DrukSeryjnyFaktur_KodyTowarow", resourceCulture);
        }
        }

        public static string DrukSeryjnyFaktur_KolejneDniOdDaty {
        get {
            return ResourceManager.GetString("DrukSeryjnyFaktur_KolejneDniOdDaty", resourceCulture);
        }
        }

        public static string DrukSeryjnyFaktur_Konto {
        get {
            return ResourceManager.GetString("DrukSeryjnyFaktur_Konto", resourceCulture);
        }
        }

        public static string DrukSeryjnyFaktur_NaEtykietach {
        get {
            return ResourceManager.GetString("DrukSeryjnyFaktur_NaEtykietach", resourceCulture);
        }
        }

        public static string DrukSeryjnyFaktur_NaKopertach {
        get {
            return ResourceManager.GetString("DrukSeryjnyFaktur_NaKopertach", resourceCulture);
        }
        }
    }
}
