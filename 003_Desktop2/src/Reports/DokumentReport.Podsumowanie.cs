/*
 * Builds the summary panel that sits under a document's item table on the printout. It shows the
 * total to pay or refund, the amount in words, and the paid and remaining amounts. Depending on
 * settings and document type it can also add the total discount, a correction difference table,
 * the customer's running balance, an order's due date, or a promotion-fund statement. Labels are
 * stacked top to bottom, each placed at the previous one's BottomF, and a running `bottom` value
 * sets the panel height. At print time a BeforePrint handler strips child borders and narrows the
 * panel so it does not reach the net price column.
 */
using System;
using System.Linq;
using System.Drawing;
using System.ComponentModel;
using DevExpress.XtraReports.UI;
using FakturaData;
using DevExpress.XtraPrinting;
using Desktop2.Helpers;
using Desktop2.ViewModels;

namespace Desktop2.Reports
{
    public partial class DokumentReport : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Reads dok, CultInfo, RazemTop and isRabatColumn from the rest of the class. It calls
        /// CreatePodsumowanieKorektyTable only for corrections, and it attaches Slownie_BeforePrint
        /// before returning the panel.
        /// </summary>
        private XRPanel CreatePodsumowanieSlownie()
        {
            // Tracks the lowest control placed so far. Each optional section starts from it and
            // then moves it down, and the panel height is taken from it at the end.
            float bottom = 0;
            XRPanel panelPodsumowania = Desktop2.Helpers.Printing.CreatePanel("Podsumowanie", false, RazemTop, this);
            panelPodsumowania.LeftF = GetTableBoundsByStyle().left;

            // wartoscSrtonyOryg stays zero except on corrections. wartoscBruttoDoTabeli is the
            // gross value before each item's discount.
            decimal wartoscBrutto = 0, wartoscSrtonyOryg = 0, wartoscBruttoDoTabeli = 0;

            foreach (PozycjaDokumentu pos in dok.PozycjeDokumentu)
            {
                wartoscBrutto += pos.WartoscBrutto;

                if (dok.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FKorekta && pos.OryginalnaPozycja != null)
                {
                    wartoscSrtonyOryg += pos.OryginalnaPozycja.WartoscBrutto;
                }
                if (pos.Rabat != 100)
                {
                    // Undoes a percentage discount to get the pre-discount gross. For example,
                    // gross 90 with Rabat 10 gives 100 * 90 / 90 = 100. A 100% discount would
                    // divide by zero, so that case falls back to quantity times unit gross price.
                    wartoscBruttoDoTabeli += (100 * pos.WartoscBrutto) / (100 - pos.Rabat);
                }
                else
                {
                    wartoscBruttoDoTabeli += pos.Ilosc * pos.CenaBrutto;
                }
            }

            string lText = GetLocalizedString("Razem do zapłaty:") + " " + wartoscBrutto.ToString("C", CultInfo);

            // A correction prints only the difference from the original items. If the original
            // gross was 500 and the corrected gross is 400, the label reads refund 100. If the
            // corrected gross is 600, it reads pay 100.
            if (dok.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FKorekta)
            {
                if (wartoscBrutto < wartoscSrtonyOryg)
                {
                    lText = GetLocalizedString("Razem do zwrotu:") + " " + Math.Abs(wartoscBrutto - wartoscSrtonyOryg).ToString("C", CultInfo);
                }
                else
                {
                    lText = GetLocalizedString("Razem do zapłaty:") + " " + Math.Abs(wartoscSrtonyOryg - wartoscBrutto).ToString("C", CultInfo);
                }
            }

            XRLabel lRazem = Desktop2.Helpers.Printing.CreateLabel(this, panelPodsumowania.Controls, lText, Desktop2.Helpers.Printing.LabelPosition.Left, FontyWydruku.DoZaplaty, "RazemDoZaplaty");

            // Only when colour printing is enabled: a correction refund turns green, and any other
            // document with a nonzero remaining amount turns red. A correction that raises the
            // amount can also turn red through the Pozostalo check.
            if (Desktop2.Properties.Settings.Default.DrukSaldoKolor)
            {
                if (dok.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FKorekta && wartoscBrutto < wartoscSrtonyOryg)
                {
                    lRazem.ForeColor = Color.Green;
                }
                else if (dok.Pozostalo != 0)
                {
                    lRazem.ForeColor = Color.Red;
                }
            }

            lText = GetLocalizedString("Słownie złotych:") + " ";
            XRLabel lSlownieTXT = Desktop2.Helpers.Printing.CreateLabel(this, panelPodsumowania.Controls, lText, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 10), "SlownieTXT", false, lRazem.BottomF);
            // Spells out the amount printed above, with PLN passed as the currency: wartoscBrutto,
            // or for a correction the difference to pay or refund.
            lText = $"({Calculations.KwotaSlownie(dok.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FKorekta ? Math.Abs(wartoscBrutto - wartoscSrtonyOryg) : wartoscBrutto, "PLN")})";
            XRLabel lSlownie = Desktop2.Helpers.Printing.CreateLabel(this, panelPodsumowania.Controls, lText, Desktop2.Helpers.Printing.LabelPosition.Left, FontyWydruku.Slownie, "KwotaSlownie", false, lSlownieTXT.BottomF);

            lText = GetLocalizedString("Zapłacono:") + " " + dok.Zaplacono.ToString("C", CultInfo);
            // The extra 10 units add a gap between the amount-in-words block and the payment
            // lines.
            XRLabel lCelaKwota = Desktop2.Helpers.Printing.CreateLabel(this, panelPodsumowania.Controls, lText, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 11), "Zaplacono", false, lSlownie.BottomF + 10);

            lText = GetLocalizedString("Pozostaje:") + " " + dok.Pozostalo.ToString("C", CultInfo);
            XRLabel lSplata = Desktop2.Helpers.Printing.CreateLabel(this, panelPodsumowania.Controls, lText, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 11), "Pozostaje", false, lCelaKwota.BottomF);

            bottom = lSplata.BottomF;

            // The discount total is pre-discount gross minus actual gross. With the 100 and 90
            // above it prints 10.
            if (isRabatColumn && dok.DrukujKwoteRabatu)
            {
                lText = GetLocalizedString("Łącznie udzielono rabatu") + " " + ((wartoscBruttoDoTabeli) - wartoscBrutto).ToString("C", CultInfo);
                XRLabel rabat = Desktop2.Helpers.Printing.CreateLabel(this, panelPodsumowania.Controls, lText, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 10), "rabat", false, lSplata.BottomF);
                bottom = rabat.BottomF;
            }

            if (dok.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FKorekta && Desktop2.Properties.Settings.Default.DrukPodsumowanieKorekty)
            {
                // The heading starts 10 units below whatever was placed last, which may be the
                // discount line.
                XRLabel lKorekta = Desktop2.Helpers.Printing.CreateLabel(this, panelPodsumowania.Controls, GetLocalizedString("Podsumowanie korekty:"), Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 10), "podKorekty", false, bottom + 10);
                XRLabel lKorektaOpis = Desktop2.Helpers.Printing.CreateLabel(this, panelPodsumowania.Controls, GetLocalizedString("(różnica między korektą a dokumentem korygowanym - do zwrotu)"), Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 10), "podKorekty2", false, lKorekta.BottomF);


                XRTable tPodsumowanieKorekty = CreatePodsumowanieKorektyTable();
                // The table's top is set before its BottomF is read, so `bottom` reflects the
                // table's final position in the panel.
                tPodsumowanieKorekty.TopF = lKorektaOpis.BottomF;

                bottom = tPodsumowanieKorekty.BottomF;
                AddControlToCollection(tPodsumowanieKorekty, panelPodsumowania.Controls);
            }
            // The balance section needs the colour setting, a sales invoice, and a counterparty.
            // Without a counterparty there is nothing to sum, so the section is skipped.
            if (Desktop2.Properties.Settings.Default.DrukZaleglosci && dok.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz)
            {
                if (dok.KotrahentID != null)
                {
                    decimal bylaZaplata = 0;
                    try
                    {
                        using (FakturaDBContext db = new FakturaDBContext())
                        {
                            // Sums the unpaid remainder of this counterparty's other sales
                            // invoices and corrections that are in the same currency and issued no
                            // later than this document. The cast to decimal? makes an empty set
                            // sum to null, which then becomes 0.
                            bylaZaplata = db.Dokumenty.Where(d => d.KotrahentID == dok.KotrahentID &&
                                                                     d.DokumentID != dok.DokumentID &&
                                                                     d.Pozostalo > 0 &&
                                                                     d.WalutaID == dok.WalutaID &&
                                                                     d.DataWystawienia <= dok.DataWystawienia &&
                                                                     (d.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz
                                                                     || d.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FKorekta))
                                                           .Sum(d => (decimal?)d.Pozostalo) ?? 0;
                        }
                    }
                    catch
                    {
                    }

                    // Final balance is the earlier unpaid total plus this document's remainder.
                    // For example, 300 owed before plus 200 now gives 500.
                    decimal saldoPo = bylaZaplata + dok.Pozostalo;
                    Font fontRozlMono = new Font("Tahoma", 10);

                    XRLabel lRozlTytul = Desktop2.Helpers.Printing.CreateLabel(this, panelPodsumowania.Controls, GetLocalizedString("Aktualny stan rozliczeń:"), Desktop2.Helpers.Printing.LabelPosition.Left, new Font("Tahoma", 10, FontStyle.Bold), "RozlTytul", false, bottom + 10);
                    XRLabel lRozlPoprzednie = Desktop2.Helpers.Printing.CreateLabel(this, panelPodsumowania.Controls, GetLocalizedString("Saldo poprzednie:") + " " + bylaZaplata.ToString("C", CultInfo), Desktop2.Helpers.Printing.LabelPosition.Left, fontRozlMono, "RozlPoprzednie", false, lRozlTytul.BottomF);
                    XRLabel lRozlBiezaca = Desktop2.Helpers.Printing.CreateLabel(this, panelPodsumowania.Controls, GetLocalizedString("Bieżąca faktura:") + " " + dok.Pozostalo.ToString("C", CultInfo), Desktop2.Helpers.Printing.LabelPosition.Left, fontRozlMono, "RozlBiezaca", false, lRozlPoprzednie.BottomF);
                    XRLabel lRozlKoncowe = Desktop2.Helpers.Printing.CreateLabel(this, panelPodsumowania.Controls, GetLocalizedString("Saldo końcowe:") + " " + saldoPo.ToString("C", CultInfo), Desktop2.Helpers.Printing.LabelPosition.Left, new Font("Tahoma", 10, FontStyle.Bold), "RozlKoncowe", false, lRozlBiezaca.BottomF);
                    // Only a positive final balance is coloured red. Zero or overpaid balances
                    // keep the default colour.
                    if (Desktop2.Properties.Settings.Default.DrukSaldoKolor && saldoPo > 0)
                    {
                        lRozlKoncowe.ForeColor = Color.Red;
                    }
                    bottom = lRozlKoncowe.BottomF;
                }
            }

            if (dok.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.ZamowienieOdKlienta || dok.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.ZamowienieDlaDostawcy)
            {
                if (dok.TerminRealizacji != null)
                {
                    DateTime dataR= (DateTime)dok.TerminRealizacji;
                    // Placed directly at `bottom` with no gap, unlike the other sections.
                    XRLabel lDataRealizacji = Desktop2.Helpers.Printing.CreateLabel(this, panelPodsumowania.Controls, GetLocalizedString("Termin realizacji:")+" "+ dataR.ToShortDateString(), Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 10), "terminrealizacji", false, bottom);
                    bottom = lDataRealizacji.BottomF;

                }
            }

            if (dok.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Fzaliczkowa)
            {
                // The whole promotion-fund block is skipped unless at least one item has a fund
                // assigned.
                if (dok.PozycjeDokumentu.Where(x => x.FunduszPromocji != null).Count() > 0)
                {
                    decimal oplataProm = ObliczFunduszPromocji(dok);

                    string text = "Potrącono na fundusz promocji łącznie: " + oplataProm.ToString("C", CultInfo);
                    XRLabel lOplaPromocyjna = Desktop2.Helpers.Printing.CreateLabel(this, panelPodsumowania.Controls, text, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 11), "Fundusz", false, bottom + 5);
                    bottom = lOplaPromocyjna.BottomF;

                    float labelWidthF = NormalizeX(5800);
                    Font bodyFontF = new Font("Tahoma", 8);

                    // Each following line is placed a few units below `bottom`, and `bottom` is
                    // advanced after every label.
                    XRLabel lFunduszTytul = Desktop2.Helpers.Printing.CreateLabel(this, panelPodsumowania.Controls, GetLocalizedString("OŚWIADCZENIE NABYWCY"), Desktop2.Helpers.Printing.LabelPosition.Left, new Font("Tahoma", 9, FontStyle.Bold), "OswTytul", false, bottom + 8);
                    bottom = lFunduszTytul.BottomF;
                    // Trim removes only outer spaces. If some fields are empty, the inner double
                    // spaces stay.
                    string nabywcaBlockF = (dok.Podatnik.Name + " " + dok.Podatnik.Adress + " " + dok.Podatnik.Code + " " + dok.Podatnik.City).Trim();
                    // Without a counterparty, the seller part of the statement is left blank, and
                    // the NIP part is added only when a NIP is present.
                    string kotrah = dok.Kotrahent != null ? (dok.Kotrahent.Name + " zam. " + dok.Kotrahent.City) : "";
                    string kotrahNip = dok.Kotrahent != null && !string.IsNullOrEmpty(dok.Kotrahent.NIP) ? dok.Kotrahent.NIP : "";
                    string oswText = nabywcaBlockF + " tj. nabywca oświadcza, że zgodnie z Ustawą o Promocji Produktów Rolno-spożywczych z dnia 22 maja 2009 r. (Dz. U. Nr 97 Poz. 799 z 2009 r.) dokonał naliczenia i pobrania od sprzedawcy tj. " + kotrah + (kotrahNip.Length > 0 ? ", NIP: " + kotrahNip : "") + ":";

                    XRLabel lOswTekstF = Desktop2.Helpers.Printing.CreateLabel(this, panelPodsumowania.Controls, oswText, Desktop2.Helpers.Printing.LabelPosition.Left, bodyFontF, "OswTekst", false, bottom + 2);
                    lOswTekstF.Multiline = true;
                    lOswTekstF.WordWrap = true;
                    lOswTekstF.WidthF = labelWidthF;
                    // Wrapped labels get their height from the measured text at the fixed width.
                    // Without this, `bottom` would not account for extra lines, and the next label
                    // would overlap.
                    lOswTekstF.HeightF = MeasureWrappedTextHeight(oswText, bodyFontF, labelWidthF);
                    bottom = lOswTekstF.BottomF;

                    // Counts only items with a fund, giving each statement line a unique control
                    // name such as OswPozycja0 and OswPozycja1.
                    int pozIdxF = 0;
                    foreach (PozycjaDokumentu pozF in dok.PozycjeDokumentu)
                    {
                        if (pozF.FunduszPromocji != null)
                        {
                            // The fund amount is the item's net value times the fund's Wartosc,
                            // rounded to 2 places. For example, net 1000.00 times 0.001 gives
                            // 1.00.
                            decimal kwotaPlatnosciF = Math.Round((pozF.WartoscNetto) * Convert.ToDecimal(pozF.FunduszPromocji.Wartosc), 2);

                            string pozText = " - kwoty " + kwotaPlatnosciF.ToString("N2") + " zł tytułem wpłaty na " + pozF.FunduszPromocji.Name + " należnej od kwoty " + pozF.WartoscNetto.ToString("N2") + " zł stanowiącej wartość netto " + pozF.NazwaPozycji;
                            XRLabel lOswPozF = Desktop2.Helpers.Printing.CreateLabel(this, panelPodsumowania.Controls, pozText, Desktop2.Helpers.Printing.LabelPosition.Left, bodyFontF, "OswPozycja" + pozIdxF.ToString(), false, bottom + 2);
                            lOswPozF.Multiline = true;
                            lOswPozF.WordWrap = true;
                            lOswPozF.WidthF = labelWidthF;
                            lOswPozF.HeightF = MeasureWrappedTextHeight(pozText, bodyFontF, labelWidthF);
                            bottom = lOswPozF.BottomF;
                            pozIdxF++;
                        }
                    }
                }
            }
            // Height runs from the first label's top to the lowest control, plus 30 units of
            // padding. For example, top 0 and bottom 180 give 210.
            panelPodsumowania.HeightF = bottom - lRazem.TopF + 30;
            panelPodsumowania.BeforePrint += Slownie_BeforePrint;
            return panelPodsumowania;
        }

        /// <summary>
        /// Runs when the panel is about to print. It stops the panel from growing and removes
        /// borders from all child controls.
        /// </summary>
        private void Slownie_BeforePrint(object? sender, System.ComponentModel.CancelEventArgs e)
        {
            XRPanel p = (XRPanel)sender;
            p.CanGrow = false;
            float maxWidth = 0;
            foreach (XRControl c in p.Controls)
            {
                c.Borders = BorderSide.None;
                // The panel is made as wide as its widest child.
                if (c.WidthF > maxWidth)
                {
                    maxWidth = c.WidthF;
                }
            }

            // That width is capped at the net price column's left edge, so the summary stays left
            // of the priced columns. A widest child of 600 with the column at 450 gives 450.
            if (maxWidth > CenaNettoColumn.LeftF)
            {
                maxWidth = CenaNettoColumn.LeftF;
            }

            p.WidthF = maxWidth;
        }

        /// <summary>
        /// Builds a two-row table: a header row with net, VAT and gross captions, and a row with
        /// the correction differences from GetRoznicaKorekty. Each row is 25 units high and each
        /// cell is left-aligned.
        /// </summary>
        private XRTable CreatePodsumowanieKorektyTable()
        {
            XRTable tableKorekta = new XRTable()
            {
                Borders = BorderSide.None
            };
            // BeginInit and EndInit wrap the building of rows and cells. The table is returned
            // after EndInit, so callers receive it fully built.
            tableKorekta.BeginInit();
            tableKorekta.Name = "PodsumowanieKorekty";


            float vRowHeight = 25;
            XRTableRow totalRow = new XRTableRow();
            totalRow.HeightF = vRowHeight;

            XRTableCell cell0 = new XRTableCell();
            cell0.Text = GetLocalizedString("Wartość netto");
            cell0.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            totalRow.Cells.Add(cell0);

            XRTableCell cell1 = new XRTableCell();
            cell1.Text = GetLocalizedString("Kwota VAT");
            cell1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            totalRow.Cells.Add(cell1);

            XRTableCell cell2 = new XRTableCell();
            cell2.Text = GetLocalizedString("Wartość brutto");
            cell2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            totalRow.Cells.Add(cell2);

            tableKorekta.Rows.Add(totalRow);


            decimal wartoscNettoKorekta = 0, wartoscVatKorekta = 0, wartoscBruttoKorekta = 0;

            // The three totals start at zero and are filled in by reference. Each one is printed
            // as currency in the matching column of the second row.
            GetRoznicaKorekty(ref wartoscNettoKorekta, ref wartoscVatKorekta, ref wartoscBruttoKorekta);

            XRTableRow totalRowKorekta = new XRTableRow();

            totalRowKorekta.HeightF = vRowHeight;

            XRTableCell xrCell0Korekta = new XRTableCell();
            xrCell0Korekta.Text = wartoscNettoKorekta.ToString("C", CultInfo);
            xrCell0Korekta.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            totalRowKorekta.Cells.Add(xrCell0Korekta);

            XRTableCell xrCell1Korekta = new XRTableCell();
            xrCell1Korekta.Text = wartoscVatKorekta.ToString("C", CultInfo);
            xrCell1Korekta.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            totalRowKorekta.Cells.Add(xrCell1Korekta);

            XRTableCell xrCell2Korekta = new XRTableCell();
            xrCell2Korekta.Text = wartoscBruttoKorekta.ToString("C", CultInfo);
            xrCell2Korekta.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            totalRowKorekta.Cells.Add(xrCell2Korekta);

            tableKorekta.Rows.Add(totalRowKorekta);

            tableKorekta.BeforePrint += tableKorekta_BeforePrint;
            tableKorekta.EndInit();
            return tableKorekta;
        }

        private void tableKorekta_BeforePrint(object? sender, System.ComponentModel.CancelEventArgs e)
        {
        }
    }
}
