/*
 * Turns the properties the caller sets after construction into the text of a printed transfer
 * form; the BeforePrint handler copies them onto two identical sets of labels, one in the upper
 * half of the page and one in the lower.
 */
using System;
using System.ComponentModel;
using DevExpress.XtraReports.UI;

namespace Desktop2.Reports
{
    public partial class PrzelewZwyklyReport : XtraReport
    {
        /// <summary>
        /// InitializeComponent creates the labels and subscribes the BeforePrint handler, so
        /// properties only need setting before printing starts.
        /// </summary>
        public PrzelewZwyklyReport()
        {
            InitializeComponent();
        }

        public string NazwaOdbiorcy { get; set; }
        public string AdresOdbiorcy { get; set; }
        public string BankOdbiorcy { get; set; }
        public string SymbolRachunkuOdbiorcy { get; set; }
        public string NumerRachunkuOdbiorcy { get; set; }
        public string NazwaZleceniodawcy { get; set; }
        public string AdresZleceniodawcy { get; set; }
        public string BankZleceniodawcy { get; set; }
        public string SymbolRachunkuZleceniodawcy { get; set; }
        public string NumerRachunkuZleceniodawcy { get; set; }
        public DateTime? DataPrzelewu { get; set; }
        public string Tytulem { get; set; }
        public string Kwota { get; set; }

        private void PrzelewZwyklyReport_BeforePrint(object sender, CancelEventArgs e)
        {
            this.OdbiorcaLBL.Text = NazwaOdbiorcy;
            // Whitespace, empty or null address falls back to the bank name, e.g. "  " prints
            // BankOdbiorcy.
            this.odbiorcaBank.Text = string.IsNullOrWhiteSpace(AdresOdbiorcy) ? BankOdbiorcy : AdresOdbiorcy;
            // Null parts join as empty text, so two nulls print a single space.
            this.numerRachunkuOdb.Text = SymbolRachunkuOdbiorcy + " " + NumerRachunkuOdbiorcy;
            // With the setting on, "201,60" prints "**201,60*"; the lower copy (xrLabel4) always
            // gets the plain amount.
            this.kwota.Text = Desktop2.Properties.Settings.Default.PrzelewKwotaGwiazdki ? "**" + Kwota + "*": Kwota;
            this.nrRachunkuZle.Text = NumerRachunkuZleceniodawcy;
            this.nazwa1.Text = NazwaZleceniodawcy;
            this.nazwa2.Text = AdresZleceniodawcy;
            this.tytulem1.Text = Tytulem;
            // The date uses the current culture's short format; no date prints empty.
            this.data.Text = DataPrzelewu?.ToShortDateString() ?? "";
          
          
            this.xrLabel1.Text = NazwaOdbiorcy;
            this.xrLabel2.Text = string.IsNullOrWhiteSpace(AdresOdbiorcy) ? BankOdbiorcy : AdresOdbiorcy;
            this.xrLabel3.Text =  SymbolRachunkuOdbiorcy + " " + NumerRachunkuOdbiorcy;
            this.xrLabel4.Text = Kwota;
            this.xrLabel5.Text = NumerRachunkuZleceniodawcy;
            this.xrLabel6.Text = NazwaZleceniodawcy;
            this.xrLabel7.Text = AdresZleceniodawcy;
            this.xrLabel8.Text = Tytulem;

            this.xrLabel10.Text = DataPrzelewu?.ToShortDateString() ?? "";
            
        }

    }
}
