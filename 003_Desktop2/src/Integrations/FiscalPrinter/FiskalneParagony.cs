using System.Linq;

namespace Desktop2.Integrations.FiscalPrinter
{
    /// <summary>
    /// Zamiana Dokumentu (rachunek uniwersalny) na FiscalReceipt do
    /// wydruku na drukarce fiskalnej.
    /// </summary>
    public static class FiskalneParagony
    {
        /// <summary>
        /// Stawka vat - literka kolumny drukarki:
        ///   'A' = 23%
        ///   'B' = 8%
        ///   'C' = 5%
        ///   'D' = 0%
        ///   'G' = stawka zwolniona / nie podlega
        /// Nieznana stawka -> 'A'.
        /// </summary>
        public static char LiteraPTU(decimal stawkaVat, bool zwolniona = false)
        {
            // Exemption wins over any numeric rate.
            if (zwolniona) return 'G';
            // Exact decimal comparison: 23.00m matches, while 22.99 or 7 fall through to 'A'.
            if (stawkaVat == 23m) return 'A';
            if (stawkaVat == 8m) return 'B';
            if (stawkaVat == 5m) return 'C';
            if (stawkaVat == 0m) return 'D';
            return 'A';
        }

        /// <summary>
        /// Nazwa pozycji na paragonie. Ograniczenie długości - ustawienie
        /// FiskalMaxDlugoscNazwy (0 = bez ograniczenia).
        /// </summary>
        public static string NazwaNaParagon(string nazwa)
        {
            if (string.IsNullOrEmpty(nazwa)) return "";
            int max;
            try { max = Desktop2.Properties.Settings.Default.FiskalMaxDlugoscNazwy; }
            catch { max = 0; }
            // Cut by character count, e.g. with max 20 a 25-character name keeps its first 20
            // characters.
            if (max <= 0 || nazwa.Length <= max) return nazwa;
            return nazwa.Substring(0, max);
        }

        /// <summary>
        /// Dokument -> paragon fiskalny. Ceny na paragonie są brutto.
        /// Zwrot null gdy brak dokumentu lub brak pozycji.
        /// </summary>
        public static FiscalReceipt ZDokumentu(FakturaData.Dokument dokument)
        {
            // Returns null rather than an empty receipt.
            if (dokument == null || dokument.PozycjeDokumentu == null ||
                !dokument.PozycjeDokumentu.Any())
                return null;

            // The payment always equals the gross total. A missing payment form gives "GOTOWKA".
            FiscalReceipt paragon = new FiscalReceipt
            {
                TotalAmount = dokument.WartoscBrutto,
                PaymentType = dokument.FormaPlatnosci != null ? dokument.FormaPlatnosci.Name : "GOTOWKA",
                PaymentAmount = dokument.WartoscBrutto,
                CashierName = BezpiecznyKodKasjera()
            };

            foreach (FakturaData.PozycjaDokumentu poz in dokument.PozycjeDokumentu)
            {
                decimal stawka = (decimal)poz.StawkaVATWartosc;
                string nazwaVat = (poz.StawkaVATNazwa ?? "").ToLowerInvariant();
                // Matched anywhere in the lowercased name and the dot is required, so "zw" without
                // a dot is not treated as exempt.
                bool zwolniona = nazwaVat.Contains("zw.") || nazwaVat.Contains("np.");
                paragon.Items.Add(new FiscalReceiptItem
                {
                    Name = NazwaNaParagon(poz.NazwaPozycji),
                    Quantity = poz.Ilosc,
                    UnitPrice = poz.Rabat > 0 && poz.Ilosc != 0 ? poz.WartoscBrutto / poz.Ilosc : poz.CenaBrutto,
                    VatRate = stawka,
                    VatLetter = LiteraPTU(stawka, zwolniona),
                    Unit = string.IsNullOrWhiteSpace(poz.JM) ? "szt" : poz.JM
                });
            }
            return paragon;
        }

        private static string BezpiecznyKodKasjera()
        {
            // A null setting or a read failure gives an empty cashier code.
            try { return Desktop2.Properties.Settings.Default.FiskalKodKasjera ?? ""; }
            catch { return ""; }
        }
    }
}
