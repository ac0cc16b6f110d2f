/*
 * Builds the item table of a document printout and the row used for its totals. CreateMainTable
 * goes through dok.PozycjeDokumentu and asks AddMainTableRow for each row. AddMainTableRow picks
 * its columns from the document type's column config, the setting that hides unit and quantity,
 * and the VAT-less mode, and tags each cell with its column name. A correction invoice gets an
 * "original" row and a "Po korekcie" label row before each item, and a currency-converted row can
 * follow each item. At print time tableDane_BeforePrint places and sizes the table, records
 * DaneBottom, fixes the Jm and Ilość widths through EnforceJmWidthInRow and resets cell padding.
 */
using DevExpress.Drawing;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;
using Desktop2.Helpers;
using FakturaData;
using System;
using System.Collections.Generic;
using Desktop2.Properties;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace Desktop2.Reports
{
    public partial class DokumentReport : XtraReport
    {
        /// <summary>
        /// Tworzy wiersz tabeli głównej
        /// </summary>
        private XRTableRow AddMainTableRow(float rowHeight, string Lp, string nazwaTowaru,
            string jednostkaMiary, string ilosc, string cenaNetto, string cenaBrutto, string rabat,
            string wartoscNetto, string stawkaVAT, string kwotaVAT,
            string wartoscBrutto, string pkwiu, string wartoscPrzedRabatem = "")
        {
            // Cells are added in print order and each one's Tag carries its column name.
            // EnforceJmWidthInRow finds the Jm, Ilość and name cells by these tags, so the tag
            // strings must stay in step with it.
            XRTableRow row = new XRTableRow();
            row.HeightF = rowHeight;
            XRTableCell cell;


            cell = new XRTableCell();
            cell.Text = Lp;
            cell.Tag = "Lp.";                                 //!!!!TAG
            cell.TextAlignment = TextAlignment.MiddleLeft;
            row.Cells.Add(cell);

            cell = new XRTableCell();
            cell.Tag = "Nazwa towaru lub usługi";
            cell.TextAlignment = TextAlignment.MiddleLeft;
            cell.Text = nazwaTowaru + " ";


            row.Cells.Add(cell);

            // isRachunekLike already includes IsPodatnikZwolniony. It only decides whether the
            // last value column is tagged "Wartość" instead of "Wartość Brutto".
            bool isRachunekLike = IsRachunekLike() || IsPodatnikZwolniony();
            // The PKWiU cell exists only when the table has VAT columns and ShouldShowPkwiuColumn
            // agrees, so the cell count per row varies with these switches.
            if (!IsTabelaBezVat() && ShouldShowPkwiuColumn())
            {
                cell = new XRTableCell();
                cell.Tag = "pkwiu";
                cell.Text = pkwiu + " ";
                cell.TextAlignment = TextAlignment.MiddleLeft;
                cell.WordWrap = false;
                row.Cells.Add(cell);

            }
            // ukryj kolumne Jm i Ilosc
            FakturaData.DokumentTypy.KolumnyPozycjiConfig kolumny = FakturaData.DokumentTypy.GetKolumnyPozycjiConfig(dok.TypDokumentu.TypyDokumentowEnum);
            // With DrukBezJmIlosc set, neither Jm nor Ilość is created. Otherwise Ilość is always
            // added, whatever ShowJm says.
            if (!Settings.Default.DrukBezJmIlosc)
            {
                // Kolumna Jm
                if (kolumny.ShowJm)
                {
                    cell = new XRTableCell();
                    cell.Tag = "Jm.";
                    cell.Text = jednostkaMiary;
                    cell.TextAlignment = TextAlignment.MiddleCenter;
                    cell.WordWrap = false;
                    row.Cells.Add(cell);
                }

                // Kolumna Ilość
                cell = new XRTableCell();
                cell.Tag = "Ilość";
                cell.Text = ilosc;
                cell.TextAlignment = TextAlignment.MiddleRight;
                cell.WordWrap = false;
                row.Cells.Add(cell);
            }

            // Kolumna Cena Netto / Wg ceny / Cena
            cell = new XRTableCell();
            // The price cell is built here but only added after the optional Rabat cell, so Rabat
            // comes before the price column in the row.
            cell.Tag = GetMainPriceTag();
            bool isMarzaOrSprzedazBrutto = (IsMarza() || IsKorektaMarzy() || IsSprzedazBrutto());
            // For margin, margin-correction and gross-sale documents the price column shows
            // cenaBrutto; for all other types it shows cenaNetto.
            cell.Text = isMarzaOrSprzedazBrutto ? cenaBrutto : cenaNetto; // Wg ceny brutto dla marży
            cell.TextAlignment = TextAlignment.MiddleRight;
            cell.WordWrap = false;

            // Kolumna Rabat  
            if (isRabatColumn)
            {
                XRTableCell rabatCell = new XRTableCell();
                rabatCell.Tag = "Rabat %";
                rabatCell.Text = rabat;
                rabatCell.TextAlignment = TextAlignment.MiddleCenter;
                rabatCell.WordWrap = false;
                row.Cells.Add(rabatCell);
            }

            row.Cells.Add(cell);
            // These column fields are overwritten by every call. After CreateMainTable they point
            // at the cells of the last row built that had that column.
            CenaNettoColumn = cell;

            // Kolumna Wartość przed rabatem
            if (kolumny.ShowWartoscPrzedRabatem && !IsTabelaBezVat())
            {
                cell = new XRTableCell();
                cell.Tag = "Wartość przed rabatem";
                cell.Text = wartoscPrzedRabatem;
                cell.TextAlignment = TextAlignment.MiddleRight;
                cell.WordWrap = false;

                row.Cells.Add(cell);
                WartPrzedRabatemColumn = cell;
            }

            // In a VAT-less table the Wartość Netto, VAT and Kwota VAT cells are left out, and
            // Wartość Brutto is the only value column.
            if (!IsTabelaBezVat())
            {

                // Kolumna Wartość Netto
                cell = new XRTableCell();
                cell.Tag = "Wartość Netto";
                cell.Text = wartoscNetto;
                cell.TextAlignment = TextAlignment.MiddleRight;
                cell.WordWrap = false;

                row.Cells.Add(cell);
                WartNettoColumn = cell;

                // Kolumna Stawka VAT
                cell = new XRTableCell();
                cell.Tag = "VAT";
                cell.Text = stawkaVAT;
                cell.TextAlignment = TextAlignment.MiddleCenter;
                cell.WordWrap = false;

                row.Cells.Add(cell);
                VATColumn = cell;

                // Kolumna Kwota VAT
                if (kolumny.ShowKwotaVat)
                {
                    cell = new XRTableCell();
                    cell.Tag = "Kwota VAT";
                    cell.Text = kwotaVAT;
                    cell.TextAlignment = TextAlignment.MiddleRight;
                    cell.WordWrap = false;

                    row.Cells.Add(cell);
                    kwotaVATColumn = cell;
                }
            }

            // Kolumna Wartość Brutto
            cell = new XRTableCell();
            cell.Tag = "Wartość Brutto";
            // For bill-like documents or an exempt taxpayer, the cell is retagged as "Wartość".
            if (isRachunekLike || IsPodatnikZwolniony()) cell.Tag = "Wartość";

            cell.Text = wartoscBrutto;
            cell.TextAlignment = TextAlignment.MiddleRight;
            cell.WordWrap = false;

            row.Cells.Add(cell);
            WartBruttoColumn = cell;

            return row;
        }


        /// <summary>
        /// Tworzy tabelę główną z pozycjami
        /// </summary>
        private XRTable CreateMainTable()
        {
            // Styles 1 to 7 count as compact: data rows are 20 instead of 25 high and fonts are 8
            // pt instead of 9 pt.
            int styleNumber = GetStyleNumber();
            bool isCompactStyle = styleNumber >= 1 && styleNumber <= 7;
            float dataRowHeight = isCompactStyle ? 20f : 25f;

            XRTable tableMain = new XRTable();
            // Rows are added between BeginInit and EndInit, with AdjustSize called just before
            // EndInit.
            tableMain.BeginInit();
            tableMain.Name = "MainTable";
            var StylOrg = StylWydrukuFactory.Get(styleNumber);
            tableMain.BorderWidth = StylOrg.TableBorderWidth;

            // Wiersze z danymi
            int index = 1;
            string Jm, Ilosc;
            // index is the 1-based item number. It gives the Lp text and shows when the last item
            // is reached (index == Count).
            foreach (PozycjaDokumentu pozycja in dok.PozycjeDokumentu)
            {
                // For a correction invoice, each item first gets a row showing its state before
                // correction, then a "Po korekcie" label row. The item row added below then shows
                // the state after correction.
                if (dok.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FKorekta)
                {
                    string IloscOriginal = "0";
                    // When the item has an original position, the before-row prints that
                    // position's values with the Lp number. PKWiU still comes from the current
                    // item's Towar, and unit prices use CenaCultInfo while totals use CultInfo.
                    if (pozycja.OryginalnaPozycja != null)
                    {
                        IloscOriginal = FormatLiczb.Ilosc(pozycja.OryginalnaPozycja.Ilosc, CultInfo);
                        XRTableRow rowOriginal = AddMainTableRow(dataRowHeight, index.ToString(), //Lp                                        
                                             pozycja.OryginalnaPozycja.NazwaPozycji, pozycja.OryginalnaPozycja.JmZFaktury(), //Nazwa, Jm                                            
                                             IloscOriginal,  // Ilosc
                                             pozycja.OryginalnaPozycja.CenaNetto.ToString("C", CenaCultInfo) + " ", //Cena Netto
                                             pozycja.OryginalnaPozycja.CenaBrutto.ToString("C", CenaCultInfo) + " ",//Cena Brutto
                                             pozycja.OryginalnaPozycja.Rabat.ToString(),// Rabat
                                             pozycja.OryginalnaPozycja.WartoscNetto.ToString("C", CultInfo) + " ", //Wartość Netto
                                             pozycja.OryginalnaPozycja.StawkaNazwaZFaktury(), //Stawka VAT
                                             pozycja.OryginalnaPozycja.KwotaVAT.ToString("C", CultInfo) + " ", //Kwota VAT dla faktury VAT marża
                                             pozycja.OryginalnaPozycja.WartoscBrutto.ToString("C", CultInfo) + " ",
                                             pozycja.Towar?.PKWiU ?? ""); // PKWiU
                        rowOriginal.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
                        rowOriginal.Font = new DevExpress.Drawing.DXFont("Tahoma", isCompactStyle ? 8F : 9F, DevExpress.Drawing.DXFontStyle.Regular);
                        tableMain.Rows.Add(rowOriginal);
                    }
                    else
                    {
                        // An item with no original position gets a before-row of zeros. It keeps
                        // only the item's name, Jm and VAT rate, so it reads as added by the
                        // correction.
                        XRTableRow rowOriginal1 = AddMainTableRow(dataRowHeight, index.ToString(), //Lp
                                                pozycja.NazwaPozycji, pozycja.JmZFaktury(),// Nazwa, Jm
                                                "0",// Ilość                                          
                                                0d.ToString("C", CultInfo) + " ", //Cena Netto
                                                0d.ToString("C", CultInfo) + " ", //Cena Brutto
                                                "0",// Rabat
                                                0d.ToString("C", CultInfo) + " ",// Wartość Netto
                                                pozycja.StawkaNazwaZFaktury(),// Stawka VAT
                                                 0d.ToString("C", CultInfo) + " ",//Kwota VAT dla faktury VAT marża
                                                0d.ToString("C", CultInfo) + " ", // Wartość Brutto
                                                "");// PKWiU
                        rowOriginal1.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
                        rowOriginal1.Font = new DevExpress.Drawing.DXFont("Tahoma", isCompactStyle ? 8F : 9F, DevExpress.Drawing.DXFontStyle.Regular);
                        tableMain.Rows.Add(rowOriginal1);
                    }
                    // The label row is empty apart from the name text, so it marks where the
                    // corrected values start.
                    XRTableRow rowNew = AddMainTableRow(dataRowHeight, "", //Lp
                                        "Po korekcie", "",// Nazwa, Jm
                                        "",// Ilość                                         
                                        "", //Cena Netto
                                        "",//Cena Brutto
                                        "",// Rabat
                                        "",// Wartość Netto
                                        "",// Stawka VAT
                                         "",//Kwota VAT dla faktury VAT marża
                                        "",// Wartość Brutto
                                        ""); // PKWiU
                    rowNew.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
                    rowNew.Font = new DevExpress.Drawing.DXFont("Tahoma", isCompactStyle ? 8F : 9F, DevExpress.Drawing.DXFontStyle.Regular);
                    tableMain.Rows.Add(rowNew);
                }

                // In a correction the Lp number sits on the before-row, so the after-row gets an
                // empty Lp.
                string lpValue = "";
                if (dok.TypDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.FKorekta)
                {
                    lpValue = index.ToString();
                }
                Jm = pozycja.JmZFaktury();
                Ilosc = FormatLiczb.Ilosc(pozycja.Ilosc, CultInfo);

                // The last argument is Wartość przed rabatem, worked out as Ilosc × CenaNetto; for
                // example, 3 × 10.00 gives 30.00. It only appears when the config shows that
                // column.
                XRTableRow rowGold = AddMainTableRow(dataRowHeight, lpValue, //Lp
                        pozycja.NazwaPozycji, Jm,// Nazwa, Jm
                        Ilosc,// Ilość                         
                        pozycja.CenaNetto.ToString("C", CenaCultInfo) + " ", //Cena Netto
                        pozycja.CenaBrutto.ToString("C", CenaCultInfo) + " ", //Cena Brutto
                        pozycja.Rabat.ToString(),// Rabat
                        pozycja.WartoscNetto.ToString("C", CultInfo) + " ", // Wartość Netto
                        pozycja.StawkaNazwaZFaktury(), // Stawka VAT
                        pozycja.KwotaVAT.ToString("C", CultInfo) + " ",//Kwota VAT dla faktury VAT marża
                        pozycja.WartoscBrutto.ToString("C", CultInfo) + " ",// Wartość Brutto                        
                         pozycja.Towar?.PKWiU ?? "", // PKWiU
                         ((pozycja.Ilosc * pozycja.CenaNetto)).ToString("C", CultInfo) + " "  // Wartość przed rabatem
                         );

                rowGold.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
                // The last item row gets a bottom border only if no converted row follows. When a
                // converted row follows, that row carries the bottom border.
                if (index == dok.PozycjeDokumentu.Count)
                {
                    if (!dok.CzyPrzeliczycWalute)
                        rowGold.Borders |= DevExpress.XtraPrinting.BorderSide.Bottom;
                }
                rowGold.Font = new DevExpress.Drawing.DXFont("Tahoma", isCompactStyle ? 8F : 9F, DevExpress.Drawing.DXFontStyle.Regular); ;
                tableMain.Rows.Add(rowGold);

                // Jeśli przeliczamy walutę, dodaj wiersz z wartościami w walucie dokumentu
                if (dok.CzyPrzeliczycWalute)
                {
                    // The converted row multiplies each amount by PrzelicznikWaluty and formats it
                    // in the culture found for the document currency. For example, a net value of
                    // 100 at rate 4.30 prints as 430 in that currency. Unit prices use the culture
                    // from KulturaCeny instead.
                    CultureInfo waluta = GetWalutaCulture(dok, CultInfo);
                    CultureInfo culturaCeny = Helpers.FormatLiczb.KulturaCeny(waluta, CzyDokumentZakupowyDlaCen(dok));
                    XRTableRow rowSilver = AddMainTableRow(isCompactStyle ? 14F : 16F, "", //Lp
                        "", "",// Nazwa, Jm
                        "",// Ilość                     
                        (pozycja.CenaNetto * dok.PrzelicznikWaluty).ToString("C", culturaCeny) + " ", //Cena Netto
                        (pozycja.CenaBrutto * dok.PrzelicznikWaluty).ToString("C", culturaCeny) + " ", //Cena Brutto
                        "",// Rabat
                        (pozycja.WartoscNetto * dok.PrzelicznikWaluty).ToString("C", waluta) + " ", // Wartość Netto
                        "",// Stawka VAT
                        (pozycja.KwotaVAT * dok.PrzelicznikWaluty).ToString("C", waluta) + " ",//Kwota VAT dla faktury VAT marża
                        (pozycja.WartoscBrutto * dok.PrzelicznikWaluty).ToString("C", waluta) + " ",// Wartość Brutto                        
                        "", // PKWiU
                        ((pozycja.Ilosc * pozycja.CenaNetto) * dok.PrzelicznikWaluty).ToString("C", waluta) + " "  // Wartość przed rabatem
                        );
                    // With no top border, 8 pt italic text and a lower height, the converted row
                    // reads as part of the item row above it.
                    rowSilver.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
                    rowSilver.Font = new DevExpress.Drawing.DXFont("Tahoma", 8F, DevExpress.Drawing.DXFontStyle.Italic);
                    tableMain.Rows.Add(rowSilver);
                }
                index++;
            }
            // Rows can only be missing when the document has no items. A single empty row with all
            // four borders is added so the table still prints a frame.
            if (tableMain.Rows.Count == 0)
            {
                // Pusty wiersz gdy nie ma pozycji
                var XRTableRow = AddMainTableRow(dataRowHeight, "", "", "", "", "", "", "", "", "", "", "", "", "");
                XRTableRow.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
                XRTableRow.Font = new DevExpress.Drawing.DXFont("Tahoma", isCompactStyle ? 8F : 9F, DevExpress.Drawing.DXFontStyle.Regular);
                tableMain.Rows.Add(XRTableRow);
            }
            // This always holds after the block above. It removes the top border of the first row
            // and makes sure the last row, whatever kind it is, closes the table with a bottom
            // border.
            if (tableMain.Rows.Count > 0)
            {
                tableMain.Rows[0].Borders &= ~DevExpress.XtraPrinting.BorderSide.Top;
                tableMain.Rows[tableMain.Rows.Count - 1].Borders |= DevExpress.XtraPrinting.BorderSide.Bottom;
            }
            // Final position, width, column widths and padding are only applied in this handler
            // when the table prints.
            tableMain.BeforePrint += tableDane_BeforePrint;

            tableMain.AdjustSize();
            tableMain.EndInit();
            return tableMain;
        }

        /// <summary>
        /// Returns every specific culture whose region's ISO currency code matches. The comparison
        /// uses string ==, which is case-sensitive, so "pln" does not match "PLN". The sequence is
        /// evaluated lazily.
        /// </summary>
        private static IEnumerable<CultureInfo> GetCultureInfosByCurrencySymbol(string currencySymbol)
        {
            if (currencySymbol == null)
                throw new ArgumentNullException(nameof(currencySymbol));

            return CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                .Where(x => GetIsoCurrencySymbolSafe(x) == currencySymbol);
        }

        /// <summary>
        /// RegionInfo can throw for some culture names. Any exception becomes null, so such
        /// cultures never match a currency code.
        /// </summary>
        private static string GetIsoCurrencySymbolSafe(CultureInfo culture)
        {
            try
            {
                return new RegionInfo(culture.Name).ISOCurrencySymbol;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The currency code is taken from Waluta.Name, or from SymbolWaluty if that is blank. A
        /// blank or unmatched code returns fallback. When several cultures share a code, such as
        /// EUR, the first one enumerated decides separators and symbol placement.
        /// </summary>
        private CultureInfo GetWalutaCulture(Dokument dok, CultureInfo fallback)
        {
            var waluta = dok.Waluta?.Name;
            if (string.IsNullOrWhiteSpace(waluta))
                waluta = dok.SymbolWaluty;

            if (string.IsNullOrWhiteSpace(waluta))
                return fallback;

            var foundCulture = GetCultureInfosByCurrencySymbol(waluta.Trim()).FirstOrDefault();
            if (foundCulture is null)
                return fallback;

            // A new CultureInfo is built from the found culture's name and passed through
            // ApplyFormatLiczbDruk before it is returned.
            return ApplyFormatLiczbDruk(new CultureInfo(foundCulture.Name));
        }

        /// <summary>
        /// Zabezpiecza szerokości kolumn tabeli podczas drukowania, aby wszystkie tabele miały
        /// spójny i ograniczony rozmiar. Odczytuje styl wydruku, oblicza wierzchołek i szerokość
        /// tabeli, określa szerokość kolumny Jm/Ilosc w zależności od stylu oraz koryguje
        /// paddingi komórek w każdym wierszu, aby zapobiec ich wydłużaniu ponad dostępne miejsce
        /// na stronie. Dzięki temu niezależnie od liczby kolumn układ wydruku pozostaje
        /// przewidywalny i nie wychodzi poza obszar strony.
        /// </summary>
        private void tableDane_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The cast assumes the handler is only attached to XRTable controls, as
            // CreateMainTable does.
            XRTable tableMain = (XRTable)sender;
            int styleNumber = GetStyleNumber();
            bool isCompactStyle = styleNumber >= 1 && styleNumber <= 7;

            var bounds = GetTableBoundsByStyle();
            // The table is placed at the style's left bound with y = 0, and its width spans the
            // style's left-to-right bounds.
            tableMain.LocationF = new PointFloat(bounds.left, 0);
            tableMain.WidthF = bounds.right - bounds.left;

            // DaneBottom is recorded right after the table is placed, before the row widths and
            // padding below are adjusted.
            DaneBottom = tableMain.BottomF;

            foreach (XRTableRow row in tableMain)
            {
                // Column widths are fixed before padding is set, row by row.
                EnforceJmWidthInRow(row);

                foreach (XRTableCell cell in row)
                {
                    // Padding is set on every cell here and replaces any padding set when the rows
                    // were built: 2/2/1/1 in compact styles, otherwise 5 on all sides, at 96 dpi.
                    var padding = isCompactStyle
                    ? new DevExpress.XtraPrinting.PaddingInfo(2f, 2f, 1f, 1f, 96f)
                    : new DevExpress.XtraPrinting.PaddingInfo(5f, 5f, 5f, 5f, 96f);
                    cell.Padding = padding;
                }
            }
        }

        /// <summary>
        /// Sets the Jm cell to the style's width and the Ilość cell to a fixed width. The name cell
        /// absorbs each difference, so the row's total width stays the same.
        /// </summary>
        private void EnforceJmWidthInRow(XRTableRow row)
        {
            if (row == null || row.Cells.Count == 0)
                return;

            XRTableCell jmCell = null;
            XRTableCell iloscCell = null;
            XRTableCell nameCell = null;
            foreach (XRTableCell cell in row.Cells)
            {
                // Tags go through CanonicalizeColumnTag and are compared with "jm" and "ilosc".
                // Any tag containing "nazwa" marks the name cell. A missing tag counts as an empty
                // string.
                string tag = CanonicalizeColumnTag(cell.Tag?.ToString() ?? string.Empty);
                if (tag == "jm")
                    jmCell = cell;
                else if (tag == "ilosc")
                    iloscCell = cell;
                else if (tag.Contains("nazwatowarulub") || tag.Contains("nazwa"))
                    nameCell = cell;
            }

            // If no tag marks the name cell, the second cell is used, which is where
            // AddMainTableRow puts the name.
            if (nameCell == null && row.Cells.Count > 1)
                nameCell = row.Cells[1];

            // Without a Jm cell nothing is changed, and that includes Ilość. Tables built without
            // the Jm column keep their own Ilość width.
            if (jmCell == null || nameCell == null)
                return;

            float baseJmWidth = GetJmWidthTwipsByStyle();
            float targetJmWidth = NormalizeX(baseJmWidth);
            float deltaJm = targetJmWidth - jmCell.WidthF;
            // Changes under 0.1 are ignored, so tiny float differences are left alone. For
            // example, with a target of 40 and a current width of 55, delta is -15: Jm becomes 40
            // and the name cell grows by 15. The name cell never shrinks below 1.
            if (Math.Abs(deltaJm) >= 0.1f)
            {
                jmCell.WidthF = targetJmWidth;
                nameCell.WidthF = Math.Max(1f, nameCell.WidthF - deltaJm);
            }

            // Ilosc ma stałą szerokość
            if (iloscCell != null)
            {
                // Ilość always targets 620 passed through NormalizeX, whatever the style, and the
                // name cell takes up the difference the same way.
                float targetIloscWidth = NormalizeX(620f);
                float deltaIlosc = targetIloscWidth - iloscCell.WidthF;
                if (Math.Abs(deltaIlosc) >= 0.1f)
                {
                    iloscCell.WidthF = targetIloscWidth;
                    nameCell.WidthF = Math.Max(1f, nameCell.WidthF - deltaIlosc);
                }
            }
        }

        /// <summary>
        /// Wiersz "Razem"
        /// </summary>
        private XRTableRow AddRazemRow(string name, decimal wartNetto, string VAT, decimal kwotaVAT, decimal wartBrutto, CultureInfo CultInfo, bool przeliczanieWalut)
        {
            // Builds a totals row. A label cell tagged with the main price column's tag comes
            // first, then an empty Wartość przed rabatem cell when that column is shown, then the
            // net, VAT and VAT amount cells as the same config and VAT mode allow, and finally the
            // gross value.
            XRTableRow row = new XRTableRow();

            // Money cells get 5-unit padding on all sides. The label cell gets only 10 on the
            // right and no border.
            var razemLeftPadding = new DevExpress.XtraPrinting.PaddingInfo(5f, 5f, 5f, 5f, 96f);

            var nameCell = new XRTableCell();
            nameCell.Text = name;
            nameCell.Font = new DevExpress.Drawing.DXFont("Tahoma", 9f, DevExpress.Drawing.DXFontStyle.Bold | DevExpress.Drawing.DXFontStyle.Italic);
            nameCell.Borders = DevExpress.XtraPrinting.BorderSide.None;
            var nameCellPadding = new DevExpress.XtraPrinting.PaddingInfo(0f, 10f, 0f, 0f, 96f);
            nameCell.Padding = nameCellPadding;
            nameCell.Tag = GetMainPriceTag();
            row.Cells.Add(nameCell);

            // Kolumna Wartość przed rabatem
            var kolumny = FakturaData.DokumentTypy.GetKolumnyPozycjiConfig(dok.TypDokumentu.TypyDokumentowEnum);
            if (kolumny.ShowWartoscPrzedRabatem && !IsTabelaBezVat())
            {
                var wartosc_przed_rabatem = new XRTableCell();
                wartosc_przed_rabatem.Tag = "Wartość przed rabatem";
                wartosc_przed_rabatem.Text = "";
                wartosc_przed_rabatem.Borders = DevExpress.XtraPrinting.BorderSide.None;
                row.Cells.Add(wartosc_przed_rabatem);
            }

            if (!IsTabelaBezVat())
            {
                // Wartość Netto
                var cell_wartNet = new XRTableCell();
                cell_wartNet.Tag = "Wartość Netto";
                cell_wartNet.Text = wartNetto.ToString("C", CultInfo) + " ";
                cell_wartNet.Padding = razemLeftPadding;
                cell_wartNet.WordWrap = false;
                row.Cells.Add(cell_wartNet);

                // VAT %
                var vatCell = new XRTableCell();
                vatCell.Tag = "VAT";
                vatCell.Text = VAT;
                vatCell.Borders = DevExpress.XtraPrinting.BorderSide.None;
                vatCell.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
                vatCell.WordWrap = false;
                row.Cells.Add(vatCell);

                // kwota VAT

                if (kolumny.ShowKwotaVat)
                {
                    var cell_kwVat = new XRTableCell();
                    cell_kwVat.Tag = "Kwota VAT";
                    cell_kwVat.Text = kwotaVAT.ToString("C", CultInfo) + " ";
                    cell_kwVat.Padding = razemLeftPadding;
                    cell_kwVat.WordWrap = false;
                    row.Cells.Add(cell_kwVat);
                }
            }

            // Wartość Brutto
            var cell3 = new XRTableCell();
            cell3.Tag = "Wartość Brutto";
            cell3.Text = wartBrutto.ToString("C", CultInfo) + " ";
            if (IsRachunekLike() || IsPodatnikZwolniony()) cell3.Tag = "Wartość";
            cell3.Padding = razemLeftPadding;
            cell3.WordWrap = false;
            // Parameters[0] must hold a boxed short, or the unboxing cast throws
            // InvalidCastException. The style number used is that value plus one.
            var StylOrg = StylWydrukuFactory.Get((short)Parameters[0].Value + 1);
            cell3.BackColor = StylOrg.NaglowekTabeliBackColor;
            cell3.BorderWidth = StylOrg.TableBorderWidth;
            cell3.Font = new DevExpress.Drawing.DXFont("Tahoma", 9f, DevExpress.Drawing.DXFontStyle.Bold);
            // For currency-converted totals the gross cell uses a smaller bold italic font instead
            // of plain bold 9 pt.
            if (przeliczanieWalut)
                cell3.Font = new DevExpress.Drawing.DXFont("Tahoma", 8f, DevExpress.Drawing.DXFontStyle.Bold | DevExpress.Drawing.DXFontStyle.Italic);
            row.Cells.Add(cell3);

            return row;
        }
    }
}
