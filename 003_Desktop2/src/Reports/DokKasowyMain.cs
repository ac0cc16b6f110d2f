/*
 * Builds a fixed landscape A5 printout of one cash or bank document as eight stacked text lines,
 * each bound by bracket expressions to members of FakturaData.DokumentKasowy. All layout is set in
 * the constructor and nothing is changed at print time, so the caller only has to supply the data
 * object.
 */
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
    /// Wydruk jednego dokumentu kasowego lub bankowego (KP, KW, BP, BW). Źródło danych:
    /// DokumentKasowy.
    /// </summary>
    public class DokKasowyMain : XtraReport
    {
        public DokKasowyMain()
        {
            PaperKind = DXPaperKind.A5;
            Landscape = true;
            Margins = new DevExpress.Drawing.DXMargins(50, 50, 50, 50);
            // Only the type is set on the source, and the expressions below refer to its members;
            // in a form such as [Kasa!0.00], the part after the exclamation mark is the display
            // format.
            DataSource = new ObjectDataSource { Name = "objectDataSource1", DataSource = typeof(FakturaData.DokumentKasowy) };

            var detal = new DetailBand { HeightF = 560F };
            Bands.Add(detal);

            string[] wiersze =
            {
                "[TypDokumentu.Name] nr [NumerDokumentu]",
                "Data wystawienia: [DataWystawienia!dd.MM.yyyy]   Miejscowość: [Miejscowosc]",
                "Wystawca: [Podatnik.Name], [Podatnik.Adress], [Podatnik.Code] [Podatnik.City], NIP [Podatnik.NIP]",
                "Kontrahent: [Kotrahent.Name], [Kotrahent.Adress], [Kotrahent.Code] [Kotrahent.City], NIP [Kotrahent.NIP]",
                "Tytułem: [Tytulem]",
                "Kwota: [Kasa!0.00] zł",
                "Wystawił: [Wystawca]",
                "Wpłacił / otrzymał: [Odbiorca]",
            };
            for (int i = 0; i < wiersze.Length; i++)
            {
                detal.Controls.Add(new XRLabel
                {
                    Text = wiersze[i],
                    Font = new DXFont("Arial", i == 0 ? 12 : 9, i == 0 ? FontStyle.Bold : FontStyle.Regular),
                    LocationFloat = new PointFloat(0, i * 60),
                    SizeF = new SizeF(730, 55)
                });
            }
        }
    }
}
