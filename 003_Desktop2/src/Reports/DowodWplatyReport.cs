/*
 * Lays out a one-page A4 payment receipt in code, with a header, five rows for VAT rates, a totals
 * row and a signature line. No label is bound to data. Each one fills its text in a BeforePrint
 * handler that reads this report's public properties, so those properties must be set before the
 * document is created. Empty cells in the rate rows are produced by PozycjaText. The totals
 * printed are the Razem* values exactly as given.
 */
using DevExpress.Drawing;
using DevExpress.Drawing.Printing;
using System.Collections.Generic;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace Desktop2.Reports
{
    /// <summary>
    /// One rate row of the receipt. Stawka is printed exactly as it is, and the three amounts are
    /// printed with two decimals.
    /// </summary>
    public class DowodWplatyReportPozycja
    {
        public string Stawka { get; set; }
        public decimal Netto { get; set; }
        public decimal Vat { get; set; }
        public decimal Brutto { get; set; }
    }

    public class DowodWplatyReport : XtraReport
    {
        /// <summary>
        /// Number of rate rows laid out. Items in Pozycje from index 5 onward are never printed.
        /// Each extra row moves the totals and the signature 20 units lower inside the fixed
        /// 560-high band.
        /// </summary>
        private const int MaxWierszy = 5;

        public string NumerDW { get; set; }
        public string NumerPKPiR { get; set; }
        public string NumerESVAT { get; set; }
        public string Data { get; set; }
        public string Tekst { get; set; }
        public List<DowodWplatyReportPozycja> Pozycje { get; set; }
        public decimal RazemNetto { get; set; }
        public decimal RazemVat { get; set; }
        public decimal RazemBrutto { get; set; }

        public DowodWplatyReport()
        {
            Name = "DowodWplatyReport";
            Landscape = false;
            PaperKind = DXPaperKind.A4;

            Bands.Add(CreateDetail());
        }

        private DetailBand CreateDetail()
        {
            // y goes down the band: 20 for the register numbers, 45 for ESVAT, 85 for the title,
            // 125 for the text, 165 for the table header, 187 to 287 for the rows, 295 for the
            // totals, 375 for the line and 380 for the signature.
            var band = new DetailBand { HeightF = 560 };
            float x = 20;
            float y = 20;

            var lblNrPkpirTitle = CreateLabel("Nr w PKPiR:", x, y, 100, 20);
            var lblNrPkpir = CreateLabel("", x + 110, y, 150, 20);
            // The handler reads NumerPKPiR when the label prints, not when it is built, so values
            // set after the constructor still appear.
            lblNrPkpir.BeforePrint += (s, e) => ((XRLabel)s).Text = NumerPKPiR;

            var lblDataTitle = CreateLabel("Dnia:", x + 350, y, 50, 20);
            var lblData = CreateLabel("", x + 400, y, 150, 20);
            lblData.BeforePrint += (s, e) => ((XRLabel)s).Text = Data;

            y += 25;

            var lblNrEsvatTitle = CreateLabel("Nr w ESVAT:", x, y, 100, 20);
            var lblNrEsvat = CreateLabel("", x + 110, y, 150, 20);
            lblNrEsvat.BeforePrint += (s, e) => ((XRLabel)s).Text = NumerESVAT;

            y += 40;

            var lblNrDw = CreateLabel("", x + 150, y, 300, 30, bold: true);
            lblNrDw.Font = new DXFont("Tahoma", 16, DXFontStyle.Bold);
            // If NumerDW is null, the interpolation leaves only the "D.W. nr " prefix.
            lblNrDw.BeforePrint += (s, e) => ((XRLabel)s).Text = $"D.W. nr {NumerDW}";

            y += 40;

            var lblTekst = CreateLabel("", x, y, 500, 20);
            lblTekst.BeforePrint += (s, e) => ((XRLabel)s).Text = Tekst;

            var controls = new List<XRControl>
            {
                lblNrPkpirTitle,
                lblNrPkpir,
                lblNrEsvatTitle,
                lblNrEsvat,
                lblDataTitle,
                lblData,
                lblNrDw,
                lblTekst
            };

            y += 40;

            var lblStawkaH = CreateLabel("W/g stawki", x, y, 120, 22, bold: true);
            var lblNettoH = CreateLabel("Netto", x + 120, y, 120, 22, bold: true);
            var lblVatH = CreateLabel("VAT", x + 240, y, 120, 22, bold: true);
            var lblBruttoH = CreateLabel("Brutto", x + 360, y, 120, 22, bold: true);

            // All header cells get borders and right alignment first. The rate column is then
            // switched back to left alignment below.
            foreach (var lbl in new[] { lblStawkaH, lblNettoH, lblVatH, lblBruttoH })
            {
                lbl.Borders = BorderSide.All;
                lbl.TextAlignment = TextAlignment.MiddleRight;
                controls.Add(lbl);
            }

            lblStawkaH.TextAlignment = TextAlignment.MiddleLeft;

            y += 22;

            for (int index = 0; index < MaxWierszy; index++)
            {
                // The copy is needed because a C# for loop shares one variable across its
                // iterations. Without it, every handler would see 5 and print an empty cell.
                int idx = index;

                var lblStawka = CreateLabel("", x, y, 120, 20);
                var lblNetto = CreateLabel("", x + 120, y, 120, 20);
                var lblVat = CreateLabel("", x + 240, y, 120, 20);
                var lblBrutto = CreateLabel("", x + 360, y, 120, 20);

                lblStawka.BeforePrint += (s, e) =>
                {
                    ((XRLabel)s).Text = PozycjaText(idx, p => p.Stawka);
                };

                lblNetto.BeforePrint += (s, e) =>
                {
                    ((XRLabel)s).Text = PozycjaText(idx, p => p.Netto.ToString("#####0.00"));
                };

                lblVat.BeforePrint += (s, e) =>
                {
                    ((XRLabel)s).Text = PozycjaText(idx, p => p.Vat.ToString("#####0.00"));
                };

                lblBrutto.BeforePrint += (s, e) =>
                {
                    ((XRLabel)s).Text = PozycjaText(idx, p => p.Brutto.ToString("#####0.00"));
                };

                // Unlike its header, the rate cell is right-aligned, the same as the amount
                // columns.
                lblStawka.TextAlignment = TextAlignment.MiddleRight;
                lblNetto.TextAlignment = TextAlignment.MiddleRight;
                lblVat.TextAlignment = TextAlignment.MiddleRight;
                lblBrutto.TextAlignment = TextAlignment.MiddleRight;

                controls.Add(lblStawka);
                controls.Add(lblNetto);
                controls.Add(lblVat);
                controls.Add(lblBrutto);

                y += 20;
            }

            y += 8;

            var lblRazem = CreateLabel("RAZEM", x, y, 120, 22, bold: true);
            var lblRazemNetto = CreateLabel("", x + 120, y, 120, 22, bold: true);
            var lblRazemVat = CreateLabel("", x + 240, y, 120, 22, bold: true);
            var lblRazemBrutto = CreateLabel("", x + 360, y, 120, 22, bold: true);

            // The totals come straight from the Razem* properties and are not summed from Pozycje,
            // so the caller must keep them consistent.
            lblRazemNetto.BeforePrint += (s, e) => ((XRLabel)s).Text = RazemNetto.ToString("#####0.00");
            lblRazemVat.BeforePrint += (s, e) => ((XRLabel)s).Text = RazemVat.ToString("#####0.00");
            lblRazemBrutto.BeforePrint += (s, e) => ((XRLabel)s).Text = RazemBrutto.ToString("#####0.00");

            foreach (var lbl in new[] { lblRazem, lblRazemNetto, lblRazemVat, lblRazemBrutto })
            {
                lbl.Borders = BorderSide.All;
                lbl.TextAlignment = TextAlignment.MiddleRight;
                controls.Add(lbl);
            }

            lblRazem.TextAlignment = TextAlignment.MiddleLeft;

            y += 80;

            // The signature line sits 80 units below the totals row, at x from 370 to 570.
            var lblLine = new XRLine
            {
                LocationF = new PointFloat(x + 350, y),
                SizeF = new System.Drawing.SizeF(200, 2)
            };

            controls.Add(lblLine);
            y += 5;

            var lblPodpis = CreateLabel("pieczątka/podpis", x + 380, y, 150, 20);
            lblPodpis.Font = new DXFont("Tahoma", 8);
            controls.Add(lblPodpis);

            band.Controls.AddRange(controls.ToArray());
            return band;
        }

        private string PozycjaText(int idx, System.Func<DowodWplatyReportPozycja, string> selector)
        {
            // A null list, or an index past the end, gives an empty cell, so fewer than five items
            // leave blank rows instead of throwing.
            if (Pozycje == null || idx >= Pozycje.Count)
            {
                return "";
            }

            return selector(Pozycje[idx]);
        }

        /// <summary>
        /// Every label starts in 10-point Tahoma, regular or bold. The title and the signature
        /// caption replace this font after creation.
        /// </summary>
        private XRLabel CreateLabel(string text, float x, float y, float width, float height, bool bold = false)
        {
            return new XRLabel
            {
                Text = text,
                LocationF = new PointFloat(x, y),
                SizeF = new System.Drawing.SizeF(width, height),
                Font = new DXFont("Tahoma", 10, bold ? DXFontStyle.Bold : DXFontStyle.Regular)
            };
        }
    }
}
