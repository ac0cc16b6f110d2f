using DevExpress.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using Desktop2.ViewModels;
using FakturaData;
using System.Collections.Generic;
using System.Linq;

namespace Desktop2.Reports
{
    /// <summary>
    /// Drukowana ewidencja VAT: osobno sprzedaż i zakup, wiersz na dokument z kwotami jak w
    /// ewidencji (EwidencjaVATViewModel.ObliczKwotyEwidencji), a pod każdą częścią sumy wg stawek.
    /// </summary>
    public class EwidencjaVATReport : XtraReport
    {
        public EwidencjaVATReport(List<Dokument> dokumenty)
        {
            this.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4;
            this.Landscape = true;
            this.Margins = new DevExpress.Drawing.DXMargins(50, 50, 40, 40);

            DetailBand detail = new DetailBand() { HeightF = 0 };
            ReportHeaderBand header = new ReportHeaderBand() { HeightF = 480f };
            Bands.AddRange(new Band[] { detail, header });

            float pageW = 1060f;
            float y = 0f;

            Podatnik? podatnik = null;
            using (FakturaDBContext c = new FakturaDBContext())
            {
                podatnik = c.Podatnicy.FirstOrDefault();
            }
            if (podatnik != null)
            {
                foreach (string l in new[] { podatnik.Name, "NIP: " + (podatnik.NIP ?? string.Empty) })
                {
                    header.Controls.Add(new XRLabel
                    {
                        Text = l ?? string.Empty,
                        LocationFloat = new DevExpress.Utils.PointFloat(0, y),
                        SizeF = new System.Drawing.SizeF(400, 18)
                    });
                    y += 18;
                }
                y += 10;
            }

            header.Controls.Add(new XRLabel
            {
                Text = "Ewidencja VAT",
                Font = new DXFont("Times New Roman", 16f, DXFontStyle.Bold),
                TextAlignment = TextAlignment.MiddleCenter,
                LocationFloat = new DevExpress.Utils.PointFloat(0, y),
                SizeF = new System.Drawing.SizeF(pageW, 28)
            });
            y += 38;

            var lista = dokumenty ?? new List<Dokument>();
            // Dokumenty zakupu wg typu dokumentu; reszta (także bez typu) to sprzedaż.
            var zakup = lista.Where(d => d.TypDokumentu != null && DokumentTypy.CzyDokumentZakupu(d.TypDokumentu.TypyDokumentowEnum)).ToList();
            var sprzedaz = lista.Except(zakup).ToList();

            y = DodajCzesc(header, "Sprzedaż", sprzedaz, y, pageW);
            y = DodajCzesc(header, "Zakup", zakup, y, pageW);
            header.HeightF = y + 10f;
        }

        private static float DodajCzesc(Band pasmo, string tytul, List<Dokument> dokumenty, float y, float pageW)
        {
            if (dokumenty.Count == 0) return y;

            pasmo.Controls.Add(new XRLabel
            {
                Text = tytul,
                Font = new DXFont("Times New Roman", 12f, DXFontStyle.Bold),
                LocationFloat = new DevExpress.Utils.PointFloat(0, y),
                SizeF = new System.Drawing.SizeF(pageW, 22)
            });
            y += 24;

            XRTable tbl = new XRTable();
            tbl.LocationFloat = new DevExpress.Utils.PointFloat(0, y);
            tbl.SizeF = new System.Drawing.SizeF(pageW, 22 * (dokumenty.Count + 2));
            tbl.Borders = BorderSide.All;
            tbl.Padding = new PaddingInfo(4, 4, 2, 2, 100);
            pasmo.Controls.Add(tbl);

            tbl.BeginInit();
            XRTableRow headerRow = new XRTableRow();
            AddCell(headerRow, "Lp.", 0.5, TextAlignment.MiddleCenter, true);
            AddCell(headerRow, "Numer", 1.4, TextAlignment.MiddleCenter, true);
            AddCell(headerRow, "Data wystawienia", 1.0, TextAlignment.MiddleCenter, true);
            AddCell(headerRow, "Data sprzedaży", 1.0, TextAlignment.MiddleCenter, true);
            AddCell(headerRow, "Kontrahent", 2.2, TextAlignment.MiddleCenter, true);
            AddCell(headerRow, "NIP", 1.1, TextAlignment.MiddleCenter, true);
            AddCell(headerRow, "Netto", 1.0, TextAlignment.MiddleCenter, true);
            AddCell(headerRow, "VAT", 1.0, TextAlignment.MiddleCenter, true);
            AddCell(headerRow, "Brutto", 1.0, TextAlignment.MiddleCenter, true);
            tbl.Rows.Add(headerRow);

            int lp = 1;
            decimal sumaNetto = 0m, sumaVat = 0m, sumaBrutto = 0m;
            var perStawka = new SortedDictionary<string, decimal[]>();
            foreach (Dokument d in dokumenty)
            {
                decimal netto, vat, brutto;
                EwidencjaVATViewModel.ObliczKwotyEwidencji(d, out netto, out vat, out brutto);
                EwidencjaVATViewModel.ObliczKwotyEwidencjiPerStawka(d, perStawka);
                sumaNetto += netto; sumaVat += vat; sumaBrutto += brutto;

                XRTableRow row = new XRTableRow();
                AddCell(row, lp.ToString() + ".", 0.5, TextAlignment.MiddleCenter, false);
                AddCell(row, d.NumerDokumentu ?? string.Empty, 1.4, TextAlignment.MiddleLeft, false);
                AddCell(row, d.DataWystawienia.ToString("dd.MM.yyyy"), 1.0, TextAlignment.MiddleCenter, false);
                AddCell(row, (d.DataZakonczenia ?? d.DataWystawienia).ToString("dd.MM.yyyy"), 1.0, TextAlignment.MiddleCenter, false);
                AddCell(row, d.NazwaNabywcyZFaktury() ?? string.Empty, 2.2, TextAlignment.MiddleLeft, false);
                AddCell(row, d.NIPNabywcyZFaktury() ?? string.Empty, 1.1, TextAlignment.MiddleLeft, false);
                AddCell(row, string.Format("{0:N2}", netto), 1.0, TextAlignment.MiddleRight, false);
                AddCell(row, string.Format("{0:N2}", vat), 1.0, TextAlignment.MiddleRight, false);
                AddCell(row, string.Format("{0:N2}", brutto), 1.0, TextAlignment.MiddleRight, false);
                tbl.Rows.Add(row);
                lp++;
            }

            XRTableRow sumRow = new XRTableRow();
            AddCell(sumRow, "Razem", 7.2, TextAlignment.MiddleRight, true);
            AddCell(sumRow, string.Format("{0:N2}", sumaNetto), 1.0, TextAlignment.MiddleRight, true);
            AddCell(sumRow, string.Format("{0:N2}", sumaVat), 1.0, TextAlignment.MiddleRight, true);
            AddCell(sumRow, string.Format("{0:N2}", sumaBrutto), 1.0, TextAlignment.MiddleRight, true);
            tbl.Rows.Add(sumRow);
            tbl.EndInit();
            y += tbl.SizeF.Height + 10f;

            // Sumy wg stawek VAT.
            XRTable tblStawki = new XRTable();
            tblStawki.LocationFloat = new DevExpress.Utils.PointFloat(0, y);
            tblStawki.SizeF = new System.Drawing.SizeF(pageW / 2, 22 * (perStawka.Count + 1));
            tblStawki.Borders = BorderSide.All;
            tblStawki.Padding = new PaddingInfo(4, 4, 2, 2, 100);
            pasmo.Controls.Add(tblStawki);
            tblStawki.BeginInit();
            XRTableRow stawkiNaglowek = new XRTableRow();
            AddCell(stawkiNaglowek, "Stawka", 1.0, TextAlignment.MiddleCenter, true);
            AddCell(stawkiNaglowek, "Netto", 1.0, TextAlignment.MiddleCenter, true);
            AddCell(stawkiNaglowek, "VAT", 1.0, TextAlignment.MiddleCenter, true);
            AddCell(stawkiNaglowek, "Brutto", 1.0, TextAlignment.MiddleCenter, true);
            tblStawki.Rows.Add(stawkiNaglowek);
            foreach (var s in perStawka)
            {
                XRTableRow row = new XRTableRow();
                AddCell(row, s.Key, 1.0, TextAlignment.MiddleCenter, false);
                AddCell(row, string.Format("{0:N2}", s.Value[0]), 1.0, TextAlignment.MiddleRight, false);
                AddCell(row, string.Format("{0:N2}", s.Value[1]), 1.0, TextAlignment.MiddleRight, false);
                AddCell(row, string.Format("{0:N2}", s.Value[2]), 1.0, TextAlignment.MiddleRight, false);
                tblStawki.Rows.Add(row);
            }
            tblStawki.EndInit();
            return y + tblStawki.SizeF.Height + 16f;
        }

        private static void AddCell(XRTableRow row, string text, double weight, TextAlignment align, bool bold)
        {
            XRTableCell cell = new XRTableCell() { Text = text, Weight = weight, TextAlignment = align };
            if (bold)
                cell.Font = new DXFont(cell.Font, DXFontStyle.Bold);
            row.Cells.Add(cell);
        }
    }
}
