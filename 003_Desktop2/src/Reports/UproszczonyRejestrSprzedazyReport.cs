/*
 * Prints a simplified monthly sales register headed by the company's details, a title and the
 * period, followed by a bordered table with one row per register entry. The company data is read
 * by opening a database context and taking the first taxpayer record. The cumulative amounts are
 * not computed here: the caller supplies them in a dictionary keyed by entry id. All content lives
 * in the report header, whose height is set at the end to cover the table.
 */
using DevExpress.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using FakturaData;
using System.Collections.Generic;
using System.Linq;

namespace Desktop2.Reports
{
    /// <summary>
    /// Drukowalny uproszczony rejestr sprzedazy za wybrany miesiac.
    /// </summary>
    public class UproszczonyRejestrSprzedazyReport : XtraReport
    {
        public UproszczonyRejestrSprzedazyReport(List<UproszczonyRejestrSprzedazy> pozycje, Dictionary<int, decimal> narastajacoPerId, int rok, string nazwaMiesiaca)
        {
            this.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4;
            this.Margins = new DevExpress.Drawing.DXMargins(50, 50, 40, 40);

            DetailBand detail = new DetailBand() { HeightF = 0 };
            ReportHeaderBand header = new ReportHeaderBand() { HeightF = 480f };
            Bands.AddRange(new Band[] { detail, header });

            // The table and title width is a fixed 720 and is not derived from the margins.
            float pageW = 720f;

            // Zaladuj dane firmy
            Podatnik? podatnik = null;
            // The context is disposed right after the read. The taxpayer is the first row in the
            // table, or null when the table is empty, in which case the company block is skipped.
            using (FakturaDBContext c = new FakturaDBContext())
            {
                podatnik = c.Podatnicy.FirstOrDefault();
            }

            float y = 0f;
            if (podatnik != null)
            {
                string[] lines = new[] {
                    podatnik.Name,
                    podatnik.Adress,
                    ((podatnik.Code ?? string.Empty) + " " + (podatnik.City ?? string.Empty)).Trim(),
                    "NIP: " + (podatnik.NIP ?? string.Empty)
                };
                foreach (string l in lines)
                {
                    header.Controls.Add(new XRLabel
                    {
                        Text = l ?? string.Empty,
                        LocationFloat = new DevExpress.Utils.PointFloat(0, y),
                        SizeF = new System.Drawing.SizeF(400, 18)
                    });
                    // Each company line takes 18 units, so four lines plus the 16-unit gap put the
                    // title at y = 88.
                    y += 18;
                }
                y += 16;
            }

            // Tytul pod danymi firmy
            header.Controls.Add(new XRLabel
            {
                Text = "Uproszczony rejestr sprzedaży",
                Font = new DevExpress.Drawing.DXFont("Times New Roman", 16f, DXFontStyle.Bold),
                TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter,
                LocationFloat = new DevExpress.Utils.PointFloat(0, y),
                SizeF = new System.Drawing.SizeF(pageW, 28)
            });
            y += 28;

            // Builds the period text. A month name "marzec" gives "za marzec " followed by the
            // year and "r.", and an empty month name gives "za " followed directly by the year and
            // "r.".
            string okresSrodek = (string.IsNullOrEmpty(nazwaMiesiaca) ? "" : nazwaMiesiaca + " ") + rok + "r.";
            header.Controls.Add(new XRLabel
            {
                Text = "za " + okresSrodek,
                Font = new DevExpress.Drawing.DXFont("Times New Roman", 11f),
                TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter,
                LocationFloat = new DevExpress.Utils.PointFloat(0, y),
                SizeF = new System.Drawing.SizeF(pageW, 20)
            });
            y += 34;

            // Tabela
            XRTable tbl = new XRTable();
            tbl.LocationFloat = new DevExpress.Utils.PointFloat(0, y);
            // The table is 22 units per row including the header row. For example, 3 entries give
            // 22 * 4 = 88.
            tbl.SizeF = new System.Drawing.SizeF(pageW, 22 * (pozycje.Count + 1));
            tbl.Borders = DevExpress.XtraPrinting.BorderSide.All;
            tbl.Padding = new DevExpress.XtraPrinting.PaddingInfo(4, 4, 2, 2, 100);
            header.Controls.Add(tbl);

            // BeginInit and EndInit suspend table layout updates while all rows are added, and
            // EndInit applies them.
            tbl.BeginInit();
            // Naglowek
            XRTableRow headerRow = new XRTableRow();
            // Cell weights are relative within a row and sum to 8.0. Across 720 units, Lp gets 54,
            // Data 126, each amount 144 and Uwagi 252. Data rows must use the same weights to keep
            // the columns aligned.
            AddCell(headerRow, "Lp.", 0.6, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, true);
            AddCell(headerRow, "Data", 1.4, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, true);
            AddCell(headerRow, "Kwota sprzedaży", 1.6, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, true);
            AddCell(headerRow, "Kwota narastająco", 1.6, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, true);
            AddCell(headerRow, "Uwagi", 2.8, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, true);
            tbl.Rows.Add(headerRow);

            int lp = 1;
            foreach (UproszczonyRejestrSprzedazy p in pozycje)
            {
                decimal narResult;
                // A null dictionary or an id with no entry prints a cumulative amount of 0.00
                // instead of failing.
                decimal narastajacoDla = (narastajacoPerId != null && narastajacoPerId.TryGetValue(p.UproszczonyRejestrSprzedazyId, out narResult)) ? narResult : 0;

                XRTableRow row = new XRTableRow();
                AddCell(row, lp.ToString() + ".", 0.6, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, false);
                AddCell(row, p.DataSprzedazy.ToString("dd.MM.yyyy"), 1.4, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, false);
                // The N2 format uses the current culture's group and decimal separators with two
                // decimals.
                AddCell(row, string.Format("{0:N2}", p.Kwota), 1.6, DevExpress.XtraPrinting.TextAlignment.MiddleRight, false);
                AddCell(row, string.Format("{0:N2}", narastajacoDla), 1.6, DevExpress.XtraPrinting.TextAlignment.MiddleRight, false);
                AddCell(row, p.Uwagi ?? string.Empty, 2.8, DevExpress.XtraPrinting.TextAlignment.MiddleLeft, false);
                tbl.Rows.Add(row);
                lp++;
            }

            tbl.EndInit();

            // Naglowek musi pokryc wszystko: dane firmy + tytul + okres + tabela
            header.HeightF = (y + tbl.SizeF.Height + 10f);
        }

        /// <summary>
        /// Adds one cell to the row. Its width share comes from the weight, and bold derives a bold
        /// font from the cell's current font.
        /// </summary>
        private static void AddCell(XRTableRow row, string text, double weight, DevExpress.XtraPrinting.TextAlignment align, bool bold)
        {
            XRTableCell cell = new XRTableCell() { Text = text, Weight = weight, TextAlignment = align };
            if (bold)
                cell.Font = new DevExpress.Drawing.DXFont(cell.Font, DXFontStyle.Bold);
            row.Cells.Add(cell);
        }
    }
}
