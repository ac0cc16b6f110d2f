using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class PozycjaDokumentu
    {
        public int PozycjaDokumentuID { get; set; }
        public string NazwaPozycji { get; set; }
        public string NazwaNaFakturze { get; set; }
        public decimal Ilosc { get; set; }
        public decimal CenaNetto { get; set; }
        public decimal CenaBrutto { get; set; }
        public int Rabat { get; set; }
        public decimal WartoscNetto { get; set; }
        public decimal KwotaVAT { get; set; }
        public decimal WartoscBrutto { get; set; }
        public string Uwagi { get; set; }
        // Dane zapisane w pozycji (mają pierwszeństwo przed bieżącym towarem).
        public string JM { get; set; }
        public string StawkaVATNazwa { get; set; }
        public double StawkaVATWartosc { get; set; }
        public decimal? CenaZakupuSnapshot { get; set; }

        public int? DokumentID { get; set; }
        public virtual Dokument Dokument { get; set; }
        public int? FakturaCyklicznaID { get; set; }
        public virtual FakturaCykliczna FakturaCykliczna { get; set; }
        public int? TowarID { get; set; }
        public virtual Towar Towar { get; set; }
        public int JednostkaMiaryID { get; set; }
        public virtual JednostkaMiary JednostkaMiary { get; set; }
        public int StawkaVATID { get; set; }
        public virtual StawkaVAT StawkaVAT { get; set; }
        public int? MagazynID { get; set; }
        public int? FunduszPromocjiID { get; set; }
        public virtual FunduszPromocji FunduszPromocji { get; set; }
        /// <summary>
        /// Pozycja korygowana (dla pozycji korekty).
        /// </summary>
        public int? OryginalnaPozycjaID { get; set; }
        public virtual PozycjaDokumentu OryginalnaPozycja { get; set; }
    }
}
