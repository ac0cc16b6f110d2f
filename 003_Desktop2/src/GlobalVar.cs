/*
 * Holds process-wide state in public static properties that any code can read or write without an
 * instance, plus fixed edition flags. Every setter stores the value with no checks or side
 * effects, so the meaning and the order of setting them rest with the callers.
 */
namespace Desktop2
{
    using System;
    using FakturaData;

    public static class GlobalVar
    {
        /// <summary>
        /// Like the other bool properties here, this reads false until something assigns it.
        /// </summary>
        public static bool IsMainWindowShellReady { get; set; }
        public static bool LegacyImportPromptShown { get; set; }
        public static bool LegacyImportPromptScheduled { get; set; }
        private static KategorieDokumentowEnum _kategoriaDok;
        /// <summary>
        /// Null until assigned.
        /// </summary>
        public static string PreferredStoreProvider { get; set; }

        /// <summary>
        /// Passes reads and writes straight through to the private backing field, with no
        /// validation.
        /// </summary>
        public static KategorieDokumentowEnum KategoriaDok
        {
            get { return _kategoriaDok; }
            set { _kategoriaDok = value; }
        }

        public static bool PRO
        {
            get { return true; }
        }

        public static bool START
        {
            get { return false; }
        }

        public static bool STANDARD
        {
            get { return false; }
        }

        /// <summary>
        /// PRO is checked before STANDARD. With PRO fixed to true the result is always "PRO", and
        /// "START" is returned only when both flags are false.
        /// </summary>
        public static string NazwaEdycji
        {
            get
            {
                if (PRO) return "PRO";
                if (STANDARD) return "STANDARD";
                return "START";
            }
        }

        public static Exception ErrException { get; set; }

        public static bool isZwyklyPrzelew { get; set; }
        public static bool isUSPrzelew { get; set; }
        public static bool isZUSPrzelew { get; set; }

        public static bool isAdmin { get; set; }
        /// <summary>
        /// Like TypDokumentuMag and LicenseDaysLeft, this starts at zero until set.
        /// </summary>
        public static int CurrentCreatorIdx { get; set; }
        public static int TypDokumentuMag { get; set; }

        public static bool CzyOtworzycSzybka { get; set; }

        public static bool CzySzybkarozliczenie { get; set; }

        public static bool CzyNowyDokumentTrybSzybki { get; set; }
        public static bool IsLicensed { get; set; }
        public static int LicenseDaysLeft { get; set; }
    }
}
