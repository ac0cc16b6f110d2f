namespace Desktop2.Properties {
    public partial class Resources {

        public static string Mobilna_EtapImportDokumentow {
            get {
                return ResourceManager.GetString("Mobilna_EtapImportDokumentow", resourceCulture);
            }
        }
        
        public static string Mobilna_EtapEksportCennika {
            get {
                return ResourceManager.GetString("Mobilna_EtapEksportCennika", resourceCulture);
            }
        }
        
        public static string Mobilna_EtapImportCennika {
            get {
                return ResourceManager.GetString("Mobilna_EtapImportCennika", resourceCulture);
            }
        }
        
        public static string Mobilna_ZakonczonoZOstrzezeniami {
            get {
                return ResourceManager.GetString("Mobilna_ZakonczonoZOstrzezeniami", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_PolaczenieNieudane {
            get {
                return ResourceManager.GetString("FakturaDBContext_PolaczenieNieudane", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_ImportowanieFirm {
            get {
                return ResourceManager.GetString("FakturaDBContext_ImportowanieFirm", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_ImportFirmOk {
            get {
                return ResourceManager.GetString("FakturaDBContext_ImportFirmOk", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_EksportowanieFirm {
            get {
                return ResourceManager.GetString("FakturaDBContext_EksportowanieFirm", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_EksportFirmOk {
            get {
                return ResourceManager.GetString("FakturaDBContext_EksportFirmOk", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_ImportowanieCennika {
            get {
                return ResourceManager.GetString("FakturaDBContext_ImportowanieCennika", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_ImportCennikaOk {
            get {
                return ResourceManager.GetString("FakturaDBContext_ImportCennikaOk", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_EksportowanieCennika {
            get {
                return ResourceManager.GetString("FakturaDBContext_EksportowanieCennika", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_EksportCennikaOk {
            get {
                return ResourceManager.GetString("FakturaDBContext_EksportCennikaOk", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_ImportowanieDokumentow {
            get {
                return ResourceManager.GetString("FakturaDBContext_ImportowanieDokumentow", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_ImportDokumentowOk {
            get {
                return ResourceManager.GetString("FakturaDBContext_ImportDokumentowOk", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_SynchronizacjaZakonczona {
            get {
                return ResourceManager.GetString("FakturaDBContext_SynchronizacjaZakonczona", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_SynchronizacjaMobilnejFakturyZostalaZakonczona {
            get {
                return ResourceManager.GetString("FakturaDBContext_SynchronizacjaMobilnejFakturyZostalaZakonczona", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Blad {
            get {
                return ResourceManager.GetString("FakturaDBContext_Blad", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_BladSynchronizacji {
            get {
                return ResourceManager.GetString("FakturaDBContext_BladSynchronizacji", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_TrwaImportowanieDokumentow {
            get {
                return ResourceManager.GetString("FakturaDBContext_TrwaImportowanieDokumentow", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_LadowanieDokumentu {
            get {
                return ResourceManager.GetString("FakturaDBContext_LadowanieDokumentu", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_TrwaImportowanieCennika {
            get {
                return ResourceManager.GetString("FakturaDBContext_TrwaImportowanieCennika", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_LadowanieTowaru {
            get {
                return ResourceManager.GetString("FakturaDBContext_LadowanieTowaru", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_TrwaImportowanieFirm {
            get {
                return ResourceManager.GetString("FakturaDBContext_TrwaImportowanieFirm", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_LadowanieFirmy {
            get {
                return ResourceManager.GetString("FakturaDBContext_LadowanieFirmy", resourceCulture);
            }
        }
        
        public static string Anuluj {
            get {
                return ResourceManager.GetString("Anuluj", resourceCulture);
            }
        }
        
        public static string Wyslij {
            get {
                return ResourceManager.GetString("Wyslij", resourceCulture);
            }
        }
        
        public static string Tak {
            get {
                return ResourceManager.GetString("Tak", resourceCulture);
            }
        }
        
        public static string Importuj {
            get {
                return ResourceManager.GetString("Importuj", resourceCulture);
            }
        }
        
        public static string Wyszukaj {
            get {
                return ResourceManager.GetString("Wyszukaj", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Zaloguj {
            get {
                return ResourceManager.GetString("FakturaDBContext_Zaloguj", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Logowanie {
            get {
                return ResourceManager.GetString("FakturaDBContext_Logowanie", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_NiepoprawnaNazwaUzytkownikaLubHaslo {
            get {
                return ResourceManager.GetString("FakturaDBContext_NiepoprawnaNazwaUzytkownikaLubHaslo", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_PoradaDnia {
            get {
                return ResourceManager.GetString("FakturaDBContext_PoradaDnia", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Odtworz {
            get {
                return ResourceManager.GetString("FakturaDBContext_Odtworz", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Stworz {
            get {
                return ResourceManager.GetString("FakturaDBContext_Stworz", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_KopiaZapasowa {
            get {
                return ResourceManager.GetString("FakturaDBContext_KopiaZapasowa", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_KopiaZapasowaZostalaUtworzona {
            get {
                return ResourceManager.GetString("FakturaDBContext_KopiaZapasowaZostalaUtworzona", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_BladTworzeniaKopiiZapasowej {
            get {
                return ResourceManager.GetString("FakturaDBContext_BladTworzeniaKopiiZapasowej", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_NieWybranoFolderuKopiiZapasowych {
            get {
                return ResourceManager.GetString("FakturaDBContext_NieWybranoFolderuKopiiZapasowych", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_NieWybranoKopiiZapasowejDoOdtworzenia {
            get {
                return ResourceManager.GetString("FakturaDBContext_NieWybranoKopiiZapasowejDoOdtworzenia", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_WybranyPlikKopiiZapasowejNieIstnieje {
            get {
                return ResourceManager.GetString("FakturaDBContext_WybranyPlikKopiiZapasowejNieIstnieje", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_AbyZastosowacZmianeMusiszPonownieUruchomicProgram {
            get {
                return ResourceManager.GetString("FakturaDBContext_AbyZastosowacZmianeMusiszPonownieUruchomicProgram", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_TabelaKursowWalutOnline {
            get {
                return ResourceManager.GetString("FakturaDBContext_TabelaKursowWalutOnline", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_BladOdtwarzaniaKopiiZapasowej {
            get {
                return ResourceManager.GetString("FakturaDBContext_BladOdtwarzaniaKopiiZapasowej", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_VAT7 {
            get {
                return ResourceManager.GetString("FakturaDBContext_VAT7", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_VAT7K {
            get {
                return ResourceManager.GetString("FakturaDBContext_VAT7K", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_VAT7D {
            get {
                return ResourceManager.GetString("FakturaDBContext_VAT7D", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Wstecz {
            get {
                return ResourceManager.GetString("FakturaDBContext_Wstecz", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Pomin {
            get {
                return ResourceManager.GetString("FakturaDBContext_Pomin", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_KreatorKonfiguracji {
            get {
                return ResourceManager.GetString("FakturaDBContext_KreatorKonfiguracji", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_WykrytoStarszaInstalacjeFakturaVatVB6CzyChceszUruchomicImportDanych2011_2026 {
            get {
                return ResourceManager.GetString("FakturaDBContext_WykrytoStarszaInstalacjeFakturaVatVB6CzyChceszUruchomicImportDanych201" +
                        "1_2026", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_ImportDanych {
            get {
                return ResourceManager.GetString("FakturaDBContext_ImportDanych", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_ImportZFakturaVat2011_2026 {
            get {
                return ResourceManager.GetString("FakturaDBContext_ImportZFakturaVat2011_2026", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_ImportZakonczony {
            get {
                return ResourceManager.GetString("FakturaDBContext_ImportZakonczony", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_ImportNiezakonczony {
            get {
                return ResourceManager.GetString("FakturaDBContext_ImportNiezakonczony", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_ZaimportowaneModulyFormat {
            get {
                return ResourceManager.GetString("FakturaDBContext_ZaimportowaneModulyFormat", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_NieUdaloSieZaimportowacZadnegoModulu {
            get {
                return ResourceManager.GetString("FakturaDBContext_NieUdaloSieZaimportowacZadnegoModulu", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_ImportDanychFA4Niedostepny {
            get {
                return ResourceManager.GetString("FakturaDBContext_ImportDanychFA4Niedostepny", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_ImportFA4 {
            get {
                return ResourceManager.GetString("FakturaDBContext_ImportFA4", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_ImportJpkVAT7MNiedostepny {
            get {
                return ResourceManager.GetString("FakturaDBContext_ImportJpkVAT7MNiedostepny", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_ImportJpkVAT7M {
            get {
                return ResourceManager.GetString("FakturaDBContext_ImportJpkVAT7M", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_EksportKSeFJestObslugiwanyZPoziomuListyDokumentowTenSkrotWMenuGlownymZostalDodanyPorzadkujaco {
            get {
                return ResourceManager.GetString("FakturaDBContext_EksportKSeFJestObslugiwanyZPoziomuListyDokumentowTenSkrotWMenuGlownymZos" +
                        "talDodanyPorzadkujaco", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_EksportKSeF {
            get {
                return ResourceManager.GetString("FakturaDBContext_EksportKSeF", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_KSeFJestWylaczonyWlaczKSeFWMenuKSeFWlaczWylaczKSeF {
            get {
                return ResourceManager.GetString("FakturaDBContext_KSeFJestWylaczonyWlaczKSeFWMenuKSeFWlaczWylaczKSeF", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_KSeF {
            get {
                return ResourceManager.GetString("FakturaDBContext_KSeF", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_WyslanoSygnalSynchronizacjiKSeF {
            get {
                return ResourceManager.GetString("FakturaDBContext_WyslanoSygnalSynchronizacjiKSeF", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_BladSynchronizacjiKSeF {
            get {
                return ResourceManager.GetString("FakturaDBContext_BladSynchronizacjiKSeF", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_WyslanoSygnalOtwarciaUstawienKlientaKSeF {
            get {
                return ResourceManager.GetString("FakturaDBContext_WyslanoSygnalOtwarciaUstawienKlientaKSeF", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Wlaczony {
            get {
                return ResourceManager.GetString("FakturaDBContext_Wlaczony", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_Wylaczony {
            get {
                return ResourceManager.GetString("FakturaDBContext_Wylaczony", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_TrybKSeF {
            get {
                return ResourceManager.GetString("FakturaDBContext_TrybKSeF", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_EksportJpkFANiedostepny {
            get {
                return ResourceManager.GetString("FakturaDBContext_EksportJpkFANiedostepny", resourceCulture);
            }
        }
        
        public static string FakturaDBContext_EksportJpkFA {
            get {
                return ResourceManager.GetString("FakturaDBContext_EksportJpkFA", resourceCulture);
            }
        }
        
        public static string TowarCollection_ImportCennika {
            get {
                return ResourceManager.GetString("TowarCollection_ImportCennika", resourceCulture);
            }
        }
        
        public static string TowarCollection_WybranyFormatImportuCennikaNieJestObslugiwany {
            get {
                return ResourceManager.GetString("TowarCollection_WybranyFormatImportuCennikaNieJestObslugiwany", resourceCulture);
            }
        }
        
        public static string TowarCollection_NieZnalezionoDanychDoImportu {
            get {
                return ResourceManager.GetString("TowarCollection_NieZnalezionoDanychDoImportu", resourceCulture);
            }
        }
        
        public static string TowarCollection_ImportCennikaNiePowiodlSie {
            get {
                return ResourceManager.GetString("TowarCollection_ImportCennikaNiePowiodlSie", resourceCulture);
            }
        }
        
        public static string TowarCollection_Szczegoly {
            get {
                return ResourceManager.GetString("TowarCollection_Szczegoly", resourceCulture);
            }
        }
        
        public static string KotrahentCollection_ListaFirmZProgramuFakturaVat2016 {
            get {
                return ResourceManager.GetString("KotrahentCollection_ListaFirmZProgramuFakturaVat2016", resourceCulture);
            }
        }
        
        public static string KotrahentCollection_WitamPrzesylamyListeFirmZProgramuFakturaVat2015ProPozdrawiamy {
            get {
                return ResourceManager.GetString("KotrahentCollection_WitamPrzesylamyListeFirmZProgramuFakturaVat2015ProPozdrawiamy", resourceCulture);
            }
        }
        
        public static string KotrahentCollection_WysylanieListyFirmMailem {
            get {
                return ResourceManager.GetString("KotrahentCollection_WysylanieListyFirmMailem", resourceCulture);
            }
        }
        
        public static string KotrahentCollection_WiadomoscZostalaWyslanaPomyslnie {
            get {
                return ResourceManager.GetString("KotrahentCollection_WiadomoscZostalaWyslanaPomyslnie", resourceCulture);
            }
        }
        
        public static string KotrahentCollection_WiadomoscWyslana {
            get {
                return ResourceManager.GetString("KotrahentCollection_WiadomoscWyslana", resourceCulture);
            }
        }
        
        public static string KotrahentCollection_NieMoznaWyslacWiadomosciSprawdzUstawienia {
            get {
                return ResourceManager.GetString("KotrahentCollection_NieMoznaWyslacWiadomosciSprawdzUstawienia", resourceCulture);
            }
        }
        
        public static string KotrahentCollection_BladPolaczenia {
            get {
                return ResourceManager.GetString("KotrahentCollection_BladPolaczenia", resourceCulture);
            }
        }
        
        public static string DokumentView_NieZnalezionoPlatnikaWBazieKontrahentow {
            get {
                return ResourceManager.GetString("DokumentView_NieZnalezionoPlatnikaWBazieKontrahentow", resourceCulture);
            }
        }
        
        public static string DokumentView_BrakPlatnika {
            get {
                return ResourceManager.GetString("DokumentView_BrakPlatnika", resourceCulture);
            }
        }
        
        public static string DokumentView_BrakDanychPlatnikaCzyChceszJeTerazWprowadzic {
            get {
                return ResourceManager.GetString("DokumentView_BrakDanychPlatnikaCzyChceszJeTerazWprowadzic", resourceCulture);
            }
        }
        
        public static string DokumentView_DokumentZProgramuFakturaVat2016 {
            get {
                return ResourceManager.GetString("DokumentView_DokumentZProgramuFakturaVat2016", resourceCulture);
            }
        }
        
        public static string DokumentView_WitamPrzesylamyDokumentZProgramuFakturaVat2015ProPozdrawiamy {
            get {
                return ResourceManager.GetString("DokumentView_WitamPrzesylamyDokumentZProgramuFakturaVat2015ProPozdrawiamy", resourceCulture);
            }
        }
        
        public static string DokumentView_WysylanieDokumentowMailem {
            get {
                return ResourceManager.GetString("DokumentView_WysylanieDokumentowMailem", resourceCulture);
            }
        }
        
        public static string DokumentView_BrakUstawienSerweraSmtp {
            get {
                return ResourceManager.GetString("DokumentView_BrakUstawienSerweraSmtp", resourceCulture);
            }
        }
        
        public static string DokumentView_BladPolaczenia {
            get {
                return ResourceManager.GetString("DokumentView_BladPolaczenia", resourceCulture);
            }
        }
        
        public static string DokumentView_WiadomoscZostalaWyslanaPomyslnie {
            get {
                return ResourceManager.GetString("DokumentView_WiadomoscZostalaWyslanaPomyslnie", resourceCulture);
            }
        }
        
        public static string DokumentView_WiadomoscWyslana {
            get {
                return ResourceManager.GetString("DokumentView_WiadomoscWyslana", resourceCulture);
            }
        }
        
        public static string DokumentView_NieMoznaWyslacWiadomosciSprawdzUstawienia {
            get {
                return ResourceManager.GetString("DokumentView_NieMoznaWyslacWiadomosciSprawdzUstawienia", resourceCulture);
            }
        }
        
        public static string DokumentView_Wstaw {
            get {
                return ResourceManager.GetString("DokumentView_Wstaw", resourceCulture);
            }
        }
        
        public static string DokumentView_TowaryUslugi {
            get {
                return ResourceManager.GetString("DokumentView_TowaryUslugi", resourceCulture);
            }
        }
        
        public static string DokumentView_Wybierz {
            get {
                return ResourceManager.GetString("DokumentView_Wybierz", resourceCulture);
            }
        }
        
        public static string DokumentView_WyborPlatnika {
            get {
                return ResourceManager.GetString("DokumentView_WyborPlatnika", resourceCulture);
            }
        }
        
        public static string DokumentView_Zapisz {
            get {
                return ResourceManager.GetString("DokumentView_Zapisz", resourceCulture);
            }
        }
        
        public static string DokumentView_Dodaj {
            get {
                return ResourceManager.GetString("DokumentView_Dodaj", resourceCulture);
            }
        }
        
        public static string DokumentView_EdycjaPozycjiFaktury {
            get {
                return ResourceManager.GetString("DokumentView_EdycjaPozycjiFaktury", resourceCulture);
            }
        }
        
        public static string DokumentView_DodawanieNowejPozycjiDoFaktury {
            get {
                return ResourceManager.GetString("DokumentView_DodawanieNowejPozycjiDoFaktury", resourceCulture);
            }
        }
        
        public static string DokumentView_Wyczysc {
            get {
                return ResourceManager.GetString("DokumentView_Wyczysc", resourceCulture);
            }
        }
        
        public static string DokumentCollection_WyszukiwanieDokumentow {
            get {
                return ResourceManager.GetString("DokumentCollection_WyszukiwanieDokumentow", resourceCulture);
            }
        }
        
        public static string DokumentCollection_WysylanieWezwaniaDoZaplaty {
            get {
                return ResourceManager.GetString("DokumentCollection_WysylanieWezwaniaDoZaplaty", resourceCulture);
            }
        }
        
        public static string DokumentCollection_WysylaniePotwierdzenia {
            get {
                return ResourceManager.GetString("DokumentCollection_WysylaniePotwierdzenia", resourceCulture);
            }
        }
        
        public static string DokumentCollection_WiadomoscZostalaWyslanaPomyslnie {
            get {
                return ResourceManager.GetString("DokumentCollection_WiadomoscZostalaWyslanaPomyslnie", resourceCulture);
            }
        }
        
        public static string DokumentCollection_WiadomoscWyslana {
            get {
                return ResourceManager.GetString("DokumentCollection_WiadomoscWyslana", resourceCulture);
            }
        }
        
        public static string DokumentCollection_NieMoznaWyslacWiadomosciSprawdzUstawienia {
            get {
                return ResourceManager.GetString("DokumentCollection_NieMoznaWyslacWiadomosciSprawdzUstawienia", resourceCulture);
            }
        }
        
        public static string DokumentCollection_BladPolaczenia {
            get {
                return ResourceManager.GetString("DokumentCollection_BladPolaczenia", resourceCulture);
            }
        }
        
        public static string DokumentCollection_WiadomoscSms {
            get {
                return ResourceManager.GetString("DokumentCollection_WiadomoscSms", resourceCulture);
            }
        }
        
        public static string DokumentCollection_ImportListyFirm {
            get {
                return ResourceManager.GetString("DokumentCollection_ImportListyFirm", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TrwaImportowanieDokumentow {
            get {
                return ResourceManager.GetString("DokumentCollection_TrwaImportowanieDokumentow", resourceCulture);
            }
        }
        
        public static string DokumentCollection_LadowanieDokumentu {
            get {
                return ResourceManager.GetString("DokumentCollection_LadowanieDokumentu", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TrescPoKorekcie {
            get {
                return ResourceManager.GetString("DokumentCollection_TrescPoKorekcie", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TrescPrzedKorekta {
            get {
                return ResourceManager.GetString("DokumentCollection_TrescPrzedKorekta", resourceCulture);
            }
        }
        
        public static string DokumentCollection_FakturaNr {
            get {
                return ResourceManager.GetString("DokumentCollection_FakturaNr", resourceCulture);
            }
        }
        
        public static string DokumentCollection_FakturaNrZDnia {
            get {
                return ResourceManager.GetString("DokumentCollection_FakturaNrZDnia", resourceCulture);
            }
        }
        
        public static string DokumentCollection_WezwanieDoZaplaty {
            get {
                return ResourceManager.GetString("DokumentCollection_WezwanieDoZaplaty", resourceCulture);
            }
        }
        
        public static string DokumentCollection_WezwanieDoZaplatyTresc {
            get {
                return ResourceManager.GetString("DokumentCollection_WezwanieDoZaplatyTresc", resourceCulture);
            }
        }
        
        public static string DokumentCollection_WezwanieDoZaplatyTresc2 {
            get {
                return ResourceManager.GetString("DokumentCollection_WezwanieDoZaplatyTresc2", resourceCulture);
            }
        }
        
        public static string DokumentCollection_WezwanieDoZaplatyTresc3 {
            get {
                return ResourceManager.GetString("DokumentCollection_WezwanieDoZaplatyTresc3", resourceCulture);
            }
        }
        
        public static string DokumentCollection_PotwierdzWystawienieTemat {
            get {
                return ResourceManager.GetString("DokumentCollection_PotwierdzWystawienieTemat", resourceCulture);
            }
        }
        
        public static string DokumentCollection_PotwierdzWystawienieNaglowek {
            get {
                return ResourceManager.GetString("DokumentCollection_PotwierdzWystawienieNaglowek", resourceCulture);
            }
        }
        
        public static string DokumentCollection_Nabywca {
            get {
                return ResourceManager.GetString("DokumentCollection_Nabywca", resourceCulture);
            }
        }
        
        public static string DokumentCollection_Tresc {
            get {
                return ResourceManager.GetString("DokumentCollection_Tresc", resourceCulture);
            }
        }
        
        public static string DokumentCollection_Wystawiono {
            get {
                return ResourceManager.GetString("DokumentCollection_Wystawiono", resourceCulture);
            }
        }
        
        public static string DokumentCollection_Suma {
            get {
                return ResourceManager.GetString("DokumentCollection_Suma", resourceCulture);
            }
        }
        
        public static string DokumentCollection_DataWystawienia {
            get {
                return ResourceManager.GetString("DokumentCollection_DataWystawienia", resourceCulture);
            }
        }
        
        public static string DokumentCollection_Platnosc {
            get {
                return ResourceManager.GetString("DokumentCollection_Platnosc", resourceCulture);
            }
        }
        
        public static string DokumentCollection_Do {
            get {
                return ResourceManager.GetString("DokumentCollection_Do", resourceCulture);
            }
        }
        
        public static string DokumentCollection_DaneSprzedawcy {
            get {
                return ResourceManager.GetString("DokumentCollection_DaneSprzedawcy", resourceCulture);
            }
        }
        
        public static string DokumentCollection_WyslanoZProgramu {
            get {
                return ResourceManager.GetString("DokumentCollection_WyslanoZProgramu", resourceCulture);
            }
        }
        
        public static string DokumentCollection_NieznanyKontrahentImport {
            get {
                return ResourceManager.GetString("DokumentCollection_NieznanyKontrahentImport", resourceCulture);
            }
        }
        
        public static string DokumentCollection_Przelew {
            get {
                return ResourceManager.GetString("DokumentCollection_Przelew", resourceCulture);
            }
        }
        
        public static string DokumentCollection_FakturyMdb {
            get {
                return ResourceManager.GetString("DokumentCollection_FakturyMdb", resourceCulture);
            }
        }
        
        public static string DokumentCollection_Sprzedaz {
            get {
                return ResourceManager.GetString("DokumentCollection_Sprzedaz", resourceCulture);
            }
        }
        
        public static string DokumentCollection_Zakup {
            get {
                return ResourceManager.GetString("DokumentCollection_Zakup", resourceCulture);
            }
        }
        
        public static string DokumentCollection_Zamowienia {
            get {
                return ResourceManager.GetString("DokumentCollection_Zamowienia", resourceCulture);
            }
        }
        
        public static string DokumentCollection_Wszystkie {
            get {
                return ResourceManager.GetString("DokumentCollection_Wszystkie", resourceCulture);
            }
        }
        
        public static string DokumentCollection_ZakresDat {
            get {
                return ResourceManager.GetString("DokumentCollection_ZakresDat", resourceCulture);
            }
        }
        
        public static string DokumentCollection_Dzisiaj {
            get {
                return ResourceManager.GetString("DokumentCollection_Dzisiaj", resourceCulture);
            }
        }
        
        public static string DokumentCollection_BiezacyTydzien {
            get {
                return ResourceManager.GetString("DokumentCollection_BiezacyTydzien", resourceCulture);
            }
        }
        
        public static string DokumentCollection_BiezacyMiesiac {
            get {
                return ResourceManager.GetString("DokumentCollection_BiezacyMiesiac", resourceCulture);
            }
        }
        
        public static string DokumentCollection_BiezacyRok {
            get {
                return ResourceManager.GetString("DokumentCollection_BiezacyRok", resourceCulture);
            }
        }
        
        public static string DokumentCollection_PoprzedniMiesiac {
            get {
                return ResourceManager.GetString("DokumentCollection_PoprzedniMiesiac", resourceCulture);
            }
        }
        
        public static string DokumentCollection_KontrahentRoleWszystkie {
            get {
                return ResourceManager.GetString("DokumentCollection_KontrahentRoleWszystkie", resourceCulture);
            }
        }
        
        public static string DokumentCollection_KontrahentRoleNabywca {
            get {
                return ResourceManager.GetString("DokumentCollection_KontrahentRoleNabywca", resourceCulture);
            }
        }
        
        public static string DokumentCollection_KontrahentRoleOdbiorca {
            get {
                return ResourceManager.GetString("DokumentCollection_KontrahentRoleOdbiorca", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeListyDokumentow {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeListyDokumentow", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeFaktury {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeFaktury", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeFakturyMP {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeFakturyMP", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeFakturyRR {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeFakturyRR", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeFakturyProForma {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeFakturyProForma", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeCommercialInvoice {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeCommercialInvoice", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeCommercialInvoiceProForma {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeCommercialInvoiceProForma", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeKorektyFaktur {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeKorektyFaktur", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeRachunki {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeRachunki", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeParagony {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeParagony", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeFakturyZakupu {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeFakturyZakupu", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeDowodyWewnetrzne {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeDowodyWewnetrzne", resourceCulture);
            }
        }
        
        public static string DokumentCollection_TreeFakturaMarza {
            get {
                return ResourceManager.GetString("DokumentCollection_TreeFakturaMarza", resourceCulture);
            }
        }
    }
}
