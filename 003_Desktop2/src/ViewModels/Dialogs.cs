/*
 * Defines two plain data types with no logic. OkresEwidencjiInfo pairs a display string with an
 * OkresEwidencji value, and both can only be set through its constructor. EwidencjaPozycjaRow is a
 * mutable row of text and decimal fields.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using FakturaData;

using System.Windows;
using System.Windows.Controls;
using static FakturaData.FakturaDBContext;

namespace Desktop2.ViewModels
{
    public class OkresEwidencjiInfo
    {
        public OkresEwidencjiInfo(string displayName, OkresEwidencji value)
        {
            DisplayName = displayName;
            Value = value;
        }

        public string DisplayName { get; private set; }
        public OkresEwidencji Value { get; private set; }
    }

    public class EwidencjaPozycjaRow
    {
        public int Lp { get; set; }
        public string NumerDokumentu { get; set; }
        public string Kontrahent { get; set; }
        public string NazwaTowaru { get; set; }
        public string Stawka { get; set; }
        public decimal WartoscNetto { get; set; }
        public decimal KwotaVAT { get; set; }
        /// <summary>
        /// Nothing here checks that WartoscBrutto equals WartoscNetto plus KwotaVAT, so whoever
        /// fills the row supplies all three amounts.
        /// </summary>
        public decimal WartoscBrutto { get; set; }
        public string GTU { get; set; }
        public string Procedura { get; set; }
    }
}
