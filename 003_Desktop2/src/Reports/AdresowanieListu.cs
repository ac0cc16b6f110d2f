using System.Drawing;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Drawing;
using DevExpress.Drawing.Printing;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace Desktop2.Reports
{
    /// <summary>
    /// Adres odbiorcy na liście (A4, do koperty z okienkiem): jedna strona na każdego zaznaczonego
    /// kontrahenta (SelectedEntities z AdresowanieListuViewModel). Blok adresu leży PozycjaX mm od
    /// lewej i PozycjaY mm od góry obszaru wydruku, czcionką Rozmiar pt.
    /// </summary>
    public class AdresowanieListu : XtraReport
    {
        private readonly XRPanel adres;

        public int Rozmiar { get; set; }
        public float PozycjaX { get; set; }
        public float PozycjaY { get; set; }

        public AdresowanieListu()
        {
            PaperKind = DXPaperKind.A4;
            ReportUnit = ReportUnit.TenthsOfAMillimeter;
            Margins = new DevExpress.Drawing.DXMargins(100, 100, 100, 100);
            DataSource = new ObjectDataSource { Name = "objectDataSource1" };
            DataMember = "SelectedEntities";

            var detal = new DetailBand { HeightF = 400F };
            Bands.Add(detal);

            // Każdy adresat poza pierwszym zaczyna nową stronę.
            int wiersz = 0;
            var nowaStrona = new XRPageBreak { LocationFloat = new PointFloat(0, 0) };
            nowaStrona.BeforePrint += (s, e) => e.Cancel = wiersz++ == 0;
            detal.Controls.Add(nowaStrona);

            adres = new XRPanel { SizeF = new SizeF(900, 300), Borders = BorderSide.None };
            string[] linie = { "[SelectedEntities.Name]", "[SelectedEntities.Adress]", "[SelectedEntities.Code] [SelectedEntities.City]" };
            for (int i = 0; i < linie.Length; i++)
                adres.Controls.Add(new XRLabel { Text = linie[i], LocationFloat = new PointFloat(0, i * 80), SizeF = new SizeF(900, 75) });
            detal.Controls.Add(adres);

            BeforePrint += (s, e) =>
            {
                wiersz = 0;
                var czcionka = new DXFont("Tahoma", Rozmiar > 0 ? Rozmiar : 10);
                foreach (XRControl linia in adres.Controls)
                    linia.Font = czcionka;
                adres.LocationFloat = new PointFloat(PozycjaX * 10, PozycjaY * 10);
            };
        }
    }
}
