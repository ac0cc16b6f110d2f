/*
 * Pairs an identifier string with a TypTlumaczenia value, which the table stores as an integer.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class LocalizedStringsForPrinting
    {
        public int LocalizedStringsForPrintingID { get; set; }
        public string Identyfikator { get; set; }
        public TypTlumaczenia TypTlumaczenia { get; set; }
    }
}
