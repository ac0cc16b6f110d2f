namespace Desktop2.Properties {
    public partial class Resources {
        
        public static string DokumentCollection_TreeFakturyWszystkie {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeFakturyWszystkie", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeFakturyWewnetrzne {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeFakturyWewnetrzne", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeFakturyEksportowe {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeFakturyEksportowe", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeFakturyZaliczkowe {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeFakturyZaliczkowe", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeFakturyKoncowe {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeFakturyKoncowe", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeFakturaZLOM {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeFakturaZLOM", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeRefaktury {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeRefaktury", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeFakturaZbiorcza {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeFakturaZbiorcza", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeRachunekZakupu {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeRachunekZakupu", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeParagonZakupu {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeParagonZakupu", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeZamowieniaOdKlientow {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeZamowieniaOdKlientow", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeZamowieniaDlaDostawcow {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeZamowieniaDlaDostawcow", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeZleceniaWewnetrzne {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeZleceniaWewnetrzne", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeOferty {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeOferty", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeRejestrPlatnosci {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeRejestrPlatnosci", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeRejestrPlatnosciNierozliczonych {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeRejestrPlatnosciNierozliczonych", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeRejestrPlatnosciRozliczonych {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeRejestrPlatnosciRozliczonych", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeRejestrPlatnosciWgKontrahentow {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeRejestrPlatnosciWgKontrahentow", resourceCulture);
            }
        }
        
        public static string DokumentExt_Wplacono {
            get {
                return ResourceManager.GetString("DokumentExt_Wplacono", resourceCulture);
            }
        }
        
        public static string DokumentExt_WplaconaZaliczkaBrutto {
            get {
                return ResourceManager.GetString("DokumentExt_WplaconaZaliczkaBrutto", resourceCulture);
            }
        }
        
        public static string DokumentExt_DokumentNr {
            get {
                return ResourceManager.GetString("DokumentExt_DokumentNr", resourceCulture);
            }
        }
        
        public static string DokumentExt_Nr {
            get {
                return ResourceManager.GetString("DokumentExt_Nr", resourceCulture);
            }
        }
        
        public static string DokumentExt_Styl1 {
            get {
                return ResourceManager.GetString("DokumentExt_Styl1", resourceCulture);
            }
        }
        
        public static string DokumentExt_Styl2 {
            get {
                return ResourceManager.GetString("DokumentExt_Styl2", resourceCulture);
            }
        }
        
        public static string DokumentExt_Styl3 {
            get {
                return ResourceManager.GetString("DokumentExt_Styl3", resourceCulture);
            }
        }
        
        public static string DokumentExt_Styl4 {
            get {
                return ResourceManager.GetString("DokumentExt_Styl4", resourceCulture);
            }
        }
        
        public static string DokumentExt_Styl5 {
            get {
                return ResourceManager.GetString("DokumentExt_Styl5", resourceCulture);
            }
        }
        
        public static string DokumentExt_Styl6 {
            get {
                return ResourceManager.GetString("DokumentExt_Styl6", resourceCulture);
            }
        }
        
        public static string DokumentExt_Styl7 {
            get {
                return ResourceManager.GetString("DokumentExt_Styl7", resourceCulture);
            }
        }
        
        public static string DokumentExt_Styl8Wlasny {
            get {
                return ResourceManager.GetString("DokumentExt_Styl8Wlasny", resourceCulture);
            }
        }
        
        public static string DokumentExt_KSeFTylkoDoOdczytu {
            get {
                return ResourceManager.GetString("DokumentExt_KSeFTylkoDoOdczytu", resourceCulture);
            }
        }
        
        public static string DokumentExt_KSeFPrzetwarzany {
            get {
                return ResourceManager.GetString("DokumentExt_KSeFPrzetwarzany", resourceCulture);
            }
        }
        
        public static string DokumentExt_StworzenieNowegoDokumentu {
            get {
                return ResourceManager.GetString("DokumentExt_StworzenieNowegoDokumentu", resourceCulture);
            }
        }
        
        public static string DokumentExt_CenaNetto {
            get {
                return ResourceManager.GetString("DokumentExt_CenaNetto", resourceCulture);
            }
        }
        
        public static string DokumentExt_CenaBrutto {
            get {
                return ResourceManager.GetString("DokumentExt_CenaBrutto", resourceCulture);
            }
        }
        
        public static string DokumentExt_ZaplataZaFaktureNr {
            get {
                return ResourceManager.GetString("DokumentExt_ZaplataZaFaktureNr", resourceCulture);
            }
        }
        
        public static string DokumentExt_TabelaKursowWalut {
            get {
                return ResourceManager.GetString("DokumentExt_TabelaKursowWalut", resourceCulture);
            }
        }
        
        public static string DokumentExt_DoZaplaty {
            get {
                return ResourceManager.GetString("DokumentExt_DoZaplaty", resourceCulture);
            }
        }
        
        public static string DokumentExt_PayUNieSkonfigurowane {
            get {
                return ResourceManager.GetString("DokumentExt_PayUNieSkonfigurowane", resourceCulture);
            }
        }
        
        public static string DokumentExt_PayUKwotaWieksza {
            get {
                return ResourceManager.GetString("DokumentExt_PayUKwotaWieksza", resourceCulture);
            }
        }
        
        public static string DokumentExt_PayUJuzIstnieje {
            get {
                return ResourceManager.GetString("DokumentExt_PayUJuzIstnieje", resourceCulture);
            }
        }
        
        public static string DokumentExt_PayUNieUdaloSie {
            get {
                return ResourceManager.GetString("DokumentExt_PayUNieUdaloSie", resourceCulture);
            }
        }
        
        public static string DokumentExt_PayUWygenerowany {
            get {
                return ResourceManager.GetString("DokumentExt_PayUWygenerowany", resourceCulture);
            }
        }
        
        public static string DokumentExt_PayUBlad {
            get {
                return ResourceManager.GetString("DokumentExt_PayUBlad", resourceCulture);
            }
        }
        
        public static string DokumentExt_PayUIdTransakcji {
            get {
                return ResourceManager.GetString("DokumentExt_PayUIdTransakcji", resourceCulture);
            }
        }
        
        public static string KotrahentCollection_ListaFirm {
            get {
                return ResourceManager.GetString("KotrahentCollection_ListaFirm", resourceCulture);
            }
        }
        
        public static string KotrahentCollection_Wszystkie {
            get {
                return ResourceManager.GetString("KotrahentCollection_Wszystkie", resourceCulture);
            }
        }
        
        public static string KotrahentCollection_ImportListyFirm {
            get {
                return ResourceManager.GetString("KotrahentCollection_ImportListyFirm", resourceCulture);
            }
        }
        
        public static string KotrahentCollection_WybranyFormatNieObslugiwany {
            get {
                return ResourceManager.GetString("KotrahentCollection_WybranyFormatNieObslugiwany", resourceCulture);
            }
        }
        
        public static string KotrahentCollection_NieZnalezionoDanychDoImportu {
            get {
                return ResourceManager.GetString("KotrahentCollection_NieZnalezionoDanychDoImportu", resourceCulture);
            }
        }
        
        public static string KotrahentCollection_ImportNiePowiodlSie {
            get {
                return ResourceManager.GetString("KotrahentCollection_ImportNiePowiodlSie", resourceCulture);
            }
        }
        
        public static string KotrahentCollection_ImportMdbNiePowiodlSie {
            get {
                return ResourceManager.GetString("KotrahentCollection_ImportMdbNiePowiodlSie", resourceCulture);
            }
        }
        
        public static string KotrahentCollection_ImportNiedostepny {
            get {
                return ResourceManager.GetString("KotrahentCollection_ImportNiedostepny", resourceCulture);
            }
        }
        
        public static string KotrahentCollection_FirmyMdb {
            get {
                return ResourceManager.GetString("KotrahentCollection_FirmyMdb", resourceCulture);
            }
        }
        
        public static string KotrahentCollection_FiltrTxt {
            get {
                return ResourceManager.GetString("KotrahentCollection_FiltrTxt", resourceCulture);
            }
        }
        
        public static string KotrahentCollection_FiltrCsv {
            get {
                return ResourceManager.GetString("KotrahentCollection_FiltrCsv", resourceCulture);
            }
        }
        
        public static string KotrahentCollection_FiltrXml {
            get {
                return ResourceManager.GetString("KotrahentCollection_FiltrXml", resourceCulture);
            }
        }
        
        public static string KotrahentCollection_PominietoBezNazwy {
            get {
                return ResourceManager.GetString("KotrahentCollection_PominietoBezNazwy", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_PodatnikZwolniony {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_PodatnikZwolniony", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_DrukarkaFiskalna {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_DrukarkaFiskalna", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_DrukarkaFiskalnaNiePodlaczona {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_DrukarkaFiskalnaNiePodlaczona", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_CzyZapisac {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_CzyZapisac", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_ZapisDokumentu {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_ZapisDokumentu", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_Pozycja {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_Pozycja", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_NowaCenaNetto {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_NowaCenaNetto", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_NowaCenaBrutto {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_NowaCenaBrutto", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_ZmianaCeny {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_ZmianaCeny", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_NowaIlosc {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_NowaIlosc", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_ZmianaIlosci {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_ZmianaIlosci", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_UpustProcent {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_UpustProcent", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_UpustKwota {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_UpustKwota", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_UpustNaPozycje {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_UpustNaPozycje", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_UpustProcentSpacja {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_UpustProcentSpacja", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_UpustNaCalyParagon {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_UpustNaCalyParagon", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_CzyUsunacPozycje {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_CzyUsunacPozycje", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_Usuwanie {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_Usuwanie", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_WpiszKwote {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_WpiszKwote", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_OK {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_OK", resourceCulture);
            }
        }
        
        public static string TowarCollection_ImportMdbNiePowiodlSie {
            get {
                return ResourceManager.GetString("TowarCollection_ImportMdbNiePowiodlSie", resourceCulture);
            }
        }
        
        public static string TowarCollection_ImportNiedostepny {
            get {
                return ResourceManager.GetString("TowarCollection_ImportNiedostepny", resourceCulture);
            }
        }
        
        public static string TowarCollection_FiltrCsv {
            get {
                return ResourceManager.GetString("TowarCollection_FiltrCsv", resourceCulture);
            }
        }
        
        public static string TowarCollection_FiltrXml {
            get {
                return ResourceManager.GetString("TowarCollection_FiltrXml", resourceCulture);
            }
        }
        
        public static string TowarCollection_CennikMdb {
            get {
                return ResourceManager.GetString("TowarCollection_CennikMdb", resourceCulture);
            }
        }
        
        public static string LblNazwaUzytkownika {
            get {
                return ResourceManager.GetString("LblNazwaUzytkownika", resourceCulture);
            }
        }
        
        public static string LblHaslo {
            get {
                return ResourceManager.GetString("LblHaslo", resourceCulture);
            }
        }
        
        public static string LblKluczAllegroWebAPI {
            get {
                return ResourceManager.GetString("LblKluczAllegroWebAPI", resourceCulture);
            }
        }
        
        public static string LblLabel {
            get {
                return ResourceManager.GetString("LblLabel", resourceCulture);
            }
        }
        
        public static string LblNazwaCechy {
            get {
                return ResourceManager.GetString("LblNazwaCechy", resourceCulture);
            }
        }
        
        public static string LblRozdzielczoscSkala {
            get {
                return ResourceManager.GetString("LblRozdzielczoscSkala", resourceCulture);
            }
        }
        
        public static string LblOffsetX {
            get {
                return ResourceManager.GetString("LblOffsetX", resourceCulture);
            }
        }
        
        public static string LblOffsetY {
            get {
                return ResourceManager.GetString("LblOffsetY", resourceCulture);
            }
        }
        
        public static string LblKrajWysylkiTylkoDlaDostawyZInnegoKrajuUE {
            get {
                return ResourceManager.GetString("LblKrajWysylkiTylkoDlaDostawyZInnegoKrajuUE", resourceCulture);
            }
        }
        
        public static string LblKrajKonsumpcjiUE {
            get {
                return ResourceManager.GetString("LblKrajKonsumpcjiUE", resourceCulture);
            }
        }
        
        public static string LblRodzajStawki {
            get {
                return ResourceManager.GetString("LblRodzajStawki", resourceCulture);
            }
        }
        
        public static string LblStawkaVAT {
            get {
                return ResourceManager.GetString("LblStawkaVAT", resourceCulture);
            }
        }
        
        public static string LblWartoscNetto {
            get {
                return ResourceManager.GetString("LblWartoscNetto", resourceCulture);
            }
        }
        
        public static string LblKwotaVATWyliczana {
            get {
                return ResourceManager.GetString("LblKwotaVATWyliczana", resourceCulture);
            }
        }
        
        public static string LblRok {
            get {
                return ResourceManager.GetString("LblRok", resourceCulture);
            }
        }
        
        public static string LblKwartal14 {
            get {
                return ResourceManager.GetString("LblKwartal14", resourceCulture);
            }
        }
        
        public static string LblDataWystawienia {
            get {
                return ResourceManager.GetString("LblDataWystawienia", resourceCulture);
            }
        }
        
        public static string LblCelZlozenia {
            get {
                return ResourceManager.GetString("LblCelZlozenia", resourceCulture);
            }
        }
        
        public static string LblPodatnikWystawca {
            get {
                return ResourceManager.GetString("LblPodatnikWystawca", resourceCulture);
            }
        }
        
        public static string LblNumerReferencyjny {
            get {
                return ResourceManager.GetString("LblNumerReferencyjny", resourceCulture);
            }
        }
        
        public static string LblSumaVATDoZaplaty {
            get {
                return ResourceManager.GetString("LblSumaVATDoZaplaty", resourceCulture);
            }
        }
        
        public static string LblTekst {
            get {
                return ResourceManager.GetString("LblTekst", resourceCulture);
            }
        }
        
        public static string LblNrWESVAT {
            get {
                return ResourceManager.GetString("LblNrWESVAT", resourceCulture);
            }
        }
        
        public static string LblWplacajacy {
            get {
                return ResourceManager.GetString("LblWplacajacy", resourceCulture);
            }
        }
        
        public static string LblAdres {
            get {
                return ResourceManager.GetString("LblAdres", resourceCulture);
            }
        }
        
        public static string LblKod {
            get {
                return ResourceManager.GetString("LblKod", resourceCulture);
            }
        }
        
        public static string LblMiejscowosc {
            get {
                return ResourceManager.GetString("LblMiejscowosc", resourceCulture);
            }
        }
        
        public static string LblDataWystawieniaDokumentu {
            get {
                return ResourceManager.GetString("LblDataWystawieniaDokumentu", resourceCulture);
            }
        }
        
        public static string LblNumerDokumentu {
            get {
                return ResourceManager.GetString("LblNumerDokumentu", resourceCulture);
            }
        }
        
        public static string LblKontrahent {
            get {
                return ResourceManager.GetString("LblKontrahent", resourceCulture);
            }
        }
        
        public static string LblTypDokumentu {
            get {
                return ResourceManager.GetString("LblTypDokumentu", resourceCulture);
            }
        }
        
        public static string LblWartosc {
            get {
                return ResourceManager.GetString("LblWartosc", resourceCulture);
            }
        }
        
        public static string LblTytulem {
            get {
                return ResourceManager.GetString("LblTytulem", resourceCulture);
            }
        }
        
        public static string LblUwagi {
            get {
                return ResourceManager.GetString("LblUwagi", resourceCulture);
            }
        }
        
        public static string LblWystawca {
            get {
                return ResourceManager.GetString("LblWystawca", resourceCulture);
            }
        }
        
        public static string LblOdbiorca {
            get {
                return ResourceManager.GetString("LblOdbiorca", resourceCulture);
            }
        }
        
        public static string LblDWNr {
            get {
                return ResourceManager.GetString("LblDWNr", resourceCulture);
            }
        }
        
        public static string LblData {
            get {
                return ResourceManager.GetString("LblData", resourceCulture);
            }
        }
        
        public static string LblNrWPKPiR {
            get {
                return ResourceManager.GetString("LblNrWPKPiR", resourceCulture);
            }
        }
        
        public static string LblDataPobrania {
            get {
                return ResourceManager.GetString("LblDataPobrania", resourceCulture);
            }
        }
        
        public static string LblDataZwrotu {
            get {
                return ResourceManager.GetString("LblDataZwrotu", resourceCulture);
            }
        }
        
        public static string LblMagazynDocelowy {
            get {
                return ResourceManager.GetString("LblMagazynDocelowy", resourceCulture);
            }
        }
        
        public static string LblMagazynZrodlowy {
            get {
                return ResourceManager.GetString("LblMagazynZrodlowy", resourceCulture);
            }
        }
        
        public static string LblDodatkowyOpis {
            get {
                return ResourceManager.GetString("LblDodatkowyOpis", resourceCulture);
            }
        }
        
        public static string LblMiesiacOd {
            get {
                return ResourceManager.GetString("LblMiesiacOd", resourceCulture);
            }
        }
        
        public static string LblMiesiacDo {
            get {
                return ResourceManager.GetString("LblMiesiacDo", resourceCulture);
            }
        }
        
        public static string LblNazwa {
            get {
                return ResourceManager.GetString("LblNazwa", resourceCulture);
            }
        }
        
        public static string LblNIP {
            get {
                return ResourceManager.GetString("LblNIP", resourceCulture);
            }
        }
        
        public static string LblKodMiejscowosc {
            get {
                return ResourceManager.GetString("LblKodMiejscowosc", resourceCulture);
            }
        }
        
        public static string LblRegon {
            get {
                return ResourceManager.GetString("LblRegon", resourceCulture);
            }
        }
        
        public static string LblTelefon {
            get {
                return ResourceManager.GetString("LblTelefon", resourceCulture);
            }
        }
        
        public static string LblFaks {
            get {
                return ResourceManager.GetString("LblFaks", resourceCulture);
            }
        }
        
        public static string LblDodatkoweDane {
            get {
                return ResourceManager.GetString("LblDodatkoweDane", resourceCulture);
            }
        }
        
        public static string LblRabatW {
            get {
                return ResourceManager.GetString("LblRabatW", resourceCulture);
            }
        }
        
        public static string LblWWalucie {
            get {
                return ResourceManager.GetString("LblWWalucie", resourceCulture);
            }
        }
        
        public static string LblWJezyku {
            get {
                return ResourceManager.GetString("LblWJezyku", resourceCulture);
            }
        }
        
        public static string LblSprzedazW {
            get {
                return ResourceManager.GetString("LblSprzedazW", resourceCulture);
            }
        }
        
        public static string LblZaplacono {
            get {
                return ResourceManager.GetString("LblZaplacono", resourceCulture);
            }
        }
        
        public static string LblPozostaje {
            get {
                return ResourceManager.GetString("LblPozostaje", resourceCulture);
            }
        }
        
        public static string LblRazemDoZaplaty {
            get {
                return ResourceManager.GetString("LblRazemDoZaplaty", resourceCulture);
            }
        }
        
        public static string LblSlownie {
            get {
                return ResourceManager.GetString("LblSlownie", resourceCulture);
            }
        }
        
        public static string LblOdbiorcaDokumentu {
            get {
                return ResourceManager.GetString("LblOdbiorcaDokumentu", resourceCulture);
            }
        }
        
        public static string LblDokumentWystawil {
            get {
                return ResourceManager.GetString("LblDokumentWystawil", resourceCulture);
            }
        }
        
        public static string LblDataWysylki {
            get {
                return ResourceManager.GetString("LblDataWysylki", resourceCulture);
            }
        }
        
        public static string LblFirmaSpedycyjna {
            get {
                return ResourceManager.GetString("LblFirmaSpedycyjna", resourceCulture);
            }
        }
        
        public static string LblWarunkiDostawy {
            get {
                return ResourceManager.GetString("LblWarunkiDostawy", resourceCulture);
            }
        }
        
        public static string LblKosztyWysylki {
            get {
                return ResourceManager.GetString("LblKosztyWysylki", resourceCulture);
            }
        }
        
        public static string LblStatusZamowienia {
            get {
                return ResourceManager.GetString("LblStatusZamowienia", resourceCulture);
            }
        }
        
        public static string LblAdresEMailDoZamowienia {
            get {
                return ResourceManager.GetString("LblAdresEMailDoZamowienia", resourceCulture);
            }
        }
        
        public static string LblOpisOferty {
            get {
                return ResourceManager.GetString("LblOpisOferty", resourceCulture);
            }
        }
        
        public static string LblWarunkiPlatnosci {
            get {
                return ResourceManager.GetString("LblWarunkiPlatnosci", resourceCulture);
            }
        }
        
        public static string LblTerminWykonania {
            get {
                return ResourceManager.GetString("LblTerminWykonania", resourceCulture);
            }
        }
        
        public static string LblStalyTekst {
            get {
                return ResourceManager.GetString("LblStalyTekst", resourceCulture);
            }
        }
        
        public static string LblDokumentKorygowany {
            get {
                return ResourceManager.GetString("LblDokumentKorygowany", resourceCulture);
            }
        }
        
        public static string LblMiejsceWystawienia {
            get {
                return ResourceManager.GetString("LblMiejsceWystawienia", resourceCulture);
            }
        }
        
        public static string LblDataDostawyWykUslugi {
            get {
                return ResourceManager.GetString("LblDataDostawyWykUslugi", resourceCulture);
            }
        }
        
        public static string LblDataZamowienia {
            get {
                return ResourceManager.GetString("LblDataZamowienia", resourceCulture);
            }
        }
        
        public static string LblTerminRealizacji {
            get {
                return ResourceManager.GetString("LblTerminRealizacji", resourceCulture);
            }
        }
        
        public static string LblZamowienieNr {
            get {
                return ResourceManager.GetString("LblZamowienieNr", resourceCulture);
            }
        }
        
        public static string LblPrzesylkaNr {
            get {
                return ResourceManager.GetString("LblPrzesylkaNr", resourceCulture);
            }
        }
        
        public static string LblSposobZaplaty {
            get {
                return ResourceManager.GetString("LblSposobZaplaty", resourceCulture);
            }
        }
        
        public static string LblTerminZaplaty {
            get {
                return ResourceManager.GetString("LblTerminZaplaty", resourceCulture);
            }
        }
        
        public static string LblNaKonto {
            get {
                return ResourceManager.GetString("LblNaKonto", resourceCulture);
            }
        }
        
        public static string LblListaDostepnychKont {
            get {
                return ResourceManager.GetString("LblListaDostepnychKont", resourceCulture);
            }
        }
        
        public static string LblWstawZListyGotowychUwag {
            get {
                return ResourceManager.GetString("LblWstawZListyGotowychUwag", resourceCulture);
            }
        }
        
        public static string LblDodatkowyTekstNadTabela {
            get {
                return ResourceManager.GetString("LblDodatkowyTekstNadTabela", resourceCulture);
            }
        }
        
        public static string LblSposobRozliczenia {
            get {
                return ResourceManager.GetString("LblSposobRozliczenia", resourceCulture);
            }
        }
        
        public static string LblOpisFaktury {
            get {
                return ResourceManager.GetString("LblOpisFaktury", resourceCulture);
            }
        }
        
        public static string LblNazwaFirmy {
            get {
                return ResourceManager.GetString("LblNazwaFirmy", resourceCulture);
            }
        }
        
        public static string LblKrajPrzeznaczenia {
            get {
                return ResourceManager.GetString("LblKrajPrzeznaczenia", resourceCulture);
            }
        }
        
        public static string LblMiejsceDostawy {
            get {
                return ResourceManager.GetString("LblMiejsceDostawy", resourceCulture);
            }
        }
        
        public static string LblRodzajTransportu {
            get {
                return ResourceManager.GetString("LblRodzajTransportu", resourceCulture);
            }
        }
        
        public static string LblRodzajTransakcji {
            get {
                return ResourceManager.GetString("LblRodzajTransakcji", resourceCulture);
            }
        }
        
        public static string LblSposobSprzedazy {
            get {
                return ResourceManager.GetString("LblSposobSprzedazy", resourceCulture);
            }
        }
        
        public static string LblNazwaDokumentu {
            get {
                return ResourceManager.GetString("LblNazwaDokumentu", resourceCulture);
            }
        }
        
        public static string LblWaluta {
            get {
                return ResourceManager.GetString("LblWaluta", resourceCulture);
            }
        }
        
        public static string LblJezyk {
            get {
                return ResourceManager.GetString("LblJezyk", resourceCulture);
            }
        }
        
        public static string LblOpis {
            get {
                return ResourceManager.GetString("LblOpis", resourceCulture);
            }
        }
        
        public static string LblDokument {
            get {
                return ResourceManager.GetString("LblDokument", resourceCulture);
            }
        }
        
        public static string LblWartoscBrutto {
            get {
                return ResourceManager.GetString("LblWartoscBrutto", resourceCulture);
            }
        }
        
        public static string LblJuzZaplacono {
            get {
                return ResourceManager.GetString("LblJuzZaplacono", resourceCulture);
            }
        }
        
        public static string LblPozostajeDoZaplaty {
            get {
                return ResourceManager.GetString("LblPozostajeDoZaplaty", resourceCulture);
            }
        }
        
        public static string LblKwotaWplaty {
            get {
                return ResourceManager.GetString("LblKwotaWplaty", resourceCulture);
            }
        }
        
        public static string LblDataZaplaty {
            get {
                return ResourceManager.GetString("LblDataZaplaty", resourceCulture);
            }
        }
        
        public static string LblRodzajDokumentu {
            get {
                return ResourceManager.GetString("LblRodzajDokumentu", resourceCulture);
            }
        }
        
        public static string LblTrybDat {
            get {
                return ResourceManager.GetString("LblTrybDat", resourceCulture);
            }
        }
        
        public static string LblKontoBankowe {
            get {
                return ResourceManager.GetString("LblKontoBankowe", resourceCulture);
            }
        }
        
        public static string LblSposobLiczenia {
            get {
                return ResourceManager.GetString("LblSposobLiczenia", resourceCulture);
            }
        }
        
        public static string LblNumerOd0Auto {
            get {
                return ResourceManager.GetString("LblNumerOd0Auto", resourceCulture);
            }
        }
        
        public static string LblTrescMaila {
            get {
                return ResourceManager.GetString("LblTrescMaila", resourceCulture);
            }
        }
        
        public static string LblPlatnosc {
            get {
                return ResourceManager.GetString("LblPlatnosc", resourceCulture);
            }
        }
        
        public static string LblOsobaWystawiajaca {
            get {
                return ResourceManager.GetString("LblOsobaWystawiajaca", resourceCulture);
            }
        }
        
        public static string LblRachunekBankowy {
            get {
                return ResourceManager.GetString("LblRachunekBankowy", resourceCulture);
            }
        }
        
        public static string LblWystawicW {
            get {
                return ResourceManager.GetString("LblWystawicW", resourceCulture);
            }
        }
        
        public static string LblOd {
            get {
                return ResourceManager.GetString("LblOd", resourceCulture);
            }
        }
        
        public static string LblDo {
            get {
                return ResourceManager.GetString("LblDo", resourceCulture);
            }
        }
        
        public static string LblCo {
            get {
                return ResourceManager.GetString("LblCo", resourceCulture);
            }
        }
        
        public static string LblDataDostawyDataWystawieniaDni {
            get {
                return ResourceManager.GetString("LblDataDostawyDataWystawieniaDni", resourceCulture);
            }
        }
        
        public static string LblWartoscNetto2 {
            get {
                return ResourceManager.GetString("LblWartoscNetto2", resourceCulture);
            }
        }
        
        public static string LblWartoscBrutto2 {
            get {
                return ResourceManager.GetString("LblWartoscBrutto2", resourceCulture);
            }
        }
        
        public static string LblTypDrukarki {
            get {
                return ResourceManager.GetString("LblTypDrukarki", resourceCulture);
            }
        }
        
        public static string LblPortCOM {
            get {
                return ResourceManager.GetString("LblPortCOM", resourceCulture);
            }
        }
    }
}
