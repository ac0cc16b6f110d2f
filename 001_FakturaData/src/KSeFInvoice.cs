/*
 * Plain row with no navigations and no constructor. Every identifier and the status are free text,
 * and nothing in the shown context fills CreatedAt or UpdatedAt automatically.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    /// <summary>
    /// Faktura zarejestrowana w KSeF: numer, status i sesja wysyłki.
    /// </summary>
    public class KSeFInvoice
    {
        public int KSeFInvoiceID { get; set; }
        public string KSeFNumber { get; set; }
        public string KSeFReferenceNumber { get; set; }
        public string KSeFSessionRef { get; set; }
        public string KSeFStatus { get; set; }
        public string InvoiceNumber { get; set; }
        public string InvoiceType { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
    }
}
