/*
 * Log row with text, a required operation time, and an event type kept as an integer.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class Log
    {
        public int LogID { get; set; }
        public string Name { get; set; }
        public DateTime DataOperacji { get; set; }
        public TypZdarzeniaEnum TypZdarzeniaEnum { get; set; }
    }
}
