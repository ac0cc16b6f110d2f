/*
 * Two DevExpress reports are defined here. EtykietyReport prints address labels from a Kotrahent
 * data source: its designer layout puts three stacked labels, bound to Name, Adress and Code/City,
 * inside a panel repeated in columns across the page. BeforePrint then resizes that layout from
 * the public properties, so callers must set them before the report is previewed or printed.
 * EwidencjaVATReport builds all of its content in the constructor. It reads taxpayer details from
 * the database and adds a table of documents, with amounts from EwidencjaVATViewModel helpers,
 * followed by a grand-total row and a per-rate summary table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using DevExpress.Drawing;
using DevExpress.Drawing.Printing;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;
using FakturaData;
using Desktop2.ViewModels;
using DxPageOrientation = DevExpress.Drawing.Printing.DXPageOrientation;
using DxPaperKind = DevExpress.Drawing.Printing.DXPaperKind;
using ReportUnit = DevExpress.XtraReports.UI.ReportUnit;
namespace Desktop2.Reports
{
public class EtykietyReport : XtraReport
{
private IContainer components = null;

private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;

private DetailBand Detail;
private XRPanel xrPanel1;
private TopMarginBand topMarginBand1;
private BottomMarginBand bottomMarginBand1;
private XRLabel xrLabel3;
private XRLabel xrLabel2;
private XRLabel xrLabel1;
private XRPageBreak xrPageBreak1;
private FormattingRule formattingRule1;
private DevExpress.XtraReports.Parameters.Parameter NumberRow;

public int VerticalNumber { get; set; }
public int HorizontalNumber { get; set; }
/// <summary>
/// WidthEtykieta and HeightEtykieta are copied straight into the panel size, so they are in report
/// units (tenths of a millimetre with the designer's ReportUnit).
/// </summary>
public float WidthEtykieta { get; set; }
public float HeightEtykieta { get; set; }

/// <summary>
/// Multiplied by 10 in BeforePrint, so a value of 7.5 becomes margins of 75 report units.
/// </summary>
public float MarginesLeftRight { get; set; }

public float MarginesTopBottom { get; set; }

/// <summary>
/// Assigned unscaled as the column spacing. VerticalSpace, by contrast, is multiplied by 10 before
/// it is added to the detail height.
/// </summary>
public float HorizontalSpace { get; set; }

public float VerticalSpace { get; set; }
public float FontSize { get; set; }
public EtykietyReport()
{
    InitializeComponent();
}

private void EtykietyReport_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
{
    using (Graphics gr = Graphics.FromHwnd(IntPtr.Zero))
    {
        if (this.ReportUnit == ReportUnit.HundredthsOfAnInch) gr.PageUnit = GraphicsUnit.Inch;
        else gr.PageUnit = GraphicsUnit.Millimeter;
        // Each label cell takes the caller's size. Because the panel has CanGrow false, it keeps
        // this height whatever the bound text holds.
        xrPanel1.WidthF = (float)WidthEtykieta;
        xrPanel1.HeightF = (float)HeightEtykieta;
        // DXMargins takes left, right, top, bottom, so the same value is used for both side
        // margins and the same value for top and bottom. The designer's margins are replaced.
        this.Margins = new DevExpress.Drawing.DXMargins(Convert.ToInt32(MarginesLeftRight * 10), Convert.ToInt32(MarginesLeftRight * 10), Convert.ToInt32(MarginesTopBottom * 10), Convert.ToInt32(MarginesTopBottom * 10));
        Detail.MultiColumn.Mode = MultiColumnMode.UseColumnCount;
        // Columns fill across and then down (designer layout), so HorizontalNumber sets how many
        // labels sit side by side.
        Detail.MultiColumn.ColumnCount = HorizontalNumber;
        Detail.MultiColumn.ColumnSpacing = HorizontalSpace;
        // Each label is 5 units narrower than the panel, so text stays inside the label cell.
        xrLabel1.WidthF = xrPanel1.WidthF - 5;
        xrLabel2.WidthF = (xrPanel1.WidthF - 5);
        xrLabel3.WidthF = (xrPanel1.WidthF - 5);
        // A FontSize of zero or less keeps the designer fonts, heights and positions unchanged.
        if (FontSize > 0)
        {
            // Label heights scale in proportion to the font. For example, going from size 10 to
            // FontSize 12 gives a scale of 1.2, so a 58.42-high label becomes about 70.1.
            float scale = FontSize / xrLabel1.Font.Size;
            xrLabel1.Font = new DevExpress.Drawing.DXFont(xrLabel1.Font.Name, FontSize, xrLabel1.Font.Style);
            xrLabel2.Font = new DevExpress.Drawing.DXFont(xrLabel2.Font.Name, FontSize, xrLabel2.Font.Style);
            xrLabel3.Font = new DevExpress.Drawing.DXFont(xrLabel3.Font.Name, FontSize, xrLabel3.Font.Style);
            xrLabel1.HeightF *= scale;
            xrLabel2.HeightF *= scale;
            xrLabel3.HeightF *= scale;
            // The labels are restacked from the top with no gaps, so taller labels do not overlap.
            // The first label moves up from its designer offset of 25.4.
            xrLabel1.TopF = 0;
            xrLabel2.TopF = xrLabel1.BottomF;
            xrLabel3.TopF = xrLabel2.BottomF;
        }
        // The extra height becomes the gap between label rows. For example, a panel height of
        // 424.18 with VerticalSpace 2 gives 444.18.
        Detail.HeightF = xrPanel1.HeightF + VerticalSpace * 10;
    }
}

protected override void Dispose(bool disposing)
{
    if (disposing && (components != null))
    {
        components.Dispose();
    }
    base.Dispose(disposing);
}

#region Designer generated code

/// <summary>
/// The page-break control is hidden until formattingRule1 makes it visible. That happens when the
/// row index is a nonzero multiple of the NumberRow parameter; with NumberRow 12, rows 12, 24 and
/// so on start a new page. With an empty data source, 12 detail copies are printed.
/// </summary>
private void InitializeComponent()
{
    this.components = new System.ComponentModel.Container();
    this.Detail = new DevExpress.XtraReports.UI.DetailBand();
    this.xrPanel1 = new DevExpress.XtraReports.UI.XRPanel();
    this.xrLabel3 = new DevExpress.XtraReports.UI.XRLabel();
    this.xrLabel2 = new DevExpress.XtraReports.UI.XRLabel();
    this.xrLabel1 = new DevExpress.XtraReports.UI.XRLabel();
    this.topMarginBand1 = new DevExpress.XtraReports.UI.TopMarginBand();
    this.bottomMarginBand1 = new DevExpress.XtraReports.UI.BottomMarginBand();
    this.xrPageBreak1 = new DevExpress.XtraReports.UI.XRPageBreak();
    this.formattingRule1 = new DevExpress.XtraReports.UI.FormattingRule();
    this.NumberRow = new DevExpress.XtraReports.Parameters.Parameter();
    this.objectDataSource1 = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource(this.components);
    ((System.ComponentModel.ISupportInitialize)(this.objectDataSource1)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
    // 
    // Detail
    // 
    this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrPageBreak1,
            this.xrPanel1});
    this.Detail.Dpi = 254F;
    this.Detail.HeightF = 424.18F;
    this.Detail.MultiColumn.ColumnSpacing = 25.4F;
    this.Detail.MultiColumn.ColumnWidth = 901.7F;
    this.Detail.MultiColumn.Layout = DevExpress.XtraPrinting.ColumnLayout.AcrossThenDown;
    this.Detail.MultiColumn.Mode = DevExpress.XtraReports.UI.MultiColumnMode.UseColumnCount;
    this.Detail.Name = "Detail";
    this.Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
    this.Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
    // 
    // xrPanel1
    // 
    this.xrPanel1.Borders = DevExpress.XtraPrinting.BorderSide.None;
    this.xrPanel1.CanGrow = false;
    this.xrPanel1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLabel3,
            this.xrLabel2,
            this.xrLabel1});
    this.xrPanel1.Dpi = 254F;
    this.xrPanel1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
    this.xrPanel1.Name = "xrPanel1";
    this.xrPanel1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 5, 254F);
    this.xrPanel1.SizeF = new System.Drawing.SizeF(901.7F, 424.18F);
    this.xrPanel1.StylePriority.UseBorders = false;
    this.xrPanel1.StylePriority.UsePadding = false;
    // 
    // xrLabel3
    // 
    this.xrLabel3.Borders = DevExpress.XtraPrinting.BorderSide.None;
    this.xrLabel3.CanShrink = true;
    this.xrLabel3.Dpi = 254F;
    this.xrLabel3.LocationFloat = new DevExpress.Utils.PointFloat(0F, 142.24F);
    this.xrLabel3.Multiline = true;
    this.xrLabel3.Name = "xrLabel3";
    this.xrLabel3.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
    this.xrLabel3.SizeF = new System.Drawing.SizeF(901.7F, 58.41998F);
    this.xrLabel3.StylePriority.UseBorders = false;
    this.xrLabel3.Text = "[Code] [City]";
    // 
    // xrLabel2
    // 
    this.xrLabel2.Borders = DevExpress.XtraPrinting.BorderSide.None;
    this.xrLabel2.CanShrink = true;
    this.xrLabel2.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "Adress")});
    this.xrLabel2.Dpi = 254F;
    this.xrLabel2.LocationFloat = new DevExpress.Utils.PointFloat(0F, 83.82006F);
    this.xrLabel2.Multiline = true;
    this.xrLabel2.Name = "xrLabel2";
    this.xrLabel2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
    this.xrLabel2.SizeF = new System.Drawing.SizeF(901.7F, 58.41998F);
    this.xrLabel2.StylePriority.UseBorders = false;
    this.xrLabel2.Text = "xrLabel2";
    // 
    // xrLabel1
    // 
    this.xrLabel1.Borders = DevExpress.XtraPrinting.BorderSide.None;
    this.xrLabel1.CanShrink = true;
    this.xrLabel1.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "Name")});
    this.xrLabel1.Dpi = 254F;
    this.xrLabel1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 25.40002F);
    this.xrLabel1.Multiline = true;
    this.xrLabel1.Name = "xrLabel1";
    this.xrLabel1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
    this.xrLabel1.SizeF = new System.Drawing.SizeF(901.7F, 58.42F);
    this.xrLabel1.StylePriority.UseBorders = false;
    this.xrLabel1.Text = "xrLabel1";
    this.xrLabel1.TextTrimming = DevExpress.Drawing.DXStringTrimming.EllipsisWord;
    // 
    // topMarginBand1
    // 
    this.topMarginBand1.Dpi = 254F;
    this.topMarginBand1.HeightF = 201F;
    this.topMarginBand1.Name = "topMarginBand1";
    // 
    // bottomMarginBand1
    // 
    this.bottomMarginBand1.Dpi = 254F;
    this.bottomMarginBand1.HeightF = 54F;
    this.bottomMarginBand1.Name = "bottomMarginBand1";
    // 
    // xrPageBreak1
    // 
    this.xrPageBreak1.Dpi = 254F;
    this.xrPageBreak1.FormattingRules.Add(this.formattingRule1);
    this.xrPageBreak1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 20.32002F);
    this.xrPageBreak1.Name = "xrPageBreak1";
    this.xrPageBreak1.Visible = false;
    // 
    // formattingRule1
    // 
    this.formattingRule1.Condition = "([DataSource.CurrentRowIndex]  %  [Parameters.NumberRow] == 0) And\r\n([DataSource.Cu" +
    "rrentRowIndex] != 0)";
    // 
    // 
    // 
    this.formattingRule1.Formatting.Visible = DevExpress.Utils.DefaultBoolean.True;
    this.formattingRule1.Name = "formattingRule1";
    // 
    // NumberRow
    // 
    this.NumberRow.Description = "Number of Rows";
    this.NumberRow.Name = "NumberRow";
    this.NumberRow.Type = typeof(int);
    this.NumberRow.ValueInfo = "0";
    this.NumberRow.Visible = false;
    // 
    // objectDataSource1
    // 
    this.objectDataSource1.DataSource = typeof(FakturaData.Kotrahent);
    this.objectDataSource1.Name = "objectDataSource1";
    // 
    // EtykietyReport
    // 
    this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail,
            this.topMarginBand1,
            this.bottomMarginBand1});
    this.ComponentStorage.AddRange(new System.ComponentModel.IComponent[] {
            this.objectDataSource1});
    this.DataSource = this.objectDataSource1;
    this.Dpi = 254F;
    this.FormattingRuleSheet.AddRange(new DevExpress.XtraReports.UI.FormattingRule[] {
            this.formattingRule1});
    this.Margins = new DevExpress.Drawing.DXMargins(165, 0, 201, 54);
    this.PageHeight = 2970;
    this.PageWidth = 2100;
    this.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4;
    this.Parameters.AddRange(new DevExpress.XtraReports.Parameters.Parameter[] {
            this.NumberRow});
    this.ReportPrintOptions.DetailCountOnEmptyDataSource = 12;
    this.ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
    this.Version = "15.2";
    this.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.EtykietyReport_BeforePrint);
    ((System.ComponentModel.ISupportInitialize)(this.objectDataSource1)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

}

#endregion
}

/// <summary>
/// Ewidencja VAT dla przekazanych dokumentów, z podsumowaniem wg stawek VAT.
/// </summary>
public class EwidencjaVATReport : XtraReport
{
    /// <summary>
    /// A null document sequence is treated as empty, giving a report with headers and zero totals.
    /// </summary>
    public EwidencjaVATReport(IEnumerable<Dokument> dokumenty)
    {
        Landscape = true;
        PaperKind = DxPaperKind.A4;
        Margins = new DevExpress.Drawing.DXMargins(40, 40, 40, 40);
        var lista = (dokumenty ?? Enumerable.Empty<Dokument>()).ToList();
        // The detail band has zero height and no data source, so all content lives in the report
        // header and is printed once.
        var detailBand = new DetailBand { HeightF = 0 };
        var header = new ReportHeaderBand { HeightF = 200 };
        Bands.Add(detailBand);
        Bands.Add(header);
        const float contentWidth = 1000f;
        // y is the running vertical offset: each block is placed at y and then y is advanced past
        // it.
        float y = 0f;

        using (var db = new FakturaDBContext())
        {
            // Only the first taxpayer row is used. If there is none, the address lines are skipped
            // and the title starts at 0.
            var podatnik = db.Podatnicy.FirstOrDefault();
            if (podatnik != null)
            {
                // Each of the four lines takes 18 units. Null parts become empty, and the
                // Code/City line is trimmed so a missing part leaves no stray space.
                foreach (var line in new[] {
                    podatnik.Name,
                    podatnik.Adress,
                    ((podatnik.Code ?? "") + " " + (podatnik.City ?? "")).Trim(),
                    "NIP: " + (podatnik.NIP ?? "") + "  REGON: " + (podatnik.Regon ?? "")
                })
                {
                    header.Controls.Add(new XRLabel { Text = line ?? "", LocationFloat = new DevExpress.Utils.PointFloat(0f, y), SizeF = new SizeF(400f, 18f) });
                    y += 18f;
                }
                y += 10f;
            }
        }

        header.Controls.Add(new XRLabel { Text = "Ewidencja VAT", Font = new System.Drawing.Font("Times New Roman", 16, System.Drawing.FontStyle.Bold), TextAlignment = TextAlignment.MiddleCenter, LocationFloat = new DevExpress.Utils.PointFloat(0f, y), SizeF = new SizeF(contentWidth, 26f) });
        // 34 is the 26-unit title plus an 8-unit gap.
        y += 34f;

        var table = new XRTable { LocationFloat = new DevExpress.Utils.PointFloat(0f, y), Borders = BorderSide.All, Padding = new DevExpress.XtraPrinting.PaddingInfo(4, 4, 2, 2, 100.0f) };
        header.Controls.Add(table);
        table.BeginInit();
        // Weights are relative column widths for the nine headers. Columns from index 6 (Netto,
        // VAT, Brutto) are right-aligned.
        var weights = new[] { 0.6d, 1.3d, 1d, 1d, 2.6d, 1.4d, 1.3d, 1.1d, 1.3d };
        var headers = new[] { "Lp", "Typ", "Numer", "Data sprz.", "Kontrahent", "NIP", "Netto", "VAT", "Brutto" };
        var row = new XRTableRow();
        for (int i = 0; i < headers.Length; i++)
        {
            row.Cells.Add(new XRTableCell { Text = headers[i], Weight = weights[i], Font = new System.Drawing.Font(table.Font, System.Drawing.FontStyle.Bold), TextAlignment = i >= 6 ? TextAlignment.MiddleRight : TextAlignment.MiddleLeft });
        }
        table.Rows.Add(row);

        decimal sumNetto = 0, sumVAT = 0, sumBrutto = 0;
        var perStawka = new Dictionary<string, decimal[]>();
        int lp = 0;
        foreach (var doc in lista)
        {
            lp++;
            // Amounts for each document come from the view-model helper. The second call
            // accumulates into perStawka, whose values are read below as [netto, vat, brutto] per
            // rate key.
            ViewModels.EwidencjaVATViewModel.ObliczKwotyEwidencji(doc, out decimal netto, out decimal vat, out decimal brutto);
            sumNetto += netto;
            sumVAT += vat;
            sumBrutto += brutto;
            ViewModels.EwidencjaVATViewModel.ObliczKwotyEwidencjiPerStawka(doc, perStawka);

            var rowDoc = new XRTableRow();
            // The sale date falls back to the issue date when DataZakonczenia is null.
            var cells = new[] { lp.ToString(), doc.TypDokumentu != null ? doc.TypDokumentu.Name : "", doc.NumerDokumentu ?? "", (doc.DataZakonczenia ?? doc.DataWystawienia).ToShortDateString(), doc.NazwaNabywcyZFaktury(), doc.NIPNabywcyZFaktury(), $"{netto:N2}", $"{vat:N2}", $"{brutto:N2}" };
            for (int i = 0; i < cells.Length; i++)
                rowDoc.Cells.Add(new XRTableCell { Text = cells[i], Weight = weights[i], TextAlignment = i >= 6 ? TextAlignment.MiddleRight : TextAlignment.MiddleLeft });
            table.Rows.Add(rowDoc);
        }

        var rowSum = new XRTableRow();
        // The label cell spans the first six weights (0.6+1.3+1+1+2.6+1.4 = 7.9), so the three
        // totals line up under Netto, VAT and Brutto.
        rowSum.Cells.Add(new XRTableCell { Text = "Razem:", Weight = weights[0] + weights[1] + weights[2] + weights[3] + weights[4] + weights[5], Font = new System.Drawing.Font(table.Font, System.Drawing.FontStyle.Bold), TextAlignment = TextAlignment.MiddleRight });
        rowSum.Cells.Add(new XRTableCell { Text = $"{sumNetto:N2}", Weight = weights[6], Font = new System.Drawing.Font(table.Font, System.Drawing.FontStyle.Bold), TextAlignment = TextAlignment.MiddleRight });
        rowSum.Cells.Add(new XRTableCell { Text = $"{sumVAT:N2}", Weight = weights[7], Font = new System.Drawing.Font(table.Font, System.Drawing.FontStyle.Bold), TextAlignment = TextAlignment.MiddleRight });
        rowSum.Cells.Add(new XRTableCell { Text = $"{sumBrutto:N2}", Weight = weights[8], Font = new System.Drawing.Font(table.Font, System.Drawing.FontStyle.Bold), TextAlignment = TextAlignment.MiddleRight });
        table.Rows.Add(rowSum);
        table.EndInit();
        // Each row is 22 units high and there are lista.Count + 2 rows (header, documents,
        // totals). For example, 3 documents give a height of 110.
        table.SizeF = new SizeF(contentWidth, 22f * (lista.Count + 2));
        y += table.SizeF.Height + 20f;

        header.Controls.Add(new XRLabel { Text = "W tym wg stawek VAT:", Font = new System.Drawing.Font(header.Font, System.Drawing.FontStyle.Bold), LocationFloat = new DevExpress.Utils.PointFloat(0f, y), SizeF = new SizeF(300f, 18f) });
        y += 22f;
        // There is one header row plus one row per rate key, each 22 units high.
        var tableStawki = new XRTable { LocationFloat = new DevExpress.Utils.PointFloat(0f, y), SizeF = new SizeF(600f, 22f * (perStawka.Count + 1)), Borders = BorderSide.All, Padding = new DevExpress.XtraPrinting.PaddingInfo(4, 4, 2, 2, 100.0f) };
        header.Controls.Add(tableStawki);
        tableStawki.BeginInit();
        var rowStawkiHeader = new XRTableRow();
        rowStawkiHeader.Cells.Add(new XRTableCell { Text = "Stawka", Weight = 1, Font = new System.Drawing.Font(tableStawki.Font, System.Drawing.FontStyle.Bold) });
        rowStawkiHeader.Cells.Add(new XRTableCell { Text = "Netto", Weight = 1, Font = new System.Drawing.Font(tableStawki.Font, System.Drawing.FontStyle.Bold), TextAlignment = TextAlignment.MiddleRight });
        rowStawkiHeader.Cells.Add(new XRTableCell { Text = "VAT", Weight = 1, Font = new System.Drawing.Font(tableStawki.Font, System.Drawing.FontStyle.Bold), TextAlignment = TextAlignment.MiddleRight });
        rowStawkiHeader.Cells.Add(new XRTableCell { Text = "Brutto", Weight = 1, Font = new System.Drawing.Font(tableStawki.Font, System.Drawing.FontStyle.Bold), TextAlignment = TextAlignment.MiddleRight });
        tableStawki.Rows.Add(rowStawkiHeader);
        // Keys are sorted as text in descending order, so for example "8" comes before "23".
        foreach (var kv in perStawka.OrderByDescending(k => k.Key))
        {
            var rs = new XRTableRow();
            rs.Cells.Add(new XRTableCell { Text = kv.Key, Weight = 1 });
            rs.Cells.Add(new XRTableCell { Text = $"{kv.Value[0]:N2}", Weight = 1, TextAlignment = TextAlignment.MiddleRight });
            rs.Cells.Add(new XRTableCell { Text = $"{kv.Value[1]:N2}", Weight = 1, TextAlignment = TextAlignment.MiddleRight });
            rs.Cells.Add(new XRTableCell { Text = $"{kv.Value[2]:N2}", Weight = 1, TextAlignment = TextAlignment.MiddleRight });
            tableStawki.Rows.Add(rs);
        }
        tableStawki.EndInit();
        // The header grows to hold everything placed so far plus a 20-unit bottom gap.
        header.HeightF = y + tableStawki.SizeF.Height + 20f;
    }
}
}
