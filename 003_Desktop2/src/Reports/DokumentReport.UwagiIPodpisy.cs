/*
 * Builds the lower part of the document printout. It adds stacked delivery and transport labels
 * into ftrRazemIWtym, a remarks panel, a two-column signature block inside a wrapper panel, and a
 * bottom footer table that can include a payment QR code. Each Create method builds its controls
 * up front, but final positions and sizes are set later in BeforePrint handlers. Those handlers
 * read style-dependent geometry from GetStyleNumber and the Get…ByStyle helpers, and the position
 * of the RazemTable in ftrRazemIWtym. Flags in Properties.Settings.Default decide which signature
 * sides, remarks frame and footer texts appear.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Desktop2.Helpers;
using Desktop2.Views;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.BarCode;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;
using FakturaData;
using Font = System.Drawing.Font;
using FontStyle = System.Drawing.FontStyle;
using Rectangle = System.Drawing.Rectangle;

namespace Desktop2.Reports
{
    public partial class DokumentReport : XtraReport
    {
        /// <summary>
        /// Adds up to four left-aligned labels at the table's left bound, each placed at the
        /// previous label's BottomF. The chain stops at the first missing piece. With no country
        /// nothing is added, and with no WarunekDostawy only the country prints. So a
        /// RodzajTransportu or RodzajTransakcji is never printed unless every label above it was
        /// printed.
        /// </summary>
        private void CreateIntrastat(float YPosistion)
        {
            // The stored country name takes precedence over the linked country's Name. If both are
            // empty, or KrajPrzeznaczenia is null, the method returns before adding anything.
            var kraj = !string.IsNullOrEmpty(dok.KrajPrzeznaczeniaNazwa) ? dok.KrajPrzeznaczeniaNazwa : dok.KrajPrzeznaczenia?.Name;
            if (string.IsNullOrEmpty(kraj)) return;

            var tableBounds = GetTableBoundsByStyle();

            string StrKraj = GetLocalizedString("Kraj przeznaczenia:") + " " + kraj;
            // The first label sits 10 units below the given YPosistion. The later labels stack
            // directly under it with no extra gap.
            var lblKraj = Desktop2.Helpers.Printing.CreateLabel(this, ftrRazemIWtym.Controls, StrKraj, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 9.0f), "kraj", false, YPosistion + 10, tableBounds.left, true);

            if (dok.WarunekDostawy == null) return;

            // The text is the localized prefix, the delivery term symbol, a space, MiejsceDostawy
            // and the fixed suffix. For example, symbol FCA with place X ends in "FCA X INCOTERMS
            // 2010".
            string StrIncoterms = GetLocalizedString("Incoterms:") + dok.WarunekDostawy.Symbol + " " + dok.MiejsceDostawy + " INCOTERMS 2010";
            var lblIncoterms = Desktop2.Helpers.Printing.CreateLabel(this, ftrRazemIWtym.Controls, StrIncoterms, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 9.0f), "incoterms", false, lblKraj.BottomF, tableBounds.left, true);

            if (dok.RodzajTransportu == null) return;

            string StrRodzajTransportu = GetLocalizedString("Rodzaj transportu:") + dok.RodzajTransportu.KodTransportu + " " + dok.RodzajTransportu.Name;
            var lblRodzajTransportu = Desktop2.Helpers.Printing.CreateLabel(this, ftrRazemIWtym.Controls, StrRodzajTransportu, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 9.0f), "rodzajTransportu", false, lblIncoterms.BottomF, tableBounds.left, true);

            if (dok.RodzajTransakcji == null) return;

            string StrRodzajTransakcji = GetLocalizedString("Rodzaj transakcji:") + dok.RodzajTransakcji.KodTransakcji + " " + dok.RodzajTransakcji.Name;
            var lblRodzajTransakcji = Desktop2.Helpers.Printing.CreateLabel(this, ftrRazemIWtym.Controls, StrRodzajTransakcji, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 9.0f), "rodzajTransakcji", false, lblRodzajTransportu.BottomF, tableBounds.left, true);
        }

        /// <summary>
        /// Creates the remarks panel at RazemTop with a heading label and the remarks text under
        /// it. Only the content is built here. Horizontal bounds, top and height are all
        /// recalculated in Uwagi_BeforePrint at print time.
        /// </summary>
        private XRPanel CreateUwagi()
        {
            var panel = Desktop2.Helpers.Printing.CreatePanel("Uwagi", false, RazemTop, this);

            var Str = GetLocalizedString("Uwagi:");
            var lblUwagi = Desktop2.Helpers.Printing.CreateLabel(this, panel.Controls, Str, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 8.0f), "uwagi", false, 2, 2, true);
            lblUwagi.Borders = BorderSide.None;

            // Null remarks become an empty label, so the "uwagiLBL" control always exists for
            // Uwagi_BeforePrint to find by name.
            var uwagiTekst = dok.Uwagi ?? string.Empty;
            var lblUwagiTresc = Desktop2.Helpers.Printing.CreateLabel(this, panel.Controls, uwagiTekst, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 8.0f), "uwagiLBL", false, lblUwagi.BottomF, 2, true);
            lblUwagiTresc.Borders = BorderSide.None;
            lblUwagiTresc.Multiline = true;
            lblUwagiTresc.CanGrow = true;
            lblUwagiTresc.WordWrap = true;
            // The panel does not grow with its text. Its height is set to one of two fixed values
            // by Uwagi_BeforePrint.
            panel.CanGrow = false;
            panel.BeforePrint += Uwagi_BeforePrint;
            return panel;
        }

        /// <summary>
        /// Lays out the remarks panel for each print. It sets the horizontal bounds by style,
        /// places the top below the totals, applies the optional frame, and picks a height from an
        /// estimate of how many text rows the remarks need.
        /// </summary>
        private void Uwagi_BeforePrint(object sender, CancelEventArgs e)
        {
            var panel = (XRPanel)sender;
            var style = GetStyleNumber();
            // Uwagi ciągną się od lewej do prawej strony
            var uwagiBounds = GetUwagiBoundsByStyle();
            panel.LeftF = uwagiBounds.left;
            panel.WidthF = uwagiBounds.right - uwagiBounds.left;

            // Styles 1 to 4 replace the default bounds. The left edge comes from the fixed 7290
            // passed through NormalizeX, and the right edge is the table's right bound. Math.Max
            // keeps the width at least 1 if the left edge passes the right bound.
            if (style >= 1 && style <= 4)
            {
                var tableBounds = GetTableBoundsByStyle();
                const float marginLeft = 7290f;
                float pageWidth = tableBounds.right;
                panel.LeftF = NormalizeX(marginLeft);
                panel.WidthF = Math.Max(1, pageWidth - panel.LeftF);
            }

            // Uses whichever is lower, RazemBottom or the RazemTable's bottom. The totals table
            // may extend below RazemBottom, and the remarks must not overlap it.
            var razemBottom = RazemBottom;
            var razemTable = ftrRazemIWtym.Controls["RazemTable"] as XRTable;
            if (razemTable != null)
                razemBottom = Math.Max(razemBottom, razemTable.BottomF);

            panel.TopF = razemBottom + GetUwagiTopOffsetByStyle();

            // The frame is controlled only by the isUwagiRamka setting.
            panel.Borders = Desktop2.Properties.Settings.Default.isUwagiRamka ? BorderSide.All : BorderSide.None;

            var uwagiTekst = dok.Uwagi ?? string.Empty;
            // Counts explicit lines (CRLF or LF) and also estimates wrapped rows at about 6.2
            // units per character, with at least 20 characters per line. The larger of the two
            // counts is used. For example, width 500 gives an inner width of 494 and about 79.7
            // characters per line, so a 200-character text needs ceil(2.51) = 3 rows. Empty text
            // counts as one row.
            var lineCount = uwagiTekst.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None).Length;
            var innerUwagiWidth = Math.Max(1f, panel.WidthF - 6f);
            var estimatedCharsPerLine = Math.Max(20f, innerUwagiWidth / 6.2f);
            var estimatedRows = (int)Math.Ceiling(Math.Max(1, uwagiTekst.Length) / estimatedCharsPerLine);
            var rowsToRender = Math.Max(lineCount, estimatedRows);
            var hasProbablyMoreText = rowsToRender > 4;
            // Only two heights exist. More than 4 estimated rows gives the tall NormalizeY(2350)
            // panel, otherwise NormalizeY(1100). With a width of 500, a 400-character text gives
            // ceil(5.02) = 6 rows and the tall panel.
            panel.HeightF = hasProbablyMoreText ? NormalizeY(2350f) : NormalizeY(1100f);
            // The text label is fitted to the panel's inner width, the same 6 units less used in
            // the estimate above. Growth is switched off so the label stays inside the
            // fixed-height panel.
            if (panel.Controls["uwagiLBL"] is XRLabel uwagiLabel)
            {
                uwagiLabel.WidthF = panel.WidthF - 6;
                uwagiLabel.CanGrow = false;
            }
        }

        /// <summary>
        /// Builds a table of names, signature lines and caption texts, plus an optional
        /// goods-received row, wrapped in a panel with optional extra-info, stamp and circle
        /// controls. Final geometry is set in two BeforePrint handlers, one for the table and one
        /// for the wrapper.
        /// </summary>
        private XRControl CreatePodpisy()
        {
            var podpisOdbiorcyPola = GetLocalizedString("podpis osoby upoważnionej do odbioru faktury");
            var podpisWystawcyPola = GetLocalizedString("podpis osoby upoważnionej do wystawienia faktury");
            // Caption texts depend on the document type. The checks run in order and each match
            // overwrites both captions. The FRR and Oferta texts are fixed strings that do not
            // pass through GetLocalizedString.
            if (dok.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FRR)
                podpisOdbiorcyPola = "Imię i nazwisko oraz podpis rolnika ryczałtowego lub osoby upoważnionej do odbioru faktury";
            if (dok.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.ZamowienieOdKlienta || dok.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.ZamowienieDlaDostawcy)
            {
                podpisOdbiorcyPola = GetLocalizedString("podpis osoby upoważnionej do odbioru zamówienia");
                podpisWystawcyPola = GetLocalizedString("podpis osoby upoważnionej do wystawienia zamówienia");
            }
            if (dok.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Oferta)
            {
                podpisOdbiorcyPola = "podpis osoby upoważnionej do odbioru oferty";
                podpisWystawcyPola = "podpis osoby upoważnionej do wystawienia oferty";
            }
            if (dok.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Rachunek)
            {
                podpisOdbiorcyPola = GetLocalizedString("podpis osoby upoważnionej do odbioru rachunku");
                podpisWystawcyPola = GetLocalizedString("podpis osoby upoważnionej do wystawienia rachunku");
            }
            if (dok.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Paragon)
            {
                podpisOdbiorcyPola = GetLocalizedString("podpis osoby upoważnionej do odbioru paragonu");
                podpisWystawcyPola = GetLocalizedString("podpis osoby upoważnionej do wystawienia paragonu");
            }

            var podpisyTextHeight = 10f;
            var verticalMetrics = GetSignatureVerticalMetricsByStyle();
            var table = new XRTable
            {
                Borders = BorderSide.None,
                Font = new Font("Tahoma", 8.0f),
            };
            table.BeginInit();
            table.Name = "Podpisy";

            // The first row holds the names. Its height comes from the style's
            // extraVerticalGapVb6, which leaves room above the signature lines.
            var row = new XRTableRow { HeightF = verticalMetrics.extraVerticalGapVb6 };
            var cell1 = new XRTableCell();
            if (Desktop2.Properties.Settings.Default.isPodpisOdbiorcy)
            {
                cell1.Text = dok.OdbiorcaDokumentu;
            }
            else
            {
                cell1.Text = "";
            }
            cell1.TextAlignment = TextAlignment.MiddleCenter;
            row.Cells.Add(cell1);
            var cell2 = new XRTableCell();
            if (Desktop2.Properties.Settings.Default.isPodpisWystawcy)
            {
                cell2.Text = dok.WystawcaDokumentu;
                var wystawca = ResolveWystawcaZeSlownika();
                // The email from ResolveWystawcaZeSlownika is appended only when it is non-blank
                // and WystawcaDokumentu is not empty. Otherwise the cell shows the name alone.
                if (!string.IsNullOrWhiteSpace(wystawca?.Email) && !string.IsNullOrEmpty(dok.WystawcaDokumentu))
                {
                    cell2.Text = dok.WystawcaDokumentu + " " + wystawca.Email;
                }
            }
            else
            {
                cell2.Text = "";
            }
            cell2.TextAlignment = TextAlignment.MiddleCenter;
            row.Cells.Add(cell2);
            table.Rows.Add(row);

            // This 2-unit row holds the signature lines. A line is added only for a side whose
            // setting is on. Line width and centering are set in tablePodpisy_BeforePrint.
            var rowSign = new XRTableRow { HeightF = 2 };
            var cellSignOdb = new XRTableCell { Borders = BorderSide.None };
            if (Desktop2.Properties.Settings.Default.isPodpisOdbiorcy)
            {
                var lineOdb = new XRLine { Name = "PodpisLine1", HeightF = 1 };
                cellSignOdb.Controls.Add(lineOdb);
            }
            rowSign.Cells.Add(cellSignOdb);
            var cellSignWys = new XRTableCell { Borders = BorderSide.None };
            if (Desktop2.Properties.Settings.Default.isPodpisWystawcy)
            {
                var lineWys = new XRLine { Name = "PodpisLine2", HeightF = 1 };
                cellSignWys.Controls.Add(lineWys);
            }
            rowSign.Cells.Add(cellSignWys);
            table.Rows.Add(rowSign);

            var row2 = new XRTableRow { HeightF = podpisyTextHeight };
            var cell21 = new XRTableCell();
            if (Desktop2.Properties.Settings.Default.isPodpisOdbiorcy)
            {
                cell21.Text = podpisOdbiorcyPola;
            }
            else
            {
                cell21.Text = "";
            }
            cell21.TextAlignment = TextAlignment.TopCenter;
            // A positive buyerLabelOffsetVb6 is rounded and used as top padding at 96 dpi. For
            // example, 3.6 becomes 4. The same buyer offset is applied to both caption cells so
            // the two captions stay level.
            if (verticalMetrics.buyerLabelOffsetVb6 > 0)
            {
                var marginPoints = (int)Math.Round(verticalMetrics.buyerLabelOffsetVb6);
                cell21.Padding = new PaddingInfo(0, 0, marginPoints, 0, 96f);
            }
            row2.Cells.Add(cell21);
            var cell22 = new XRTableCell();
            if (Desktop2.Properties.Settings.Default.isPodpisWystawcy)
            {
                cell22.Text = podpisWystawcyPola;
            }
            else
            {
                cell22.Text = "";
            }
            cell22.TextAlignment = TextAlignment.TopCenter;
            if (verticalMetrics.buyerLabelOffsetVb6 > 0)
            {
                var marginPoints = (int)Math.Round(verticalMetrics.buyerLabelOffsetVb6);
                cell22.Padding = new PaddingInfo(0, 0, marginPoints, 0, 96f);
            }
            row2.Cells.Add(cell22);
            table.Rows.Add(row2);

            // The "Towar otrzymałem" row is added only when TowarOtrzymano is set. Its text is in
            // the left column, and the right cell stays empty to keep two cells per row.
            if (dok.TowarOtrzymano)
            {
                var row3 = new XRTableRow { HeightF = podpisyTextHeight };
                var cell31 = new XRTableCell();
                cell31.Text = "Towar otrzymałem";
                cell31.TextAlignment = TextAlignment.TopCenter;
                row3.Cells.Add(cell31);
                var cell32 = new XRTableCell();
                cell32.Text = "";
                cell32.TextAlignment = TextAlignment.TopCenter;
                row3.Cells.Add(cell32);
                table.Rows.Add(row3);
            }

            table.BeforePrint += tablePodpisy_BeforePrint;
            table.AdjustSize();
            table.EndInit();

            // The wrapper keeps the table and its optional extras together, so they are positioned
            // and measured as one block.
            var wrapper = new XRPanel
            {
                Name = "PodpisyWrapper",
                Borders = BorderSide.None
            };
            wrapper.Controls.Add(table);
            var dodInfoLabel = CreateSignatureDodInfoLabel();
            if (dodInfoLabel != null)
            {
                wrapper.Controls.Add(dodInfoLabel);
            }

            var podpisPiecznatka = CreateSignaturePieczatka();
            if (podpisPiecznatka != null)
            {
                wrapper.Controls.Add(podpisPiecznatka);
            }

            // The style number is the first report parameter unboxed as short and shifted by one.
            // It selects the StylWydrukuFactory entry that decides whether the circle shape is
            // shown.
            var styl = (short)Parameters[0].Value + 1;
            var styl2 = StylWydrukuFactory.Get(styl);
            
            XRShape kolkoPodpis = null;
            if (styl2.ShowPieczetKolko)
            {
                // The circle is a 16 by 16 ellipse with a transparent fill and a 1-unit outline.
                float promienPodpis = 16;
                kolkoPodpis = new XRShape();
                kolkoPodpis.Name = "PieczecPodpis";
                kolkoPodpis.Shape = new DevExpress.XtraPrinting.Shape.ShapeEllipse();
                kolkoPodpis.FillColor = Color.Transparent;
                kolkoPodpis.Borders = DevExpress.XtraPrinting.BorderSide.All;
                kolkoPodpis.LineWidth = 1f;
                kolkoPodpis.WidthF = promienPodpis;
                kolkoPodpis.HeightF = promienPodpis;
                wrapper.Controls.Add(kolkoPodpis);
            }

            // At print time the wrapper spans the full printable width. The circle goes 20 units
            // left of the wrapper at the signature table's top, and the extras are positioned. The
            // wrapper's height then becomes the lowest child bottom plus 4, and the band height is
            // updated from it.
            wrapper.BeforePrint += (s, ev) =>
            {
                var pageWidthBW = PageWidth - Margins.Left - Margins.Right;
                wrapper.LeftF = 0;
                wrapper.WidthF = pageWidthBW;

                if (kolkoPodpis != null)
                {
                    kolkoPodpis.LeftF = -20;
                    kolkoPodpis.TopF = GetSignatureTableTopByStyle();
                }

                PositionSignatureExtras(wrapper, table, dodInfoLabel, podpisPiecznatka);

                var contentBottom = table.BottomF;
                if (kolkoPodpis != null)
                {
                    contentBottom = Math.Max(contentBottom, kolkoPodpis.BottomF);
                }
                if (dodInfoLabel != null)
                {
                    contentBottom = Math.Max(contentBottom, dodInfoLabel.BottomF);
                }
                if (podpisPiecznatka != null)
                {
                    contentBottom = Math.Max(contentBottom, podpisPiecznatka.BottomF);
                }

                wrapper.HeightF = contentBottom + 4;
                UpdatePodpisyBandHeight(wrapper.BottomF + 2);
            };

            return wrapper;
        }

        /// <summary>
        /// Positions the signature table at the style's top. It ends at left 0 across the full
        /// printable width (page width minus both margins) and splits every two-cell row into equal
        /// halves. It then centers and sizes the signature lines and updates the band height.
        /// </summary>
        private void tablePodpisy_BeforePrint(object sender, CancelEventArgs e)
        {
            var table = (XRTable)sender;
            var (tableX, _, lineWidth) = GetSignatureGeometryByStyle();
            GetStyleNumber();
            var pageWidth = PageWidth - Margins.Left - Margins.Right;
            table.LocationF = new DevExpress.Utils.PointFloat(tableX, GetSignatureTableTopByStyle());
            table.WidthF = pageWidth - tableX;
            table.Borders = BorderSide.None;
            table.LeftF = 0;
            table.WidthF = pageWidth;
            // Rows with fewer than two cells are left unchanged. The split is skipped if the width
            // is not positive or the table has no rows.
            var cell1Width1 = table.WidthF / 2;
            var cell2Width1 = table.WidthF / 2;
            if (cell1Width1 > 0 && cell2Width1 > 0 && table.Rows.Count > 0)
            {
                foreach (XRTableRow tableRow in table.Rows)
                {
                    if (tableRow.Cells.Count < 2)
                    {
                        continue;
                    }

                    tableRow.Cells[0].WidthF = cell1Width1;
                    tableRow.Cells[1].WidthF = cell2Width1;
                }
            }

            // Each line gets the style's width and is centered in its cell. For example, a
            // 300-wide cell and a 200-wide line give a left of 50. Math.Max pins the line to 0
            // when it is wider than the cell.
            foreach (XRTableRow tableRow in table.Rows)
            {
                for (var cellIndex = 0; cellIndex < tableRow.Cells.Count; cellIndex++)
                {
                    var cell = tableRow.Cells[cellIndex];
                    foreach (var control in cell)
                    {
                        if (control is XRLine line)
                        {
                            line.WidthF = lineWidth;
                            line.LeftF = Math.Max(0, (cell.WidthF - line.WidthF) / 2);
                            line.TopF = 0;
                            line.LineStyle = DevExpress.Drawing.DXDashStyle.Solid;
                        }
                    }
                }
            }

            // The band is resized to 2 units below the table. The wrapper handler later resizes it
            // again from its own bottom.
            UpdatePodpisyBandHeight(table.BottomF + 2);

        }

        /// <summary>
        /// Builds the bottom footer. It has an optional payment method row, a thin separator, and
        /// two rows of settings-driven left, center and right texts in 6 pt Tahoma. A QR cell is
        /// added in front of them when ShouldShowPaymentQr allows it.
        /// </summary>
        private XRTable CreateDolnaStopka()
        {
            var font6 = new Font("Tahoma", 6.0f);
            var lineHeight = 25f;

            var table = new XRTable { Borders = BorderSide.None };
            table.BeginInit();
            table.Name = "DolnaStopka";

            // The payment method row is a single cell with a bottom border, added only when
            // SposobRozliczenia is set.
            if (dok.SposobRozliczenia != null)
            {
                var rowPaymentMethod = new XRTableRow { HeightF = lineHeight };
                var cellPaymentMethod = new XRTableCell
                {
                    Text = dok.SposobRozliczenia.Name ,
                    TextAlignment = TextAlignment.TopCenter,
                    Borders = BorderSide.Bottom,
                    Font = new Font("Tahoma", 9.0f)
                };
                rowPaymentMethod.Cells.Add(cellPaymentMethod);
                table.Rows.Add(rowPaymentMethod);
            }

            var rowSeparator = new XRTableRow { HeightF = 2.5f };
            var cellSeparator = new XRTableCell { Borders = BorderSide.Bottom };
            rowSeparator.Cells.Add(cellSeparator);
            table.Rows.Add(rowSeparator);

            // The QR payload is built only when the code will be shown. Otherwise it stays empty
            // and is not used.
            var shouldShowQr = ShouldShowPaymentQr();
            var qrPayload = shouldShowQr ? BuildQrPayload() : string.Empty;

            var row1 = new XRTableRow { HeightF = lineHeight };
            // The QR cell is 80 wide and spans both text rows, so the code sits beside the two
            // footer lines.
            if (shouldShowQr)
            {
                var qrCell = new XRTableCell
                {
                    Name = "QRCell",
                    RowSpan = 2,
                    Borders = DevExpress.XtraPrinting.BorderSide.Top,
                    BorderDashStyle = DevExpress.XtraPrinting.BorderDashStyle.Solid
                };
                qrCell.Controls.Add(CreatePaymentQrCode(qrPayload));
                qrCell.TextAlignment = TextAlignment.TopCenter;
                qrCell.WidthF = 80f;
                row1.Cells.Add(qrCell);
            }

            var cell1 = new XRTableCell
            {
                Text = Desktop2.Properties.Settings.Default.DolnaStopkaLewa1,
                TextAlignment = TextAlignment.TopLeft,
                Borders = BorderSide.Top,
                BorderDashStyle = DevExpress.XtraPrinting.BorderDashStyle.Solid,
                Font = font6
            };
            row1.Cells.Add(cell1);

            var cell2 = new XRTableCell
            {
                Text = Desktop2.Properties.Settings.Default.DolnaStopkaSrodek,
                TextAlignment = TextAlignment.TopCenter,
                Borders = BorderSide.Top,
                BorderDashStyle = DevExpress.XtraPrinting.BorderDashStyle.Solid,
                Font = font6
            };
            row1.Cells.Add(cell2);

            var cell3 = new XRTableCell
            {
                Text = Desktop2.Properties.Settings.Default.DolnaStopkaPrawa1,
                TextAlignment = TextAlignment.TopRight,
                Borders = BorderSide.Top,
                BorderDashStyle = DevExpress.XtraPrinting.BorderDashStyle.Solid,
                Font = font6
            };
            row1.Cells.Add(cell3);

            table.Rows.Add(row1);

            // Analogicznie druga linia
            var row2 = new XRTableRow();
            var cell21 = new XRTableCell
            {
                Text = Desktop2.Properties.Settings.Default.DolnaStopkaLewa2,
                TextAlignment = TextAlignment.TopLeft,
                Font = font6,
                Borders = DevExpress.XtraPrinting.BorderSide.None
            };
            row2.Cells.Add(cell21);

            // The empty middle cell keeps the second row at three text columns, aligned with the
            // first.
            var cell22 = new XRTableCell
            {
                Text = "", // zaslepka aby bylo 3 kolumny
                TextAlignment = TextAlignment.TopCenter,
                Borders = DevExpress.XtraPrinting.BorderSide.None
            };
            row2.Cells.Add(cell22);

            var cell23 = new XRTableCell
            {
                Text = Desktop2.Properties.Settings.Default.DolnaStopkaPrawa2,
                TextAlignment = TextAlignment.TopRight,
                Font = font6,
                Borders = DevExpress.XtraPrinting.BorderSide.None
            };
            row2.Cells.Add(cell23);

            table.Rows.Add(row2);

            table.AdjustSize();
            table.EndInit();

            // The handler is attached after EndInit. Placement of the footer is left to
            // tableStopka_BeforePrint.
            table.BeforePrint += tableStopka_BeforePrint;
            return table;
        }
    }
}
