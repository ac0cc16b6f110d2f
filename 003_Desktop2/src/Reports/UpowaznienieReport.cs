/*
 * Builds a printable A4 portrait statement in which a taxpayer company declares that it is
 * entitled to receive VAT invoices and accepts invoices without the buyer's signature. Everything
 * is placed in the report header band, and the detail band has zero height, so the page prints
 * once and binds no data rows. Labels are laid top to bottom using a running y offset: each label
 * is placed at the current y, and y then moves down by a fixed step. The final y becomes the
 * header height. A null taxpayer gives empty company lines and a dotted blank address to fill in
 * by hand.
 */
using System.Drawing;
using System.Drawing.Printing;
using DevExpress.Drawing;
using DevExpress.Drawing.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using FakturaData;

namespace Desktop2.Reports
{
    public class UpowaznienieReport : XtraReport
    {
        public UpowaznienieReport(Podatnik? podatnik)
        {
            // Portrait A4 with equal 80-unit margins on all sides, and the content width below is
            // derived from these margins.
            this.Landscape = false;
            this.PaperKind = DXPaperKind.A4;
            this.Margins = new DXMargins(80, 80, 80, 80);

            // The detail band exists only because the report needs one. It has zero height, so it
            // adds nothing to the page.
            DetailBand detail = new DetailBand() { HeightF = 0 };
            // A height of 900 is only a starting value and is replaced by the measured y at the
            // end.
            ReportHeaderBand header = new ReportHeaderBand() { HeightF = 900 };
            Bands.AddRange(new Band[] { detail, header });

            // 827 is the A4 width in the report's hundredths of an inch. With both side margins
            // removed, the usable width is 827 - 80 - 80 = 667.
            float pageW = 827f - this.Margins.Left - this.Margins.Right;
            string font = "Times New Roman";
            float y = 0f;

            // Miejscowosc i data
            header.Controls.Add(new XRLabel
            {
                Text = "................................., dnia ..............................",
                Font = new DXFont(font, 10f),
                TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight,
                LocationFloat = new DevExpress.Utils.PointFloat(0, y),
                SizeF = new SizeF(pageW, 22f)
            });
            // Steps add the label height plus spacing. Here a 22-high label is followed by a 60
            // step, which leaves a gap before the title.
            y += 60f;

            // Tytul
            header.Controls.Add(new XRLabel
            {
                Text = "OŚWIADCZENIE",
                Font = new DXFont(font, 16f, DXFontStyle.Bold),
                TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter,
                LocationFloat = new DevExpress.Utils.PointFloat(0, y),
                SizeF = new SizeF(pageW, 40f)
            });
            y += 70f;

            // Tresc
            string[] lines = new[]
            {
                "Niniejszym informujemy, że na podstawie art. 9 ust. 2 ustawy z dnia 08.01.1993 o podatku od towarów i usług oraz podatku akcyzowym, nasza firma jest upoważniona do otrzymywania faktury VAT.",
                "",
                "Oświadczamy, że wyrażamy zgodę na wystawienie i wysłanie faktury VAT bez podpisu nabywcy (osoby upoważnionej do odbioru faktury).",
                "",
                "Oświadczenie jest ważne do odwołania."
            };
            // Text paragraphs take 48 units of height and the empty strings act as 12-unit
            // spacers. The five entries advance y by 48+12+48+12+48 = 168.
            foreach (string l in lines)
            {
                header.Controls.Add(new XRLabel
                {
                    Text = l,
                    Font = new DXFont(font, 11f),
                    Multiline = true,
                    WordWrap = true,
                    TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft,
                    AutoWidth = false,
                    CanGrow = true,
                    LocationFloat = new DevExpress.Utils.PointFloat(0, y),
                    SizeF = new SizeF(pageW, l.Length == 0 ? 12f : 48f)
                });
                // The advance is fixed rather than measured, so it must stay equal to the label
                // height chosen above to keep the paragraphs from drifting apart.
                y += l.Length == 0 ? 12f : 48f;
            }
            y += 30f;

            // Dane firmy
            header.Controls.Add(new XRLabel
            {
                Text = "Dane firmy:",
                Font = new DXFont(font, 11f, DXFontStyle.Bold),
                LocationFloat = new DevExpress.Utils.PointFloat(0, y),
                SizeF = new SizeF(pageW, 20f)
            });
            y += 26f;

            // Each field falls back to an empty string so the labels below never receive null when
            // there is no taxpayer or a property is unset.
            string name = podatnik?.Name ?? string.Empty;
            string address = podatnik?.Adress ?? string.Empty;
            // The postal code and city are joined with a space and trimmed. For example, code
            // "00-001" with a null city gives "00-001", and both null gives an empty string.
            string city = podatnik != null ? ((podatnik.Code ?? string.Empty) + " " + (podatnik.City ?? string.Empty)).Trim() : string.Empty;
            string nip = podatnik?.NIP ?? string.Empty;

            // The NIP line keeps its prefix even when the number is empty, so the line still
            // prints as "NIP: ".
            foreach (string l in new[] { name, address, city, "NIP: " + nip })
            {
                header.Controls.Add(new XRLabel
                {
                    Text = l,
                    Font = new DXFont(font, 11f),
                    LocationFloat = new DevExpress.Utils.PointFloat(20f, y),
                    SizeF = new SizeF(pageW - 20f, 20f)
                });
                y += 22f;
            }
            y += 18f;

            // Adres do korespondencji (gdzie slac faktury)
            header.Controls.Add(new XRLabel
            {
                Text = "Adres do korespondencji:",
                Font = new DXFont(font, 11f, DXFontStyle.Bold),
                LocationFloat = new DevExpress.Utils.PointFloat(0, y),
                SizeF = new SizeF(pageW, 20f)
            });
            y += 26f;
            // When both the address and the city are blank, a dotted line is printed for
            // handwriting. Otherwise the city is appended after a comma only when it is non-empty.
            header.Controls.Add(new XRLabel
            {
                Text = string.IsNullOrWhiteSpace(address) && string.IsNullOrWhiteSpace(city)
                    ? "..............................................................................."
                    : address + (string.IsNullOrEmpty(city) ? string.Empty : ", " + city),
                Font = new DXFont(font, 11f),
                LocationFloat = new DevExpress.Utils.PointFloat(20f, y),
                SizeF = new SizeF(pageW - 20f, 20f)
            });
            y += 70f;

            // Miejsce na podpis
            header.Controls.Add(new XRLabel
            {
                Text = ".......................................................",
                Font = new DXFont(font, 11f),
                TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight,
                LocationFloat = new DevExpress.Utils.PointFloat(0, y),
                SizeF = new SizeF(pageW, 20f)
            });
            y += 22f;
            header.Controls.Add(new XRLabel
            {
                Text = "podpis osoby upoważnionej",
                Font = new DXFont(font, 10f),
                TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight,
                LocationFloat = new DevExpress.Utils.PointFloat(0, y),
                SizeF = new SizeF(pageW, 18f)
            });
            y += 30f;

            // The header is sized to the content. Tracing the steps gives y = 608, which replaces
            // the initial 900 and removes the trailing blank space.
            header.HeightF = y;
        }
    }
}
