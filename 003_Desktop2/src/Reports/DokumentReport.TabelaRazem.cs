/*
 * Builds the totals table printed under the document's line items and places it at print time.
 * CreateRazemTable sums net, gross and VAT over every position into a first row. It adds a
 * converted-currency row when CzyPrzeliczycWalute is set, then one row per distinct VAT rate name,
 * each followed by its own converted row in that case. Just before printing,
 * tableRazem_BeforePrint lines the table up under the price-to-gross columns of the detail table
 * and sizes each cell through GetMainColumnWidthForRazemCell. It also records the table's top and
 * bottom in RazemTop and RazemBottom.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using FakturaData;

namespace Desktop2.Reports
{
    public partial class DokumentReport : DevExpress.XtraReports.UI.XtraReport
    {
        private DevExpress.XtraReports.UI.XRTable CreateRazemTable()
        {
            DevExpress.XtraReports.UI.XRTable razemTable = new DevExpress.XtraReports.UI.XRTable();
			PaddingInfo paddingInfo = new PaddingInfo(5, 5, 5, 5, 96);
			decimal nettoRazem = 0.0m, bruttoRazem = 0.0m, vatRazem = 0.0m;

            foreach (PozycjaDokumentu poz in dok.PozycjeDokumentu)
            {
                nettoRazem += poz.WartoscNetto;
                bruttoRazem += poz.WartoscBrutto;
                vatRazem += poz.KwotaVAT;
            }
            int styleNumber = GetStyleNumber();
            // Styles 1 to 7 get 20-unit rows; every other style number gets 25.
            float razemRowHeight = styleNumber >= 1 && styleNumber <= 7 ? 20.0f : 25.0f;

            string razemLabel = GetLocalizedString("Razem:");
			if (this.dok.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FKorekta)
			{
				razemLabel = GetLocalizedString("Razem po korekcie:");
			}

			razemTable.BeginInit();
			razemTable.Name = "RazemTable";

			var Style = StylWydrukuFactory.Get(styleNumber);
            razemTable.BorderWidth = Style.TableBorderWidth;

            paddingInfo = new PaddingInfo(0, 10, 0, 0, 96);

			XRTableRow newRow1 = new XRTableRow();
			newRow1.HeightF = razemRowHeight;
			newRow1 = AddRazemRow(razemLabel, nettoRazem, "", vatRazem, bruttoRazem, CultInfo, false);
			// The bottom edge is left open so the converted row or the first rate row below
			// continues the same box.
			newRow1.Borders = BorderSide.Left | BorderSide.Top | BorderSide.Right;


            razemTable.Rows.Add(newRow1);

			CultureInfo culture = new CultureInfo("pl-PL");

			if (dok.CzyPrzeliczycWalute)
			{
				XRTableRow newRow = new XRTableRow();
				
                // The converted rows format amounts with the culture returned for the document's
                // currency, starting from pl-PL, while the original rows keep CultInfo.
                culture = GetWalutaCulture(dok, culture);

				newRow = AddRazemRow("", nettoRazem * dok.PrzelicznikWaluty, "", vatRazem * dok.PrzelicznikWaluty, bruttoRazem * dok.PrzelicznikWaluty, culture, true);
                newRow.Font = new System.Drawing.Font("Tahoma", 8, FontStyle.Italic);
				newRow.Borders = BorderSide.Bottom | BorderSide.Right | BorderSide.Left;

				razemTable.Rows.Add(newRow);
			}
			
            if(true)
            {
				var uniqueStawkaNazwy = new List<string>();

				// Collects non-empty rate names without duplicates in first-seen order, so
				// positions rated 23, 8 and 23 produce two rate rows.
				foreach (PozycjaDokumentu poz in dok.PozycjeDokumentu)
				{
					string stawkaNazwa = poz.StawkaNazwaZFaktury();
					if (!string.IsNullOrEmpty(stawkaNazwa) && !uniqueStawkaNazwy.Contains(stawkaNazwa))
					{
						uniqueStawkaNazwy.Add(stawkaNazwa);
					}
				}

				int tableCount = uniqueStawkaNazwy.Count();
				for (int i = 0; i < tableCount; i++)
				{
					XRTableRow newRowVAT = new XRTableRow();
                    newRowVAT.HeightF = razemRowHeight;
                    string stawkaLabel = "";

					if (i == 0)
					{
						stawkaLabel = GetLocalizedString("W tym:");
					}

					decimal nettoVAT = GetWartoscNettoForStawka(uniqueStawkaNazwy[i]);
					// VAT is recomputed from the rate's value rather than summed from the
					// positions' KwotaVAT: net 100 at rate 23 gives 23 VAT and 123 gross.
					decimal kwotaVAT = (nettoVAT * Convert.ToDecimal(GetWartoscStawkiZFaktury(uniqueStawkaNazwy[i]))) / 100;
					decimal bruttoVAT = nettoVAT + kwotaVAT;

					newRowVAT = AddRazemRow(stawkaLabel, nettoVAT, uniqueStawkaNazwy[i], kwotaVAT, bruttoVAT, CultInfo, false);
					newRowVAT.Borders = BorderSide.Left | BorderSide.Top | BorderSide.Right;
					// Only the last rate row closes its box, and only when no converted row
					// follows it.
					if (i == tableCount - 1 && !dok.CzyPrzeliczycWalute)
					{
						newRowVAT.Borders = BorderSide.All;
					}

					razemTable.Rows.Add(newRowVAT);

					if (dok.CzyPrzeliczycWalute)
					{
						XRTableRow newRowVATPrzeliczona = new XRTableRow();

						newRowVATPrzeliczona = AddRazemRow("", nettoVAT * dok.PrzelicznikWaluty, "", kwotaVAT * dok.PrzelicznikWaluty, bruttoVAT * dok.PrzelicznikWaluty, culture, true);
						newRowVATPrzeliczona.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
						newRowVATPrzeliczona.Font = new System.Drawing.Font("Tahoma", 8, FontStyle.Italic);

						razemTable.Rows.Add(newRowVATPrzeliczona);
					}

				}
			}

			if (razemTable.Rows.Count > 0)
            {
				// Closes the table whichever row type ended up last, including when there are no
				// rate rows.
				razemTable.Rows[razemTable.Rows.Count - 1].Borders |= BorderSide.Bottom;
			}

			razemTable.BeforePrint += tableRazem_BeforePrint;
			razemTable.EndInit();
            return razemTable;
        }

		private void tableRazem_BeforePrint(object sender, CancelEventArgs e)
		{
			XRTable myTable = (XRTable)sender;

			float UstawLeftF = 0f;

			// The horizontal offset comes from the first control in TabelaDetail only when that
			// control is an XRTable; otherwise it stays 0.
			if (TabelaDetail.Controls.Count > 0)
			{
				var odpowiednikTabeliDetail = TabelaDetail.Controls[0] as XRTable;
				if (odpowiednikTabeliDetail != null)
				{
					UstawLeftF = odpowiednikTabeliDetail.LeftF;
				}
			}

			myTable.LeftF = UstawLeftF + CenaNettoColumn.LeftF;
			// The width spans from the left edge of the net price column to the right edge of the
			// gross value column.
			myTable.WidthF = WartBruttoColumn.RightF - CenaNettoColumn.LeftF;

			myTable.TopF = GetSummaryTopOffsetByStyle();

			// These are read after TopF is set, so they reflect the final vertical position.
			RazemBottom = myTable.BottomF;
            RazemTop = myTable.TopF;

			foreach (XRTableRow row in myTable)
			{
				foreach (XRTableCell cell in row)
				{
					var mainColumnWidth = GetMainColumnWidthForRazemCell(cell.Tag?.ToString());
					if (mainColumnWidth > 0)
					{
						cell.WidthF = mainColumnWidth;
					}

					// Every cell except the VAT rate column is right-aligned.
					if (CanonicalizeColumnTag(cell.Tag?.ToString() ?? string.Empty) != CanonicalizeColumnTag("VAT"))
					{
						cell.TextAlignment = TextAlignment.MiddleRight;
					}
				}
			}


		}

		/// <summary>
		/// Compares canonicalized tags so that spelling variants match, and returns the width of
		/// the corresponding main column. Empty or unknown tags return 0, which makes the caller
		/// keep the cell's own width.
		/// </summary>
		private float GetMainColumnWidthForRazemCell(string cellTag)
		{
			var canonicalTag = CanonicalizeColumnTag(cellTag ?? string.Empty);
			if (canonicalTag.Length == 0)
			{
				return 0f;
			}

			if (canonicalTag == CanonicalizeColumnTag(GetMainPriceTag()))
			{
				return CenaNettoColumn.WidthF;
			}

			if (canonicalTag == CanonicalizeColumnTag(GetMainGrossTag()))
			{
				return WartBruttoColumn.WidthF;
			}

			if (canonicalTag == CanonicalizeColumnTag("Wartość Netto"))
			{
				return WartNettoColumn.WidthF;
			}

			if (canonicalTag == CanonicalizeColumnTag("VAT"))
			{
				return VATColumn.WidthF;
			}

			if (canonicalTag == CanonicalizeColumnTag("Kwota VAT"))
			{
				return kwotaVATColumn.WidthF;
			}

			if (canonicalTag == CanonicalizeColumnTag("Wartość przed rabatem"))
			{
				return WartPrzedRabatemColumn.WidthF;
			}

			return 0f;
		}


    }
}
