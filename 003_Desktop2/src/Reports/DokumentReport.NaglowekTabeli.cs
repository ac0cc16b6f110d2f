/*
 * Lays out the top part of a document report: the contractor blocks, the panel of texts printed
 * above the item table, and the header row of that table. RelayoutContractorPanel stacks a block's
 * title, divider, text labels and barcode from top to bottom. It uses MeasureWrappedTextHeight to
 * give each wrapped label a fixed height, so blocks do not overlap. CreateTekstyNadTabela and
 * CreateNaglowkiTabeli build controls once from the document `dok` and the settings. They attach
 * BeforePrint handlers that set the final widths and positions when the report prints. The header
 * row's cells carry column tags in Tag, and the column set depends on document type, discounts and
 * settings.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;
using Desktop2.Helpers;
using Desktop2.Properties;
using Desktop2.ViewModels;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace Desktop2.Reports
{
    public partial class DokumentReport : XtraReport
    {
        /// <summary>
        /// Repozycjonuje blok kontrahenta: nazwa -> linia -> adresy -> kody kreskowe.
        /// Zwraca wysokość bloku.
        /// </summary>
        private float RelayoutContractorPanel(XRPanel panel, string titleText, float xOffset, float verticalGap)
        {
            // A missing panel reports zero height, so a caller that stacks blocks by adding
            // heights adds nothing for it.
            if (panel == null) return 0f;

            // The title is found by exact text equality with titleText. If no label matches,
            // nothing is treated as a header and stacking starts at y = 0.
            var header = panel.Controls.OfType<XRLabel>().FirstOrDefault(c => c.Text == titleText);
            float y = 0f;
            if (header != null)
            {
                header.LeftF = 5f;
                header.TopF = 0f;
                // The header is 8 units narrower than the panel but never under 40, so a 200-wide
                // panel gives 192 and a 30-wide panel gives 40.
                header.WidthF = Math.Max(40f, panel.WidthF - 8f);
                header.CanGrow = false;
                header.Multiline = false;
                header.WordWrap = false;
                // This y is only provisional, because a divider line below recomputes it from the
                // line's own bottom.
                y = header.BottomF + verticalGap;
            }

            // Only the topmost XRLine is moved; any further lines keep their positions.
            var line = panel.Controls.OfType<XRLine>().OrderBy(c => c.TopF).FirstOrDefault();
            if (line != null)
            {
                // The line sits 1 unit under the header without using verticalGap, or at 1 when
                // there is no header.
                float lineTop = header != null ? header.BottomF + 1f : 1f;
                line.LeftF = 0f;
                line.TopF = lineTop;
                line.WidthF = Math.Max(1f, panel.WidthF);
                line.HeightF = 1f;
                // With header bottom 15 and gap 2, the line top is 16 and its bottom is 17, so
                // content starts at y = 17 + 1 + 2 = 20.
                y = line.BottomF + 1f + verticalGap;
            }

            // A negative xOffset is clamped to 0. Content width is what remains after the offset
            // and a 6-unit right margin, so a 200-wide panel with offset 10 gives 184, never less
            // than 40.
            float contentLeft = Math.Max(0f, xOffset);
            float contentWidth = Math.Max(40f, panel.WidthF - contentLeft - 6f);

            // The labels are snapshotted with ToList and ordered by their previous TopF, so the
            // designer's vertical order is kept. Any label whose text equals the title is skipped
            // along with the header.
            foreach (var label in panel.Controls.OfType<XRLabel>().Where(c => c.Text != titleText).OrderBy(c => c.TopF).ToList())
            {
                label.LeftF = contentLeft;
                label.TopF = y;
                label.WidthF = contentWidth;
                // CanGrow is off, so the height measured below is final. That measurement is what
                // keeps the next label from overlapping a wrapped one.
                label.CanGrow = false;
                label.Multiline = true;
                label.WordWrap = true;
                label.HeightF = MeasureWrappedTextHeight(label.Text, label.Font, contentWidth);
                y = label.BottomF + verticalGap;
            }

            // Only the first barcode is placed under the labels. It is narrowed only when wider
            // than the content area, and its height is kept.
            var barcode = panel.Controls.OfType<XRBarCode>().FirstOrDefault();
            if (barcode != null)
            {
                barcode.LeftF = contentLeft;
                barcode.TopF = y;
                if (barcode.WidthF > contentWidth) barcode.WidthF = contentWidth;
                y = barcode.BottomF + verticalGap;
            }

            // The returned block height includes the gap after the last element plus 2 units of
            // bottom slack.
            return y + 2f;
        }

        private float MeasureWrappedTextHeight(string text, Font font, float width)
        {
            // Blank text is measured as a single space, so an empty label still reserves one line
            // of height.
            string measuredText = string.IsNullOrWhiteSpace(text) ? " " : text;
            float printableWidth = Math.Max(10f, width);

            // Graphics.FromHwnd(IntPtr.Zero) gives a screen graphics context used only for
            // measuring; the using block disposes it.
            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                int units;
                // The page unit is set to match the report unit, so `units` converts report units
                // to graphics units. Hundredths of an inch divide by 100; otherwise tenths of a
                // millimetre divide by 10.
                if (this.ReportUnit == DevExpress.XtraReports.UI.ReportUnit.HundredthsOfAnInch)
                {
                    graphics.PageUnit = GraphicsUnit.Inch;
                    units = 100;
                }
                else
                {
                    graphics.PageUnit = GraphicsUnit.Millimeter;
                    units = 10;
                }

                // Converts the width to inches or millimetres, keeping the fraction. For example,
                // 250 hundredths of an inch become 2.5 inches, so the wrap matches the label.
                float targetWidth = printableWidth / units;
                // The near-unlimited height lets only the width constrain wrapping, so the result
                // is the full wrapped height.
                SizeF measured = graphics.MeasureString(measuredText, font, new SizeF(targetWidth, 999999f));
                // The height is converted back to report units and rounded up, with a floor of
                // font size plus 3. A measured 0.372 inch becomes 38 units, and a 9-point font
                // gives a floor of 12.
                return Math.Max((float)Math.Ceiling(measured.Height * units), font.Size + 3f);
            }
        }

        /// <summary>
        /// A null document type falls back to the title "Faktura"; otherwise the type enum's name
        /// is used.
        /// </summary>
        private static string GetReportTitleByTyp(TypDokumentu typ)
        {
            return typ == null ? "Faktura" : DokumentTypy.NazwaTypu(typ.TypyDokumentowEnum);
        }
        private XRPanel CreateTekstyNadTabela()
        {
            // topOffset tracks the bottom of the last label added and ends up as the panel height.
            var topOffset = 0f;
            XRPanel panel = Helpers.Printing.CreatePanel("TekstyNadTabela", false, GetTextsTopByStyle(), this);
            var tableBounds = GetTableBoundsByStyle();
            // The panel is aligned with the left edge of the item table for the current style.
            panel.LeftF = tableBounds.left;

            var top = 0f;
            // Offers get only their own descriptive texts (else branch); every other document type
            // gets payer, sales and reference data.
            if (dok.TypDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.Oferta)
            {
                if (!string.IsNullOrWhiteSpace(dok.NazwaPlatnika))
                {
                    // Each CreateLabel result's BottomF becomes the top of the next label, which
                    // stacks the labels with no gaps. The payer name label uses the default top.
                    top = Helpers.Printing.CreateLabel(this, panel.Controls, $"{GetLocalizedString("Platnik:")} {dok.NazwaPlatnika}", Helpers.Printing.LabelPosition.Left, new Font("Tahoma", 9), "platnikNazwa", false).BottomF;
                    var adres = string.Empty;
                    if (!string.IsNullOrWhiteSpace(dok.AdresPlatnika))
                        adres = dok.AdresPlatnika;
                    // The postal code and town are appended to the street. Trim removes the
                    // leading space when the street is empty.
                    if (!string.IsNullOrWhiteSpace(dok.KodPlatnika) || !string.IsNullOrWhiteSpace(dok.MiejscowoscPlatnika))
                        adres = $"{adres} {dok.KodPlatnika} {dok.MiejscowoscPlatnika}".Trim();
                    if (!string.IsNullOrWhiteSpace(adres))
                        top = Helpers.Printing.CreateLabel(this, panel.Controls, adres, Helpers.Printing.LabelPosition.Left, new Font("Tahoma", 9), "platnikAdres", false, top: top).BottomF;
                    if (!string.IsNullOrWhiteSpace(dok.NIPPlatnika))
                        top = Helpers.Printing.CreateLabel(this, panel.Controls, $"{GetLocalizedString("NIP")}: {dok.NIPPlatnika}", Helpers.Printing.LabelPosition.Left, new Font("Tahoma", 9), "platnikNip", false, top: top).BottomF;
                }
                // With no payer, top and topOffset stay 0, so the sales data starts at the top of
                // the panel.
                topOffset = top;

                if (Settings.Default.WygladDokumentuDaneSprzedazy)
                {
                    // The style definition is chosen by the first report parameter's value, cast
                    // to short, plus one.
                    var styl = StylWydrukuFactory.GetDef((short)(this.Parameters[0].Value) + 1);
                    // The completion date is left out when the style prints its title on two
                    // lines.
                    if (dok.DataZakonczenia != null && !styl.TitleTwoLine)
                    {
                        var dataZak = System.DateTime.Parse(dok.DataZakonczenia.ToString());
                        string dataTag = $"{GetLocalizedString("Data zakończenia usługi:")} ";
						// Customer orders show the order date instead, falling back to the
						// completion date when no order date is set.
						if ((dok.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.ZamowienieOdKlienta))
                        {
                            dataTag = $"{GetLocalizedString("Data zamówienia:")} ";
                            dataZak = dok.DataZamowienia ?? dataZak;
                        }
                        // A whole-month document prints the month name in the current culture
                        // followed by the year, instead of a short date.
                        if (dok.CzyCalyMiesiac)
                            dataTag += dataZak.ToString("MMMM", CultureInfo.CurrentCulture) + " " + dataZak.Year.ToString();
                        else
                            dataTag += dataZak.ToShortDateString();
                        var ctrl = Helpers.Printing.CreateLabel(this, panel.Controls, dataTag, Helpers.Printing.LabelPosition.Left, new Font("Tahoma", 9), "DataZakonczenia", false, top: top);
                        ctrl.Padding = new PaddingInfo(left: 0, right: 0, top: 0, bottom: 0, dpi: 96);
                        // Both cursors advance, because the next label is positioned from top
                        // while later ones use topOffset.
                        top = topOffset = ctrl.BottomF;
                    }

                    // Here top always equals topOffset, whichever branches ran, so placing this
                    // label at top still stacks it under the previous one.
                    if (dok.FormaPlatnosci != null)
                        topOffset = Helpers.Printing.CreateLabel(this, panel.Controls, $"{GetLocalizedString("Sposób zapłaty:")} {GetLocalizedString(dok.FormaPlatnosci.Name)}", Helpers.Printing.LabelPosition.Left, new Font("Tahoma", 9), "sposobZaplaty", false, top: top).BottomF;
                    if (dok.TerminZaplaty != null)
                    {
                        var terminZaplaty = $"{GetLocalizedString("Termin zapłaty:")} {dok.TerminZaplaty!.Name}";
                        // A positive day count appends the due date, computed as issue date plus
                        // IloscDni, in parentheses after the term name.
                        if (dok.TerminZaplaty.IloscDni > 0)
                            terminZaplaty += " (" + dok.DataWystawienia.AddDays(dok.TerminZaplaty.IloscDni).ToShortDateString() + " )";
                        topOffset = Helpers.Printing.CreateLabel(this, panel.Controls, terminZaplaty, Helpers.Printing.LabelPosition.Left, new Font("Tahoma", 9), "terminzaplaty", false, top: topOffset).BottomF;
                    }

                    if (!string.IsNullOrWhiteSpace(dok.KontoTekstZFaktury()))
                        topOffset = Helpers.Printing.CreateLabel(this, panel.Controls, $"{GetLocalizedString("Na konto:")} {dok.KontoTekstZFaktury()}", Helpers.Printing.LabelPosition.Left, new Font("Tahoma", 9), "kontoBankowe", false, top: topOffset).BottomF;
                }

                // Only null is skipped here, so an empty additional text still adds a label and
                // height.
                if (dok.DodatkowyTekst != null)
                    topOffset = Helpers.Printing.CreateLabel(this, panel.Controls, dok.DodatkowyTekst, Helpers.Printing.LabelPosition.Left, new Font("Tahoma", 9), "dodatkowyTekst", false, top: topOffset).BottomF;
                // Correction invoices name the original document's number and issue date. This
                // reads dok.OryginalnyDokument, so that reference must be loaded for this type.
                if (dok.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FKorekta)
                {
                    var korektaTekst = GetLocalizedString("Korekta dotyczy: faktury VAT nr ") + dok.OryginalnyDokument.NumerDokumentu + GetLocalizedString(", z dnia: ") + dok.OryginalnyDokument.DataWystawienia.ToShortDateString();

                    topOffset = Helpers.Printing.CreateLabel(this, panel.Controls, korektaTekst, Helpers.Printing.LabelPosition.Left, new Font("Tahoma", 9), "korekta", false, top: topOffset).BottomF;
                }
                if (!string.IsNullOrWhiteSpace(dok.NumerKSeF))
                    topOffset = Helpers.Printing.CreateLabel(this, panel.Controls, GetLocalizedString("Numer KSeF") + ": " + dok.NumerKSeF, Helpers.Printing.LabelPosition.Left, new Font("Tahoma", 9), "numerKSeF", false, top: topOffset).BottomF;
            }
            else
            {
                // Offers start from the top of the panel and do not show the payer.
                topOffset = 0;

                if (!string.IsNullOrWhiteSpace(dok.OfertaOpis))
                    topOffset = Helpers.Printing.CreateLabel(this, panel.Controls, dok.OfertaOpis, Helpers.Printing.LabelPosition.Left, new Font("Tahoma", 9), "ofertaOpis", false, top: topOffset).BottomF;
                if (!string.IsNullOrWhiteSpace(dok.OfertaWarunkiPlatnosci))
                    topOffset = Helpers.Printing.CreateLabel(this, panel.Controls, dok.OfertaWarunkiPlatnosci, Helpers.Printing.LabelPosition.Left, new Font("Tahoma", 9), "ofertaWarunki", false, top: topOffset).BottomF;
                if (!string.IsNullOrWhiteSpace(dok.OfertaTerminWykonania))
                    topOffset = Helpers.Printing.CreateLabel(this, panel.Controls, dok.OfertaTerminWykonania, Helpers.Printing.LabelPosition.Left, new Font("Tahoma", 9), "ofertaTermin", false, top: topOffset).BottomF;
                if (!string.IsNullOrWhiteSpace(dok.OfertaTekstStaly))
                    topOffset = Helpers.Printing.CreateLabel(this, panel.Controls, dok.OfertaTekstStaly, Helpers.Printing.LabelPosition.Left, new Font("Tahoma", 9, FontStyle.Bold), "ofertaTekstStaly", false, top: topOffset).BottomF;
                // A zero offset means no offer text was printed, so a bold placeholder title is
                // added and gives the panel its height.
                if (topOffset == 0)
                    topOffset = Helpers.Printing.CreateLabel(this, panel.Controls, GetLocalizedString("Opis oferty"), Helpers.Printing.LabelPosition.Left, new Font("Tahoma", 9, FontStyle.Bold), "opisOferty", false).BottomF;
                
            }

            // Widths are finalised at print time, when the printable width of the page is known.
            panel.BeforePrint += StandardPanel_BeforePrint;

            // The panel height equals the bottom of the last stacked label; an empty panel gets
            // height 0.
            panel.HeightF = topOffset;
            return panel;
        }

        private void StandardPanel_BeforePrint(object? sender, System.ComponentModel.CancelEventArgs e)
        {
            XRPanel panel1 = (XRPanel)sender;
            SetPanelOnBeforePrint(panel1);

        }

        private void SetPanelOnBeforePrint(XRPanel pnl)
        {
            // CanGrow is turned off so the height computed at creation stays fixed.
            pnl.CanGrow = false;
            var printableWidth = GetPrintableWidth();
            var maxRight = 0f;
            // Each control loses its borders and is clamped to the printable width, while the
            // rightmost edge is recorded.
            foreach (XRControl ctrl in pnl.Controls)
            {
                ctrl.Borders = DevExpress.XtraPrinting.BorderSide.None;
                ClampControlToPrintableArea(ctrl, printableWidth);
                if (ctrl.RightF > maxRight)
                    maxRight = ctrl.RightF;
            }
            
            // The panel shrinks to its rightmost control but never exceeds the printable width;
            // controls ending at 300 on a 700-wide page give 300.
            pnl.WidthF = Math.Min(maxRight, printableWidth);
        }
        /// <summary>
        /// Builds a one-row header table. Dictionary keys are the displayed, localised captions and
        /// values are the column tags stored in each cell's Tag. Two captions that localise to the
        /// same text would make Add throw.
        /// </summary>
        private XRTable CreateNaglowkiTabeli()
        {

            var showPkwiu = ShouldShowPkwiuColumn();
            // A blank localisation result falls back to the literal "Jm".
            var jmTag = GetLocalizedString("Jm");
            if (string.IsNullOrWhiteSpace(jmTag))
                jmTag = "Jm";
            var mainPriceTagDef = GetMainPriceTag();
            // "Cena jedn." is shown untranslated, "Cena Brutto" shows the localised gross price,
            // and any other value shows the localised net price. In every case the cell's tag
            // keeps the raw value.
            var mainPriceTag = mainPriceTagDef == "Cena jedn."
                ? "Cena jedn."
                : mainPriceTagDef == "Cena Brutto"
                    ? GetLocalizedString("Cena brutto")
                    : GetLocalizedString("Cena netto");
            var keyValues = new Dictionary<string, string>
            {
                {GetLocalizedString("Lp."), "Lp."},
                {GetLocalizedString("Nazwa towaru lub usługi"), "Nazwa towaru lub usługi"}
            };
            if (showPkwiu)
                keyValues.Add("PKWiU", "pkwiu");
            keyValues.Add(jmTag, "Jm.");
            keyValues.Add(GetLocalizedString("Ilość"), "Ilość");
            keyValues.Add(mainPriceTag, mainPriceTagDef);
            keyValues.Add(GetLocalizedString("Wartość netto"), "Wartość Netto");
            keyValues.Add(GetLocalizedString("VAT%"), "VAT");
            keyValues.Add(GetLocalizedString("Kwota VAT"), "Kwota VAT");
            keyValues.Add(GetLocalizedString("Wartość brutto"), "Wartość Brutto");

            // The discount flag is stored in a field. The discount layout inserts the Rabat column
            // between quantity and price.
            isRabatColumn = MaPozycjeZRabatem();
            if (isRabatColumn)
            {
                keyValues = new Dictionary<string, string>
                {
                    {GetLocalizedString("Lp."), "Lp."},
                    {GetLocalizedString("Nazwa towaru lub usługi"), "Nazwa towaru lub usługi"}
                };
                if (showPkwiu)
                    keyValues.Add("PKWiU", "pkwiu");
                keyValues.Add(jmTag, "Jm.");
                keyValues.Add(GetLocalizedString("Ilość"), "Ilość");
                keyValues.Add(GetLocalizedString("Rabat"), "Rabat %");
                keyValues.Add(mainPriceTag, mainPriceTagDef);
                keyValues.Add(GetLocalizedString("Wartość netto"), "Wartość Netto");
                keyValues.Add(GetLocalizedString("VAT%"), "VAT");
                keyValues.Add(GetLocalizedString("Kwota VAT"), "Kwota VAT");
                keyValues.Add(GetLocalizedString("Wartość brutto"), "Wartość Brutto");
            }

            // The layouts are chosen by successive overwrites, so a later matching condition
            // replaces an earlier one. Bill-like and VAT-exempt documents drop the PKWiU and VAT
            // columns.
            if (IsRachunekLike() || IsPodatnikZwolniony())
            {
                keyValues = new Dictionary<string, string>
                {
                    {GetLocalizedString("Lp."), "Lp."},
                    {GetLocalizedString("Nazwa towaru lub usługi"), "Nazwa towaru lub usługi"},
                    {jmTag, "Jm."},
                    {GetLocalizedString("Ilość"), "Ilość"},
                    {"Cena jedn.", "Cena jedn."},
                    {"Wartość", "Wartość"},
                };
            }

            // Margin documents and their corrections show only gross price and gross value. This
            // overrides the bill layout if both conditions hold.
            if (IsMarza() || IsKorektaMarzy())
            {
                keyValues = new Dictionary<string, string>
                {
                    {GetLocalizedString("Lp."), "Lp."},
                    {GetLocalizedString("Nazwa towaru lub usługi"), "Nazwa towaru lub usługi"},
                    {jmTag, "Jm."},
                    {GetLocalizedString("Ilość"), "Ilość"},
                    {GetLocalizedString("Cena brutto"), "Cena Brutto"},
                    {GetLocalizedString("Wartość brutto"), "Wartość Brutto"},
                };
            }

            var rachunekWithRabat = IsRachunekLike() || IsPodatnikZwolniony();
            var marzaWithRabat = IsMarza() || IsKorektaMarzy();
            // The discount variants are applied last. Each one replaces the whole layout with the
            // same columns plus Rabat after quantity.
            if (isRabatColumn && rachunekWithRabat)
            {
                keyValues = new Dictionary<string, string>
                {
                    {GetLocalizedString("Lp."), "Lp."},
                    {GetLocalizedString("Nazwa towaru lub usługi"), "Nazwa towaru lub usługi"},
                    {jmTag, "Jm."},
                    {GetLocalizedString("Ilość"), "Ilość"},
                    {GetLocalizedString("Rabat"), "Rabat %"},
                    {"Cena jedn.", "Cena jedn."},
                    {"Wartość", "Wartość"},
                };
            }

            if (isRabatColumn && marzaWithRabat)
            {
                keyValues = new Dictionary<string, string>
                {
                    {GetLocalizedString("Lp."), "Lp."},
                    {GetLocalizedString("Nazwa towaru lub usługi"), "Nazwa towaru lub usługi"},
                    {jmTag, "Jm."},
                    {GetLocalizedString("Ilość"), "Ilość"},
                    {GetLocalizedString("Rabat"), "Rabat %"},
                    {GetLocalizedString("Cena brutto"), "Cena Brutto"},
                    {GetLocalizedString("Wartość brutto"), "Wartość Brutto"},
                };
            }

            // Ustawienie: ukryj w tabeli pozycyjnej kolumny Jm. i Ilość.
            if (Settings.Default.DrukBezJmIlosc)
            {
                // The columns are filtered by tag, not caption, so this works in any language. The
                // survivors are re-added in enumeration order.
                var reduced = new Dictionary<string, string>();
                foreach (var kv in keyValues)
                {
                    if (kv.Value == "Jm." || kv.Value == "Ilość") continue;
                    reduced.Add(kv.Key, kv.Value);
                }
                keyValues = reduced;
            }

            // Konfiguracja kolumn zależna od typu dokumentu.
            var colConfig = DokumentTypy.GetKolumnyPozycjiConfig(dok.TypDokumentu.TypyDokumentowEnum);
            // Filtering runs only when the type's configuration differs from the full column set.
            // It can drop Jm or VAT amount and add the pre-discount value right after the column
            // whose tag equals the main price tag.
            if (!colConfig.ShowJm || !colConfig.ShowKwotaVat || colConfig.ShowWartoscPrzedRabatem)
            {
                var filtered = new Dictionary<string, string>();
                foreach (var kv in keyValues)
                {
                    if (!colConfig.ShowJm && kv.Value == "Jm.") continue;
                    if (!colConfig.ShowKwotaVat && kv.Value == "Kwota VAT") continue;
                    filtered.Add(kv.Key, kv.Value);
                    if (colConfig.ShowWartoscPrzedRabatem && !IsTabelaBezVat() && kv.Value == GetMainPriceTag())
                        filtered.Add(GetLocalizedString("Wartość przed rabatem"), "Wartość przed rabatem");
                }
                keyValues = filtered;
            }
            var style = GetStyleNumber();
            // Styles 1 to 7 use a compact header: a 30-unit row instead of 25, an 8.25-point font
            // and zero padding.
            var compactHeader = style >= 1 && style <= 7;
            var naglowkiHeight = compactHeader ? 30f : 25f;
            XRTable table1 = new XRTable() { Borders = DevExpress.XtraPrinting.BorderSide.All };
            table1.BeginInit();
            table1.Name = "Naglowki";
            table1.Borders = DevExpress.XtraPrinting.BorderSide.All;
            var styl = StylWydrukuFactory.Get(style);
            table1.BackColor = styl.NaglowekTabeliBackColor;
            table1.BorderWidth = styl.TableBorderWidth;

            var naglowkiRow = new XRTableRow();
            naglowkiRow.HeightF = naglowkiHeight;

            var useCompactText = compactHeader;
            foreach (var key in keyValues.Keys)
            {
                XRTableCell tc = new XRTableCell();
                tc.Text = key;
                // The tag, not the caption, identifies the column. It is canonicalised before use,
                // so comparisons are independent of language and spelling.
                tc.Tag = keyValues[key];
                tc.Font = new Font("Tahoma", useCompactText ? 8.25f : 9, Settings.Default.DrukPogrubNaglowek ? FontStyle.Bold : FontStyle.Regular);
                tc.TextAlignment = TextAlignment.MiddleCenter;
                tc.Padding = useCompactText
                    ? new PaddingInfo(0, 0, 0, 0, 96)
                    : new PaddingInfo(1, 1, 0, 0, 96);

                // Dla kolumn o ustalonej, krótkiej szerokości (np. "Jm.") — nie zawijaj nagłówka.
                var tag = CanonicalizeColumnTag(tc.Tag?.ToString() ?? string.Empty);
                // The unit, quantity and VAT% headers never wrap; all other headers may.
                var shouldWrap = tag != "jm" && tag != "ilosc" && tag != "vat";
                tc.WordWrap = shouldWrap;

                // Nagłówki kolumn kwotowych w układzie kompaktowym łam na dwie linie przy ostatniej spacji.
                if (useCompactText && shouldWrap && !string.IsNullOrEmpty(tc.Text))
                {
                    // In compact mode, amount headers are split at their last space, so "Wartość
                    // netto" becomes "Wartość" over "netto". A single word, or a space only at the
                    // start, leaves the text on one line.
                    var isNumericConfigured = tag.Contains("wartosc") || tag.Contains("cena") || tag.Contains("kwota");
                    var lastSpace = tc.Text.TrimEnd().LastIndexOf(' ');
                    if (isNumericConfigured && lastSpace > 0)
                    {
                        tc.Multiline = true;
                        tc.Text = tc.Text.Substring(0, lastSpace) + "\r\n" + tc.Text.Substring(lastSpace + 1);
                    }
                }

                naglowkiRow.Cells.Add(tc);
            }
            table1.Rows.Add(naglowkiRow);

            // Position and width are set in BeforePrint, when the bounds for the current style are
            // evaluated.
            table1.BeforePrint += StandardTable_BeforePrint;

            // Przelicz rozmiar kolumn po ustawieniu tekstów
            table1.AdjustSize();

            table1.EndInit();

            return table1;
        }

        private void StandardTable_BeforePrint(object? sender, System.ComponentModel.CancelEventArgs e)
        {
            XRTable table1 = (XRTable)sender;
            var tableBounds = GetTableBoundsByStyle();
            // The table starts at the style's left bound at y = 0 of its container and spans the
            // full distance to the right bound.
            table1.LocationF = new DevExpress.Utils.PointFloat(tableBounds.left, 0);
            table1.WidthF = tableBounds.right - tableBounds.left;

            foreach (XRTableRow row in table1.Rows)
            {
                // Each row goes through EnforceJmWidthInRow only after the table's final width is
                // assigned above.
                EnforceJmWidthInRow(row);
            }
        }
    }
}
