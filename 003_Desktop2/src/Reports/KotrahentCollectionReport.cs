/*
 * Builds a landscape list of companies. A report header holds the title bound to TytulRaportu and
 * a bold column-header table, followed by one table row per element of Entities. Header and data
 * cells come from the same loop over three parallel arrays, so the columns stay aligned. Unlike
 * the other reports here, data cells use expression bindings evaluated in BeforePrint.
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
    /// Lista firm: źródło danych to KotrahentCollectionViewModel, drukowane są jego Entities (lista
    /// po filtrach) pod tytułem TytulRaportu. Służy do podglądu, wysyłki mailem i eksportu
    /// (HTML, TXT, CSV, XLS, XLSX).
    /// </summary>
    public class KotrahentCollectionReport : XtraReport
    {
        private static readonly string[] Naglowki = { "Nazwa", "Adres", "Kod", "Miejscowość", "NIP", "Telefon", "E-mail" };
        private static readonly string[] Pola = { "Name", "Adress", "Code", "City", "NIP", "Phone", "Email" };
        /// <summary>
        /// The weights sum to 260+200+70+140+110+110+180 = 1070, the table width, so each weight
        /// equals the real cell width.
        /// </summary>
        private static readonly float[] Szerokosci = { 260, 200, 70, 140, 110, 110, 180 };

        public KotrahentCollectionReport()
        {
            PaperKind = DXPaperKind.A4;
            Landscape = true;
            Margins = new DevExpress.Drawing.DXMargins(50, 50, 50, 50);
            DataSource = new ObjectDataSource { Name = "objectDataSource1" };
            DataMember = "Entities";

            var naglowek = new ReportHeaderBand { HeightF = 70F };
            var detal = new DetailBand { HeightF = 25F };
            Bands.AddRange(new Band[] { naglowek, detal });

            // The title is 35 tall, and the header table below it starts at y = 40 and ends at 65,
            // inside the 70-high band.
            naglowek.Controls.Add(new XRLabel { Text = "[TytulRaportu]", Font = new DXFont("Arial", 14, FontStyle.Bold), LocationFloat = new PointFloat(0, 0), SizeF = new SizeF(1070, 35) });
            var tNaglowek = Tabela(40, true);
            var tDetal = Tabela(0, false);
            for (int i = 0; i < Pola.Length; i++)
            {
                tNaglowek.Rows[0].Cells.Add(new XRTableCell { Text = Naglowki[i], Weight = Szerokosci[i] });
                var komorka = new XRTableCell { Weight = Szerokosci[i] };
                // The Entities prefix in the path matches the report's DataMember.
                komorka.ExpressionBindings.Add(new ExpressionBinding("BeforePrint", "Text", "[Entities." + Pola[i] + "]"));
                tDetal.Rows[0].Cells.Add(komorka);
            }
            naglowek.Controls.Add(tNaglowek);
            detal.Controls.Add(tDetal);
        }

        /// <summary>
        /// y places the table within its band: 40 under the title in the header, 0 in the detail
        /// band.
        /// </summary>
        private static XRTable Tabela(float y, bool pogrubiona)
        {
            var tabela = new XRTable
            {
                LocationFloat = new PointFloat(0, y),
                SizeF = new SizeF(1070, 25),
                Font = new DXFont("Arial", 8, pogrubiona ? FontStyle.Bold : FontStyle.Regular),
                Borders = BorderSide.All
            };
            tabela.Rows.Add(new XRTableRow());
            return tabela;
        }
    }
}
