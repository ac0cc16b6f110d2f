/*
 * Builds a landscape A4 summary report from a SumowanieKPiRViewModel and places everything in the
 * report header band. The band holds the taxpayer details, a title, the period and a three-column
 * table with one row per summary line. Layout uses a vertical cursor y that each block advances,
 * and the band is resized at the end to fit the table. The taxpayer is the first Podatnik row in
 * the database, read once in the constructor.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DevExpress.XtraReports.UI;
using DevExpress.Drawing;
using DevExpress.XtraPrinting;
using Desktop2.ViewModels;
using FakturaData;

namespace Desktop2.Reports;

public class SumowanieKPiRReport : XtraReport
{
    public SumowanieKPiRReport(SumowanieKPiRViewModel dane)
    {
        this.Landscape = true;
        this.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4;
        this.Margins = new(50, 50, 40, 40);

        // The detail band has zero height, so the printed content comes only from the header band.
        DetailBand detail = new()
        {
            HeightF = 0,
        };
        ReportHeaderBand header = new() { HeightF = 480 };
        Bands.AddRange([detail, header]);

        float szer = 1000;
        // With no taxpayer row the address block is skipped and the title starts at y = 0; with
        // one, four 18-high lines plus a 10-unit gap put it at 82.
        Podatnik? podatnik = null;
        using (var db = new FakturaDBContext())
        {
            podatnik = db.Podatnicy.FirstOrDefault();
        }

        float y = 0;
        if (podatnik is not null)
        {
            foreach (string linia in new[]
            {
                podatnik.Name,
                podatnik.Adress,
                $"{podatnik.Code} {podatnik.City}".Trim(),
                $"NIP: {podatnik.NIP}  REGON: {podatnik.Regon}"
            })
            {
                // A null field prints as an empty line, keeping the 18-unit spacing.
                header.Controls.Add(new XRLabel()
                {
                    Text = linia ?? string.Empty,
                    LocationFloat = new(0, y),
                    SizeF = new(400, 18),
                });
                y += 18;
            }
            y += 10;
        }

        header.Controls.Add(new XRLabel()
        {
            Text = "Sumowanie Księgi",
            Font = new("Times New Roman", 18),
            TextAlignment = TextAlignment.MiddleCenter,
            LocationFloat = new(0, y),
            SizeF = new(szer, 32),
        });
        y += 32;

        header.Controls.Add(new XRLabel()
        {
            Text = $"za okres: {dane.DataOd:dd.MM.yyyy} - {dane.DataDo:dd.MM.yyyy}",
            TextAlignment = TextAlignment.MiddleCenter,
            LocationFloat = new(0, y),
            SizeF = new(szer, 20),
        });
        // Advances 30 past a 20-high label, leaving a 10-unit gap before the table.
        y += 30;

        var table = new XRTable()
        {
            LocationFloat = new(0, y),
            SizeF = new(szer, 25 * (dane.Wiersze.Count + 1)),
            Borders = BorderSide.All,
            Padding = new(5, 5, 3, 3, 100),
        };
        header.Controls.Add(table);

        table.BeginInit();

        var header_row = new XRTableRow();
        // Weights 2:1:1 split the 1000-unit width into 500 for names and 250 for each amount
        // column.
        header_row.Cells.Add(new XRTableCell() { Text = "Kolumna i określenie", Font = new(table.Font, DXFontStyle.Bold), Weight = 2 });
        header_row.Cells.Add(new XRTableCell() { Text = dane.NaglowekZakres, Font = new(table.Font, DXFontStyle.Bold), TextAlignment = TextAlignment.MiddleCenter, Weight = 1 });
        header_row.Cells.Add(new XRTableCell() { Text = dane.NaglowekNarastajaco, Font = new(table.Font, DXFontStyle.Bold), TextAlignment = TextAlignment.MiddleCenter, Weight = 1 });
        table.Rows.Add(header_row);

        foreach (var wiersz in dane.Wiersze)
        {
            var row = new XRTableRow();
            row.Cells.Add(new XRTableCell() { Text = wiersz.Nazwa, Weight = 2 });
            // The c2 format shows currency with two decimals in the current culture.
            row.Cells.Add(new XRTableCell() { Text = $"{wiersz.KwotaZakres:c2}", TextAlignment = TextAlignment.MiddleRight, Weight = 1 });
            row.Cells.Add(new XRTableCell() { Text = $"{wiersz.KwotaNarastajaco:c2}", TextAlignment = TextAlignment.MiddleRight, Weight = 1 });
            table.Rows.Add(row);
        }

        table.EndInit();
        // Replaces the initial 480 with the real content height: the table's bottom plus 10.
        header.HeightF = y + table.SizeF.Height + 10;
    }
}
