/*
 * Builds the top of a DokumentReport: the seller and buyer panels and the panel with the document
 * title, number and issue date. CreateSprzedawcaNabywca turns the taxpayer (dok.Podatnik) and the
 * buyer data saved on the document into text lines. It passes them to
 * CreatePanelWithKotrahentData, which stacks labels in a style-specific panel and places it in the
 * left or right column. The two panels are then given the same height. CreateNazwaiLogo asks the
 * print style for a header panel, checks that the title, number and date appear in it, and adds
 * right-aligned labels when they do not; the remaining helpers clean and test label text for those
 * checks.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.BarCode;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;
using Desktop2.Helpers;
using Desktop2.Properties;
using FakturaData;
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using static Desktop2.Helpers.Printing;

namespace Desktop2.Reports
{
    public partial class DokumentReport : XtraReport
    {
        /// <summary>
        /// Adds the seller panel, unless Settings.Default.isBrakSprzedawcy is set, and a buyer
        /// panel for every document type except WZ and PZ, both into hdrSprzedawcaNabywca; it adds
        /// nothing when dok, its Podatnik or its TypDokumentu is null.
        /// </summary>
        private void CreateSprzedawcaNabywca()
        {
            float contractorTop = GetContractorTopByStyle();

            // These localized "NIP: " and "REGON: " prefixes are reused when the buyer's
            // identification line is built below.
            string nipRegon = GetLocalizedString("NIP") + ": ";
            string regon = GetLocalizedString("REGON") + ": ";
            string adresRegon = "";
            if (dok?.Podatnik == null)
                return;

            TypDokumentu typDokumentu = dok.TypDokumentu;
            if (typDokumentu == null)
                return;

            bool jestWewnetrzny = false;

            // For FVSprzedaz and FKorekta, a NIP whose trimmed text starts with a digit gets a PL
            // prefix, e.g. "1234567890" becomes "PL1234567890"; a value that already starts with
            // letters is left unchanged.
            string nipSprzedawcy = Helpers.FormatNip.FormatujJesliWlaczone(dok.Podatnik.NIP);
            if ((typDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz || typDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FKorekta) &&
                !string.IsNullOrWhiteSpace(nipSprzedawcy) && char.IsDigit(nipSprzedawcy.Trim()[0]))
            {
                nipSprzedawcy = $"PL{nipSprzedawcy.Trim()}";
            }

            // The null tests use the raw NIP and REGON, while the text uses the formatted NIP.
            // Both null gives an empty line, a REGON of null gives "NIP: x", and any other case
            // gives "NIP: x,REGON: y". That includes a null NIP with a REGON set.
            adresRegon = dok.Podatnik.NIP == null && dok.Podatnik.Regon == null ? ""
                : (dok.Podatnik.Regon == null && dok.Podatnik.NIP != null ? $"{nipRegon}{nipSprzedawcy}"
                : $"{nipRegon}{nipSprzedawcy},{regon}{dok.Podatnik.Regon}");

            // The ", " separator is added only when a NIP/REGON text already precedes the BDO
            // number.
            if (!string.IsNullOrEmpty(dok.Podatnik.BDO))
                adresRegon += string.IsNullOrEmpty(adresRegon) ? $"BDO: {dok.Podatnik.BDO}" : $", BDO: {dok.Podatnik.BDO}";

            string adresMailWWW = "";
            // Only "both null" and "Email only" are handled separately; every case with WWW set
            // uses the combined e-mail and WWW form.
            if (dok.Podatnik.Email == null && dok.Podatnik.WWW == null)
                adresMailWWW = "";
            else if (dok.Podatnik.WWW == null && dok.Podatnik.Email != null)
                adresMailWWW = GetLocalizedString("Adres e-mail") + ": " + dok.Podatnik.Email;
            else
                adresMailWWW = GetLocalizedString("Adres e-mail") + ": " + dok.Podatnik.Email + ",WWW: " + dok.Podatnik.WWW;

            string sprzedawca = GetLocalizedString("Sprzedawca");
            LabelPosition align = LabelPosition.Left;

            // The align value decides the column in CreatePanelWithKotrahentData: Right places the
            // panel at the buyer's left edge. So for FRR the taxpayer is titled Nabywca and
            // printed in the right column.
            if (typDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FRR || jestWewnetrzny)
            {
                sprzedawca = GetLocalizedString("Nabywca");
                align = LabelPosition.Right;
            }

            // The panel starts as an empty XRPanel so the height comparison at the end can still
            // read it when the seller panel is not created; in that case it is never added to the
            // report.
            var panelSprzedawcy = new XRPanel();
            if (!Settings.Default.isBrakSprzedawcy)
            {
                panelSprzedawcy = CreatePanelWithKotrahentData(sprzedawca, dok.Podatnik.Name, "000", $"{dok.Podatnik.Adress}, {dok.Podatnik.Code} {dok.Podatnik.City}", adresRegon,
                    $"{GetLocalizedString("Telefon")}: {dok.Podatnik.Phone}", adresMailWWW, align, contractorTop);

                AddControlToCollection(panelSprzedawcy, hdrSprzedawcaNabywca.Controls);
            }

            if (typDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.WZ &&
                typDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.PZ)
            {
                // Name, NIP, address and contact data come from the document's ...ZFaktury
                // methods, not from ktr. ktr is used only to decide, together with the saved name,
                // whether any buyer source exists, and to supply the identity-document fields for
                // FRR.
                Kotrahent ktr = dok.Kotrahent;
                string nazwaNabywcyZSnapshotu = dok.NazwaNabywcyZFaktury();
                string nipNabywcyZSnapshotu = Helpers.FormatNip.FormatujJesliWlaczone(dok.NIPNabywcyZFaktury());
                string regonNabywcyZSnapshotu = dok.RegonNabywcyZFaktury();
                string emailNabywcyZSnapshotu = dok.EmailNabywcyZFaktury();
                string wwwNabywcyZSnapshotu = dok.WWWNabywcyZFaktury();
                // The source counts as empty only when both ktr is null and the saved buyer name
                // is null or empty.
                bool zrodloNabywcaJestPuste = ktr == null && string.IsNullOrEmpty(nazwaNabywcyZSnapshotu);

                // This uses the same NIP/REGON scheme as the seller, but it tests with
                // IsNullOrEmpty, adds no BDO and gives an empty line when there is no buyer
                // source.
                adresRegon = "";
                if (zrodloNabywcaJestPuste)
                    adresRegon = "";
                else if (string.IsNullOrEmpty(nipNabywcyZSnapshotu) && string.IsNullOrEmpty(regonNabywcyZSnapshotu))
                    adresRegon = "";
                else if (string.IsNullOrEmpty(regonNabywcyZSnapshotu) && !string.IsNullOrEmpty(nipNabywcyZSnapshotu))
                    adresRegon = $"{nipRegon}{nipNabywcyZSnapshotu}";
                else
                    adresRegon = $"{nipRegon}{nipNabywcyZSnapshotu},{regon}{regonNabywcyZSnapshotu}";

                adresMailWWW = "";
                if (zrodloNabywcaJestPuste)
                    adresMailWWW = "";
                else if (string.IsNullOrEmpty(emailNabywcyZSnapshotu) && string.IsNullOrEmpty(wwwNabywcyZSnapshotu))
                    adresMailWWW = "";
                else if (string.IsNullOrEmpty(wwwNabywcyZSnapshotu) && !string.IsNullOrEmpty(emailNabywcyZSnapshotu))
                    adresMailWWW = GetLocalizedString("Adres e-mail") + ": " + emailNabywcyZSnapshotu;
                else
                    adresMailWWW = GetLocalizedString("Adres e-mail") + ": " + emailNabywcyZSnapshotu + ",WWW: " + wwwNabywcyZSnapshotu;

                // The buyer defaults to the right column; the FRR branches below switch it to the
                // left.
                sprzedawca = GetLocalizedString("Nabywca");
                align = LabelPosition.Right;
                bool rolnikRyczaltowy = false;
                var rolnikRyczaltowyParam = ktr;

                // On an FRR document with a buyer source, rolnikRyczaltowy makes the panel show
                // the PESEL and ID-document lines instead of NIP, phone and e-mail, provided ktr
                // is not null.
                if (!zrodloNabywcaJestPuste && typDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FRR)
                {
                    sprzedawca = GetLocalizedString("Sprzedawca - Rolnik ryczałtowy");
                    align = LabelPosition.Left;
                    rolnikRyczaltowy = true;
                }

                // This block runs after the FRR block, so for FRR the title ends as plain
                // "Sprzedawca", while the left column and the rolnikRyczaltowy flag set above stay
                // in force.
                if (jestWewnetrzny || typDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FRR)
                {
                    sprzedawca = GetLocalizedString("Sprzedawca");
                    align = LabelPosition.Left;
                }

                // With no buyer source, name, symbol, address and phone are passed blank, so only
                // the title and empty lines are drawn. The barcode flag is true only when a source
                // exists.
                XRPanel panelNabywcy = CreatePanelWithKotrahentData(sprzedawca, zrodloNabywcaJestPuste ? "" : nazwaNabywcyZSnapshotu,
                    zrodloNabywcaJestPuste ? "" : dok.SymbolNabywcyZFaktury(), zrodloNabywcaJestPuste ? "" : $"{dok.AdresNabywcyZFaktury()}, {dok.KodNabywcyZFaktury()} {dok.MiejscowoscNabywcyZFaktury()}", adresRegon,
                    zrodloNabywcaJestPuste ? "" : $"{GetLocalizedString("Telefon")}: {dok.TelefonNabywcyZFaktury()}",
                    adresMailWWW, align, contractorTop, !zrodloNabywcaJestPuste, rolnikRyczaltowy, rolnikRyczaltowyParam);

                AddControlToCollection(panelNabywcy, hdrSprzedawcaNabywca.Controls);

                // Both panels are given the taller of the two heights so the seller and buyer
                // columns end on the same line.
                if (panelSprzedawcy.HeightF > panelNabywcy.HeightF)
                    panelNabywcy.HeightF = panelSprzedawcy.HeightF;
                else
                {
                    panelSprzedawcy.HeightF = panelNabywcy.HeightF;
                }
            }
        }

        /// <summary>
        /// Stacks the title, an optional separator line and the content labels from top to bottom,
        /// each placed at the previous control's BottomF plus sectionGap. It then picks the column
        /// position and width from the style and align, re-lays out the content and sets the final
        /// height. titleText is appended to every label name so the seller and buyer panels get
        /// distinct names, e.g. "spName" plus the title.
        /// </summary>
        private XRPanel CreatePanelWithKotrahentData(string titleText, string name, string symbol, string Adres,
            string NIPRegon, string Telefon, string AdresEmail, LabelPosition align, float YPosition,
            bool geerateCode = false, bool isOsobaFizyczna = false, Kotrahent? ktr = null)
        {
            int styleNumber = GetStyleNumber();
            // Styles 1–7 count as table layout, which here changes only the gap between the
            // columns: 16 instead of 100.
            bool useTableLayout = styleNumber >= 1 && styleNumber <= 7;
            // Only style 8 puts 3 units of extra space between the stacked lines.
            float sectionGap = styleNumber == 8 ? 3F : 0F;
            var style = StylWydrukuFactory.Get(styleNumber);
            float lastLabelHeight = 0;
            var panel = style.CreatePanel(titleText, YPosition, this);
            // CanGrow is off, so the HeightF values set further down are the ones printed.
            panel.CanGrow = false;

            var label = Helpers.Printing.CreateLabel(this, panel.Controls, titleText, LabelPosition.Left, style.KotrahentFont, "sprzedawca" + titleText, false, 0f, 5f);
            var KotrahentdataFont = FontyWydruku.Sprzedawca;
            float nextLabelTop = label.BottomF + sectionGap;
            if (style.KontrahentHeaderBottomLine)
            {
                var separatorLine = new XRLine();
                separatorLine.LeftF = 0;
                separatorLine.TopF = label.BottomF + 1;
                // When the style's panel has no width yet, the separator line takes half of the
                // usable page width.
                separatorLine.WidthF = panel.WidthF > 0 ? panel.WidthF : (PageWidth - Margins.Right - Margins.Left) / 2;
                separatorLine.HeightF = 1;
                panel.Controls.Add(separatorLine);
                nextLabelTop = separatorLine.BottomF + 1 + sectionGap;
            }

            var labelSprzedawca = Helpers.Printing.CreateLabel(this, panel.Controls, name, LabelPosition.Left, KotrahentdataFont, "spName" + titleText, false, nextLabelTop, style.KotrahentXOffset);
            var labelAdres = Helpers.Printing.CreateLabel(this, panel.Controls, Adres, LabelPosition.Left, KotrahentdataFont, "spAdres" + titleText, false, labelSprzedawca.BottomF + sectionGap, style.KotrahentXOffset);
            // For a flat-rate farmer with a contractor, the PESEL/NIP line, the ID series and
            // number, and the issue date and issuer replace the NIPRegon, Telefon and AdresEmail
            // arguments. No barcode is drawn in this case.
            if (isOsobaFizyczna == true && ktr != null)
            {
                var labelPesel = Helpers.Printing.CreateLabel(this, panel.Controls, ktr.PeselOrNIP, LabelPosition.Left, KotrahentdataFont, "Pesel" + titleText, false, labelAdres.BottomF + sectionGap, style.KotrahentXOffset);
                var labelSeriaINr = Helpers.Printing.CreateLabel(this, panel.Controls, GetLocalizedString("Numer dowodu osobistego") + "; " + ktr.SeriaINrDowodu, LabelPosition.Left, KotrahentdataFont, "SeriaINr" + titleText, false, labelPesel.BottomF + sectionGap, style.KotrahentXOffset);
                var labelWydanyPrzez = Helpers.Printing.CreateLabel(this, panel.Controls, GetLocalizedString("Wydany dnia") + ": " + ktr.wydanyDnia + ", " + GetLocalizedString("przez") + ": " + ktr.WydanyPrzez, LabelPosition.Left, KotrahentdataFont, "WydanyPrzez" + titleText, false, labelSeriaINr.BottomF + sectionGap, style.KotrahentXOffset);
                lastLabelHeight = labelWydanyPrzez.BottomF;
            }
            else
            {
                var labelNipREgon = Helpers.Printing.CreateLabel(this, panel.Controls, NIPRegon, LabelPosition.Left, KotrahentdataFont, "spNIP" + titleText, false, labelAdres.BottomF + sectionGap, style.KotrahentXOffset);
                var labelTel = Helpers.Printing.CreateLabel(this, panel.Controls, Telefon, LabelPosition.Left, KotrahentdataFont, "spTel" + titleText, false, labelNipREgon.BottomF + sectionGap, style.KotrahentXOffset);
                var labelMail = Helpers.Printing.CreateLabel(this, panel.Controls, AdresEmail, LabelPosition.Left, KotrahentdataFont, "spMail" + titleText, false, labelTel.BottomF + sectionGap, style.KotrahentXOffset);
                lastLabelHeight = labelMail.BottomF;

                // The barcode reads dok.Kotrahent.Symbol, not the symbol argument. A null symbol
                // counts as 0, while a missing Kotrahent, non-numeric text or text beyond the
                // Int32 range leaves the barcode out.
                if (geerateCode == true && Settings.Default.isKodOdbiorcy && dok.Kotrahent != null && int.TryParse(dok.Kotrahent.Symbol ?? "0", out int ID))
                {
                    // The 250×50 barcode sits directly under the e-mail line and becomes the new
                    // bottom used for the panel height.
                    var barcode = CreateEAN13BarCode(ID);
                    barcode.TopF = lastLabelHeight;
                    barcode.WidthF = 250;
                    barcode.HeightF = 50;
                    panel.Controls.Add(barcode);
                    lastLabelHeight = barcode.BottomF;
                }
            }

            // This is a provisional height: the distance from the title's top to the last
            // element's bottom. It is recomputed after the relayout below.
            panel.HeightF = lastLabelHeight - label.TopF;

            float panelInnerWidth = 0f;
            // Removes borders from every child control so that only the panel's own style shows.
            foreach (XRControl ctl in panel.Controls)
            {
                ctl.Borders = DevExpress.XtraPrinting.BorderSide.None;
                if (ctl.WidthF > panelInnerWidth)
                    panelInnerWidth = ctl.WidthF;
            }

            // Worked example with a usable width of 700, GetContractorLeftByStyle returning (0,
            // 360) and colGap 100. sellerLeft is 0, buyerLeft is max(140, 360) = 360, and
            // maxHalfWidth is 300. sellerWidth is min(300, 260) = 260 and buyerWidth is min(300,
            // 340) = 300.
            float usableWidth = PageWidth - Margins.Right - Margins.Left;
            float colGap = useTableLayout ? 16f : 100f;

            var originAndTopNow = GetContractorLeftByStyle();
            float minContractorWidth = 40f;
            // sellerLeft is kept between 0 and the usable width minus 40. buyerLeft is kept at
            // least 40 plus the gap right of the seller, and at most 40 before the right edge.
            float sellerLeft = Math.Max(0f, Math.Min(originAndTopNow.Item1, usableWidth - minContractorWidth));
            float buyerLeft = Math.Max(sellerLeft + minContractorWidth + colGap, originAndTopNow.Item2);
            buyerLeft = Math.Min(buyerLeft, usableWidth - minContractorWidth);
            float maxHalfWidth = (usableWidth - colGap) / 2f;
            float sellerWidth = Math.Max(minContractorWidth, buyerLeft - sellerLeft - colGap);
            float buyerWidth = Math.Max(minContractorWidth, usableWidth - buyerLeft);
            sellerWidth = Math.Min(maxHalfWidth, sellerWidth);
            buyerWidth = Math.Min(maxHalfWidth, buyerWidth);

            // Styles 1–4 replace the half-width cap. The seller width is limited by
            // NormalizeX(4910), and the buyer width reaches the right table bound (Item2). Both
            // stay inside their column space and are at least 40.
            if (styleNumber == 1 || styleNumber == 2 || styleNumber == 3 || styleNumber == 4)
            {
                float KontrahenttLeft = NormalizeX(4910);
                sellerWidth = Math.Max(minContractorWidth, Math.Min(KontrahenttLeft, buyerLeft - sellerLeft - colGap));
                var tableBoundsForDateLine = GetTableBoundsByStyle();
                float buyerWidthForCanonicalLayout = Math.Max(minContractorWidth, tableBoundsForDateLine.Item2 - buyerLeft);
                buyerWidth = Math.Max(minContractorWidth, Math.Min(buyerWidthForCanonicalLayout, usableWidth - buyerLeft));
            }
            else if (styleNumber == 5 || styleNumber == 6 || styleNumber == 7)
            {
                // Styles 5–7 give both panels half the table width minus the gap. For example,
                // bounds (20, 680) with colGap 16 give (660 − 16) / 2 = 322, still limited by each
                // column's space.
                var tableBoundsForCanonicalLayout = GetTableBoundsByStyle();
                float canonicalKontrahentWidth = Math.Max(minContractorWidth, (tableBoundsForCanonicalLayout.Item2 - tableBoundsForCanonicalLayout.Item1 - colGap) / 2f);
                sellerWidth = Math.Max(minContractorWidth, Math.Min(canonicalKontrahentWidth, buyerLeft - sellerLeft - colGap));
                buyerWidth = Math.Max(minContractorWidth, Math.Min(canonicalKontrahentWidth, usableWidth - buyerLeft));
            }
            else if (styleNumber == 12 || styleNumber == 13 || styleNumber == 14 || styleNumber == 15)
            {
                // Styles 12–15 use the fixed width NormalizeX(5055) for both panels, within each
                // column's available space and never below 40.
                float canonicalKontrahentWidth = NormalizeX(5055);
                sellerWidth = Math.Max(minContractorWidth, Math.Min(canonicalKontrahentWidth, buyerLeft - sellerLeft - colGap));
                buyerWidth = Math.Max(minContractorWidth, Math.Min(canonicalKontrahentWidth, usableWidth - buyerLeft));
            }

            if (align == LabelPosition.Right)
            {
                panel.LeftF = buyerLeft;
                panel.WidthF = buyerWidth;
            }
            else
            {
                panel.LeftF = sellerLeft;
                panel.WidthF = sellerWidth;
            }

            // The value returned by RelayoutContractorPanel is a lower bound for the final height,
            // which is the larger of it and the stacked-label height.
            float minContentBottom = RelayoutContractorPanel(panel, titleText, style.KotrahentXOffset, sectionGap);
            ClampPanelChildWidths(panel);
            panel.HeightF = Math.Max(lastLabelHeight - label.TopF, minContentBottom);
            // Styles 1, 4 and 5 never let a contractor panel be shorter than 108.
            if (styleNumber == 1 || styleNumber == 4 || styleNumber == 5)
            {
                if (panel.HeightF < 108f)
                {
                    panel.HeightF = 108f;
                }
            }

            return panel;
        }

        /// <summary>
        /// Puts the integer's decimal text into an XRBarCode with EAN-13 symbology; size and
        /// position are set by the caller.
        /// </summary>
        public XRBarCode CreateEAN13BarCode(int BarCodeText)
        {
            XRBarCode barCode1 = new XRBarCode();
            barCode1.Symbology = new EAN13Generator();
            barCode1.Text = BarCodeText.ToString();

            return barCode1;
        }

        /// <summary>
        /// Gets the title, number and issue date/place panel from the style and puts it at the
        /// style's header top. It adds fallback or missing labels, shifts labels left for styles 5
        /// and 6, and appends the service end date for two-line titles. It then applies the minimum
        /// height for styles 1–4 and attaches StandardPanel_BeforePrint.
        /// </summary>
        private XRPanel CreateNazwaiLogo()
        {
            int styleNumber = GetStyleNumber();
            var style = StylWydrukuFactory.Get(styleNumber);

            string titleText = GetReportTitleByTyp(dok.TypDokumentu);

            // The date is turned into a string and parsed back with the current culture; a text
            // that does not parse throws FormatException.
            DateTime dateWystawienia = DateTime.Parse(dok.DataWystawienia.ToString());
            string LSiData = GetLocalizedString("Wystawiona w dniu:");
            string LSiNr = GetLocalizedString("nr:");
            string DateAndPlace = $"{LSiData} {dateWystawienia.ToShortDateString()}, {dok.MiejsceWystawienia}";

            // Only styles 5–7 pass the table's left bound to the style as the horizontal offset.
            float offsetTableX = (styleNumber == 5 || styleNumber == 6 || styleNumber == 7)
                ? GetTableBoundsByStyle().Item1
                : 0f;

            float offsetY = 0f;

            // With CzyStylWlasny, the table's left bound plus the configured Styl8 X and Y offsets
            // replace the values above.
            if (CzyStylWlasny)
            {
                offsetTableX = GetTableBoundsByStyle().Item1 + Settings.Default.Styl8LogoOffsetX;
                offsetY = Settings.Default.Styl8LogoOffsetY;
            }

            var panel = style.CreateNazwaiLogo(this, titleText, LSiNr + " " + dok.NumerDokumentu, DateAndPlace, dok, offsetTableX, offsetY);
            panel.TopF = GetHeaderTopOffsetByStyle();
            string expectedTitle = SanitizeHeaderText(titleText);
            // The title counts as present when a sanitized label contains it, ignoring case, and
            // passes IsUsableHeaderValue. For example, "Faktura VAT" gives a minimum length of 6
            // and needs 3 letters or digits. An empty title never matches, so the fallback labels
            // are then added.
            bool hasExpectedTitle = panel.Controls
                .OfType<XRLabel>()
                .Select(x => SanitizeHeaderText(x.Text))
                .Any(x => expectedTitle.Length > 0 &&
                          x.IndexOf(expectedTitle, StringComparison.OrdinalIgnoreCase) >= 0 &&
                          IsUsableHeaderValue(x, Math.Min(6, expectedTitle.Length)));

            if (!hasExpectedTitle)
            {
                // The fallback column starts at 48% of the usable width; with a width of 700 that
                // gives left 336 and width 364.
                float headerWidth = PageWidth - Margins.Left - Margins.Right;
                float rightColumnLeft = headerWidth * 0.48f;
                float rightColumnWidth = headerWidth - rightColumnLeft;

                var fallbackTitle = new XRLabel
                {
                    Name = "__fallbackTitle",
                    Text = titleText,
                    Font = new Font("Tahoma", 16, FontStyle.Bold | FontStyle.Italic),
                    LeftF = rightColumnLeft,
                    TopF = 0,
                    WidthF = rightColumnWidth,
                    HeightF = 26,
                    TextAlignment = TextAlignment.TopRight
                };
                panel.Controls.Add(fallbackTitle);

                var fallbackNumber = new XRLabel
                {
                    Name = "__fallbackNumber",
                    Text = LSiNr + " " + dok.NumerDokumentu,
                    Font = new Font("Tahoma", 12, FontStyle.Bold),
                    LeftF = rightColumnLeft,
                    TopF = fallbackTitle.BottomF + 2,
                    WidthF = rightColumnWidth,
                    HeightF = 20,
                    TextAlignment = TextAlignment.TopRight
                };
                panel.Controls.Add(fallbackNumber);

                var fallbackDate = new XRLabel
                {
                    Name = "__fallbackDate",
                    Text = DateAndPlace,
                    Font = new Font("Tahoma", 8.25f, FontStyle.Regular),
                    LeftF = rightColumnLeft,
                    TopF = fallbackNumber.BottomF + 2,
                    WidthF = rightColumnWidth,
                    HeightF = 16,
                    TextAlignment = TextAlignment.TopRight
                };
                panel.Controls.Add(fallbackDate);
                // The panel grows, never shrinks, so that it covers the fallback date label plus 5
                // units.
                panel.HeightF = Math.Max(panel.HeightF, fallbackDate.BottomF + 5);
            }

            // Runs after the fallback too; in that case the number and date texts are usually
            // found already and nothing more is added.
            EnsureCanonicalHeaderLabels(panel, LSiNr + " " + dok.NumerDokumentu, DateAndPlace);

            // Style 5 i 6: przesun naglowek w lewo o odstep prawej krawedzi tabeli od prawego marginesu.
            if (styleNumber == 5 || styleNumber == 6)
            {
                // Example: with a usable width of 700 and a table right edge of 680, every label
                // and line moves 20 to the left, stopping at 0; other control types keep their
                // position.
                float pageWidth = PageWidth - Margins.Left - Margins.Right;
                float tableRight = GetTableBoundsByStyle().Item2;
                float offsetToLeft = pageWidth - tableRight;
                if (offsetToLeft > 0)
                {
                    foreach (XRControl ctrl in panel.Controls)
                    {
                        if (ctrl is XRLabel || ctrl is XRLine)
                            ctrl.LeftF = Math.Max(0f, ctrl.LeftF - offsetToLeft);
                    }
                }
            }

            if (style.TitleTwoLine)
            {
                // Shown only for styles with TitleTwoLine. With CzyCalyMiesiac the end date is
                // printed as the month name and year in the current culture; otherwise it is
                // printed as a short date.
                if (dok.DataZakonczenia != null)
                {
                    DateTime dataZakonczenia = DateTime.Parse(dok.DataZakonczenia.ToString());

                    string dataZakonczeniaStr;
                    if (dok.CzyCalyMiesiac)
                    {
                        dataZakonczeniaStr = GetLocalizedString("Data zakończenia usługi:") + " " +
                                            dataZakonczenia.ToString("MMMM", System.Globalization.CultureInfo.CurrentCulture) +
                                            " " + dataZakonczenia.Year.ToString();
                    }
                    else
                    {
                        dataZakonczeniaStr = GetLocalizedString("Data zakończenia usługi:") + " " + dataZakonczenia.ToShortDateString();
                    }

                    // The end-date label goes under the lowest control in the panel, and the panel
                    // height is then set to that label's bottom plus 5.
                    float deviationTop = 0f;
                    foreach (XRControl ctrl in panel.Controls)
                    {
                        if (ctrl.BottomF > deviationTop)
                        {
                            deviationTop = ctrl.BottomF;
                        }
                    }

                    var labelDataZakonczenia = Helpers.Printing.CreateLabel(this, panel.Controls, dataZakonczeniaStr, LabelPosition.Right, new Font("Tahoma", 9, FontStyle.Regular), "dataZakonczeniaNagl", false, deviationTop, 0f, false, false);

                    panel.HeightF = labelDataZakonczenia.BottomF + 5;
                }
            }

            // Styles 1–4 keep the header at least NormalizeY(1500) tall.
            if (styleNumber >= 1 && styleNumber <= 4)
            {
                float minHeaderHeight = NormalizeY(1500);
                if (panel.HeightF < minHeaderHeight)
                {
                    panel.HeightF = minHeaderHeight;
                }
            }

            // The handler is attached to each new panel, so every call to this method wires its
            // own panel.
            panel.BeforePrint += StandardPanel_BeforePrint;

            return panel;
        }

        /// <summary>
        /// The Conditional attribute removes calls to this method from builds without the DEBUG
        /// symbol.
        /// </summary>
        [Conditional("DEBUG")]
        private static void LogDebug(string message)
        {
        }

        /// <summary>
        /// The Conditional attribute removes calls to this method from builds without the DEBUG
        /// symbol; a null panel returns at once.
        /// </summary>
        [Conditional("DEBUG")]
        private void LogHeaderPanelState(XRPanel panel, int style, string stage)
        {
            if (panel == null)
                return;

            foreach (var label in panel.Controls.OfType<XRLabel>())
            {
                SanitizeHeaderText(label.Text);
            }
        }

        /// <summary>
        /// Drops every control character except CR, LF and tab, then trims. Null or whitespace
        /// input returns an empty string, and a trailing line break is removed by the trim.
        /// </summary>
        private static string SanitizeHeaderText(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return string.Empty;

            var sb = new System.Text.StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (!char.IsControl(c) || c == '\r' || c == '\n' || c == '\t')
                    sb.Append(c);
            }

            return sb.ToString().Trim();
        }

        /// <summary>
        /// Does a case-insensitive substring search of the sanitized target in each label's
        /// sanitized text. A null panel, or a target that is blank before or after cleaning, gives
        /// false.
        /// </summary>
        private bool PanelContainsHeaderText(XRPanel panel, string target)
        {
            if (panel == null || string.IsNullOrWhiteSpace(target))
                return false;

            string normalizedTarget = SanitizeHeaderText(target);
            if (string.IsNullOrWhiteSpace(normalizedTarget))
                return false;

            return panel.Controls
                .OfType<XRLabel>()
                .Any(lbl => SanitizeHeaderText(lbl.Text).IndexOf(normalizedTarget, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// Adds a number label when no label contains numberText. It adds a date label when there
        /// is no label named "wystawiona" and none contains dateText. A null panel is left alone.
        /// </summary>
        private void EnsureCanonicalHeaderLabels(XRPanel panel, string numberText, string dateText)
        {
            if (panel == null)
                return;

            float headerWidth = PageWidth - Margins.Left - Margins.Right;
            float rightColumnLeft = headerWidth * 0.48f;
            float rightColumnWidth = headerWidth - rightColumnLeft;

            // New labels start under the lowest existing top-right-aligned label, or at 0 when
            // there is none. When the number label is added, the date goes 2 units below it;
            // otherwise the date starts right at that bottom.
            float rightTop = panel.Controls
                .OfType<XRLabel>()
                .Where(lbl => lbl.TextAlignment == TextAlignment.TopRight)
                .Select(lbl => lbl.BottomF)
                .DefaultIfEmpty(0f)
                .Max();

            if (!PanelContainsHeaderText(panel, numberText))
            {
                var numberLabel = CreateRightAlignedHeaderLabel("__canonicalNumber", numberText, rightColumnLeft, rightColumnWidth, rightTop, new Font("Tahoma", 12, FontStyle.Bold));
                panel.Controls.Add(numberLabel);
                rightTop = numberLabel.BottomF + 2;
            }

            bool dateExists = panel.Controls.OfType<XRLabel>().Any(lbl => lbl.Name == "wystawiona");
            if (!dateExists && !PanelContainsHeaderText(panel, dateText))
            {
                var dateLabel = CreateRightAlignedHeaderLabel("__canonicalDate", dateText, rightColumnLeft, rightColumnWidth, rightTop, new Font("Tahoma", 8.25f, FontStyle.Regular));
                panel.Controls.Add(dateLabel);
            }
        }

        /// <summary>
        /// The height is the font size plus 8, e.g. 20 for 12 pt and 16.25 for 8.25 pt. Word wrap
        /// and growth are off, so the label stays a single line of that height.
        /// </summary>
        private XRLabel CreateRightAlignedHeaderLabel(string name, string text, float left, float width, float top, Font font)
        {
            return new XRLabel
            {
                Name = name,
                Text = text,
                Font = font,
                LeftF = left,
                TopF = top,
                WidthF = width,
                HeightF = font.Size + 8,
                TextAlignment = TextAlignment.TopRight,
                WordWrap = false,
                CanGrow = false
            };
        }

        /// <summary>
        /// The trimmed value must be at least minLength long and contain at least max(2, minLength
        /// / 2) letters or digits, using integer division. So a minLength of 6 needs 3, and a
        /// minLength of 3 needs 2.
        /// </summary>
        private static bool IsUsableHeaderValue(string value, int minLength)
        {
            if (string.IsNullOrWhiteSpace(value))
                return false;

            string normalized = value.Trim();
            if (normalized.Length < minLength)
                return false;

            int letterOrDigitCount = normalized.Count(char.IsLetterOrDigit);
            return letterOrDigitCount >= Math.Max(2, minLength / 2);
        }
    }
}
