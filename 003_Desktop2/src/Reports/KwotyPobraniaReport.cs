/*
 * Prints the same cash-on-delivery amount and its wording on a grid of liczbaEtykiet labels. A
 * multi-column detail band fills kolumny labels across before moving down. The data source is only
 * a list of ids, which makes the band repeat.
 */
using DevExpress.Drawing.Printing;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;

namespace Desktop2.Reports;

public class KwotyPobraniaReport : XtraReport
{
    public KwotyPobraniaReport(string kwota, string slownie, int liczbaEtykiet, int kolumny, int wierszeNaStrone)
    {
        PaperKind = DXPaperKind.A4;
        Margins = new Margins(50, 50, 50, 50);
        Font = new Font("Arial", 10);

        // 727 × 1069 is A4 (827 × 1169 hundredths of an inch) less the 50-unit margins. With
        // kolumny 2 and wierszeNaStrone 8, each label is 363.5 wide and about 133.6 high.
        float szerokoscStrony = 727;
        float wysokoscEtykiety = 1069f / wierszeNaStrone;
        float szerokoscKolumny = szerokoscStrony / kolumny;

        DetailBand detal = new DetailBand { HeightF = wysokoscEtykiety };
        detal.MultiColumn.Mode = MultiColumnMode.UseColumnCount;
        detal.MultiColumn.ColumnCount = kolumny;
        detal.MultiColumn.Layout = ColumnLayout.AcrossThenDown;

        Bands.AddRange(new Band[] { detal });

        detal.Controls.Add(new XRLabel
        {
            Text = "Pobranie: " + kwota,
            Font = new Font("Arial", 11, FontStyle.Bold),
            LocationFloat = new PointFloat(10, 10),
            SizeF = new SizeF(szerokoscKolumny - 20, 20)
        });

        detal.Controls.Add(new XRLabel
        {
            Text = "słownie:",
            LocationFloat = new PointFloat(10, 46),
            SizeF = new SizeF(szerokoscKolumny - 20, 18)
        });

        // The wording label fills the rest of the label below y 64, less a 10-unit gap, with a
        // minimum of 18. In the example that gives 133.6 − 74 ≈ 59.6.
        detal.Controls.Add(new XRLabel
        {
            Text = slownie,
            Multiline = true,
            WordWrap = true,
            LocationFloat = new PointFloat(10, 64),
            SizeF = new SizeF(szerokoscKolumny - 20, Math.Max(18, wysokoscEtykiety - 74))
        });

        DataSource = Enumerable.Range(1, liczbaEtykiet).Select(x => new { Id = x }).ToList();
    }
}
