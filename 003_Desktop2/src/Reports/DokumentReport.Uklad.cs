/*
 * Builds and adjusts the layout of a DevExpress document report. It creates the KSeF block (a
 * plain number line for purchase documents, or a QR image with a prompt, the number and an
 * optional link), converts VB6 twip coordinates to report units, picks bounds and offsets for each
 * layout style returned by GetStyleNumber, and fixes up already-built header, contractor and
 * signature bands in place. Twips are scaled against a 12000-twip printable width and an
 * 18000-twip printable height, so every style-dependent value depends on the current PageWidth,
 * PageHeight and Margins. The finalize and align methods move and resize controls that already sit
 * in hdrNumeriLogo and hdrSprzedawcaNabywca, so they must run after those bands are filled.
 */
using DevExpress.XtraReports.UI;
using Desktop2.Helpers;
using Desktop2.Integrations.KSeF;
using Desktop2.ViewModels;
using FakturaData;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace Desktop2.Reports
{
    public partial class DokumentReport : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Tworzy panel z kodem QR dla numeru KSeF
        /// </summary>
        private XRPanel CreateKSeFQrCode()
        {
            // Null means "no KSeF block", so callers must handle a missing panel; a document
            // without a KSeF number never gets one.
            if (dok == null || string.IsNullOrEmpty(dok.NumerKSeF)) return null;
            
            // The printable width between the margins; every control in both variants spans at
            // most this width.
            var panelWidth = PageWidth - Margins.Left - Margins.Right;

            // For received invoices: print KSeF metadata number text (no URL/QR generation)
            var typ = dok.TypDokumentu?.TypyDokumentowEnum;
            // If the document has no type, typ is null and the code falls through to the QR
            // variant instead of this text-only branch.
            if (typ.HasValue && DokumentTypy.CzyDokumentZakupu(typ.Value))
            {
                var panel = new XRPanel
                {
                    Name = "KSeFQrPanel",
                    WidthF = panelWidth,
                    Borders = DevExpress.XtraPrinting.BorderSide.None,
                };

                var lbl = new XRLabel
                {
                    Name = "KSeFNumberLabel",
                    Text = "Numer KSeF: " + dok.NumerKSeF,
                    Font = new System.Drawing.Font("Tahoma", 8, System.Drawing.FontStyle.Regular),
                    LocationF = new DevExpress.Utils.PointFloat(0, 2),
                    WidthF = panelWidth,
                    HeightF = 14,
                    TextAlignment = TextAlignment.TopLeft
                };
                panel.Controls.Add(lbl);

                // 18 is the label top (2) plus its height (14) plus 2 units of bottom padding.
                panel.HeightF = 18;
                return panel;
            }
            
            // Only the QR variant depends on the KSeF service being enabled; the purchase-document
            // branch above ignores this setting.
            if (!KSeFService.Instance.IsEnabled) return null;
            
            // Pobierz ścieżkę do pliku QR
            var qrPath = KSeFQrHelper.PobierzSciezkeQR(dok.NumerKSeF);
            if (string.IsNullOrEmpty(qrPath)) return null;
            
            var qrPanel = new XRPanel
            {
                Name = "KSeFQrPanel",
                WidthF = panelWidth,
                Borders = DevExpress.XtraPrinting.BorderSide.None
            };
            
            // Any failure while opening or decoding the QR file, or building the labels, drops the
            // whole block and returns null rather than a half-built panel.
            try
            {
                // Dodaj obrazek QR po lewej stronie
                var picBox = new XRPictureBox
                {
                    Name = "KSeFQrImage",
                    LocationF = new DevExpress.Utils.PointFloat(0, 2),
                    WidthF = 80,
                    HeightF = 80,
                    Sizing = ImageSizeMode.ZoomImage
                };
                
                // Load image without holding the file lock
                using (var stream = new System.IO.FileStream(qrPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                using (var loaded = System.Drawing.Image.FromStream(stream))
                {
                    // Copying into a new Bitmap lets both using blocks dispose the stream and the
                    // decoded image, so the file is closed while the picture box keeps its own
                    // copy.
                    picBox.Image = new System.Drawing.Bitmap(loaded);
                }
                
                // Single-line label with official prompt - use full text width
                float txtLeft = 90;
                // The text column starts at 90, which is 10 units right of the 80-wide QR image,
                // and takes the rest of the printable width.
                float width = panelWidth - txtLeft;
                
                var lblPrompt = new XRLabel
                {
                    Name = "KSeFQrPrompt",
                    Text = "Sprawdź, czy Twoja faktura znajduje się w KSeF!",
                    Font = new System.Drawing.Font("Tahoma", 8, System.Drawing.FontStyle.Bold),
                    LocationF = new DevExpress.Utils.PointFloat(txtLeft, 8),
                    WidthF = width,
                    HeightF = 14,
                    TextAlignment = TextAlignment.TopLeft
                };
                
                // Sits at 24, just below the prompt, which spans 8 to 22.
                var lblNumber = new XRLabel
                {
                    Name = "KSeFQrNumber",
                    Text = "Numer KSeF: " + dok.NumerKSeF,
                    Font = new System.Drawing.Font("Tahoma", 8, System.Drawing.FontStyle.Regular),
                    LocationF = new DevExpress.Utils.PointFloat(txtLeft, 24),
                    WidthF = width,
                    HeightF = 14,
                    TextAlignment = TextAlignment.TopLeft
                };
                
                qrPanel.Controls.Add(picBox);
                qrPanel.Controls.Add(lblPrompt);
                qrPanel.Controls.Add(lblNumber);
                
                // Add clickable verification URL from QR JSON metadata
                var verificationUrl = KSeFQrHelper.PobierzQRUrlZInfo(dok.NumerDokumentu);
                // The link label is added only when the lookup returns a non-empty string; it
                // starts at 40, below the number label (24 + 14 = 38), and wraps within 22 units
                // for long addresses.
                if (!string.IsNullOrEmpty(verificationUrl))
                {
                    var lblUrl = new XRLabel
                    {
                        Name = "KSeFQrUrl",
                        Text = verificationUrl,
                        NavigateUrl = verificationUrl,
                        Font = new System.Drawing.Font("Tahoma", 6, System.Drawing.FontStyle.Regular),
                        ForeColor = System.Drawing.Color.Blue,
                        LocationF = new DevExpress.Utils.PointFloat(txtLeft, 40),
                        WidthF = width,
                        HeightF = 22,
                        WordWrap = true,
                        TextAlignment = TextAlignment.TopLeft
                    };
                    qrPanel.Controls.Add(lblUrl);
                }
                
                // 85 covers the 80-high image placed at 2, plus a small margin; the link label,
                // when present, ends at 62.
                qrPanel.HeightF = 85;
            }
            catch
            {
                return null;
            }
            
            return qrPanel;
        }
        
        /// <summary>
        /// Normalizuje pozycję X z współrzędnych VB6
        /// </summary>
        private float NormalizeX(float vb6XTwips)
        {
            // Scales twips against a 12000-twip width. Example: a printable width of 750 and 6000
            // twips gives 750 * 0.5 = 375.
            return (PageWidth - Margins.Right - Margins.Left) * (vb6XTwips / 12000f);
        }
        
        /// <summary>
        /// Normalizuje pozycję Y z współrzędnych VB6
        /// </summary>
        private float NormalizeY(float vb6YTwips)
        {
            // Same scaling vertically against 18000 twips, e.g. 1000 units of printable height and
            // 900 twips give 50.
            return (PageHeight - Margins.Top - Margins.Bottom) * (vb6YTwips / 18000f);
        }

        private (float left, float right) GetTableBoundsByStyle()
        {
            int styleType = GetStyleNumber();

            // Styles 1–4 run the table to the full printable width instead of a scaled right edge;
            // any style not listed, such as 8–11, uses the default pair.
            return styleType switch
            {
                1 or 2 or 3 or 4 => (NormalizeX(100f), PageWidth - Margins.Left - Margins.Right),
                5 or 6 or 7 => (NormalizeX(700f), NormalizeX(11090f)),
                12 or 13 or 14 or 15 => (NormalizeX(100f), NormalizeX(11415f)),
                _ => (NormalizeX(100f), NormalizeX(11390f))
            };
        }

        private float GetBuyerPanelRightEdgeByCurrentLayout()
        {
            var pageRight = PageWidth - Margins.Right - Margins.Left;
            // The gap is 16 units for styles 1–7 and 100 for every other style.
            float extraGap = GetStyleNumber() >= 1 && GetStyleNumber() <= 7 ? 16f : 100f;

            var (sellerLeft, sellerRight) = GetContractorLeftByStyle();
            float sellerPanelWidth = 40f;

            // Analogicznie do warstwy wizualnej: klucz wzorca wpływa na lewą granicę panelu nabywcy.
            float buyerLeft = Math.Max(Math.Max(0f, Math.Min(sellerLeft, pageRight - sellerPanelWidth)) + sellerPanelWidth + extraGap,
                                       sellerRight);
            // The seller left edge is clamped into [0, pageRight − 40], then 40 and the gap are
            // added; the larger of that and the seller right edge becomes the buyer's left edge,
            // capped so at least 40 units remain.
            buyerLeft = Math.Min(buyerLeft, pageRight - sellerPanelWidth);

            float desiredSpan = (pageRight - extraGap) / 2f;
            float buyerWidth = Math.Max(sellerPanelWidth, pageRight - buyerLeft);
            float allowedWidth = Math.Min(desiredSpan, buyerWidth);

            // Example for style 1 with pageRight 750: the seller bounds are 6.25 and 405, so
            // buyerLeft = max(62.25, 405) = 405. desiredSpan = 367 and buyerWidth = 345, so the
            // result is 405 + 345 = 750.
            return buyerLeft + allowedWidth;
        }

        private (float left, float right) GetContractorLeftByStyle()
        {
            int styleType = GetStyleNumber();

            // Returns both the left and the right edge of the seller block; the left edges match
            // those in GetTableBoundsByStyle for each style group.
            return styleType switch
            {
                1 or 2 or 3 or 4 => (NormalizeX(100f), NormalizeX(6480f)),
                5 or 6 or 7 => (NormalizeX(700f), NormalizeX(6015f)),
                12 or 13 or 14 or 15 => (NormalizeX(100f), NormalizeX(6360f)),
                _ => (NormalizeX(100f), NormalizeX(6480f))
            };
        }

        private float GetHeaderTopOffsetByStyle()
        {
            int styleType = GetStyleNumber();
            // Only style 7 shifts the header down, by 1 unit.
            return styleType switch
            {
                1 or 2 or 3 or 4 => 0f,
                7 => 1f,
                _ => 0f
            };
        }

        private float GetContractorTopByStyle()
        {
            int styleType = GetStyleNumber();
            // Styles 1–6 use 10 units; style 7 and every unlisted style use 8.
            return styleType switch
            {
                1 or 2 or 3 or 4 => 10f,
                6 => 10f,
                5 => 10f,
                _ => 8f
            };
        }

        private float GetSummaryTopOffsetByStyle()
        {
            int styleType = GetStyleNumber();
            // Both arms give 5, so every style gets the same summary offset.
            return styleType switch
            {
                7 => 5f,
                _ => 5f
            };
        }

        private float GetTextsTopByStyle()
        {
            int styleType = GetStyleNumber();

            // Same values per style as GetContractorTopByStyle.
            return styleType switch
            {
                1 or 2 or 3 or 4 => 10f,
                6 => 10f,
                5 => 10f,
                _ => 8f
            };
        }

        private float GetUwagiTopOffsetByStyle()
        {
            int styleType = GetStyleNumber();
            // Example with 1000 units of printable height: styles 1–4 get 300 twips ≈ 16.67,
            // others 500 twips ≈ 27.78, and style 7 adds 140 twips ≈ 7.78 for about 35.56.
            float vb6UwagiTop = styleType >= 1 && styleType <= 4 ? NormalizeY(300) : NormalizeY(500);

            return styleType switch
            {
                7 => vb6UwagiTop + NormalizeY(140),
                _ => vb6UwagiTop
            };
        }

        private (float left, float right) GetUwagiBoundsByStyle()
        {
            int styleType = GetStyleNumber();

            // For styles 1–4 the right edge follows the table's right edge, which is the full
            // printable width.
            return styleType switch
            {
                1 or 2 or 3 or 4 => (NormalizeX(7290f), GetTableBoundsByStyle().right),
                5 or 6 or 7 => (NormalizeX(6990f), NormalizeX(11090f)),
                _ => (NormalizeX(7290f), NormalizeX(11390f))
            };
        }

        private float GetSignatureTableTopByStyle()
        {
            int styleType = GetStyleNumber();

            // The user setting PozycjaPodpisow is added to whichever base value the switch picks;
            // it is counted in tens of twips. Style 4 starts 300 twips higher than the default of
            // 60.
            return styleType switch
            {
                4 => 60f - NormalizeY(300f),
                5 or 6 => 58f,
                7 => 55f,
                _ => 60f
            } + NormalizeY(Properties.Settings.Default.PozycjaPodpisow * 10f);
        }

        private XRControl CreateStalyTekstControl()
        {
            // Style 4 never shows the constant text block.
            if (GetStyleNumber() == 4) return null;

            // vb6: dla pojedynczej faktury rolnika zawsze ustawiane jest StalyTekst1 = "Rolnik"
            string stalyTekst = dok.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FRR
                ? "Oświadczam, że jestem rolnikiem ryczałtowym zwolnionym od podatku od towarów i usług na podstawie art. 43 ust. 1 pkt. 3 ustawy o podatku od towarów i usług."
                : Properties.Settings.Default.StalyTekst;
            // For FRR documents the fixed declaration text is always used and the setting is
            // ignored; for other types a blank setting means no control.
            if (string.IsNullOrWhiteSpace(stalyTekst)) return null;

            // CreateLabel places the label into ftrDowolnyTekst, so the returned control already
            // belongs to that band.
            var label = Printing.CreateLabel(
                this,
                ftrDowolnyTekst.Controls,
                stalyTekst,
                Printing.LabelPosition.Left,
                new Font("Tahoma", 10, FontStyle.Regular),
                "Rolnik");
            label.WidthF = PageWidth - Margins.Left - Margins.Right;
            // Shifts the label down by the user setting PozycjaTSta, counted in tens of twips, on
            // top of the position CreateLabel gave it.
            label.TopF += NormalizeY(Properties.Settings.Default.PozycjaTSta * 10f);
            label.CanGrow = true;
            // CanGrow together with Multiline lets long text wrap across the full width and grow
            // the label's height instead of being cut off.
            label.Multiline = true;
            return label;
        }

        private (float extraVerticalGapVb6, float buyerLabelOffsetVb6) GetSignatureVerticalMetricsByStyle()
        {
            int styleType = GetStyleNumber();

            // Styles 2, 3, 4 and 7 get twip-based values; the default pair (10, 0) is already in
            // report units and is not scaled.
            return styleType switch
            {
                2 or 3 or 4 or 7 => (NormalizeY(300f), NormalizeY(50f)),
                _ => (10f, 0f)
            };
        }

        private (float lineWidth, float nabywcaLeft, float sprzedawcaLeft) GetSignatureGeometryByStyle()
        {
            // Style 5 uses a signature line about twice as wide (1130 twips rather than 530); the
            // two label positions are the same for all styles.
            float lineWidth = GetStyleNumber() == 5 ? NormalizeX(1130f) : NormalizeX(530f);
            float nabywcaLeft = NormalizeX(6530f);
            float sprzedawcaLeft = NormalizeX(3000f);

            return (lineWidth, nabywcaLeft, sprzedawcaLeft);
        }

        private void ClampPanelChildWidths(XRPanel panel)
        {
            if (panel == null)
            {
                return;
            }

            foreach (var control in panel.Controls.Cast<XRControl>())
            {
                // The room left is the panel width minus the control's left edge, minus 3 units of
                // padding, and never less than 1. Example: a 200-wide panel and a control at 50
                // give 147.
                float available = Math.Max(1f, panel.WidthF - control.LeftF - 3f);
                if (control is XRLine line)
                {
                    // Lines are stretched or shrunk to fill the room left; other controls are only
                    // narrowed, never widened.
                    line.WidthF = available;
                }
                else
                {
                    control.WidthF = Math.Min(control.WidthF, available);
                }
            }
        }

        private static bool ControlsOverlap(XRControl a, XRControl b)
        {
            if (a == null || b == null)
            {
                return false;
            }

            // The comparisons are strict, so controls whose edges only touch do not count as
            // overlapping.
            bool horizontalOverlap = a.LeftF < b.RightF && a.RightF > b.LeftF;
            bool verticalOverlap = a.TopF < b.BottomF && a.BottomF > b.TopF;
            return horizontalOverlap && verticalOverlap;
        }

        private void ResolveVerticalOverlapsInPanel(XRPanel panel)
        {
            if (panel == null)
            {
                return;
            }

            // Hidden controls, lines and the logoPodatnika control never move and are ignored as
            // obstacles; sorting by top, then left, lets the upper controls settle first.
            var controls = panel.Controls.OfType<XRControl>()
                .Where(c => c.Visible && !(c is XRLine) && !string.Equals(c.Name, "logoPodatnika", StringComparison.Ordinal))
                .OrderBy(c => c.TopF)
                .ThenBy(c => c.LeftF)
                .ToList();

            for (int i = 1; i < controls.Count; i++)
            {
                var current = controls[i];
                float targetTop = current.TopF;

                // Each control is checked against all controls before it, which may already have
                // moved, so a push can cascade down a stack. Example: A spans 0–14 and B starts at
                // 10, so B moves to 15.
                for (int j = 0; j < i; j++)
                {
                    var previous = controls[j];
                    if (!ControlsOverlap(previous, current))
                    {
                        continue;
                    }

                    float minTop = previous.BottomF + 1f;
                    if (minTop > targetTop)
                    {
                        targetTop = minTop;
                    }
                }

                // Controls only ever move down; a control that overlaps nothing keeps its
                // position.
                if (targetTop > current.TopF)
                {
                    current.TopF = targetTop;
                }
            }
        }

        private void AlignHeaderToTableRightEdge()
        {
            int styleType = GetStyleNumber();
            // Only styles 5, 6 and 7 align the header to the table edge.
            if (styleType is not (5 or 6 or 7))
            {
                return;
            }

            var (_, tableRight) = GetTableBoundsByStyle();

            foreach (var panel in hdrNumeriLogo.Controls.OfType<XRPanel>())
            {
                if (panel.Name != "NazwaiLogo")
                {
                    continue;
                }

                // The left edge of the block is the smallest left edge among the three named
                // labels, or 0 if none is present.
                float blockLeft = panel.Controls.OfType<XRLabel>()
                    .Where(l => l.Name == "lblNumer" || l.Name == "lblFaktura" || l.Name == "wystawiona")
                    .Select(l => l.LeftF)
                    .DefaultIfEmpty(0)
                    .Min();

                foreach (var control in panel.Controls.Cast<XRControl>())
                {
                    if (control is XRLine line)
                    {
                        // Only lines that pass the table edge by more than 0.5 units are trimmed;
                        // each keeps a width of at least 1.
                        if (line.LeftF + line.WidthF > tableRight + 0.5f)
                        {
                            line.WidthF = Math.Max(1, tableRight - line.LeftF);
                        }

                        continue;
                    }

                    if (control is not XRLabel label)
                    {
                        continue;
                    }

                    // The title and number labels keep their left edge and stretch to the table
                    // edge, unless that would leave 1 unit or less.
                    if (label.Name == "lblFaktura" || label.Name == "lblNumer")
                    {
                        float available = tableRight - label.LeftF;
                        if (available > 1f)
                        {
                            label.WidthF = available;
                        }

                        continue;
                    }

                    // Every other label is moved to the block's left edge, widened to the table
                    // edge and right-aligned on one line, so its text ends flush with the table.
                    float rightAlignedWidth = tableRight - blockLeft;
                    if (rightAlignedWidth <= 1f)
                    {
                        continue;
                    }

                    label.LeftF = blockLeft;
                    label.WidthF = rightAlignedWidth;
                    label.TextAlignment = TextAlignment.TopRight;
                    label.WordWrap = false;
                    label.Multiline = false;
                }
            }
        }

        private void FinalizeContractorHeaderLayout()
        {
            float pageWidth = PageWidth - Margins.Right - Margins.Left;
            float minPanelWidth = 40f;
            // Unlike GetBuyerPanelRightEdgeByCurrentLayout, styles outside 1–7 use a gap of 8
            // here.
            float extraGap = GetStyleNumber() >= 1 && GetStyleNumber() <= 7 ? 16f : 8f;
            // For styles 5–7 the right panel stops at the table's right edge rather than at the
            // full printable width.
            float maxRight = GetStyleNumber() is 5 or 6 or 7
                ? GetTableBoundsByStyle().right
                : pageWidth;

            // Only visible panels with a real width count, ordered left to right; just the first
            // two are adjusted as the seller and buyer pair.
            var panels = hdrSprzedawcaNabywca.Controls.OfType<XRPanel>()
                .Where(p => p.Visible && p.WidthF > 0.1f)
                .OrderBy(p => p.LeftF)
                .ToList();

            if (panels.Count >= 2)
            {
                var left = panels[0];
                var right = panels[1];

                // The left panel may not reach into the gap before the right panel. Example: left
                // at 6, right at 405 and a gap of 16 give at most 383.
                float maxLeftWidth = Math.Max(minPanelWidth, (right.LeftF - left.LeftF) - extraGap);
                if (left.WidthF > maxLeftWidth)
                {
                    left.WidthF = maxLeftWidth;
                }

                float newRightLeft = Math.Max(right.LeftF, left.LeftF + left.WidthF + extraGap);
                // The right panel is moved right if needed to clear the left one, but is kept
                // within the page so at least 40 units remain.
                newRightLeft = Math.Min(Math.Max(0f, newRightLeft), pageWidth - minPanelWidth);
                right.LeftF = newRightLeft;
                right.WidthF = Math.Max(minPanelWidth, maxRight - right.LeftF);

                // Children are clamped to the new panel widths before overlaps are resolved,
                // because narrower text may change the layout the overlap pass sees.
                ClampPanelChildWidths(left);
                ClampPanelChildWidths(right);

                ResolveVerticalOverlapsInPanel(left);
                ResolveVerticalOverlapsInPanel(right);
            }

            float requiredHeight = 0f;
            foreach (var control in hdrSprzedawcaNabywca.Controls.Cast<XRControl>())
            {
                if (!control.Visible)
                {
                    continue;
                }

                if (control.BottomF > requiredHeight)
                {
                    requiredHeight = control.BottomF;
                }
            }

            // The band height becomes the lowest visible bottom edge plus 2 units of padding, and
            // never less than 1.
            hdrSprzedawcaNabywca.HeightF = Math.Max(1f, requiredHeight + 2f);
        }

        private void UpdatePodpisyBandHeight(float requiredBottom)
        {
            // The band only grows; a smaller required bottom keeps the current height.
            ftrPodpisy.HeightF = Math.Max(ftrPodpisy.HeightF, requiredBottom);
        }
    }
}
