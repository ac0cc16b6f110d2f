/*
 * Holds one invoice's header, party, total, payment and correction data, plus a list of line
 * items, in two classes made only of properties. Neither class has any logic, so whatever fills
 * them decides every value, and readers must cope with members that were never set.
 */
using System;
using System.Collections.Generic;

namespace Desktop2.Integrations.KSeF
{
    // Prosty POCO do przechowywania sparsowanych danych
    public class KSeFParsedInvoice
    {
        public string NumerKSeF { get; set; }
        public string NumerFaktury { get; set; }
        /// <summary>
        /// DataWystawienia is a non-nullable DateTime, so an unset value reads as DateTime.MinValue
        /// rather than null, unlike DataSprzedazy.
        /// </summary>
        public DateTime DataWystawienia { get; set; }
        public DateTime? DataSprzedazy { get; set; }

        // Sprzedawca
        public string SprzedawcaNIP { get; set; }
        public string SprzedawcaNrID { get; set; }
        public string SprzedawcaNazwa { get; set; }
        public string SprzedawcaAdres { get; set; }
        public string SprzedawcaKod { get; set; }
        public string SprzedawcaMiejscowosc { get; set; }
        public string SprzedawcaTelefon { get; set; }
        public string SprzedawcaEmail { get; set; }
        public string SprzedawcaImie { get; set; }
        public string SprzedawcaNazwisko { get; set; }

        // Nabywca
        public string NabywcaNIP { get; set; }
        public string NabywcaNrID { get; set; }
        public string NabywcaNazwa { get; set; }
        public string NabywcaAdres { get; set; }
        public string NabywcaKod { get; set; }
        public string NabywcaMiejscowosc { get; set; }
        public string NabywcaTelefon { get; set; }
        public string NabywcaEmail { get; set; }
        public string NabywcaImie { get; set; }
        public string NabywcaNazwisko { get; set; }

        // Platnik
        public string PlatnikNIP { get; set; }
        public string PlatnikIDWew { get; set; }
        public string PlatnikNazwa { get; set; }
        public string PlatnikAdres { get; set; }
        public string PlatnikKod { get; set; }
        public string PlatnikMiejscowosc { get; set; }
        public string PlatnikRola { get; set; }

        // Sumy
        public decimal Netto { get; set; }
        public decimal VAT { get; set; }
        public decimal Brutto { get; set; }

        // Płatność
        public string FormaPlatnosci { get; set; }
        public DateTime? TerminPlatnosci { get; set; }
        public string NumerKonta { get; set; }
        public string SWIFT { get; set; }
        public string NazwaBanku { get; set; }
        public string OpisRachunku { get; set; }

        // Korekta
        public bool IsCorrection { get; set; }
        public string CorrectionOriginalNumber { get; set; }
        public string CorrectionOriginalKSeF { get; set; }
        public string CorrectionReason { get; set; }
        public DateTime? CorrectionOriginalDate { get; set; }

        public bool IsAdvance { get; set; }
        public bool IsFinal { get; set; }

        public string RodzajFaktury { get; set; }
        public string Currency { get; set; }
        public decimal? P_15 { get; set; } // Do zapłaty z pola P_15
        /// <summary>
        /// Both DoZaplaty and P_15 are nullable, so null means no value was set while 0 is an
        /// explicit zero.
        /// </summary>
        public decimal? DoZaplaty { get; set; }
        public string SprzedawcaRegon { get; set; }
        public string ZamowienieNr { get; set; }

        public bool Zaplacono { get; set; }
        public DateTime? DataZaplaty { get; set; }

        // Partial payment
        public decimal ZaplataCzesciowa { get; set; }
        public string ZnacznikZaplatyCzesciowej { get; set; }

        /// <summary>
        /// The list starts empty rather than null, so Add and foreach work on a fresh object,
        /// though the public setter can still replace it with null.
        /// </summary>
        public List<KSeFParsedItem> Items { get; set; } = new List<KSeFParsedItem>();

        /// <summary>
        /// Uwagi and Wycena start as empty strings, while every other string property here starts
        /// as null.
        /// </summary>
        public string Uwagi { get; set; } = "";

        public string Wycena { get; set; } = "";
    }

    public class KSeFParsedItem
    {
        public string Nazwa { get; set; }
        public string JednostkaMiary { get; set; }
        public decimal Ilosc { get; set; }
        public decimal CenaNetto { get; set; }
        public decimal CenaBrutto { get; set; }
        /// <summary>
        /// The rate is stored as text, not a number, so readers that compute with it must parse it
        /// themselves.
        /// </summary>
        public string StawkaVAT { get; set; }
        public decimal WartoscNetto { get; set; }
        public decimal WartoscBrutto { get; set; }
        public decimal KwotaVAT { get; set; }
        public decimal Rabat { get; set; }
        public string PKWiU { get; set; }
        public string GTIN { get; set; }
        public string KursWaluty { get; set; }

        /// <summary>
        /// Both flags default to false when an item is created without setting them.
        /// </summary>
        public bool StanPrzed { get; set; }
        public bool BRU { get; set; }
    }
}
