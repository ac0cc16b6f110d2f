/*
 * Prints a sheet of barcode labels for goods, one label per data row, filled across and then down
 * in HorizontalNumber columns. The layout properties take effect only when printing starts: the
 * report-level handler resets the label counter and calls Uloz. Uloz sets the margins, column
 * count and spacing, and places the name, barcode and price inside the label panel. A page break
 * at the top of each label forces a new page after a set number of labels.
 */
using System;
using System.Drawing;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Drawing;
using DevExpress.Drawing.Printing;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.BarCode;
using DevExpress.XtraReports.UI;

namespace Desktop2.Reports
{
    /// <summary>
    /// Etykiety z kodem kreskowym EAN-13 (Towar.KodEAN) zaznaczonych towarów, po HorizontalNumber
    /// w wierszu; nad kodem nazwa, pod nim cena brutto A (gdy DrukNazwy / DrukCeny). Wymiary
    /// etykiety w dziesiątych mm, marginesy i odstępy w mm, jak w EtykietyReport.
    /// </summary>
    public class KodyKreskowe : XtraReport
    {
        private readonly DetailBand detal;
        private readonly XRPanel etykieta;
        private readonly XRLabel nazwa;
        private readonly XRBarCode kod;
        private readonly XRLabel cena;

        public int VerticalNumber { get; set; }
        public int HorizontalNumber { get; set; }
        public float WidthEtykieta { get; set; }
        public float HeightEtykieta { get; set; }
        public float MarginesLeftRight { get; set; }
        public float MarginesTopBottom { get; set; }
        public float HorizontalSpace { get; set; }
        public float VerticalSpace { get; set; }
        public bool Centrowanie { get; set; }
        public bool DrukCeny { get; set; }
        public bool DrukNazwy { get; set; }

        public KodyKreskowe()
        {
            PaperKind = DXPaperKind.A4;
            ReportUnit = ReportUnit.TenthsOfAMillimeter;
            // Only the type is given, and the labels bind [Name], [KodEAN] and [CenaBruttoA] of
            // each row.
            DataSource = new ObjectDataSource { Name = "objectDataSource1", DataSource = typeof(FakturaData.Towar) };

            detal = new DetailBand { HeightF = 150F };
            detal.MultiColumn.Mode = MultiColumnMode.UseColumnCount;
            detal.MultiColumn.Layout = ColumnLayout.AcrossThenDown;
            Bands.Add(detal);

            // Po VerticalNumber wierszach etykiet (0 — bez limitu) zaczyna się nowa strona.
            int numer = 0;
            var nowaStrona = new XRPageBreak();
            nowaStrona.BeforePrint += (s, e) =>
            {
                // For example, 3 columns and 8 rows give 24 labels per page, and the break fires
                // before numer 24, 48 and so on. It never fires for the first label. A
                // VerticalNumber of 0 or less makes naStronie 0 or negative and turns breaks off.
                int naStronie = Math.Max(1, HorizontalNumber) * VerticalNumber;
                e.Cancel = naStronie <= 0 || numer == 0 || numer % naStronie != 0;
                numer++;
            };
            detal.Controls.Add(nowaStrona);

            // With CanGrow off, the panel keeps the size set in Uloz, so a long name cannot
            // stretch its label.
            etykieta = new XRPanel { CanGrow = false, Borders = BorderSide.None };
            nazwa = new XRLabel { Text = "[Name]", Font = new DXFont("Arial", 8), LocationFloat = new PointFloat(0, 0) };
            kod = new XRBarCode { Symbology = new EAN13Generator(), ShowText = true, AutoModule = true };
            kod.ExpressionBindings.Add(new ExpressionBinding("BeforePrint", "Text", "[KodEAN]"));
            cena = new XRLabel { Text = "[CenaBruttoA!0.00] zł", Font = new DXFont("Arial", 8, FontStyle.Bold) };
            etykieta.Controls.AddRange(new XRControl[] { nazwa, kod, cena });
            detal.Controls.Add(etykieta);

            BeforePrint += (s, e) =>
            {
                numer = 0;
                Uloz();
            };
        }

        /// <summary>
        /// The report unit is tenths of a millimetre, so the millimetre values (margins, column
        /// gap, vertical gap) are multiplied by 10, while the label width and height are used as
        /// given. For example, margins of 5.5 mm become 55, and a label height of 210 with
        /// VerticalSpace 2 gives a band of 230.
        /// </summary>
        private void Uloz()
        {
            Margins = new DevExpress.Drawing.DXMargins(Convert.ToInt32(MarginesLeftRight * 10), Convert.ToInt32(MarginesLeftRight * 10), Convert.ToInt32(MarginesTopBottom * 10), Convert.ToInt32(MarginesTopBottom * 10));
            // Math.Max keeps at least one column for zero or negative input, matching the per-page
            // count in the page-break handler.
            detal.MultiColumn.ColumnCount = Math.Max(1, HorizontalNumber);
            detal.MultiColumn.ColumnSpacing = HorizontalSpace * 10;
            etykieta.SizeF = new SizeF(WidthEtykieta, HeightEtykieta);
            detal.HeightF = HeightEtykieta + VerticalSpace * 10;

            // Nazwa i cena zajmują po jednej piątej wysokości; kod kreskowy resztę.
            float linia = HeightEtykieta / 5;
            TextAlignment wyrownanie = Centrowanie ? TextAlignment.MiddleCenter : TextAlignment.MiddleLeft;
            nazwa.Visible = DrukNazwy;
            nazwa.SizeF = new SizeF(WidthEtykieta, linia);
            nazwa.TextAlignment = wyrownanie;
            // The barcode starts below the name only when the name is printed, and it loses one
            // fifth of the height for each text line shown. At a height of 200 with both lines
            // shown, it is 120 tall at y = 40.
            kod.LocationFloat = new PointFloat(0, DrukNazwy ? linia : 0);
            kod.SizeF = new SizeF(WidthEtykieta, HeightEtykieta - (DrukNazwy ? linia : 0) - (DrukCeny ? linia : 0));
            kod.TextAlignment = wyrownanie;
            cena.Visible = DrukCeny;
            // The price stays in the bottom fifth whether or not the name is shown.
            cena.LocationFloat = new PointFloat(0, HeightEtykieta - linia);
            cena.SizeF = new SizeF(WidthEtykieta, linia);
            cena.TextAlignment = wyrownanie;
        }
    }
}
