/*
 * Builds an interest note printout entirely in code. A report header holds the issuer, recipient,
 * date and title. A detail report band prints one bordered table row per item of the note's
 * Pozycje collection, between a column header and a totals footer. A report footer holds the bank
 * account and a signature line. Field expressions in the labels are filled from the
 * ObjectDataSource, whose DataSource starts as the NotaOdsetkowa type and must be replaced by a
 * note instance. Just before printing, a handler sums the items' interest and writes the total and
 * its in-words form into the two footer labels kept as fields.
 */
namespace Desktop2.Reports.NotaOdsetkowa
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using DevExpress.Drawing;
    using DevExpress.XtraPrinting;
    using DevExpress.XtraReports.UI;
    using Desktop2.ViewModels;

    /// <summary>
    /// Wydruk noty odsetkowej: wystawca i odbiorca, tabela dokumentów (kwota, termin, data
    /// zapłaty, dni zwłoki, odsetki), razem i słownie, konto do wpłaty. Źródłem danych jest
    /// ObjectDataSource, któremu wywołujący podstawia notę.
    /// </summary>
    public class NotaOdsetkowaReport : XtraReport
    {
        /// <summary>
        /// Shared by the report and by the item band, and it is the only route by which BeforePrint
        /// reaches the note. For the totals to appear, callers must set this object's DataSource
        /// rather than replacing the report's DataSource.
        /// </summary>
        private readonly DevExpress.DataAccess.ObjectBinding.ObjectDataSource zrodlo;
        /// <summary>
        /// Footer labels whose text is replaced in BeforePrint; until then they show only their
        /// captions.
        /// </summary>
        private readonly XRLabel razem;
        private readonly XRLabel slownie;

        public NotaOdsetkowaReport()
        {
            // Holding the type instead of an instance describes the note's fields without carrying
            // data. BeforePrint ignores it until an actual note is assigned.
            zrodlo = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource { Name = "objectDataSource1", DataSource = typeof(FakturaData.NotaOdsetkowa) };
            Margins = new DXMargins(40, 40, 40, 60);
            // Printable width: the two header columns (x 0–360 and 400–740) and every full-width
            // label end at this value.
            float szer = 740f;

            ReportHeaderBand naglowek = new ReportHeaderBand { HeightF = 300f };
            // Issuer block: labels are 23 units tall and stacked 23 apart (0, 23, 46, 69), so the
            // four lines touch without overlapping.
            naglowek.Controls.Add(Etykieta("[Podatnik.Name]", 0, 0, 360, true));
            naglowek.Controls.Add(Etykieta("[Podatnik.Adress]", 0, 23, 360, false));
            naglowek.Controls.Add(Etykieta("[Podatnik.Code] [Podatnik.City]", 0, 46, 360, false));
            naglowek.Controls.Add(Etykieta("NIP: [Podatnik.NIP]", 0, 69, 360, false));
            // The !dd.MM.yyyy suffix formats the issue date as day.month.year inside the
            // expression.
            naglowek.Controls.Add(Etykieta("[Podatnik.City], dnia [DataWystawienia!dd.MM.yyyy]", 0, 110, 360, false));
            naglowek.Controls.Add(Etykieta("Odbiorca:", 400, 110, 340, false));
            naglowek.Controls.Add(Etykieta("[Kotrahent.Name]", 400, 133, 340, true));
            naglowek.Controls.Add(Etykieta("[Kotrahent.Adress]", 400, 156, 340, false));
            naglowek.Controls.Add(Etykieta("[Kotrahent.Code] [Kotrahent.City]", 400, 179, 340, false));
            naglowek.Controls.Add(Etykieta("NIP: [Kotrahent.NIP]", 400, 202, 340, false));
            XRLabel tytul = Etykieta("NOTA ODSETKOWA NR [NumerNotyOdsetkowej]", 0, 245, szer, true);
            tytul.Font = new DXFont("Times New Roman", 16f, DXFontStyle.Bold);
            tytul.TextAlignment = TextAlignment.TopCenter;
            naglowek.Controls.Add(tytul);
            naglowek.Controls.Add(Etykieta("Naliczamy odsetki za zwłokę w zapłacie następujących dokumentów:", 0, 275, szer, false));

            // Iterates the note's Pozycje list. Its own DataSource is the same ObjectDataSource,
            // so DataMember selects the collection within the note.
            DetailReportBand pozycje = new DetailReportBand { DataMember = "Pozycje", DataSource = zrodlo, Name = "DetailReport" };
            GroupHeaderBand glowkaTabeli = new GroupHeaderBand { HeightF = 25f };
            // Column captions and the bound row below come from the same Tabela helper, so header
            // cells line up with data cells.
            glowkaTabeli.Controls.Add(Tabela(szer, "Dokument", "Kwota", "Termin płatności", "Data zapłaty", "Dni zwłoki", "Odsetki"));
            DetailBand wiersz = new DetailBand { HeightF = 25f };
            // The !0.00 suffix keeps two decimals on amounts and interest.
            wiersz.Controls.Add(Tabela(szer, "[DataiNumer]", "[Suma!0.00]", "[TerminPlatnosci!dd.MM.yyyy]", "[DataZaplaty!dd.MM.yyyy]", "[DniZwloki]", "[Odsetki!0.00]"));
            GroupFooterBand stopkaTabeli = new GroupFooterBand { HeightF = 60f };
            razem = Etykieta("Razem odsetki:", 0, 8, szer, true);
            slownie = Etykieta("Słownie:", 0, 31, szer, false);
            stopkaTabeli.Controls.Add(razem);
            stopkaTabeli.Controls.Add(slownie);
            // Each band's kind, not its position in this array, decides where it prints: the group
            // header above the rows, the group footer after them.
            pozycje.Bands.AddRange(new Band[] { wiersz, glowkaTabeli, stopkaTabeli });

            ReportFooterBand stopka = new ReportFooterBand { HeightF = 160f };
            XRLabel konto = Etykieta("Kwotę odsetek prosimy wpłacić na rachunek: [KontoBankowe.NazwaiNumerKonta]", 0, 10, szer, false);
            konto.Multiline = true;
            konto.SizeF = new SizeF(szer, 46f);
            stopka.Controls.Add(konto);
            XRLabel podpis = Etykieta("..............................................\r\n(podpis wystawcy)", 0, 110, 250, false);
            podpis.Multiline = true;
            podpis.TextAlignment = TextAlignment.TopCenter;
            stopka.Controls.Add(podpis);

            // The zero-height DetailBand prints nothing for the single note record. All visible
            // content sits in the header, the item band and the footer.
            Bands.AddRange(new Band[] { new DetailBand { HeightF = 0f }, naglowek, pozycje, stopka });
            ComponentStorage.AddRange(new IComponent[] { zrodlo });
            DataSource = zrodlo;
            BeforePrint += NotaOdsetkowaReport_BeforePrint;
        }

        private void NotaOdsetkowaReport_BeforePrint(object sender, CancelEventArgs e)
        {
            // Runs before the document is laid out. The type pattern fails while DataSource is
            // still the Type object or any other value, and a null Pozycje is skipped; in either
            // case the labels keep their bare captions.
            if (zrodlo.DataSource is FakturaData.NotaOdsetkowa nota && nota.Pozycje != null)
            {
                // Example: items with 12.40 and 3.05 interest give 15.45, printed as "Razem
                // odsetki: 15.45". An empty list gives 0, printed as "0.00".
                decimal suma = nota.Pozycje.Sum(p => p.Odsetki);
                razem.Text = "Razem odsetki: " + suma.ToString("0.00");
                // The same unrounded sum and the currency code PLN are passed to
                // Calculations.KwotaSlownie for the in-words line.
                slownie.Text = "Słownie: " + Calculations.KwotaSlownie(suma, "PLN");
            }
        }

        /// <summary>
        /// Every label shares the 11 pt Times New Roman font, a 23-unit height and 2-unit side
        /// padding; only position, width and bold vary.
        /// </summary>
        private static XRLabel Etykieta(string tekst, float x, float y, float szerokosc, bool pogrubiona)
        {
            return new XRLabel
            {
                Text = tekst,
                Font = new DXFont("Times New Roman", 11f, pogrubiona ? DXFontStyle.Bold : DXFontStyle.Regular),
                LocationFloat = new DevExpress.Utils.PointFloat(x, y),
                SizeF = new SizeF(szerokosc, 23f),
                Padding = new PaddingInfo(2, 2, 0, 0, 100f)
            };
        }

        /// <summary>
        /// Builds a one-row bordered table at the band's top-left. Each text becomes a cell whose
        /// width is proportional to its weight.
        /// </summary>
        private static XRTable Tabela(float szerokosc, params string[] teksty)
        {
            XRTable tabela = new XRTable { Borders = BorderSide.All, LocationFloat = new DevExpress.Utils.PointFloat(0f, 0f), SizeF = new SizeF(szerokosc, 25f) };
            XRTableRow wiersz = new XRTableRow { Weight = 1d };
            // The weights total 9, so at width 740 the document column gets 740·3/9 ≈ 246.7, the
            // 1.2 columns ≈ 98.7, the 1.3 columns ≈ 106.9 and the days column ≈ 82.2. Callers pass
            // at most six texts, one per weight.
            double[] wagi = { 3d, 1.2d, 1.3d, 1.3d, 1d, 1.2d };
            for (int i = 0; i < teksty.Length; i++)
                wiersz.Cells.Add(new XRTableCell { Text = teksty[i], Weight = wagi[i], TextAlignment = i == 0 ? TextAlignment.MiddleLeft : TextAlignment.MiddleRight });
            tabela.Rows.Add(wiersz);
            return tabela;
        }
    }
}
