using System.Collections.Generic;

namespace Desktop2.Integrations.FiscalPrinter
{
    /// <summary>
    /// Paragon do wydruku na drukarce fiskalnej. Kwoty brutto; forma płatności jako tekst
    /// (np. "GOTOWKA", "KARTA", "PRZELEW").
    /// </summary>
    public class FiscalReceipt
    {
        public List<FiscalReceiptItem> Items { get; set; } = new List<FiscalReceiptItem>();
        public decimal TotalAmount { get; set; }
        public string PaymentType { get; set; }
        public decimal PaymentAmount { get; set; }
        public string CashierName { get; set; }
    }

    /// <summary>
    /// Pozycja paragonu: cena jednostkowa brutto, stawka VAT i jej litera PTU (A..G).
    /// </summary>
    public class FiscalReceiptItem
    {
        public string Name { get; set; }
        public decimal Quantity { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal VatRate { get; set; }
        public char VatLetter { get; set; }
        public string Unit { get; set; }
    }
}
