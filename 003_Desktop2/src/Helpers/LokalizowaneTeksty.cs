using System.Collections.Generic;

namespace Desktop2.Helpers
{
    /// <summary>
    /// Teksty wydruków w wersji językowej dokumentu. Kluczem jest tekst polski; wersja polska,
    /// nieznana wersja albo tekst bez tłumaczenia dają tekst polski bez zmian.
    /// </summary>
    public static class LokalizowaneTeksty
    {
        /// <summary>
        /// Keys must be unique, because a duplicate makes this initializer throw and the class fail
        /// to load. Lookups are exact and case-sensitive, so a key's punctuation and spaces must
        /// match the caller's text, e.g. ", z dnia: ".
        /// </summary>
        private static readonly Dictionary<string, string> angielskie = new Dictionary<string, string>
        {
            { "(różnica między korektą a dokumentem korygowanym - do zwrotu)", "(difference between the correction and the corrected document - to be refunded)" },
            { ", z dnia: ", ", dated: " },
            { "Adres e-mail", "E-mail address" },
            { "Aktualny stan rozliczeń:", "Current settlement status:" },
            { "Bieżąca faktura:", "Current invoice:" },
            { "Cena brutto", "Gross price" },
            { "Cena netto", "Net price" },
            { "Data zakończenia usługi:", "Service completion date:" },
            { "Data zamówienia:", "Order date:" },
            { "Ilość", "Quantity" },
            { "Incoterms:", "Incoterms:" },
            { "Jm", "Unit" },
            { "Korekta dotyczy: faktury VAT nr ", "Correction of VAT invoice no. " },
            { "Kraj przeznaczenia:", "Country of destination:" },
            { "Kwota VAT", "VAT amount" },
            { "Lp.", "No." },
            { "NIP", "VAT ID" },
            { "Na konto:", "Bank account:" },
            { "Nabywca", "Buyer" },
            { "Nazwa towaru lub usługi", "Description of goods or services" },
            { "Numer KSeF", "KSeF number" },
            { "Numer dowodu osobistego", "ID card number" },
            { "Opis oferty", "Offer description" },
            { "OŚWIADCZENIE NABYWCY", "BUYER'S STATEMENT" },
            { "Platnik:", "Payer:" },
            { "Podsumowanie korekty:", "Correction summary:" },
            { "Pozostaje:", "Remaining:" },
            { "REGON", "REGON" },
            { "Rabat", "Discount" },
            { "Razem do zapłaty:", "Total due:" },
            { "Razem do zwrotu:", "Total to be refunded:" },
            { "Razem po korekcie:", "Total after correction:" },
            { "Razem:", "Total:" },
            { "Rodzaj transakcji:", "Type of transaction:" },
            { "Rodzaj transportu:", "Mode of transport:" },
            { "Saldo końcowe:", "Closing balance:" },
            { "Saldo poprzednie:", "Previous balance:" },
            { "Sposób zapłaty:", "Payment method:" },
            { "Sprzedawca", "Seller" },
            { "Sprzedawca - Rolnik ryczałtowy", "Seller - flat-rate farmer" },
            { "Słownie złotych:", "Amount in words:" },
            { "Telefon", "Phone" },
            { "Termin realizacji:", "Delivery date:" },
            { "Termin zapłaty:", "Payment due:" },
            { "Uwagi:", "Remarks:" },
            { "VAT%", "VAT%" },
            { "W tym:", "Including:" },
            { "Wartość brutto", "Gross amount" },
            { "Wartość netto", "Net amount" },
            { "Wartość przed rabatem", "Amount before discount" },
            { "Wydany dnia", "Issued on" },
            { "Wystawiona w dniu:", "Issued on:" },
            { "Zapłacono:", "Paid:" },
            { "nr:", "no.:" },
            { "podpis osoby upoważnionej do odbioru faktury", "signature of the person authorised to receive the invoice" },
            { "podpis osoby upoważnionej do odbioru paragonu", "signature of the person authorised to receive the receipt" },
            { "podpis osoby upoważnionej do odbioru rachunku", "signature of the person authorised to receive the bill" },
            { "podpis osoby upoważnionej do odbioru zamówienia", "signature of the person authorised to receive the order" },
            { "podpis osoby upoważnionej do wystawienia faktury", "signature of the person authorised to issue the invoice" },
            { "podpis osoby upoważnionej do wystawienia paragonu", "signature of the person authorised to issue the receipt" },
            { "podpis osoby upoważnionej do wystawienia rachunku", "signature of the person authorised to issue the bill" },
            { "podpis osoby upoważnionej do wystawienia zamówienia", "signature of the person authorised to issue the order" },
            { "przez", "by" },
            { "Łącznie udzielono rabatu", "Total discount granted" }
        };

        /// <summary>
        /// Tekst polski w wersji językowej o podanej nazwie (np. "wersja angielska").
        /// </summary>
        public static string Przetlumacz(string tekstPolski, string wersjaJezykowa)
        {
            // Null passes through as null.
            if (tekstPolski == null)
                return null;
            // The version name is compared exactly, including case and spacing. Any other value,
            // the Polish version included, returns the input unchanged.
            if (wersjaJezykowa == "wersja angielska" && angielskie.TryGetValue(tekstPolski, out string tekst))
                return tekst;
            return tekstPolski;
        }
    }
}
