/*
 * Builds a ZUS transfer form in code as two identical slips stacked on one A4 page. Each slip is a
 * bold title followed by one bordered line per entry in the Pola table. Every line joins a caption
 * with an expression, so the values come from the Entity property of whatever object the caller
 * puts into the empty ObjectDataSource. The recipient name is fixed text.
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
    /// Polecenie przelewu / wpłata na rachunek składkowy ZUS, w dwóch odcinkach (dla zleceniodawcy
    /// i dla banku). Źródło danych to obiekt z właściwością Entity (PrzelewUS): widok przelewu
    /// (PrzelewUSViewModel) albo PrzelewZUSDataSource z listy przelewów.
    /// </summary>
    public class PrzelewZUSReport : XtraReport
    {
        /// <summary>Opis pola formularza i wyrażenie, które je wypełnia.</summary>
        private static readonly string[,] Pola =
        {
            { "Nazwa odbiorcy", "ZAKŁAD UBEZPIECZEŃ SPOŁECZNYCH" },
            { "Nr rachunku odbiorcy (NRS)", "[Entity.NumerRachunkuZUS]" },
            { "Kwota", "[Entity.Kwota!0.00]" },
            { "Nr rachunku zleceniodawcy", "[Entity.NumerRachunku]" },
            { "Nazwa zleceniodawcy", "[Entity.NazwaPodatnika]" },
            { "Adres zleceniodawcy", "[Entity.AdresPodatnika]" },
            { "NIP płatnika", "[Entity.Identyfikator]" },
            { "Typ drugiego identyfikatora", "[Entity.TypIdentyfikatora.Symbol]" },
            { "Drugi identyfikator płatnika", "[Entity.IdentyfikatorUuzupelniajacy]" },
            { "Typ wpłaty", "[Entity.TypWplatyZUS.Symbol]" },
            { "Deklaracja (MM RRRR)", "[Entity.ZUSDeklaracja]" },
            { "Nr deklaracji", "[Entity.NumerDeklaracji]" },
            { "Nr decyzji / umowy / tytułu wykonawczego", "[Entity.IdentyfikatorZobowiazania]" },
            { "Data", "[Entity.DataPrzelewu!dd.MM.yyyy]" },
        };

        public PrzelewZUSReport()
        {
            PaperKind = DXPaperKind.A4;
            // Tenths of a millimetre make the coordinates below real distances. For example, a
            // width of 1900 equals the 190 mm between the 10 mm margins of a 210 mm sheet.
            ReportUnit = ReportUnit.TenthsOfAMillimeter;
            Margins = new DevExpress.Drawing.DXMargins(100, 100, 100, 100);
            DataSource = new ObjectDataSource { Name = "objectDataSource1" };

            // 2700 is 270 mm, enough for two 135 mm slips within the 277 mm printable height.
            var detal = new DetailBand { HeightF = 2700F };
            Bands.Add(detal);

            // Drugi odcinek leży 1350 (dziesiątych mm) niżej i powtarza te same pola.
            string[] odcinki = { "odcinek dla zleceniodawcy", "odcinek dla banku" };
            for (int o = 0; o < odcinki.Length; o++)
            {
                float y = o * 1350F;
                detal.Controls.Add(new XRLabel
                {
                    Text = "POLECENIE PRZELEWU / WPŁATA — ZUS (" + odcinki[o] + ")",
                    Font = new DXFont("Arial", 9, FontStyle.Bold),
                    LocationFloat = new PointFloat(0, y),
                    SizeF = new SizeF(1900, 60)
                });
                // GetLength(0) counts the 14 rows. Row i sits at y + 80 + i·85, so the last row (i
                // = 13) starts at y + 1185 and ends at y + 1260, before the next slip at 1350.
                for (int i = 0; i < Pola.GetLength(0); i++)
                {
                    detal.Controls.Add(new XRLabel
                    {
                        Text = Pola[i, 0] + ": " + Pola[i, 1],
                        Font = new DXFont("Arial", 8),
                        Borders = BorderSide.Bottom,
                        LocationFloat = new PointFloat(0, y + 80 + i * 85),
                        SizeF = new SizeF(1900, 75)
                    });
                }
            }
        }
    }
}
