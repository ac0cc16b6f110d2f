using System;

namespace FakturaData
{
    /// <summary>
    /// Pola wspólne dokumentów z numeracją (faktury, dokumenty magazynowe i kasowe): numer,
    /// data wystawienia i składniki numeru. Nie jest osobną tabelą - każdy dokument ma je u siebie.
    /// </summary>
    public abstract class DokumentBase
    {
        public string NumerDokumentu { get; set; }
        public DateTime DataWystawienia { get; set; }
        public int NumerAsInt { get; set; }
        public int NumerMiesiaca { get; set; }
        public int NumerRoku { get; set; }

        public int TypDokumentuID { get; set; }
        public virtual TypDokumentu TypDokumentu { get; set; }
    }
}
