/*
 * Builds a DevExpress A4 dispatch-book report from a list of KsiazkaNadawczaWiersz rows, each
 * carrying one preformatted string per printed column. The constructor lays everything out in
 * code. The page header holds a sender line, read from the first Podatnik in the database, and a
 * four-row table header. The detail table's cells bind to the row properties by name, and the
 * footer holds one row. All three tables use the same width and take their column widths from the
 * Szerokosci weights, so their vertical borders line up. The data source is assigned only after
 * the bands are built.
 */
using DevExpress.Drawing.Printing;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using FakturaData;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;

namespace Desktop2.Reports;

/// <summary>
/// One printed line of the book. Every value is a ready-made string, so the report does no number
/// formatting and prints the złoty/grosze and kg/g halves exactly as given.
/// </summary>
public class KsiazkaNadawczaWiersz
{
    public string Lp { get; set; }

    public string Adresat { get; set; }

    public string Miejsce { get; set; }

    public string WartoscZl { get; set; }

    public string WartoscGr { get; set; }

    public string MasaKg { get; set; }

    public string MasaG { get; set; }

    public string KwotaZl { get; set; }

    public string KwotaGr { get; set; }

    public string Uwagi { get; set; }

    public string NrNadawczy { get; set; }

    public string OplataZl { get; set; }

    public string OplataGr { get; set; }
}

public class KsiazkaNadawczaReport : XtraReport
{
    // Względne szerokości 13 kolumn.
    private static readonly double[] Szerokosci = new double[]
    {
        72, // 1a Lp
        386, // 1b Adresat
        368, // 2 Miejsce
        123, // 3a wartosc zl
        85, // 3b wartosc gr
        95, // 4a masa kg
        94, // 4b masa g
        123, // 5a kwota pobr. zl
        86, // 5b kwota pobr. gr
        262, // 6 Uwagi
        341, // 7 Nr nadawczy
        124, // 8a oplata zl
        85  // 8b oplata gr
    };

    /// <summary>
    /// Creates a bordered table cell, turning a null text into an empty string. Weight is relative,
    /// so a cell's width is its share of the row's weight total. With the 13 Szerokosci weights
    /// summing to 2244, the 72-weight Lp column gets about 72 / 2244 × 767 ≈ 24.6 units.
    /// </summary>
    private static XRTableCell Komorka(string tekst, double weight, bool bold = false,
        TextAlignment wyrownanie = TextAlignment.MiddleCenter)
    {
        XRTableCell cell = new XRTableCell
        {
            Text = tekst ?? string.Empty,
            Weight = weight,
            TextAlignment = wyrownanie,
            Borders = BorderSide.All
        };
        if(bold)
        {
            // Bold cells keep the 7-point size the tables use, so header text matches the body
            // text size.
            cell.Font = new Font("Arial", 7, FontStyle.Bold);
        }
        return cell;
    }

    /// <summary>
    /// Shared table factory for the header, detail and footer, so all three get the same font,
    /// borders and padding; y places the table within its band.
    /// </summary>
    private static XRTable Tabela(float y, float szerokosc, float wysokosc)
    {
        XRTable tabela = new XRTable
        {
            LocationFloat = new PointFloat(0, y),
            SizeF = new SizeF(szerokosc, wysokosc),
            Font = new Font("Arial", 7),
            Borders = BorderSide.All,
            Padding = new PaddingInfo(2, 2, 1, 1, 100F)
        };
        return tabela;
    }

    public KsiazkaNadawczaReport(IList<KsiazkaNadawczaWiersz> wiersze)
    {
        PaperKind = DXPaperKind.A4;
        Margins = new Margins(30, 30, 40, 40);
        Font = new Font("Arial", 8);

        // A4 is 827 × 1169 hundredths of an inch. Taking away the 30 + 30 side margins leaves 767,
        // the full printable width that every table uses.
        float szerokoscMiejsca = 767;

        PageHeaderBand naglowek = new PageHeaderBand { HeightF = 92 };
        DetailBand detal = new DetailBand { HeightF = 40 };
        PageFooterBand stopka = new PageFooterBand { HeightF = 16 };

        Bands.AddRange(new Band[] { naglowek, detal, stopka });

        // Nadawca: pobrany z bazy (Podatnik) → Name/Adress/Code+City.
        FakturaData.Podatnik nadawca = null;
        // The context is opened only to read the sender and is disposed before layout continues.
        // If no Podatnik exists, the sender text stays empty and the label shows only its caption.
        using(FakturaData.FakturaDBContext ctx = new FakturaData.FakturaDBContext())
        {
            nadawca = ctx.Podatnicy.FirstOrDefault();
        }
        string daneNadawcy = string.Empty;
        if(nadawca != null)
        {
            // Code and City form one part. When both are null it trims to empty and is dropped by
            // the filter, like any blank Name or Adress. Example: Name "A", Adress null, Code
            // "00-001", City "X" gives "A, 00-001 X".
            string[] czesci = new string[] { nadawca.Name, nadawca.Adress,
                ((nadawca.Code ?? string.Empty) + " " + (nadawca.City ?? string.Empty)).Trim() };
            daneNadawcy = string.Join(", ", czesci.Where(x => !string.IsNullOrWhiteSpace(x)));
        }

        naglowek.Controls.Add(new XRLabel
        {
            Text = "Imię i nazwisko (nazwa) i adres nadawcy: " + daneNadawcy,
            Font = new Font("Arial", 7),
            LocationFloat = new PointFloat(0, 0),
            SizeF = new SizeF(szerokoscMiejsca, 14)
        });

        Color szary = Color.FromArgb(220, 220, 220); // bardzo jasny szary
        Color niebieskiSzary = Color.FromArgb(239, 239, 239);

        // --- Nagłówek tabeli (jak w formularzu) ---
        XRTable tNaglowek = Tabela(16, szerokoscMiejsca, 60);
        naglowek.Controls.Add(tNaglowek);
        // BeginInit and EndInit bracket the row building, so the table lays out its cells once
        // after all rows are in.
        tNaglowek.BeginInit();

        XRTableRow naglowek2 = new XRTableRow();
        naglowek2.Cells.Add(Komorka("LP", Szerokosci[0], true));
        naglowek2.Cells.Add(Komorka("ADRESAT", Szerokosci[1], true));
        naglowek2.Cells.Add(Komorka("Miejsce przeznaczenia", Szerokosci[2], true));
        // Grouped headings take the sum of their two sub-column weights (123 + 85 = 208 for
        // Wartość). This nine-cell row then has the same total weight as the 13-cell rows, and its
        // borders fall on the sub-column boundaries.
        naglowek2.Cells.Add(Komorka("Wartość", Szerokosci[3] + Szerokosci[4], true));
        naglowek2.Cells.Add(Komorka("Masa", Szerokosci[5] + Szerokosci[6], true));
        naglowek2.Cells.Add(Komorka("Kwota pobr.", Szerokosci[7] + Szerokosci[8], true));
        naglowek2.Cells.Add(Komorka("Uwagi", Szerokosci[9], true));
        naglowek2.Cells.Add(Komorka("Nr nadawczy", Szerokosci[10], true));
        naglowek2.Cells.Add(Komorka("Opłata", Szerokosci[11] + Szerokosci[12], true));
        tNaglowek.Rows.Add(naglowek2);

        XRTableRow naglowek3 = new XRTableRow();
        // This row maps the 13 weights one to one and captions the unit halves. Its blank entries
        // sit under the single-column headings.
        string[] podpisKols = new string[] { "", "", "", "zł", "gr.", "kg", "g", "zł", "gr.", "", "", "zł", "gr." };
        for(int i = 0; i < podpisKols.Length; i++)
        {
            naglowek3.Cells.Add(Komorka(podpisKols[i], Szerokosci[i]));
        }
        tNaglowek.Rows.Add(naglowek3);

        // wiersz z numerami kolumn
        XRTableRow naglowek4 = new XRTableRow();
        naglowek4.Cells.Add(Komorka("1", Szerokosci[0]));
        naglowek4.Cells.Add(Komorka("2", Szerokosci[1]));
        naglowek4.Cells.Add(Komorka("3", Szerokosci[2]));
        naglowek4.Cells.Add(Komorka("4", Szerokosci[3] + Szerokosci[4]));
        naglowek4.Cells.Add(Komorka("5", Szerokosci[5] + Szerokosci[6]));
        naglowek4.Cells.Add(Komorka("6", Szerokosci[7] + Szerokosci[8]));
        naglowek4.Cells.Add(Komorka("7", Szerokosci[9]));
        naglowek4.Cells.Add(Komorka("8", Szerokosci[10]));
        naglowek4.Cells.Add(Komorka("9", Szerokosci[11] + Szerokosci[12]));
        tNaglowek.Rows.Add(naglowek4);

        foreach(XRTableCell komorka in naglowek2.Cells) { komorka.BackColor = szary; }
        foreach(XRTableCell komorka in naglowek3.Cells) { komorka.BackColor = szary; }
        foreach(XRTableCell komorka in naglowek4.Cells) { komorka.BackColor = szary; }

        // Carry-over row repeated in every page header. Its only text is the two right-aligned
        // captions in the Miejsce and Nr nadawczy columns.
        XRTableRow przedTRow = new XRTableRow();
        string[] napisyTrna = new string[] { "", "", "Z przeniesienia:", "", "", "", "", "", "", "", "Z przeniesienia:", "", "" };
        for(int i = 0; i < napisyTrna.Length; i++)
        {
            XRTableCell komorka = Komorka(napisyTrna[i], Szerokosci[i], false, TextAlignment.MiddleRight);
            komorka.BackColor = niebieskiSzary;
            przedTRow.Cells.Add(komorka);
        }
        tNaglowek.Rows.Add(przedTRow);

        tNaglowek.EndInit();

        // --- Wiersz detalu (powtórzony dla każdego rekordu) ---
        XRTable tTresc = Tabela(0, szerokoscMiejsca, 40);
        detal.Controls.Add(tTresc);
        tTresc.BeginInit();

        XRTableRow wierszDetalu = new XRTableRow();
        string[] bindingi = new string[]
        {
            "Lp", "Adresat", "Miejsce", "WartoscZl", "WartoscGr", "MasaKg", "MasaG",
            "KwotaZl", "KwotaGr", "Uwagi", "NrNadawczy", "OplataZl", "OplataGr"
        };
        for(int i = 0; i < bindingi.Length; i++)
        {
            TextAlignment wyr = TextAlignment.MiddleCenter;
            // Adresat, Miejsce and Uwagi hold free text and are left-aligned; every other column
            // stays centered.
            if(i == 1)
            {
                wyr = TextAlignment.MiddleLeft;
            }
            if(i == 2)
            {
                wyr = TextAlignment.MiddleLeft;
            }
            if(i == 9)
            {
                wyr = TextAlignment.MiddleLeft;
            }
            XRTableCell komorka = Komorka(string.Empty, Szerokosci[i], false, wyr);
            // At BeforePrint the expression reads the current row's property named in bindingi.
            // These names must match KsiazkaNadawczaWiersz's properties and stay in the same order
            // as Szerokosci.
            komorka.ExpressionBindings.Add(new ExpressionBinding("BeforePrint", "Text", "[" + bindingi[i] + "]"));
            wierszDetalu.Cells.Add(komorka);
        }
        tTresc.Rows.Add(wierszDetalu);
        tTresc.EndInit();

        // --- Stopka ---
        XRTable tStopka = Tabela(0, szerokoscMiejsca, 16);
        stopka.Controls.Add(tStopka);
        tStopka.BeginInit();
        XRTableRow splRow = new XRTableRow();
        // The footer mirrors the header's carry-over row, with "Do przeniesienia:" captions in the
        // same two columns.
        string[] napisySpl = new string[] { "", "", "Do przeniesienia:", "", "", "", "", "", "", "", "Do przeniesienia:", "", "" };
        for(int i = 0; i < napisySpl.Length; i++)
        {
            XRTableCell komorka = Komorka(napisySpl[i], Szerokosci[i], false, TextAlignment.MiddleRight);
            komorka.BackColor = niebieskiSzary;
            splRow.Cells.Add(komorka);
        }
        tStopka.Rows.Add(splRow);
        tStopka.EndInit();

        // Each item of wiersze produces one 40-unit detail row.
        DataSource = wiersze;
    }
}
