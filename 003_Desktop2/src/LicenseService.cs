using System;

namespace Desktop2
{
    /// <summary>
    /// Status licencji.
    /// </summary>
    public enum LicenseStatusEnum
    {
        Demo,
        Active,
        Deactive
    }

    /// <summary>
    /// Bieżąca licencja programu.
    /// </summary>
    public class LicenseInfo
    {
        /// <summary>
        /// A new instance counts as a demo until a status is assigned.
        /// </summary>
        public LicenseStatusEnum Status { get; set; } = LicenseStatusEnum.Demo;

        /// <summary>NIP firmy posiadaczki licencji.</summary>
        public string NIP { get; set; }

        /// <summary>Adres e-mail posiadacza licencji.</summary>
        public string Email { get; set; }

        /// <summary>Numer licencji.</summary>
        public string NumerLicencji { get; set; }

        /// <summary>Nazwa firmy posiadaczki licencji.</summary>
        public string NazwaWlasciciela { get; set; }

        /// <summary>Kategoria produktu.</summary>
        public string ProduktKategoria { get; set; }

        /// <summary>Data aktywacji licencji.</summary>
        public DateTime? DataAktywacji { get; set; }

        /// <summary>Data wygaśnięcia licencji.</summary>
        public DateTime? DataWygasniecia { get; set; }

        /// <summary>
        /// Default for a new instance; nothing here counts it down.
        /// </summary>
        public int DniDoKoncaDemo { get; set; } = 31;

        /// <summary>
        /// Each flag tests one enum value, so exactly one of the three is true.
        /// </summary>
        public bool IsDemo => Status == LicenseStatusEnum.Demo;
        public bool IsActive => Status == LicenseStatusEnum.Active;
        /// <summary>
        /// Expired is the name used for the Deactive state.
        /// </summary>
        public bool IsExpired => Status == LicenseStatusEnum.Deactive;
    }
}
