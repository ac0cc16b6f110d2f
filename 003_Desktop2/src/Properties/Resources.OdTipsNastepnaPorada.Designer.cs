namespace Desktop2.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
        
        public static string Tips_NastepnaPorada {
            get {
                return ResourceManager.GetString("Tips_NastepnaPorada", resourceCulture);
            }
        }
        
        public static string Splash_InicjalizacjaDanych {
            get {
                return ResourceManager.GetString("Splash_InicjalizacjaDanych", resourceCulture);
            }
        }
        
        public static string Splash_LadowanieTypowDokumentow {
            get {
                return ResourceManager.GetString("Splash_LadowanieTypowDokumentow", resourceCulture);
            }
        }
        
        public static string Splash_LadowanieDokumentowSprzedazy {
            get {
                return ResourceManager.GetString("Splash_LadowanieDokumentowSprzedazy", resourceCulture);
            }
        }
        
        public static string Splash_SprzedazBiezacegoMiesiaca {
            get {
                return ResourceManager.GetString("Splash_SprzedazBiezacegoMiesiaca", resourceCulture);
            }
        }
        
        public static string Splash_SprzedazPoprzedniegoMiesiaca {
            get {
                return ResourceManager.GetString("Splash_SprzedazPoprzedniegoMiesiaca", resourceCulture);
            }
        }
        
        public static string Splash_LadowanieNaleznosci {
            get {
                return ResourceManager.GetString("Splash_LadowanieNaleznosci", resourceCulture);
            }
        }
        
        public static string Splash_ObliczaniePrzeterminowanych {
            get {
                return ResourceManager.GetString("Splash_ObliczaniePrzeterminowanych", resourceCulture);
            }
        }
        
        public static string Splash_StatystykiKontrahentow {
            get {
                return ResourceManager.GetString("Splash_StatystykiKontrahentow", resourceCulture);
            }
        }
        
        public static string Splash_PrzygotowanieWykresow {
            get {
                return ResourceManager.GetString("Splash_PrzygotowanieWykresow", resourceCulture);
            }
        }
        
        public static string Splash_UruchamianieAplikacji {
            get {
                return ResourceManager.GetString("Splash_UruchamianieAplikacji", resourceCulture);
            }
        }
        
        public static string Splash_WersjaDemo {
            get {
                return ResourceManager.GetString("Splash_WersjaDemo", resourceCulture);
            }
        }
        
        public static string Splash_SynchronizacjaFktUsuwanie {
            get {
                return ResourceManager.GetString("Splash_SynchronizacjaFktUsuwanie", resourceCulture);
            }
        }
        
        public static string Splash_SynchronizacjaFktPlik {
            get {
                return ResourceManager.GetString("Splash_SynchronizacjaFktPlik", resourceCulture);
            }
        }
        
        public static string Splash_TrwaImportowanieZamowien {
            get {
                return ResourceManager.GetString("Splash_TrwaImportowanieZamowien", resourceCulture);
            }
        }
        
        public static string Splash_LadowanieZamowienia {
            get {
                return ResourceManager.GetString("Splash_LadowanieZamowienia", resourceCulture);
            }
        }
        
        public static string KopiaZapasowa_Przygotowywanie {
            get {
                return ResourceManager.GetString("KopiaZapasowa_Przygotowywanie", resourceCulture);
            }
        }
        
        public static string KopiaZapasowa_EtapBazaDanych {
            get {
                return ResourceManager.GetString("KopiaZapasowa_EtapBazaDanych", resourceCulture);
            }
        }
        
        public static string KopiaZapasowa_EtapUstawienia {
            get {
                return ResourceManager.GetString("KopiaZapasowa_EtapUstawienia", resourceCulture);
            }
        }
        
        public static string KopiaZapasowa_EtapFaktury {
            get {
                return ResourceManager.GetString("KopiaZapasowa_EtapFaktury", resourceCulture);
            }
        }
        
        public static string KopiaZapasowa_EtapPakowanie {
            get {
                return ResourceManager.GetString("KopiaZapasowa_EtapPakowanie", resourceCulture);
            }
        }
        
        public static string KopiaZapasowa_EtapRozpakowywanie {
            get {
                return ResourceManager.GetString("KopiaZapasowa_EtapRozpakowywanie", resourceCulture);
            }
        }
        
        public static string KopiaZapasowa_PotwierdzOdtworzenie {
            get {
                return ResourceManager.GetString("KopiaZapasowa_PotwierdzOdtworzenie", resourceCulture);
            }
        }
        
        public static string KopiaZapasowa_OstatniaProbaNieudana {
            get {
                return ResourceManager.GetString("KopiaZapasowa_OstatniaProbaNieudana", resourceCulture);
            }
        }
    }
}
