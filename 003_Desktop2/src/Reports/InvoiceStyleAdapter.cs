/*
 * Exposes an InvoiceStyleDef through the StylWydruku contract. The simple style properties are
 * forwarded unchanged, and the two builder methods use the def's flags to lay out XtraReport
 * controls. CreateNazwaiLogo picks one of two title layouts and stacks labels and rules downward,
 * chaining each control's top to the previous control's bottom. It then places an optional logo
 * and sizes the panel to fit its lowest control. The logo path checks the taxpayer's logo
 * settings, decodes the stored bytes and scales them by the taxpayer's resolution text through
 * LogoSkala. It clamps size and position to the page content width and yields null instead of
 * throwing.
 */
using System;
using System.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using FakturaData;

namespace Desktop2.Reports;

/// <summary>Adapter zamieniający InvoiceStyleDef na kontrakt StylWydruku.</summary>
internal sealed class InvoiceStyleAdapter : StylWydruku
{
    /// <summary>
    /// Style definition supplied by the factory; every override and layout decision reads from it,
    /// and it is never reassigned after construction.
    /// </summary>
    private readonly InvoiceStyleDef _def;

    public InvoiceStyleAdapter(InvoiceStyleDef def) => _def = def;

    // ---- Właściwości stałe ----
    public override float KotrahentXOffset => _def.KontrahentXOffset;
    /// <summary>
    /// Like its neighbours, this returns the def value unchanged, so changing a style's look means
    /// changing its InvoiceStyleDef entry, not this class.
    /// </summary>
    public override Color NaglowekTabeliBackColor => _def.TableHeaderColor;
    public override float TableBorderWidth => _def.TableBorderWidth;
    public override Font KotrahentFont => _def.KontrahentFont;
    public override bool KontrahentHeaderBottomLine => _def.KontrahentHeaderBottomLine;
    public override bool ShowPieczetKolko => _def.ShowPieczetKolko;
    public override bool ShowBloczekPrzelewu => _def.ShowBloczekPrzelewu;
    public override bool TitleTwoLine => _def.TitleTwoLine;
    public override bool TitleTrailingDoubleRule => _def.TitleTrailingDoubleRule;
    public override bool TitleCaps => _def.TitleCaps;
    public override bool TitleUnderlineLine => _def.TitleUnderlineLine;
    public override bool DateOnSameRowAsTitle => _def.DateOnSameRowAsTitle;
    public override FontStyle TitleFontStyle => _def.TitleFontStyle;
    public override float TitleFontSize => _def.TitleFontSize;

    /// <summary>Tworzy XRPanel z konfigurowalnym obramowaniem.</summary>
    public override XRPanel CreatePanel(string panelName, float YPosition, XtraReport report)
    {
        // Searches the whole report tree by name; a matching XRPanel is reused and repositioned,
        // so a second call with the same name does not add another panel, while a same-named
        // control of another type yields null here and a new panel is made.
        var existing = report.FindControl(panelName, true) as XRPanel;
        var panel = existing ?? new XRPanel();
        panel.Name = panelName;
        panel.TopF = YPosition;
        panel.Borders = _def.PanelBorders;
        return panel;
    }

    /// <summary>Tworzy panel z tytułem dokumentu, datą wystawienia i logo.</summary>
    public override XRPanel CreateNazwaiLogo(XtraReport report, string nazwaDokumentu, string numer,
        string dataWystawienia, Dokument dok, float logoLeft, float logoTop)
    {
        // Built with the shared printing helper rather than this class's CreatePanel override, so
        // the def's PanelBorders are not applied to this panel.
        var panel = Helpers.Printing.CreatePanel(
            "NazwaiLogo",
            false,
            0,
            report);

        // Two-line layout: document name, a rule, the number on a grey band, a second rule and the
        // date, all stacked in one column on the right.
        if (_def.TitleTwoLine)
        {
            float contentWidth = report.PageWidth - report.Margins.Left - report.Margins.Right;
            // The column spans from 50.5% to 92.41667% of the printable width; for a 700-unit
            // content width that is left 353.5 and width about 293.4.
            float blockLeft = contentWidth * 0.505f;
            float blockWidth = contentWidth * 0.9241667f - blockLeft;

            var lblFaktura = Helpers.Printing.CreateLabel(report, panel.Controls, nazwaDokumentu,
                Helpers.Printing.LabelPosition.Right, new Font("Tahoma", 13f, FontStyle.Italic),
                "lblFaktura", false, 0, 0, false, false);
            lblFaktura.LeftF = blockLeft;
            lblFaktura.WidthF = blockWidth;
            lblFaktura.TextAlignment = TextAlignment.TopCenter;

            // Sits 1 unit under the name label; the number label below starts at this rule's
            // BottomF, so the stack moves as a whole if a height changes.
            var upperRule = new XRLine
            {
                TopF = lblFaktura.BottomF + 1,
                LeftF = blockLeft,
                WidthF = blockWidth,
                HeightF = 2,
            };
            panel.Controls.Add(upperRule);

            var lblNumer = Helpers.Printing.CreateLabel(report, panel.Controls, numer,
                Helpers.Printing.LabelPosition.Right, FontyWydruku.Naglowek(new Font("Tahoma", 18f, FontStyle.Bold)),
                "lblNumer", false, upperRule.BottomF, 0, false, false);
            lblNumer.LeftF = blockLeft;
            lblNumer.WidthF = blockWidth;
            lblNumer.TextAlignment = TextAlignment.MiddleCenter;
            // Growth and wrapping are off so the number keeps a fixed single-line height and the
            // lower rule, hung from its BottomF, stays in place.
            lblNumer.CanGrow = false;
            lblNumer.Multiline = false;
            lblNumer.WordWrap = false;
            lblNumer.BackColor = Color.FromArgb(240, 240, 240);

            var lowerRule = new XRLine
            {
                TopF = lblNumer.BottomF,
                LeftF = blockLeft,
                WidthF = blockWidth,
                HeightF = 2,
            };
            panel.Controls.Add(lowerRule);

            var lblData = Helpers.Printing.CreateLabel(report, panel.Controls, dataWystawienia,
                Helpers.Printing.LabelPosition.Right, new Font("Tahoma", 8.25f, FontStyle.Regular),
                "wystawiona", false, lowerRule.BottomF + 2, 0, false, false);
            lblData.LeftF = blockLeft;
            lblData.WidthF = blockWidth;
            lblData.TextAlignment = TextAlignment.TopRight;
            lblData.CanGrow = false;
            lblData.Multiline = false;
            lblData.WordWrap = false;

            // The logo may use the width left of the column (blockLeft minus logoLeft) and starts
            // from logoLeft, logoTop before the taxpayer offsets are added.
            var logo = CreateLogoPictureBox(report, dok, blockLeft - logoLeft, lblData.BottomF, logoLeft, logoTop);
            if (logo != null)
                panel.Controls.Add(logo);

            // Height covers whichever ends lower, the date or the logo, plus 5; without a logo the
            // date alone decides.
            panel.HeightF = Math.Max(lblData.BottomF, logo != null ? logo.BottomF : 0) + 5;
        }
        else
        {
            // Single-row layout: name and number joined by one space, uppercased when TitleCaps is
            // set.
            string tytul = nazwaDokumentu + " " + numer;
            if (_def.TitleCaps)
                tytul = tytul.ToUpper();

            var lblNumer = Helpers.Printing.CreateLabel(report, panel.Controls, tytul,
                _def.TitleAlignment, FontyWydruku.Naglowek(new Font("Tahoma", _def.TitleFontSize, _def.TitleFontStyle)),
                "lblNumer", false, 0, 0, false, false);
            lblNumer.CanGrow = false;
            lblNumer.Multiline = false;
            lblNumer.WordWrap = false;

            string dataTekst;
            if (_def.TitleCaps)
            {
                // Keeps only the text after the first ": " and prefixes a fixed caption, so "A: B"
                // becomes the caption followed by "B"; text without that separator is used whole.
                int separator = dataWystawienia.IndexOf(": ");
                string miejsceIData = separator >= 0 ? dataWystawienia.Substring(separator + 2) : dataWystawienia;
                dataTekst = "Data i miejsce wystawienia   " + miejsceIData;
            }
            else
            {
                dataTekst = dataWystawienia;
            }

            // On the same row the date shares the title's top; otherwise it goes below the title,
            // 3 units lower still when an underline sits at the title's BottomF + 1.
            float dataTop = _def.DateOnSameRowAsTitle ? lblNumer.TopF : lblNumer.BottomF;
            if (!_def.DateOnSameRowAsTitle && _def.TitleUnderlineLine)
                dataTop += 3;

            var lblData = Helpers.Printing.CreateLabel(report, panel.Controls, dataTekst,
                Helpers.Printing.LabelPosition.Right, new Font("Tahoma", 8.25f, FontStyle.Regular),
                "wystawiona", false, dataTop, 0, false, false);
            lblData.CanGrow = false;
            lblData.Multiline = false;
            lblData.WordWrap = false;

            if (_def.TitleUnderlineLine)
            {
                if (_def.TitleTrailingDoubleRule)
                {
                    float contentWidth = report.PageWidth - report.Margins.Left - report.Margins.Right;
                    // The double rule runs from 2.9166667% of the content width right of the title
                    // to 94.916666% of that width; if the title already reaches past the end,
                    // nothing is drawn.
                    float ruleEnd = contentWidth * 0.94916666f;
                    float ruleStart = lblNumer.RightF + contentWidth * 0.029166667f;
                    if (ruleStart < ruleEnd)
                    {
                        float middle = lblNumer.TopF + lblNumer.HeightF / 2;
                        panel.Controls.Add(new XRLine
                        {
                            TopF = middle - 1.5f,
                            LeftF = ruleStart,
                            WidthF = ruleEnd - ruleStart,
                            HeightF = 1,
                        });
                        panel.Controls.Add(new XRLine
                        {
                            TopF = middle + 1.5f,
                            LeftF = ruleStart,
                            WidthF = ruleEnd - ruleStart,
                            HeightF = 1,
                        });
                    }
                }
                else
                {
                    // Plain underline spanning exactly the title label's width.
                    panel.Controls.Add(new XRLine
                    {
                        TopF = lblNumer.BottomF + 1,
                        LeftF = lblNumer.LeftF,
                        WidthF = lblNumer.WidthF,
                        HeightF = 1,
                    });
                }
            }

            float pageContentWidth = report.PageWidth - report.Margins.Left - report.Margins.Right;
            // In this layout the logo's width limit is half the content width minus logoLeft.
            var logo = CreateLogoPictureBox(report, dok, pageContentWidth / 2 - logoLeft, lblData.BottomF, logoLeft, logoTop);
            if (logo != null)
                panel.Controls.Add(logo);

            panel.HeightF = Math.Max(lblData.BottomF, logo != null ? logo.BottomF : 0) + 5;
        }

        return panel;
    }

    // ---- private helpers ----

    private static XRPictureBox? CreateLogoPictureBox(
        XtraReport report, Dokument dok,
        float maxWidth, float maxHeight,
        float defaultLeft, float defaultTop)
    {
        // Returns null rather than throwing, both when the logo is off or absent and when decoding
        // fails in the catch below, so callers only test for null.
        if (!ShouldRenderLogo(dok))
            return null;

        try
        {
            using var ms = new System.IO.MemoryStream(dok.Podatnik.LogoPhoto!);
            using var logoOriginal = System.Drawing.Image.FromStream(ms);
            // The picture box keeps an independent bitmap copy, because the stream and the decoded
            // original are disposed when this method returns.
            var logo = (System.Drawing.Image)new Bitmap(logoOriginal);

            // An unknown resolution text scales by 1.0 and an empty one by 0.32.
            var scale = ResolveLogoScaleFactor(dok.Podatnik?.LogoRozdzielczosc);
            var offsetX = ConvertLogoOffsetToReportUnits(dok.Podatnik?.LogoOffsetX);
            var offsetY = ConvertLogoOffsetToReportUnits(dok.Podatnik?.LogoOffsetY);

            float ratio = logo.Height > 0 ? (float)logo.Width / logo.Height : 1;
            // Width is pixel width times 1.25/1.2 times the scale, and height follows the aspect
            // ratio: a 300×150 logo at scale 0.32 gives 100 by 50.
            float width = logo.Width * (1.25f / 1.2f) * scale;
            float height = ratio > 0 ? width / ratio : logo.Height * (1.25f / 1.2f) * scale;

            // An oversized logo shrinks to maxWidth with its ratio kept; 600 units against a 250
            // limit becomes 250 wide.
            if (width > maxWidth)
            {
                width = maxWidth;
                height = ratio > 0 ? width / ratio : height;
            }

            // The 24-wide and 18-high floors apply after the ratio step and independently, so the
            // box can lose the logo's proportions and can exceed a maxWidth below 24.
            width = Math.Max(24, Math.Min(width, maxWidth));
            height = Math.Max(18, height);

            float pageContentWidth = report.PageWidth - report.Margins.Left - report.Margins.Right;
            // Offsets shift the default corner; left is clamped to stay within the content width
            // and never negative, while top is only kept from going below 0.
            float left = Math.Max(0, Math.Min(pageContentWidth - width, defaultLeft + offsetX));
            float top = Math.Max(0, defaultTop + offsetY);

            return new XRPictureBox
            {
                Name = LogoControlName,
                Image = logo,
                Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage,
                LeftF = left,
                TopF = top,
                WidthF = width,
                HeightF = height,
            };
        }
        catch
        {
            return null;
        }
    }

    private static bool ShouldRenderLogo(Dokument dok)
    {
        // The logo is drawn only when the document and taxpayer exist, isLogo is explicitly true
        // and LogoPhoto holds at least one byte.
        if (dok == null || dok.Podatnik?.isLogo != true || dok.Podatnik.LogoPhoto == null || dok.Podatnik.LogoPhoto.Length == 0)
            return false;

        var kategoria = dok.TypDokumentu?.KategoriaDokumentow?.KategorieDokumentowEnum ?? KategorieDokumentowEnum.DokumentySprzedazowe;
        return true;
    }

    private static float ResolveLogoScaleFactor(string? resolutionText)
    {
        return LogoSkala.WspolczynnikDpi(resolutionText);
    }

    private static float ConvertLogoOffsetToReportUnits(string? rawValue)
    {
        // Invariant culture is tried first, then the current one, so "7.2" always parses and a
        // comma decimal parses only where the current culture uses it; null, blank or unparsable
        // text gives offset 0.
        if (!float.TryParse((rawValue ?? string.Empty).Trim(),
                System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture,
                out var mm)
            && !float.TryParse((rawValue ?? string.Empty).Trim(),
                System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.CurrentCulture,
                out mm))
        {
            return 0;
        }

        // Example: "7.2" becomes 0.5.
        return mm / 14.4f;
    }
}
