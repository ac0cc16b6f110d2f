/*
 * Lays out an A4 sheet of identical bordered, fixed-size 355×167 boxes, flowing across then down
 * in 355-wide columns. Even with no data it prints 12 boxes: about 762 usable width fits two
 * columns, so six rows of 167 fit within the 1090-high printable area.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using DevExpress.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Shape;
using DevExpress.XtraReports.UI;

namespace Desktop2.Reports;

/// <summary>
/// Format przesyłki pobraniowej A4
/// </summary>
public class PrzesylkaPobraniowaReport : DevExpress.XtraReports.UI.XtraReport
{
    private System.ComponentModel.IContainer components;
    private DevExpress.XtraReports.UI.DetailBand Detail;
    private DevExpress.XtraReports.UI.XRPanel xrPanel1;
    private DevExpress.XtraReports.UI.TopMarginBand topMarginBand1;
    private DevExpress.XtraReports.UI.BottomMarginBand bottomMarginBand1;

    public PrzesylkaPobraniowaReport()
    {
        // Builds the bands, panel and page settings before the report is used.
        InitializeComponent();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // Components are released only on explicit disposal, not from a finalizer.
        if (disposing && (components != null))
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        Detail = new DevExpress.XtraReports.UI.DetailBand();
        xrPanel1 = new DevExpress.XtraReports.UI.XRPanel();
        topMarginBand1 = new DevExpress.XtraReports.UI.TopMarginBand();
        bottomMarginBand1 = new DevExpress.XtraReports.UI.BottomMarginBand();
        ((System.ComponentModel.ISupportInitialize)this).BeginInit();
        Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrPanel1 });
        Detail.HeightF = 167F;
        Detail.MultiColumn.ColumnSpacing = 10F;
        Detail.MultiColumn.ColumnWidth = 355F;
        Detail.MultiColumn.Layout = DevExpress.XtraPrinting.ColumnLayout.AcrossThenDown;
        Detail.MultiColumn.Mode = DevExpress.XtraReports.UI.MultiColumnMode.UseColumnWidth;
        Detail.Name = "Detail";
        Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0F, 0F, 0F, 0F, 100F);
        Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;

        xrPanel1.Borders = DevExpress.XtraPrinting.BorderSide.All;
        xrPanel1.CanGrow = false;
        xrPanel1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
        xrPanel1.Name = "xrPanel1";
        xrPanel1.SizeF = new System.Drawing.SizeF(355F, 167F);

        topMarginBand1.HeightF = 79F;
        topMarginBand1.Name = "topMarginBand1";

        bottomMarginBand1.HeightF = 0F;
        bottomMarginBand1.Name = "bottomMarginBand1";

        Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { Detail, topMarginBand1, bottomMarginBand1 });
        Margins = new System.Drawing.Printing.Margins(65, 0, 79, 0);
        PageHeight = 1169;
        PageWidth = 827;
        PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4;
        ReportPrintOptions.DetailCountOnEmptyDataSource = 12;
        Version = "14.2";
        ((System.ComponentModel.ISupportInitialize)this).EndInit();
    }

    #endregion
}
