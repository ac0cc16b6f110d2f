/*
 * Builds a stock-taking sheet in code in one of two ways, both laid out by Uklad. It is bound
 * either to a price-list object whose Entities collection supplies name, symbol, quantity and
 * values, or to a list of preformatted SpisZNaturyWiersz rows. Uklad adds a title, a date and
 * responsible-person line, an optional column header repeated on each page, one bordered row per
 * record, and a signatures line.
 */
using System.Collections.Generic;
using System.Drawing;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Drawing;
using DevExpress.Drawing.Printing;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace Desktop2.Reports
{
    /// <summary>
    /// Arkusz spisu z natury. Bez argumentów: stany towarów z listy cennika
    /// (TowarCollectionViewModel.Entities: ilość, cena netto A, wartość netto stanu). Z wierszami:
    /// arkusz przygotowany przez cennik — pusty (numery wierszy), pusty z nazwami kolumn albo
    /// wypełniony, z ceną netto lub brutto.
    /// </summary>
    public class SpisZNaturyReport : XtraReport
    {
        /// <summary>Wiersz arkusza; wszystkie wartości już sformatowane.</summary>
        public class SpisZNaturyWiersz
        {
            /// <summary>
            /// Strings are printed exactly as given; the report applies no formatting to these
            /// cells.
            /// </summary>
            public string Lp { get; set; }
            public string Nazwa { get; set; }
            public string Symbol { get; set; }
            public string Ilosc { get; set; }
            public string Cena { get; set; }
            public string Wartosc { get; set; }
        }

        /// <summary>
        /// The widths add up to 780, the table width, so each weight equals the column width in
        /// report units.
        /// </summary>
        private static readonly float[] Szerokosci = { 50, 330, 120, 90, 90, 100 };

        /// <summary>Stany magazynowe towarów cennika (źródło danych: TowarCollectionViewModel).</summary>
        public SpisZNaturyReport()
        {
            // The Lp cell is bound to nothing and stays empty in this mode.
            Uklad("SPIS Z NATURY — STANY MAGAZYNOWE", true,
                new[] { "Lp", "Nazwa", "Symbol", "Ilość", "Cena netto", "Wartość netto" },
                new[] { "", "[Entities.Name]", "[Entities.Symbol]", "[Entities.IloscTowaru]", "[Entities.CenaNettoA!0.00]", "[Entities.WartoscNettoStanu!0.00]" });
            // The source object is supplied later. DataMember makes the detail band repeat once
            // per item of Entities.
            DataSource = new ObjectDataSource { Name = "objectDataSource1" };
            DataMember = "Entities";
        }

        public SpisZNaturyReport(SpisZNaturyTryb tryb, List<SpisZNaturyWiersz> wiersze, bool cenyNetto)
        {
            // Arkusz całkowicie pusty nie ma nagłówków kolumn.
            Uklad("ARKUSZ SPISU Z NATURY", tryb != SpisZNaturyTryb.PustyArkusz,
                new[] { "Lp", "Nazwa towaru", "Symbol", "Ilość", cenyNetto ? "Cena netto" : "Cena brutto", "Wartość" },
                new[] { "[Lp]", "[Nazwa]", "[Symbol]", "[Ilosc]", "[Cena]", "[Wartosc]" });
            // The list itself is the data source, so each element is one detail row. The
            // netto/brutto choice only changes the header caption, because the prices arrive
            // already formatted.
            DataSource = wiersze;
        }

        private void Uklad(string tytul, bool naglowkiKolumn, string[] naglowki, string[] pola)
        {
            PaperKind = DXPaperKind.A4;
            Margins = new DevExpress.Drawing.DXMargins(50, 50, 50, 50);

            var naglowek = new ReportHeaderBand { HeightF = 100F };
            // A page header repeats the captions on every page. With no captions it gets zero
            // height and stays empty.
            var naglowekStrony = new PageHeaderBand { HeightF = naglowkiKolumn ? 25F : 0F };
            var detal = new DetailBand { HeightF = 25F };
            var stopka = new ReportFooterBand { HeightF = 80F };
            Bands.AddRange(new Band[] { naglowek, naglowekStrony, detal, stopka });

            naglowek.Controls.Add(new XRLabel { Text = tytul, Font = new DXFont("Arial", 14, FontStyle.Bold), LocationFloat = new PointFloat(0, 0), SizeF = new SizeF(780, 35) });
            naglowek.Controls.Add(new XRLabel { Text = "Data spisu: ....................   Osoba odpowiedzialna: ....................", Font = new DXFont("Arial", 9), LocationFloat = new PointFloat(0, 50), SizeF = new SizeF(780, 25) });
            if (naglowkiKolumn)
                naglowekStrony.Controls.Add(Tabela(naglowki, true));
            // The detail table uses the bracketed field expressions as cell texts, producing one
            // row per record.
            detal.Controls.Add(Tabela(pola, false));
            stopka.Controls.Add(new XRLabel { Text = "Podpisy członków komisji: ....................   ....................", Font = new DXFont("Arial", 9), LocationFloat = new PointFloat(0, 40), SizeF = new SizeF(780, 25) });
        }

        /// <summary>
        /// Creates a table at the band origin, 780 wide. It takes at most six texts, one per
        /// Szerokosci entry.
        /// </summary>
        private static XRTable Tabela(string[] teksty, bool pogrubiona)
        {
            var tabela = new XRTable
            {
                SizeF = new SizeF(780, 25),
                Font = new DXFont("Arial", 8, pogrubiona ? FontStyle.Bold : FontStyle.Regular),
                Borders = BorderSide.All
            };
            var wiersz = new XRTableRow();
            for (int i = 0; i < teksty.Length; i++)
                wiersz.Cells.Add(new XRTableCell { Text = teksty[i], Weight = Szerokosci[i] });
            tabela.Rows.Add(wiersz);
            return tabela;
        }
    }
}
