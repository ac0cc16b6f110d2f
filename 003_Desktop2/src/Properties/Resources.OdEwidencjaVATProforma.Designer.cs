namespace Desktop2.Properties {
    public partial class Resources {
        
        public static string EwidencjaVAT_Proforma {
            get {
                return ResourceManager.GetString("EwidencjaVAT_Proforma", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_Korekta {
            get {
                return ResourceManager.GetString("EwidencjaVAT_Korekta", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_Zaliczkowa {
            get {
                return ResourceManager.GetString("EwidencjaVAT_Zaliczkowa", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_Koncowa {
            get {
                return ResourceManager.GetString("EwidencjaVAT_Koncowa", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_RR {
            get {
                return ResourceManager.GetString("EwidencjaVAT_RR", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_Eksportowa {
            get {
                return ResourceManager.GetString("EwidencjaVAT_Eksportowa", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_CommercialInvoice {
            get {
                return ResourceManager.GetString("EwidencjaVAT_CommercialInvoice", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_CommercialInvoiceProforma {
            get {
                return ResourceManager.GetString("EwidencjaVAT_CommercialInvoiceProforma", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_Marza {
            get {
                return ResourceManager.GetString("EwidencjaVAT_Marza", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_Wewnetrzna {
            get {
                return ResourceManager.GetString("EwidencjaVAT_Wewnetrzna", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_WDT {
            get {
                return ResourceManager.GetString("EwidencjaVAT_WDT", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_WNT {
            get {
                return ResourceManager.GetString("EwidencjaVAT_WNT", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_FakturaZakupu {
            get {
                return ResourceManager.GetString("EwidencjaVAT_FakturaZakupu", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_DowodWewnetrzny {
            get {
                return ResourceManager.GetString("EwidencjaVAT_DowodWewnetrzny", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_RachunekZakupu {
            get {
                return ResourceManager.GetString("EwidencjaVAT_RachunekZakupu", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_ParagonZakupu {
            get {
                return ResourceManager.GetString("EwidencjaVAT_ParagonZakupu", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_FakturaRR {
            get {
                return ResourceManager.GetString("EwidencjaVAT_FakturaRR", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_DataSprzedazy {
            get {
                return ResourceManager.GetString("EwidencjaVAT_DataSprzedazy", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_DrukujEwidencje {
            get {
                return ResourceManager.GetString("EwidencjaVAT_DrukujEwidencje", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_KopiujDoSchowka {
            get {
                return ResourceManager.GetString("EwidencjaVAT_KopiujDoSchowka", resourceCulture);
            }
        }
        
        public static string CennikImport_Header {
            get {
                return ResourceManager.GetString("CennikImport_Header", resourceCulture);
            }
        }
        
        public static string CennikImport_Csv {
            get {
                return ResourceManager.GetString("CennikImport_Csv", resourceCulture);
            }
        }
        
        public static string CennikImport_FakturaVat {
            get {
                return ResourceManager.GetString("CennikImport_FakturaVat", resourceCulture);
            }
        }
        
        public static string CennikImport_Xml {
            get {
                return ResourceManager.GetString("CennikImport_Xml", resourceCulture);
            }
        }
        
        public static string CennikImport_XmlCsvInnyProgram {
            get {
                return ResourceManager.GetString("CennikImport_XmlCsvInnyProgram", resourceCulture);
            }
        }
        
        public static string KiloCollection_Kilometrowka {
            get {
                return ResourceManager.GetString("KiloCollection_Kilometrowka", resourceCulture);
            }
        }
        
        public static string KiloCollection_Samochody {
            get {
                return ResourceManager.GetString("KiloCollection_Samochody", resourceCulture);
            }
        }
        
        public static string KiloCollection_DrukIExport {
            get {
                return ResourceManager.GetString("KiloCollection_DrukIExport", resourceCulture);
            }
        }
        
        public static string KiloCollection_PodgladWydruku {
            get {
                return ResourceManager.GetString("KiloCollection_PodgladWydruku", resourceCulture);
            }
        }
        
        public static string KiloCollection_EksportXlsx {
            get {
                return ResourceManager.GetString("KiloCollection_EksportXlsx", resourceCulture);
            }
        }
        
        public static string KiloCollection_EksportPdf {
            get {
                return ResourceManager.GetString("KiloCollection_EksportPdf", resourceCulture);
            }
        }
        
        public static string KiloCollection_EksportCsv {
            get {
                return ResourceManager.GetString("KiloCollection_EksportCsv", resourceCulture);
            }
        }
        
        public static string KiloCollection_Samochod {
            get {
                return ResourceManager.GetString("KiloCollection_Samochod", resourceCulture);
            }
        }
        
        public static string KiloCollection_Rok {
            get {
                return ResourceManager.GetString("KiloCollection_Rok", resourceCulture);
            }
        }
        
        public static string KiloCollection_Lp {
            get {
                return ResourceManager.GetString("KiloCollection_Lp", resourceCulture);
            }
        }
        
        public static string KiloCollection_Miesiac {
            get {
                return ResourceManager.GetString("KiloCollection_Miesiac", resourceCulture);
            }
        }
        
        public static string KiloCollection_KM {
            get {
                return ResourceManager.GetString("KiloCollection_KM", resourceCulture);
            }
        }
        
        public static string KiloCollection_NarastajacoKm {
            get {
                return ResourceManager.GetString("KiloCollection_NarastajacoKm", resourceCulture);
            }
        }
        
        public static string KiloCollection_Koszty {
            get {
                return ResourceManager.GetString("KiloCollection_Koszty", resourceCulture);
            }
        }
        
        public static string KiloCollection_NarastajacoK {
            get {
                return ResourceManager.GetString("KiloCollection_NarastajacoK", resourceCulture);
            }
        }
        
        public static string KiloCollection_Wydatki {
            get {
                return ResourceManager.GetString("KiloCollection_Wydatki", resourceCulture);
            }
        }
        
        public static string KiloCollection_NarastajacoW {
            get {
                return ResourceManager.GetString("KiloCollection_NarastajacoW", resourceCulture);
            }
        }
        
        public static string KiloCollection_Ksiegowanie {
            get {
                return ResourceManager.GetString("KiloCollection_Ksiegowanie", resourceCulture);
            }
        }
        
        public static string KiloCollection_NowySamochod {
            get {
                return ResourceManager.GetString("KiloCollection_NowySamochod", resourceCulture);
            }
        }
        
        public static string KiloCollection_EdytujSamochod {
            get {
                return ResourceManager.GetString("KiloCollection_EdytujSamochod", resourceCulture);
            }
        }
        
        public static string KiloCollection_UsunSamochod {
            get {
                return ResourceManager.GetString("KiloCollection_UsunSamochod", resourceCulture);
            }
        }
        
        public static string KiloCollection_DrukujPodglad {
            get {
                return ResourceManager.GetString("KiloCollection_DrukujPodglad", resourceCulture);
            }
        }
        
        public static string KiloCollection_DodajSamochod {
            get {
                return ResourceManager.GetString("KiloCollection_DodajSamochod", resourceCulture);
            }
        }
        
        public static string ZdarzenieView_KPiR {
            get {
                return ResourceManager.GetString("ZdarzenieView_KPiR", resourceCulture);
            }
        }
        
        public static string ZdarzenieView_ZdarzenieGospodarcze {
            get {
                return ResourceManager.GetString("ZdarzenieView_ZdarzenieGospodarcze", resourceCulture);
            }
        }
        
        public static string ZdarzenieView_LpPozycji {
            get {
                return ResourceManager.GetString("ZdarzenieView_LpPozycji", resourceCulture);
            }
        }
        
        public static string ZdarzenieView_Ksiegowanie {
            get {
                return ResourceManager.GetString("ZdarzenieView_Ksiegowanie", resourceCulture);
            }
        }
        
        public static string ZdarzenieView_DataZdarzenia {
            get {
                return ResourceManager.GetString("ZdarzenieView_DataZdarzenia", resourceCulture);
            }
        }
        
        public static string ZdarzenieView_NrDowoduKsiegowego {
            get {
                return ResourceManager.GetString("ZdarzenieView_NrDowoduKsiegowego", resourceCulture);
            }
        }
        
        public static string ZdarzenieView_Uwagi {
            get {
                return ResourceManager.GetString("ZdarzenieView_Uwagi", resourceCulture);
            }
        }
        
        public static string ZdarzenieView_Kotrahent {
            get {
                return ResourceManager.GetString("ZdarzenieView_Kotrahent", resourceCulture);
            }
        }
        
        public static string ZdarzenieView_ImieNazwiskoNazwa {
            get {
                return ResourceManager.GetString("ZdarzenieView_ImieNazwiskoNazwa", resourceCulture);
            }
        }
        
        public static string ZdarzenieView_Adres {
            get {
                return ResourceManager.GetString("ZdarzenieView_Adres", resourceCulture);
            }
        }
        
        public static string ZdarzenieView_Opis {
            get {
                return ResourceManager.GetString("ZdarzenieView_Opis", resourceCulture);
            }
        }
        
        public static string ZdarzenieView_Sprzedaz {
            get {
                return ResourceManager.GetString("ZdarzenieView_Sprzedaz", resourceCulture);
            }
        }
        
        public static string ZdarzenieView_WartoscSprzedanychTowarow {
            get {
                return ResourceManager.GetString("ZdarzenieView_WartoscSprzedanychTowarow", resourceCulture);
            }
        }
        
        public static string ZdarzenieView_PozostalePrzychody {
            get {
                return ResourceManager.GetString("ZdarzenieView_PozostalePrzychody", resourceCulture);
            }
        }
        
        public static string ZdarzenieView_RazemPrzychody {
            get {
                return ResourceManager.GetString("ZdarzenieView_RazemPrzychody", resourceCulture);
            }
        }
        
        public static string ZdarzenieView_WydatkiKoszty {
            get {
                return ResourceManager.GetString("ZdarzenieView_WydatkiKoszty", resourceCulture);
            }
        }
        
        public static string ZdarzenieView_Wynagrodzenie {
            get {
                return ResourceManager.GetString("ZdarzenieView_Wynagrodzenie", resourceCulture);
            }
        }
        
        public static string ZdarzenieView_PozostaleWydatki {
            get {
                return ResourceManager.GetString("ZdarzenieView_PozostaleWydatki", resourceCulture);
            }
        }
        
        public static string ZdarzenieView_RazemWydatki {
            get {
                return ResourceManager.GetString("ZdarzenieView_RazemWydatki", resourceCulture);
            }
        }
        
        public static string ZdarzenieView_Pozostale {
            get {
                return ResourceManager.GetString("ZdarzenieView_Pozostale", resourceCulture);
            }
        }
        
        public static string ZdarzenieView_ZakupTowarowHandlowych {
            get {
                return ResourceManager.GetString("ZdarzenieView_ZakupTowarowHandlowych", resourceCulture);
            }
        }
        
        public static string ZdarzenieView_KosztyUboczneZakupu {
            get {
                return ResourceManager.GetString("ZdarzenieView_KosztyUboczneZakupu", resourceCulture);
            }
        }
        
        public static string ZdarzenieView_KolumnaWolna {
            get {
                return ResourceManager.GetString("ZdarzenieView_KolumnaWolna", resourceCulture);
            }
        }
        
        public static string ZdarzenieCollection_KPiR {
            get {
                return ResourceManager.GetString("ZdarzenieCollection_KPiR", resourceCulture);
            }
        }
        
        public static string ZdarzenieCollection_DrukujKPiR {
            get {
                return ResourceManager.GetString("ZdarzenieCollection_DrukujKPiR", resourceCulture);
            }
        }
        
        public static string ZdarzenieCollection_Rok {
            get {
                return ResourceManager.GetString("ZdarzenieCollection_Rok", resourceCulture);
            }
        }
        
        public static string ZdarzenieCollection_Miesiac {
            get {
                return ResourceManager.GetString("ZdarzenieCollection_Miesiac", resourceCulture);
            }
        }
        
        public static string ZdarzenieCollection_WczytajDaneZFaktur {
            get {
                return ResourceManager.GetString("ZdarzenieCollection_WczytajDaneZFaktur", resourceCulture);
            }
        }
        
        public static string ZdarzenieCollection_Rekordow {
            get {
                return ResourceManager.GetString("ZdarzenieCollection_Rekordow", resourceCulture);
            }
        }
        
        public static string ZdarzenieCollection_Lp {
            get {
                return ResourceManager.GetString("ZdarzenieCollection_Lp", resourceCulture);
            }
        }
        
        public static string ZdarzenieCollection_DataZdarzenia {
            get {
                return ResourceManager.GetString("ZdarzenieCollection_DataZdarzenia", resourceCulture);
            }
        }
        
        public static string ZdarzenieCollection_NrDowoduKsiegowego {
            get {
                return ResourceManager.GetString("ZdarzenieCollection_NrDowoduKsiegowego", resourceCulture);
            }
        }
        
        public static string ZdarzenieCollection_ImieNazwiskoFirma {
            get {
                return ResourceManager.GetString("ZdarzenieCollection_ImieNazwiskoFirma", resourceCulture);
            }
        }
        
        public static string ZdarzenieCollection_OpisZdarzenia {
            get {
                return ResourceManager.GetString("ZdarzenieCollection_OpisZdarzenia", resourceCulture);
            }
        }
        
        public static string ZdarzenieCollection_RazemPrzychod {
            get {
                return ResourceManager.GetString("ZdarzenieCollection_RazemPrzychod", resourceCulture);
            }
        }
        
        public static string ZdarzenieCollection_KosztyUboczneZakupu {
            get {
                return ResourceManager.GetString("ZdarzenieCollection_KosztyUboczneZakupu", resourceCulture);
            }
        }
        
        public static string ZdarzenieCollection_KolumnaWolna {
            get {
                return ResourceManager.GetString("ZdarzenieCollection_KolumnaWolna", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_Nazwa {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_Nazwa", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_JmShort {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_JmShort", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_WartoscZVat {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_WartoscZVat", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_CtrlCSprawdzCene {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_CtrlCSprawdzCene", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_AltHZablokujStanowisko {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_AltHZablokujStanowisko", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_F2Szuflada {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_F2Szuflada", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_Szuflada {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_Szuflada", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_StanowiskoZablokowane {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_StanowiskoZablokowane", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_Odblokuj {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_Odblokuj", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_SzufladaBrakDrukarki {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_SzufladaBrakDrukarki", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_F3ZmienTypDokumentu {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_F3ZmienTypDokumentu", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_F7ZmienCene {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_F7ZmienCene", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_EscZakoncz {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_EscZakoncz", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_F10UpustNaPozycje {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_F10UpustNaPozycje", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_F11UpustNaCalyParagon {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_F11UpustNaCalyParagon", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_InsZmienIlosc {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_InsZmienIlosc", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_DelUsunPozycje {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_DelUsunPozycje", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_TowaryIUslugi {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_TowaryIUslugi", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_KodKreskowyLubIndex {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_KodKreskowyLubIndex", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_CenaBrutto {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_CenaBrutto", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_ZnajdzTowarLubUsluge {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_ZnajdzTowarLubUsluge", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_F4WstawTowar {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_F4WstawTowar", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_Rozliczenie {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_Rozliczenie", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_F1Gotowka {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_F1Gotowka", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_F2KartaKredytowa {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_F2KartaKredytowa", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_F3KartaPlatnicza {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_F3KartaPlatnicza", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_F4KartaVisa {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_F4KartaVisa", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_F5Przelew {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_F5Przelew", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_F6InnaFormaPlatn {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_F6InnaFormaPlatn", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_EnterDrukuj {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_EnterDrukuj", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_F8WrocDoListyPozycji {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_F8WrocDoListyPozycji", resourceCulture);
            }
        }
        
        public static string SzybkaSprzedaz_EscAnuluj {
            get {
                return ResourceManager.GetString("SzybkaSprzedaz_EscAnuluj", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_FilterFakturaZbiorcza {
            get {
                return ResourceManager.GetString("EwidencjaVAT_FilterFakturaZbiorcza", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_FilterKP {
            get {
                return ResourceManager.GetString("EwidencjaVAT_FilterKP", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_FilterKW {
            get {
                return ResourceManager.GetString("EwidencjaVAT_FilterKW", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_FilterWZ {
            get {
                return ResourceManager.GetString("EwidencjaVAT_FilterWZ", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_FilterPZ {
            get {
                return ResourceManager.GetString("EwidencjaVAT_FilterPZ", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_FilterMM {
            get {
                return ResourceManager.GetString("EwidencjaVAT_FilterMM", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_FilterZamowienieOdKlienta {
            get {
                return ResourceManager.GetString("EwidencjaVAT_FilterZamowienieOdKlienta", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_FilterZamowienieDlaDostawcy {
            get {
                return ResourceManager.GetString("EwidencjaVAT_FilterZamowienieDlaDostawcy", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_FilterZlecenieWewnetrzne {
            get {
                return ResourceManager.GetString("EwidencjaVAT_FilterZlecenieWewnetrzne", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_FilterOferta {
            get {
                return ResourceManager.GetString("EwidencjaVAT_FilterOferta", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_FilterDokumentySprzedazowe {
            get {
                return ResourceManager.GetString("EwidencjaVAT_FilterDokumentySprzedazowe", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_FilterDokumentyZakupowe {
            get {
                return ResourceManager.GetString("EwidencjaVAT_FilterDokumentyZakupowe", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_FilterWszystkie {
            get {
                return ResourceManager.GetString("EwidencjaVAT_FilterWszystkie", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_FilterDzisiaj {
            get {
                return ResourceManager.GetString("EwidencjaVAT_FilterDzisiaj", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_FilterBiezacyTydzien {
            get {
                return ResourceManager.GetString("EwidencjaVAT_FilterBiezacyTydzien", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_FilterBiezacyMiesiac {
            get {
                return ResourceManager.GetString("EwidencjaVAT_FilterBiezacyMiesiac", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_FilterBiezacyRok {
            get {
                return ResourceManager.GetString("EwidencjaVAT_FilterBiezacyRok", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_FilterPoprzedniMiesiac {
            get {
                return ResourceManager.GetString("EwidencjaVAT_FilterPoprzedniMiesiac", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_FilterGotowka {
            get {
                return ResourceManager.GetString("EwidencjaVAT_FilterGotowka", resourceCulture);
            }
        }
        
        public static string EwidencjaVAT_FilterPrzelew {
            get {
                return ResourceManager.GetString("EwidencjaVAT_FilterPrzelew", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_PodatnikZwolnionyText {
            get {
                return ResourceManager.GetString("NewDokumentPicker_PodatnikZwolnionyText", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_SprzedazWgCenNetto {
            get {
                return ResourceManager.GetString("NewDokumentPicker_SprzedazWgCenNetto", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_SprzedazWgCenBruttoJakZKasyFiskalnej {
            get {
                return ResourceManager.GetString("NewDokumentPicker_SprzedazWgCenBruttoJakZKasyFiskalnej", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_FakturaZakupu {
            get {
                return ResourceManager.GetString("NewDokumentPicker_FakturaZakupu", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_DowodWewnetrzny {
            get {
                return ResourceManager.GetString("NewDokumentPicker_DowodWewnetrzny", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_RachunekZakupu {
            get {
                return ResourceManager.GetString("NewDokumentPicker_RachunekZakupu", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_ParagonZakupu {
            get {
                return ResourceManager.GetString("NewDokumentPicker_ParagonZakupu", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_ZamowienieOdKlienta {
            get {
                return ResourceManager.GetString("NewDokumentPicker_ZamowienieOdKlienta", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_ZamowienieDlaDostawcy {
            get {
                return ResourceManager.GetString("NewDokumentPicker_ZamowienieDlaDostawcy", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_ZlecenieWewnetrzne {
            get {
                return ResourceManager.GetString("NewDokumentPicker_ZlecenieWewnetrzne", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_Oferta {
            get {
                return ResourceManager.GetString("NewDokumentPicker_Oferta", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_Faktura {
            get {
                return ResourceManager.GetString("NewDokumentPicker_Faktura", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_FakturaMP {
            get {
                return ResourceManager.GetString("NewDokumentPicker_FakturaMP", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_FakturaProforma {
            get {
                return ResourceManager.GetString("NewDokumentPicker_FakturaProforma", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_FakturaKorekta {
            get {
                return ResourceManager.GetString("NewDokumentPicker_FakturaKorekta", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_FakturaZaliczkowa {
            get {
                return ResourceManager.GetString("NewDokumentPicker_FakturaZaliczkowa", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_FakturaKoncowa {
            get {
                return ResourceManager.GetString("NewDokumentPicker_FakturaKoncowa", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_FakturaEksportowa {
            get {
                return ResourceManager.GetString("NewDokumentPicker_FakturaEksportowa", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_FakturaMarza {
            get {
                return ResourceManager.GetString("NewDokumentPicker_FakturaMarza", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_FakturaWewnetrzna {
            get {
                return ResourceManager.GetString("NewDokumentPicker_FakturaWewnetrzna", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_FakturaZbiorcza {
            get {
                return ResourceManager.GetString("NewDokumentPicker_FakturaZbiorcza", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_FakturaWDT {
            get {
                return ResourceManager.GetString("NewDokumentPicker_FakturaWDT", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_FakturaWNT {
            get {
                return ResourceManager.GetString("NewDokumentPicker_FakturaWNT", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_FakturaZlom {
            get {
                return ResourceManager.GetString("NewDokumentPicker_FakturaZlom", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_Refaktura {
            get {
                return ResourceManager.GetString("NewDokumentPicker_Refaktura", resourceCulture);
            }
        }
        
        public static string NewDokumentPicker_NoweZamowienie {
            get {
                return ResourceManager.GetString("NewDokumentPicker_NoweZamowienie", resourceCulture);
            }
        }
        
        public static string TerminyPlatnosci_FilterPoTerminie {
            get {
                return ResourceManager.GetString("TerminyPlatnosci_FilterPoTerminie", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_DrukarkaFiskalnaKonfiguracja {
            get {
                return ResourceManager.GetString("FakturaDBContext_DrukarkaFiskalnaKonfiguracja", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_ZgloszenieUwagiLubPropozycjiZmian {
            get {
                return ResourceManager.GetString("FakturaDBContext_ZgloszenieUwagiLubPropozycjiZmian", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_SzybkaSprzedaz {
            get {
                return ResourceManager.GetString("FakturaDBContext_SzybkaSprzedaz", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_SynchronizacjaMobilnaFaktura {
            get {
                return ResourceManager.GetString("FakturaDBContext_SynchronizacjaMobilnaFaktura", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_KonfiguracjaProgramu {
            get {
                return ResourceManager.GetString("FakturaDBContext_KonfiguracjaProgramu", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_WybierzPrzynajmniejJedenZakresSynchronizacji {
            get {
                return ResourceManager.GetString("FakturaDBContext_WybierzPrzynajmniejJedenZakresSynchronizacji", resourceCulture);
            }
        }
        
        public static string Mobilna_PodajNazweUzytkownika {
            get {
                return ResourceManager.GetString("Mobilna_PodajNazweUzytkownika", resourceCulture);
            }
        }
        
        public static string Mobilna_PodajHaslo {
            get {
                return ResourceManager.GetString("Mobilna_PodajHaslo", resourceCulture);
            }
        }
        
        public static string Mobilna_KierunekOpis {
            get {
                return ResourceManager.GetString("Mobilna_KierunekOpis", resourceCulture);
            }
        }
        
        public static string Mobilna_LaczenieZSerwerem {
            get {
                return ResourceManager.GetString("Mobilna_LaczenieZSerwerem", resourceCulture);
            }
        }
        
        public static string Mobilna_EtapEksportFirm {
            get {
                return ResourceManager.GetString("Mobilna_EtapEksportFirm", resourceCulture);
            }
        }
        
        public static string Mobilna_EtapImportFirm {
            get {
                return ResourceManager.GetString("Mobilna_EtapImportFirm", resourceCulture);
            }
        }
        
        public static string Mobilna_EtapEksportDokumentow {
            get {
                return ResourceManager.GetString("Mobilna_EtapEksportDokumentow", resourceCulture);
            }
        }
    }
}
