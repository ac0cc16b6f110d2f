/*
 * Builds and places the helper elements of a document printout: the footer table, an envelope
 * address panel, a program footer, and the extras above the signature (an additional-info label
 * and a stamp image). It also computes per-rate and correction totals and fits the item-table
 * column widths. Most layout code uses the printable width, PageWidth minus the left and right
 * margins. The stamp path shares state between calls. CreateSignaturePieczatka resolves the issuer
 * once and may set wystawcaPieczatkaSkala, and PositionSignatureExtras then reads that scale, so
 * the picture box must be created before it is positioned. AdjustTablesSize applies column widths
 * by cell tag, picks the main price and gross cells, and then stretches the name column so each
 * MainTable and Naglowki row fills the style bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraReports.UI;
using FakturaData;
using System.Windows;

namespace Desktop2.Reports
{
    public partial class DokumentReport : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Runs each time the footer table is about to print. It overrides whatever position, width
        /// and borders the designer set: the table is pinned to the band origin, stretched to the
        /// printable width and given all four borders.
        /// </summary>
        private void tableStopka_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var table = (DevExpress.XtraReports.UI.XRTable)sender;
            table.LocationF = new DevExpress.Utils.PointFloat(0, 0);
            // Worked example: a page width of 827 with margins of 50 and 50 gives a table width of
            // 727.
            table.WidthF = (this.PageWidth - this.Margins.Left - this.Margins.Right);

            table.Borders = DevExpress.XtraPrinting.BorderSide.Left
                      | DevExpress.XtraPrinting.BorderSide.Right
                      | DevExpress.XtraPrinting.BorderSide.Bottom
                      | DevExpress.XtraPrinting.BorderSide.Top;
        }

        /// <summary>
        /// Builds a fixed-size, borderless panel of three stacked bold labels: name, street, and
        /// postcode with city. The mailing address replaces the main one only when both
        /// MailingAdress and MailingCity are non-blank. MailingPerson replaces the name only in
        /// that case, and only if it is non-blank itself.
        /// </summary>
        private DevExpress.XtraReports.UI.XRPanel CreateAdresKopertaDL()
        {
            string nazwaKontrahenta = dok.Kotrahent?.Name ?? "";
            string adresKontrahenta = dok.Kotrahent?.Adress ?? "";
            // Trim drops the joining space when the code or the city is missing. With no
            // contractor, both parts concatenate as empty and the result is "".
            string kodMiastoKontrahenta = ((dok.Kotrahent?.Code + " " + dok.Kotrahent?.City).Trim());
            if (dok.Kotrahent != null
                && !string.IsNullOrWhiteSpace(dok.Kotrahent.MailingAdress)
                && !string.IsNullOrWhiteSpace(dok.Kotrahent.MailingCity))
            {
                if (!string.IsNullOrWhiteSpace(dok.Kotrahent.MailingPerson))
                {
                    nazwaKontrahenta = dok.Kotrahent.MailingPerson;
                }
                adresKontrahenta = dok.Kotrahent.MailingAdress;
                kodMiastoKontrahenta = ((dok.Kotrahent.MailingCode + " " + dok.Kotrahent.MailingCity).Trim());
            }
            var fontAdresKoperta = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Bold);
            // One normalized width is shared by every label and by the panel, so all three lines
            // wrap against the same edge.
            float adresKontrahentaWidth = NormalizeX(4200);
            var adresPanel = Desktop2.Helpers.Printing.CreatePanel("AdresKopertaDL", false, 0f, this);
            adresPanel.Borders = DevExpress.XtraPrinting.BorderSide.None;

            var adresNazwaLabel = Desktop2.Helpers.Printing.CreateLabel(
                this,
                adresPanel.Controls,
                nazwaKontrahenta,
                Desktop2.Helpers.Printing.LabelPosition.Left,
                fontAdresKoperta,
                "kopNazwa");
            adresNazwaLabel.Multiline = true;
            adresNazwaLabel.WordWrap = true;
            adresNazwaLabel.WidthF = adresKontrahentaWidth;
            // Only the name label wraps. Its height is measured so that the street label, placed
            // at its BottomF, starts below the last wrapped line.
            adresNazwaLabel.HeightF = MeasureWrappedTextHeight(
                nazwaKontrahenta,
                fontAdresKoperta,
                adresKontrahentaWidth);

            // Each following label is positioned at the previous label's BottomF, so the labels
            // must be created in this order.
            var adresAdresLabel = Desktop2.Helpers.Printing.CreateLabel(
                this,
                adresPanel.Controls,
                adresKontrahenta,
                Desktop2.Helpers.Printing.LabelPosition.Left,
                fontAdresKoperta,
                "kopAdres",
                false,
                adresNazwaLabel.BottomF);
            adresAdresLabel.WidthF = adresKontrahentaWidth;

            var adresKodLabel = Desktop2.Helpers.Printing.CreateLabel(
                this,
                adresPanel.Controls,
                kodMiastoKontrahenta,
                Desktop2.Helpers.Printing.LabelPosition.Left,
                fontAdresKoperta,
                "kopKod",
                false,
                adresAdresLabel.BottomF);
            adresKodLabel.WidthF = adresKontrahentaWidth;

            // The panel height ends exactly at the last label, and CanGrow is off, so the panel
            // keeps this measured size.
            adresPanel.HeightF = adresKodLabel.BottomF;
            adresPanel.WidthF = adresKontrahentaWidth;
            adresPanel.CanGrow = false;
            // Final placement is deferred to print time, when the page width and margins are
            // known.
            adresPanel.BeforePrint += AdresKopertaDL_BeforePrint;

            return adresPanel;
        }

        /// <summary>
        /// Clears the borders of every child, then puts the panel's left edge at the middle of the
        /// printable width. With a width of 727 the left edge is 363.5, so the panel starts at the
        /// centre rather than being centred on it.
        /// </summary>
        private void AdresKopertaDL_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var panel = (XRPanel)sender;
            foreach (var control in panel.Controls)
            {
                ((XRControl)control).Borders = DevExpress.XtraPrinting.BorderSide.None;
            }

            panel.LeftF = (this.PageWidth - this.Margins.Left - this.Margins.Right) / 2f;
            panel.TopF = 0f;
        }

        private DevExpress.XtraReports.UI.XRPanel CreateProgramFooter()
        {
            // PRO is tested before START, so if both flags are set the edition shows as PRO. If
            // neither is set it shows as STANDARD.
            string edycja = GlobalVar.PRO ? "PRO" : GlobalVar.START ? "START" : "STANDARD";
            string wersjaProgramu = "Dokument wystawiono programem Faktura VAT 2027 " + edycja;
            float footerWidth = this.PageWidth - this.Margins.Left - this.Margins.Right;
            var footerColor = System.Drawing.Color.FromArgb(0x1F, 0x49, 0x7D);
            var footerFont = new DevExpress.Drawing.DXFont("Tahoma", 6.5f, DevExpress.Drawing.DXFontStyle.Italic);

            var footerPanel = new DevExpress.XtraReports.UI.XRPanel()
            {
                Name = "ProgramFooter",
                Borders = DevExpress.XtraPrinting.BorderSide.None,
                LocationF = new DevExpress.Utils.PointFloat(0, 0),
                WidthF = footerWidth,
            };

            float innerY = 0f;
            // When the setting is on, a 2-unit rule is drawn at y 0 and a 1-unit rule below it,
            // with text following. Trace: the top rule ends at 2, the second rule starts at 3.5
            // and ends at 4.5, so innerY is 6.5. When the setting is off, the text starts at 0.
            if (Desktop2.Properties.Settings.Default.isLinieDolne)
            {
                var footerRuleTop = new DevExpress.XtraReports.UI.XRLine()
                {
                    Name = "ProgramFooterRule1",
                    LocationF = new DevExpress.Utils.PointFloat(0, 0),
                    WidthF = footerWidth,
                    HeightF = 2f,
                    LineWidth = 2f,
                    LineStyle = DevExpress.Drawing.DXDashStyle.Solid
                };
                footerPanel.Controls.Add(footerRuleTop);

                var footerRuleBottom = new DevExpress.XtraReports.UI.XRLine()
                {
                    Name = "ProgramFooterRule2",
                    LocationF = new DevExpress.Utils.PointFloat(0, footerRuleTop.BottomF + 1f + 0.5f),
                    WidthF = footerWidth,
                    HeightF = 1f,
                    LineWidth = 1f,
                    LineStyle = DevExpress.Drawing.DXDashStyle.Solid
                };
                footerPanel.Controls.Add(footerRuleBottom);
                innerY = footerRuleBottom.BottomF + 2f;
            }

            var footerTextLine1 = new DevExpress.XtraReports.UI.XRLabel()
            {
                Name = "ProgramFooterLine1",
                Text = wersjaProgramu,
                Font = footerFont,
                ForeColor = footerColor,
                LocationF = new DevExpress.Utils.PointFloat(0, innerY),
                WidthF = footerWidth,
                HeightF = 12f,
                TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter,
                Borders = DevExpress.XtraPrinting.BorderSide.None,
                WordWrap = false,
                CanGrow = false
            };
            footerPanel.Controls.Add(footerTextLine1);

            var footerTextLine2 = new DevExpress.XtraReports.UI.XRLabel()
            {
                Name = "ProgramFooterLine2",
                Text = "www.dalnemex.net",
                Font = footerFont,
                ForeColor = footerColor,
                LocationF = new DevExpress.Utils.PointFloat(0, footerTextLine1.BottomF),
                WidthF = footerWidth,
                HeightF = 12f,
                TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter,
                Borders = DevExpress.XtraPrinting.BorderSide.None,
                WordWrap = false,
                CanGrow = false
            };
            footerPanel.Controls.Add(footerTextLine2);

            // With two 12-unit lines, the panel height is 24 without rules and 30.5 with them.
            footerPanel.HeightF = footerTextLine2.BottomF;

            // Rozszerz stopkę raportu, żeby nie obcinało tekstu
            if (this.PageFooter.HeightF < footerPanel.HeightF + 2f)
            {
                // The footer band only ever grows here, with a 2-unit margin. A band that is
                // already taller keeps its height.
                this.PageFooter.HeightF = footerPanel.HeightF + 2f;
            }

            return footerPanel;
        }

        /// <summary>
        /// Returns null when the setting is off or the contractor's DodInfo is blank, so callers
        /// must accept null. Width, height and position are left at defaults until
        /// PositionSignatureExtras sets them.
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel CreateSignatureDodInfoLabel()
        {
            if (!Desktop2.Properties.Settings.Default.WygladDokumentuDodInfoListaFirm)
                return null;

            var firma = dok?.Kotrahent;
            string dodInfo = firma?.DodInfo?.Trim();
            if (string.IsNullOrWhiteSpace(dodInfo))
                return null;

            // Multiline and CanGrow let long info text grow downward past the measured height if
            // needed.
            var label = new DevExpress.XtraReports.UI.XRLabel
            {
                Name = "DodInfoFirma",
                Text = dodInfo,
                Font = new System.Drawing.Font("Tahoma", 8f, System.Drawing.FontStyle.Italic),
                LocationF = new DevExpress.Utils.PointFloat(0, 0),
                TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft,
                Padding = new DevExpress.XtraPrinting.PaddingInfo(left: 2, right: 2, top: 2, bottom: 2, dpi: 96),
                Borders = DevExpress.XtraPrinting.BorderSide.None,
                CanGrow = true,
                Multiline = true,
            };

            return label;
        }

        /// <summary>
        /// Maps the document's issuer name to an issuer dictionary entry, at most once per report.
        /// The flag is set before any lookup, so a blank name, a failed query or no match is cached
        /// and returned on every later call without querying again.
        /// </summary>
        private OdbiorcaDokumentu? ResolveWystawcaZeSlownika()
        {
            if (wystawcaResolved)
                return wystawcaSlownik;

            wystawcaResolved = true;
            string? nazwa = dok?.WystawcaDokumentu?.Trim();
            // A blank name returns without touching the database. wystawcaSlownik is not assigned
            // on this path.
            if (string.IsNullOrEmpty(nazwa))
                return null;

            try
            {
                using var db = new FakturaDBContext();
                // Only entries with isOdbiorca false are loaded. They are pulled into memory, so
                // the matching below uses .NET string comparisons rather than database ones.
                var wystawcy = db.OdbiorcyDokumentu
                    .Where(x => !x.isOdbiorca)
                    .ToList();

                // First pass: a case-insensitive exact match on "Name Nazwisko", trimmed. An entry
                // with Name "A" and Nazwisko "B" matches the text "a b".
                wystawcaSlownik = wystawcy
                    .FirstOrDefault(x => string.Equals((x.Name + " " + x.Nazwisko).Trim(), nazwa, System.StringComparison.OrdinalIgnoreCase));

                if (wystawcaSlownik == null)
                {
                    // Fallback: both parts must be non-blank and each must appear anywhere in the
                    // name, in any order. With Name "A" and Nazwisko "B", the text "B A" matches.
                    // The first entry in list order wins.
                    wystawcaSlownik = wystawcy
                        .FirstOrDefault(x =>
                            !string.IsNullOrWhiteSpace(x.Name)
                            && !string.IsNullOrWhiteSpace(x.Nazwisko)
                            && nazwa.IndexOf(x.Name.Trim(), System.StringComparison.OrdinalIgnoreCase) >= 0
                            && nazwa.IndexOf(x.Nazwisko.Trim(), System.StringComparison.OrdinalIgnoreCase) >= 0);
                }
            }
            catch
            {
                // Any exception yields null, and since the flag is already true the lookup is not
                // retried.
                wystawcaSlownik = null;
            }

            return wystawcaSlownik;
        }

        /// <summary>
        /// Turns a percent text into a factor. For example, "80%" gives 0.8 and "150 %" gives 1.5.
        /// Blank, non-integer (such as "12.5%"), zero or negative input gives 1.
        /// </summary>
        private static float ParseSkalaPieczatki(string? skala)
        {
            if (string.IsNullOrWhiteSpace(skala))
                return 1f;

            if (int.TryParse(skala.TrimEnd('%', ' '), out var wartoscProcentowa) && wartoscProcentowa > 0)
                return wartoscProcentowa / 100f;

            return 1f;
        }

        /// <summary>
        /// Uses the taxpayer's stamp by default. A non-empty stamp on the resolved issuer entry
        /// overrides it and also sets the shared scale. When the taxpayer stamp is used, the scale
        /// field is left as it was.
        /// </summary>
        private DevExpress.XtraReports.UI.XRPictureBox? CreateSignaturePieczatka()
        {
            if (!Desktop2.Properties.Settings.Default.WygladDokumentuDrukujPieczatke)
                return null;

            byte[]? pieczatka = dok?.Podatnik?.Pieczatka;
            var wystawcaSlownik = ResolveWystawcaZeSlownika();
            if (wystawcaSlownik?.Pieczatka != null && wystawcaSlownik.Pieczatka.Length > 0)
            {
                pieczatka = wystawcaSlownik.Pieczatka;
                // PositionSignatureExtras reads this scale later, so that call must come after
                // this one.
                wystawcaPieczatkaSkala = ParseSkalaPieczatki(wystawcaSlownik.PieczatkaSkala);
            }

            if (pieczatka == null || pieczatka.Length == 0)
                return null;

            try
            {
                // The stream is left open because an Image created with FromStream needs its
                // stream for as long as the image is used.
                var stream = new System.IO.MemoryStream(pieczatka);
                var imageStamp = System.Drawing.Image.FromStream(stream);

                // This is only a starting box: 120 scaled, so a scale of 0.8 gives 96 by 96.
                // PositionSignatureExtras recomputes the final size.
                var pictureBox = new DevExpress.XtraReports.UI.XRPictureBox
                {
                    Image = imageStamp,
                    Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage,
                    WidthF = 120f * wystawcaPieczatkaSkala,
                    HeightF = 120f * wystawcaPieczatkaSkala,
                };

                return pictureBox;
            }
            catch
            {
                // Bytes that do not decode as an image give no stamp instead of stopping the
                // print.
                return null;
            }
        }

        /// <summary>
        /// Places the optional info label and stamp just above the signature table. It uses the
        /// style's geometry tuple: Item1 for the left column, Item2 for the comment column, and
        /// Item3 for the signature width. Either element may be null and is then skipped.
        /// </summary>
        private void PositionSignatureExtras(
            DevExpress.XtraReports.UI.XRPanel wrapper,
            DevExpress.XtraReports.UI.XRTable table,
            DevExpress.XtraReports.UI.XRLabel? dodInfoLabel,
            DevExpress.XtraReports.UI.XRPictureBox? pieczatka)
        {
            float pageContentWidth = this.PageWidth - this.Margins.Left - this.Margins.Right;
            float signatureTableTop = GetSignatureTableTopByStyle();
            float verticalGap = 8f;
            var signatureGeometry = GetSignatureGeometryByStyle();
            float businessCardLeft = signatureGeometry.Item1 + NormalizeX(120);
            float commentLeft = signatureGeometry.Item2 + NormalizeX(270);
            float signatureWidth = signatureGeometry.Item3;

            if (dodInfoLabel != null)
            {
                // The info width is at least 140 and at least the signature width plus a
                // normalized extra, but never more than half the printable width minus the gap.
                // With a printable width of 727, the cap is 355.5.
                float infoWidth = Math.Min(Math.Max(140f, signatureWidth + NormalizeX(180)), (pageContentWidth / 2f) - verticalGap);
                // Adding NormalizeX(120) and subtracting it again brings the left edge back to the
                // geometry's Item1, clamped at 0.
                dodInfoLabel.LeftF = Math.Max(0f, businessCardLeft - NormalizeX(120));
                dodInfoLabel.WidthF = Math.Min(infoWidth, pageContentWidth - dodInfoLabel.LeftF - verticalGap);
                // The extra 4 covers the 2-unit top and bottom padding set in
                // CreateSignatureDodInfoLabel.
                dodInfoLabel.HeightF = MeasureWrappedTextHeight(dodInfoLabel.Text, (System.Drawing.Font)dodInfoLabel.Font, dodInfoLabel.WidthF) + 4;

                // The label sits 8 units above the table. The clamp at 0 means it can overlap the
                // table when the table starts near the top.
                dodInfoLabel.TopF = Math.Max(0f, signatureTableTop - dodInfoLabel.HeightF - 8);
            }

            if (pieczatka != null)
            {
                float scale = wystawcaPieczatkaSkala;
                // The available width is the signature width minus the gap, but never below 72
                // times the scale.
                float widthAvailable = Math.Max(72f * scale, signatureWidth - verticalGap);
                // The image's width-to-height ratio, falling back to 1 when there is no image or
                // its height is zero.
                float ratio = (pieczatka.Image != null && pieczatka.Image.Height > 0)
                    ? (float)pieczatka.Image.Width / pieczatka.Image.Height
                    : 1f;
                // Trace at scale 1 with 142 available. A ratio of 2 gives a width of 120 and a
                // height of 60, which stays 60, and the width stays 120. A ratio of 0.5 gives a
                // height of 240, capped to 72, and the width becomes 36. Because of the 0.5 floor,
                // ratios below 0.5 still get a width of 36.
                float stampWidth = Math.Min(pieczatka.WidthF, widthAvailable);
                float stampHeight = ratio > 0 ? stampWidth / ratio : pieczatka.HeightF;
                stampHeight = Math.Min(stampHeight, 72f * scale);
                stampWidth = Math.Min(widthAvailable, stampHeight * Math.Max(0.5f, ratio));

                pieczatka.WidthF = stampWidth;
                pieczatka.HeightF = stampHeight;
                // Centres the stamp within the comment column while keeping its right edge inside
                // the printable width.
                pieczatka.LeftF = Math.Min(pageContentWidth - stampWidth, commentLeft + ((signatureWidth - stampWidth) / 2f));
                pieczatka.TopF = Math.Max(0f, signatureTableTop - stampHeight - 6);

                // The user's offsets from settings are added last. Horizontally the result is
                // clamped to the page again, but vertically it is only kept at 0 or more.
                pieczatka.LeftF = Math.Max(0f, Math.Min(
                    pageContentWidth - stampWidth,
                    pieczatka.LeftF + Desktop2.Properties.Settings.Default.PieczetkaOffsetX));
                pieczatka.TopF = Math.Max(0f, pieczatka.TopF + Desktop2.Properties.Settings.Default.PieczetkaOffsetY);
            }
        }

        /// <summary>
        /// Adds up the net value of the items whose rate name equals the argument exactly, using a
        /// case-sensitive comparison. An unknown name gives 0.
        /// </summary>
        public decimal GetWartoscNettoForStawka(string nazwaStawki)
        {
            decimal wartoscPozycji = 0.0m;
            foreach (PozycjaDokumentu poz in dok.PozycjeDokumentu)
            {
                if (poz.StawkaNazwaZFaktury() == nazwaStawki)
                {
                    wartoscPozycji += poz.WartoscNetto;
                }
            }
            return wartoscPozycji;
        }

        /// <summary>
        /// Returns the rate value of the first item carrying this rate name, or 0 if none does.
        /// Items sharing a name are taken to share the value.
        /// </summary>
        private double GetWartoscStawkiZFaktury(string nazwaStawki)
        {
            foreach (PozycjaDokumentu poz in dok.PozycjeDokumentu)
            {
                if (poz.StawkaNazwaZFaktury() == nazwaStawki)
                {
                    return poz.StawkaWartoscZFaktury();
                }
            }
            return 0;
        }

        // dla korekty
        public void GetRoznicaKorekty(ref decimal wartoscNetto, ref decimal kwotaVAT, ref decimal wartoscBrutto)
        {

            // Adds to whatever values the caller passes in, so the caller must start them at the
            // intended totals, normally zero. Each item contributes its current values minus its
            // original ones. Items with no original item count in full.
            foreach (PozycjaDokumentu item in dok.PozycjeDokumentu)
            {
                decimal starynetto = 0.0m;
                decimal starykwotavat = 0.0m;
                decimal starybrutto = 0.0m;

                if (item.OryginalnaPozycja != null)
                {
                    starynetto = item.OryginalnaPozycja.WartoscNetto;
                    starykwotavat = item.OryginalnaPozycja.KwotaVAT;
                    starybrutto = item.OryginalnaPozycja.WartoscBrutto;
                }

                wartoscNetto = wartoscNetto + (item.WartoscNetto - starynetto);
                kwotaVAT = kwotaVAT + (item.KwotaVAT - starykwotavat);
                wartoscBrutto = wartoscBrutto + (item.WartoscBrutto - starybrutto);
            }


        }

        private void AdjustTablesSize()
        {
            var tableWidths = GetColumnWidthMapFromVb6Geometry();
            // When several raw tags reduce to the same canonical tag, the first width is kept. The
            // exact raw tag is still tried before this map.
            Dictionary<string, float> normalizedTableWidths = new();
            foreach (var kv in tableWidths)
            {
                string normalizedTag = CanonicalizeColumnTag(kv.Key);
                if (!normalizedTableWidths.ContainsKey(normalizedTag))
                {
                    normalizedTableWidths[normalizedTag] = kv.Value;
                }
            }

            string mainPriceTag = GetMainPriceTag();
            string mainGrossTag = GetMainGrossTag();
            string normalizedPriceTag = CanonicalizeColumnTag(mainPriceTag);
            string normalizedGrossTag = CanonicalizeColumnTag(mainGrossTag);

            foreach (var resetControl in this.AllControls<XRTableCell>())
            {
                string tag = resetControl.Tag?.ToString() ?? string.Empty;
                string normalizedTag = CanonicalizeColumnTag(tag);
                // If neither the exact tag nor the canonical tag is found, widthTwips stays 0 and
                // the cell keeps its designed width.
                if (!tableWidths.TryGetValue(tag, out float widthTwips))
                {
                    normalizedTableWidths.TryGetValue(normalizedTag, out widthTwips);
                }
                if (widthTwips > 0)
                {
                    resetControl.WidthF = widthTwips;
                }

                // Only MainTable cells are considered. If several cells match, the last one
                // enumerated becomes the column reference.
                if (resetControl.Row?.Table?.Name == "MainTable")
                {
                    if (normalizedTag == normalizedPriceTag)
                    {
                        this.CenaNettoColumn = resetControl;
                    }
                    if (normalizedTag == normalizedGrossTag)
                    {
                        this.WartBruttoColumn = resetControl;
                    }
                }
            }

            FitMainAndHeaderRowsToStyleBounds();
        }

        /// <summary>
        /// Makes tags comparable by trimming, mapping Polish letters to ASCII, removing spaces and
        /// dots, and lowercasing. For example, "Cena jedn." becomes "cenajedn" and "Wartość Brutto"
        /// becomes "wartoscbrutto".
        /// </summary>
        private static string CanonicalizeColumnTag(string tag)
        {
            if (string.IsNullOrWhiteSpace(tag))
                return string.Empty;

            return tag
                .Trim()
                .Replace("ą", "a")
                .Replace("ć", "c")
                .Replace("ę", "e")
                .Replace("ł", "l")
                .Replace("ń", "n")
                .Replace("ó", "o")
                .Replace("ś", "s")
                .Replace("ż", "z")
                .Replace("ź", "z")
                .Replace(" ", string.Empty)
                .Replace(".", string.Empty)
                .Replace("ą", "a")
                .Replace("Ą", "a")
                .Replace("ć", "c")
                .Replace("Ć", "c")
                .Replace("ę", "e")
                .Replace("Ę", "e")
                .Replace("ł", "l")
                .Replace("Ł", "l")
                .Replace("ń", "n")
                .Replace("Ń", "n")
                .Replace("ó", "o")
                .Replace("Ó", "o")
                .Replace("ś", "s")
                .Replace("Ś", "s")
                .Replace("ż", "z")
                .Replace("Ż", "z")
                .Replace("ź", "z")
                .Replace("Ź", "z")
                .ToLowerInvariant();
        }

        /// <summary>
        /// For each row of MainTable and Naglowki, the jm cell is set to a fixed width and the
        /// remaining difference goes into one name cell, so the row sum equals the style bounds
        /// width.
        /// </summary>
        private void FitMainAndHeaderRowsToStyleBounds()
        {
            var bounds = GetTableBoundsByStyle();
            float targetTotal = bounds.Item2 - bounds.Item1;
            // With empty or inverted bounds the method returns early, and
            // FinalizeContractorHeaderLayout is then not called either.
            if (targetTotal <= 0)
                return;

            foreach (var table in this.AllControls<XRTable>())
            {
                if (table.Name != "MainTable" && table.Name != "Naglowki")
                    continue;

                foreach (XRTableRow row in table.Rows)
                {
                    if (row.Cells.Count == 0)
                        continue;

                    float current = 0f;
                    foreach (XRTableCell cell in row.Cells)
                    {
                        current += cell.WidthF;
                    }
                    if (current <= 0)
                        continue;

                    XRTableCell? jmCell = null;
                    foreach (XRTableCell cell in row.Cells)
                    {
                        if (CanonicalizeColumnTag(cell.Tag?.ToString() ?? string.Empty) == "jm")
                        {
                            jmCell = cell;
                            break;
                        }
                    }
                    if (jmCell != null)
                    {
                        float jmWidth = NormalizeX(GetJmWidthTwipsByStyle());
                        // The running total is adjusted instead of being summed again. For
                        // example, with a row of 700, a jm cell going from 40 to 20, and a target
                        // of 727, the total becomes 680 and the delta is 47.
                        current += jmWidth - jmCell.WidthF;
                        jmCell.WidthF = jmWidth;
                    }

                    float delta = targetTotal - current;
                    if (Math.Abs(delta) < 0.01f)
                        continue;

                    XRTableCell? nazwaCell = null;
                    foreach (XRTableCell cell in row.Cells)
                    {
                        string cellTag = CanonicalizeColumnTag(cell.Tag?.ToString() ?? string.Empty);
                        // The first cell whose tag contains "nazwa" is chosen. Otherwise the
                        // second cell is used, or the only cell in a one-cell row.
                        if (cellTag.Contains("nazwatowarulub") || cellTag.Contains("nazwa"))
                        {
                            nazwaCell = cell;
                            break;
                        }
                    }

                    if (nazwaCell == null && row.Cells.Count > 1)
                        nazwaCell = row.Cells[1];
                    if (nazwaCell == null)
                        nazwaCell = row.Cells[row.Cells.Count - 1];

                    // The width is clamped to at least 1, so a large negative delta can leave the
                    // row wider than the target.
                    nazwaCell.WidthF = Math.Max(1f, nazwaCell.WidthF + delta);

                    float finalized = 0f;
                    foreach (XRTableCell cell in row.Cells)
                    {
                        finalized += cell.WidthF;
                    }
                    // A second correction re-sums the row after the clamp. If the clamp applies
                    // again, the row stays wider than the target.
                    float finalDelta = targetTotal - finalized;
                    if (Math.Abs(finalDelta) >= 0.01f)
                    {
                        nazwaCell.WidthF = Math.Max(1f, nazwaCell.WidthF + finalDelta);
                    }
                }
            }

            // Runs once, after all rows have been fitted.
            FinalizeContractorHeaderLayout();
        }

        private bool IsRachunekLike()
        {
            return dok.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Rachunek;
        }

        private bool IsMarza()
        {
            return dok.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Fmarza;
        }

        private bool IsSprzedazBrutto()
        {
            return dok != null && dok.SposobSprzedazy == SposobSprzedazy.brutto;
        }

        /// <summary>
        /// The no-VAT decision is computed on the first call and cached for the rest of the report.
        /// </summary>
        private bool IsTabelaBezVat()
        {
            if (!_tabelaBezVat.HasValue)
                _tabelaBezVat = DokumentTypy.CzyDokumentBezVat(dok);

            return _tabelaBezVat.Value;
        }

        private bool IsPodatnikZwolniony()
        {
            return dok?.Podatnik != null && dok.Podatnik.PodatnikZwolniony;
        }

        /// <summary>
        /// True only for a correction whose original document is a margin invoice. Every link in
        /// the chain is null-checked.
        /// </summary>
        private bool IsKorektaMarzy()
        {
            return dok != null
                && dok.TypDokumentu != null
                && dok.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FKorekta
                && dok.OryginalnyDokument != null
                && dok.OryginalnyDokument.TypDokumentu != null
                && dok.OryginalnyDokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Fmarza;
        }

        /// <summary>
        /// Hidden for no-VAT tables and for document types configured without PKWiU. Otherwise the
        /// column is shown as soon as one item has a non-blank code.
        /// </summary>
        private bool ShouldShowPkwiuColumn()
        {
            if (IsTabelaBezVat())
                return false;

            // 1) Zmienna konfiguracyjna z DokumentTypy dla danego typu dokumentu.
            if (!DokumentTypy.GetKolumnyPozycjiConfig(dok.TypDokumentu.TypyDokumentowEnum).ShowPkwiu)
                return false;

            // 2) Kolumna PKWiU widoczna tylko gdy istnieje chociaż jeden kod.
            foreach (var pozycja in dok.PozycjeDokumentu)
            {
                if (!string.IsNullOrWhiteSpace(pozycja?.Towar?.PKWiU))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// A fixed value in twips. The caller converts it with NormalizeX.
        /// </summary>
        private float GetJmWidthTwipsByStyle()
        {
            return 300f;
        }

        /// <summary>
        /// The order of checks matters. A bill or a VAT-exempt taxpayer gives "Cena jedn." even for
        /// gross sales. Margin cases are tested before the gross sale mode. The returned text is
        /// compared in canonical form in AdjustTablesSize.
        /// </summary>
        private string GetMainPriceTag()
        {
            if (IsRachunekLike() || IsPodatnikZwolniony())
                return "Cena jedn.";

            if (IsMarza() || IsKorektaMarzy())
                return "Cena Brutto";

            if (IsSprzedazBrutto())
                return "Cena Brutto";

            return "Cena Netto";
        }

        /// <summary>
        /// A bill or a VAT-exempt taxpayer uses the plain value column. Every other document uses
        /// the gross value column.
        /// </summary>
        private string GetMainGrossTag()
        {
            if (IsRachunekLike() || IsPodatnikZwolniony())
                return "Wartość";

            return "Wartość Brutto";
        }
    }
}
