/*
 * Builds a cash report in code. The header holds the title, subtitle, previous balance and column
 * captions. The detail band prints one bordered row per DokumentKasowy. The footer holds
 * per-column income and expense totals plus the current balance. The two balances and the subtitle
 * are not computed here: the caller sets the properties, and a report-level BeforePrint copies
 * them into their labels.
 */
using System.Drawing;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Drawing;
using DevExpress.Drawing.Printing;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using FakturaData;

namespace Desktop2.Reports
{
    /// <summary>
    /// Raport kasowy: dokumenty kasowe i bankowe (źródło danych: lista DokumentKasowy) z kolumnami
    /// przychodu i rozchodu, saldem poprzednim na początku i saldem aktualnym na końcu.
    /// </summary>
    public class RaportKasowy : XtraReport
    {
        /// <summary>
        /// Header and footer labels filled from the public properties in BeforePrint.
        /// </summary>
        private readonly XRLabel podtytul;
        private readonly XRLabel saldoPoprzednie;
        private readonly XRLabel aktualneSaldo;

        /// <summary>Okres albo numer raportu pod tytułem.</summary>
        public string SubTitle { get; set; }
        /// <summary>
        /// Printed with two decimals. It must be set before the document is generated, because
        /// BeforePrint reads it then.
        /// </summary>
        public decimal SaldoPoprzednie { get; set; }
        public decimal AktualneSaldo { get; set; }

        /// <summary>
        /// Relative column weights totalling 1880. At the 727 table width, Data gets about 85,
        /// Numer 116, Tytułem 271 and each amount column about 128.
        /// </summary>
        private static readonly float[] Szerokosci = { 220, 300, 700, 330, 330 };

        public RaportKasowy()
        {
            PaperKind = DXPaperKind.A4;
            Margins = new DevExpress.Drawing.DXMargins(50, 50, 50, 50);
            // The type only describes the DokumentKasowy fields; rows appear once the caller
            // supplies a list.
            DataSource = new ObjectDataSource { Name = "objectDataSource1", DataSource = typeof(DokumentKasowy) };

            var naglowek = new ReportHeaderBand { HeightF = 160F };
            var detal = new DetailBand { HeightF = 25F };
            var stopka = new ReportFooterBand { HeightF = 60F };
            Bands.AddRange(new Band[] { naglowek, detal, stopka });

            naglowek.Controls.Add(new XRLabel { Text = "RAPORT KASOWY", Font = new DXFont("Arial", 14, FontStyle.Bold), LocationFloat = new PointFloat(0, 0), SizeF = new SizeF(727, 35) });
            podtytul = new XRLabel { Font = new DXFont("Arial", 10), LocationFloat = new PointFloat(0, 40), SizeF = new SizeF(727, 25) };
            saldoPoprzednie = new XRLabel { Font = new DXFont("Arial", 9), LocationFloat = new PointFloat(0, 70), SizeF = new SizeF(727, 25) };
            naglowek.Controls.Add(podtytul);
            naglowek.Controls.Add(saldoPoprzednie);
            // Captions start at 110, below the title (0–35), the subtitle (40–65) and the
            // previous-balance line (70–95).
            naglowek.Controls.Add(Tabela(110, true, "Data", "Numer", "Tytułem", "Przychód", "Rozchód"));

            detal.Controls.Add(Tabela(0, false, "[DataWystawienia!dd.MM.yyyy]", "[NumerDokumentu]", "[Tytulem]", "[Przychod!0.00]", "[Rozchod!0.00]"));

            // Footer row: the Razem caption sits in the third column, and cells 3 and 4 are left
            // empty for the sums.
            var sumy = Tabela(0, true, "", "", "Razem:", "", "");
            XRTableRow w = sumy.Rows[0];
            // Sumy kolumn przychodu i rozchodu ze wszystkich wierszy raportu.
            for (int i = 3; i <= 4; i++)
            {
                w.Cells[i].ExpressionBindings.Add(new ExpressionBinding("BeforePrint", "Text", i == 3 ? "[Przychod]" : "[Rozchod]"));
                // With Running = Report, each cell sums its bound field over every detail row of
                // the report. For example, income of 100.00 and 50.50 gives 150.50.
                w.Cells[i].Summary = new XRSummary { Running = SummaryRunning.Report, FormatString = "{0:0.00}" };
            }
            stopka.Controls.Add(sumy);
            // The current balance sits at y 30, just under the 25-unit totals row.
            aktualneSaldo = new XRLabel { Font = new DXFont("Arial", 9, FontStyle.Bold), LocationFloat = new PointFloat(0, 30), SizeF = new SizeF(727, 25) };
            stopka.Controls.Add(aktualneSaldo);

            BeforePrint += (s, e) =>
            {
                // A null SubTitle prints as an empty line rather than failing.
                podtytul.Text = SubTitle ?? "";
                saldoPoprzednie.Text = "Saldo poprzednie: " + SaldoPoprzednie.ToString("0.00");
                aktualneSaldo.Text = "Saldo aktualne: " + AktualneSaldo.ToString("0.00");
            };
        }

        private static XRTable Tabela(float y, bool pogrubiona, params string[] teksty)
        {
            var tabela = new XRTable
            {
                LocationFloat = new PointFloat(0, y),
                SizeF = new SizeF(727, 25),
                Font = new DXFont("Arial", 8, pogrubiona ? FontStyle.Bold : FontStyle.Regular),
                Borders = BorderSide.All
            };
            var wiersz = new XRTableRow();
            for (int i = 0; i < teksty.Length; i++)
                wiersz.Cells.Add(new XRTableCell { Text = teksty[i], Weight = Szerokosci[i] });
            tabela.Rows.Add(wiersz);
            return tabela;
        }
    }
}
