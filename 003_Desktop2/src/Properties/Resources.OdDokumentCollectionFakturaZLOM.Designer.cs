namespace Desktop2.Properties {
    public partial class Resources {
        
        public static string DokumentCollection_FakturaZLOM {
            get {
                return ResourceManager.GetString("DokumentCollection_FakturaZLOM", resourceCulture);
            }
        }
        
        public static string DokumentCollection_FakturyKoncowe {
            get {
                return ResourceManager.GetString("DokumentCollection_FakturyKoncowe", resourceCulture);
            }
        }
        
        public static string DokumentCollection_FakturyZaliczkowe {
            get {
                return ResourceManager.GetString("DokumentCollection_FakturyZaliczkowe", resourceCulture);
            }
        }
        
        public static string DokumentCollection_Pozostałe {
            get {
                return ResourceManager.GetString("DokumentCollection_Pozostałe", resourceCulture);
            }
        }
        
        public static string DokumentCollection_Time_Dziś {
            get {
                return ResourceManager.GetString("DokumentCollection_Time_Dziś", resourceCulture);
            }
        }
        
        public static string DokumentCollection_Time_Last30Days {
            get {
                return ResourceManager.GetString("DokumentCollection_Time_Last30Days", resourceCulture);
            }
        }
        
        public static string DokumentCollection_Time_Last60Days {
            get {
                return ResourceManager.GetString("DokumentCollection_Time_Last60Days", resourceCulture);
            }
        }
        
        public static string DokumentCollection_Time_Last7Days {
            get {
                return ResourceManager.GetString("DokumentCollection_Time_Last7Days", resourceCulture);
            }
        }
        
        public static string DokumentCollection_Time_Last90Days {
            get {
                return ResourceManager.GetString("DokumentCollection_Time_Last90Days", resourceCulture);
            }
        }
        
        public static string DokumentCollection_Time_Last_Month {
            get {
                return ResourceManager.GetString("DokumentCollection_Time_Last_Month", resourceCulture);
            }
        }
        
        public static string DokumentCollection_Time_Last_Year {
            get {
                return ResourceManager.GetString("DokumentCollection_Time_Last_Year", resourceCulture);
            }
        }
        
        public static string DokumentCollection_Time_Month {
            get {
                return ResourceManager.GetString("DokumentCollection_Time_Month", resourceCulture);
            }
        }
        
        public static string DokumentCollection_Time_ThisYearToDate {
            get {
                return ResourceManager.GetString("DokumentCollection_Time_ThisYearToDate", resourceCulture);
            }
        }
        
        public static string DokumentCollection_Time_Wczoraj {
            get {
                return ResourceManager.GetString("DokumentCollection_Time_Wczoraj", resourceCulture);
            }
        }
        
        public static string DokumentCollection_Time_Week {
            get {
                return ResourceManager.GetString("DokumentCollection_Time_Week", resourceCulture);
            }
        }
        
        public static string DokumentCollection_Time_Year {
            get {
                return ResourceManager.GetString("DokumentCollection_Time_Year", resourceCulture);
            }
        }
    }
}
