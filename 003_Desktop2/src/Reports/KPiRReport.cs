/*
 * Builds the tax ledger printout as a landscape A4 table driven by the Kolumny list. Each column
 * yields a bold header cell repeated on every page, a data cell bound to a field of each Entities
 * entry, and a footer cell. Amount columns get a report-wide total in the footer, and the
 * description column gets the "Razem" caption. The empty ObjectDataSource set here has to be
 * supplied with an object exposing Entities, OkresRok and OkresMiesiac before printing.
 */
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace Desktop2.Reports
{
    /// <summary>
    /// Wydruk podatkowej księgi przychodów i rozchodów. Źródło danych (ObjectDataSource) podstawia
    /// wywołujący: obiekt z Entities (wpisy księgi), OkresRok i OkresMiesiac, czyli
    /// ZdarzenieCollectionViewModel albo KPiRRocznyZrodloWydruku. Kolumny 7-15 sumowane w stopce.
    /// </summary>
    public class KPiRReport : XtraReport
    {
        // Kolumny księgi: nagłówek, pole wpisu, waga szerokości, czy kwota (sumowana).
        private static readonly (string Naglowek, string Pole, double Waga, bool Kwota)[] Kolumny =
        {
            ("Lp.", "LP", 0.5, false),
            ("Data", "DataZdarzenia", 0.9, false),
            ("Nr dowodu", "NrDowoduKsiegowego", 1.1, false),
            ("Kontrahent", "NazwaFirmy", 1.5, false),
            ("Adres", "AdresFirmy", 1.5, false),
            ("Opis zdarzenia", "OpisZdarzenia", 1.2, false),
            ("Sprzedaż", "WartSprzedanychTowarow", 0.9, true),
            ("Pozostałe przychody", "PozostalePrzychody", 0.9, true),
            ("Razem przychód", "RazemPrzychody", 0.9, true),
            ("Zakup towarów", "ZakupTowarowHandlowych", 0.9, true),
            ("Koszty uboczne", "KosztyUboczneZakupu", 0.9, true),
            ("Wynagrodzenia", "Wynagrodzenie", 0.9, true),
            ("Pozostałe wydatki", "PozostaleWydatki", 0.9, true),
            ("Razem wydatki", "RazemWydatki", 0.9, true),
            ("Kolumna wolna", "KolumnaWolna", 0.9, true),
        };

        public KPiRReport()
        {
            this.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4;
            this.Landscape = true;
            this.Margins = new DXMargins(40, 40, 40, 40);
            this.DataSource = new ObjectDataSource();
            this.DataMember = "Entities";

            // The same width is used by the title labels and all three tables, so columns line up
            // across the header, rows and footer. The weights then split it proportionally: they
            // total 14.8, so "Lp." gets 0.5/14.8*1080, about 36.5.
            float pageW = 1080f;
            var naglowek = new ReportHeaderBand { HeightF = 90f };
            var naglowekStrony = new PageHeaderBand { HeightF = 30f };
            var szczegoly = new DetailBand { HeightF = 22f };
            var stopka = new ReportFooterBand { HeightF = 22f };
            // The page header repeats the column headings on each page, while the title in the
            // report header prints once.
            Bands.AddRange(new Band[] { naglowek, naglowekStrony, szczegoly, stopka });

            naglowek.Controls.Add(new XRLabel
            {
                Text = "Podatkowa księga przychodów i rozchodów",
                Font = new DXFont("Times New Roman", 16f, DXFontStyle.Bold),
                TextAlignment = TextAlignment.MiddleCenter,
                LocationFloat = new DevExpress.Utils.PointFloat(0, 0),
                SizeF = new System.Drawing.SizeF(pageW, 30)
            });
            // These placeholders bind the period members of the root data object, not fields of
            // the entries.
            naglowek.Controls.Add(new XRLabel
            {
                Text = "Rok: [OkresRok]   Miesiąc: [OkresMiesiac]",
                TextAlignment = TextAlignment.MiddleCenter,
                LocationFloat = new DevExpress.Utils.PointFloat(0, 40),
                SizeF = new System.Drawing.SizeF(pageW, 20)
            });

            var wierszNaglowka = new XRTableRow();
            var wierszDanych = new XRTableRow();
            var wierszSumy = new XRTableRow();
            // One pass builds all three rows, so each header, data and footer cell shares the same
            // index and weight. Adding a column means adding one tuple.
            foreach (var k in Kolumny)
            {
                var h = new XRTableCell { Text = k.Naglowek, Weight = k.Waga, TextAlignment = TextAlignment.MiddleCenter };
                // The cell's current font is reused with only its style changed to bold.
                h.Font = new DXFont(h.Font, DXFontStyle.Bold);
                wierszNaglowka.Cells.Add(h);

                var d = new XRTableCell { Weight = k.Waga, TextAlignment = k.Kwota ? TextAlignment.MiddleRight : TextAlignment.MiddleLeft };
                // Amounts get two decimals with group separators and the event date gets
                // dd.MM.yyyy; every other column is bound unformatted.
                string format = k.Kwota ? "{0:N2}" : k.Pole == "DataZdarzenia" ? "{0:dd.MM.yyyy}" : null;
                // The path carries the "Entities." prefix to match the report's DataMember.
                d.DataBindings.Add(new XRBinding("Text", null, "Entities." + k.Pole, format));
                wierszDanych.Cells.Add(d);

                var s = new XRTableCell { Weight = k.Waga, TextAlignment = TextAlignment.MiddleRight };
                if (k.Kwota)
                {
                    s.DataBindings.Add(new XRBinding("Text", null, "Entities." + k.Pole));
                    // A report-wide running summary accumulates the field over every row, so the
                    // footer shows the total for the whole printout rather than for each page.
                    s.Summary = new XRSummary { Running = SummaryRunning.Report, FormatString = "{0:N2}" };
                }
                else if (k.Pole == "OpisZdarzenia")
                {
                    // The other non-amount footer cells stay empty, so the caption sits just left
                    // of the first summed column.
                    s.Text = "Razem";
                }
                wierszSumy.Cells.Add(s);
            }

            naglowekStrony.Controls.Add(Tabela(wierszNaglowka, pageW));
            szczegoly.Controls.Add(Tabela(wierszDanych, pageW));
            stopka.Controls.Add(Tabela(wierszSumy, pageW));
        }

        /// <summary>
        /// Wraps a prepared row in a full-width bordered table at the top of its band, with the row
        /// added between BeginInit and EndInit.
        /// </summary>
        private static XRTable Tabela(XRTableRow wiersz, float szerokosc)
        {
            var t = new XRTable
            {
                LocationFloat = new DevExpress.Utils.PointFloat(0, 0),
                SizeF = new System.Drawing.SizeF(szerokosc, 22),
                Borders = BorderSide.All,
                Padding = new PaddingInfo(2, 2, 1, 1, 100)
            };
            t.BeginInit();
            t.Rows.Add(wiersz);
            t.EndInit();
            return t;
        }
    }
}
