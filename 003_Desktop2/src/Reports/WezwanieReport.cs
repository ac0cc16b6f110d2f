using System.Drawing;
using DevExpress.Drawing;
using DevExpress.Drawing.Printing;
using DevExpress.XtraReports.UI;

namespace Desktop2.Reports
{
    /// <summary>
    /// Wydruk wezwania do zapłaty: treść wezwania (z podstawionymi już danymi) na stronie A4,
    /// a gdy drukujemy adres na kopercie, dane odbiorcy w miejscu okienka koperty DL
    /// (po prawej u góry).
    /// </summary>
    public class WezwanieReport : XtraReport
    {
        private readonly XRLabel adresKoperta;
        private readonly XRLabel tresc;

        public WezwanieReport()
        {
            this.Landscape = false;
            this.PaperKind = DXPaperKind.A4;
            this.Margins = new DXMargins(80, 80, 60, 60);

            DetailBand detail = new DetailBand() { HeightF = 0 };
            ReportHeaderBand header = new ReportHeaderBand() { HeightF = 900 };
            Bands.AddRange(new Band[] { detail, header });

            // A4 ma 827 setnych cala szerokości.
            float pageW = 827f - this.Margins.Left - this.Margins.Right;

            // Okienko koperty DL: ok. 9 x 4,5 cm, od prawej krawędzi.
            adresKoperta = new XRLabel
            {
                Name = "adresKoperta",
                Font = new DXFont("Times New Roman", 11f),
                Multiline = true,
                WordWrap = true,
                Visible = false,
                LocationFloat = new DevExpress.Utils.PointFloat(pageW - 360f, 80f),
                SizeF = new SizeF(360f, 110f)
            };
            header.Controls.Add(adresKoperta);

            tresc = new XRLabel
            {
                Name = "tresc",
                Font = new DXFont("Times New Roman", 11f),
                Multiline = true,
                WordWrap = true,
                CanGrow = true,
                AutoWidth = false,
                TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft,
                LocationFloat = new DevExpress.Utils.PointFloat(0, 220f),
                SizeF = new SizeF(pageW, 640f)
            };
            header.Controls.Add(tresc);
        }

        /// <summary>
        /// Treść wezwania.
        /// </summary>
        public string Content
        {
            get { return tresc.Text; }
            set { tresc.Text = value ?? string.Empty; }
        }

        /// <summary>
        /// Dane odbiorcy w okienku koperty: nazwa, ulica, kod i miejscowość w osobnych wierszach.
        /// </summary>
        public void UstawAdresKoperta(string nazwa, string ulica, string miasto)
        {
            adresKoperta.Text = string.Join("\n", nazwa ?? string.Empty, ulica ?? string.Empty, miasto ?? string.Empty);
            adresKoperta.Visible = true;
        }
    }
}
