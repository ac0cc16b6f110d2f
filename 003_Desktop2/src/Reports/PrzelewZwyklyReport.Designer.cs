namespace Desktop2.Reports
{
    partial class PrzelewZwyklyReport
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrzelewZwyklyReport));
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.OdbiorcaLBL = new DevExpress.XtraReports.UI.XRLabel();
            this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.odbiorcaBank = new DevExpress.XtraReports.UI.XRLabel();
            this.numerRachunkuOdb = new DevExpress.XtraReports.UI.XRLabel();
            this.kwota = new DevExpress.XtraReports.UI.XRLabel();
            this.nrRachunkuZle = new DevExpress.XtraReports.UI.XRLabel();
            this.nazwa1 = new DevExpress.XtraReports.UI.XRLabel();
            this.nazwa2 = new DevExpress.XtraReports.UI.XRLabel();
            this.tytulem1 = new DevExpress.XtraReports.UI.XRLabel();
            this.tytulem2 = new DevExpress.XtraReports.UI.XRLabel();
            this.data = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel1 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel2 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel3 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel4 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel5 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel6 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel7 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel8 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel9 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel10 = new DevExpress.XtraReports.UI.XRLabel();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLabel1,
            this.xrLabel2,
            this.xrLabel3,
            this.xrLabel4,
            this.xrLabel5,
            this.xrLabel6,
            this.xrLabel7,
            this.xrLabel8,
            this.xrLabel9,
            this.xrLabel10,
            this.data,
            this.tytulem2,
            this.tytulem1,
            this.nazwa2,
            this.nazwa1,
            this.nrRachunkuZle,
            this.kwota,
            this.numerRachunkuOdb,
            this.odbiorcaBank,
            this.OdbiorcaLBL});
            this.Detail.Dpi = 254F;
            this.Detail.HeightF = 2180.271F;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // OdbiorcaLBL
            // 
            this.OdbiorcaLBL.Dpi = 254F;
            this.OdbiorcaLBL.Font = new DevExpress.Drawing.DXFont("Courier New", 13.25F);
            this.OdbiorcaLBL.LocationFloat = new DevExpress.Utils.PointFloat(110F, 130F);
            this.OdbiorcaLBL.Name = "OdbiorcaLBL";
            this.OdbiorcaLBL.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.OdbiorcaLBL.SizeF = new System.Drawing.SizeF(1143F, 58.42F);
            this.OdbiorcaLBL.StylePriority.UseFont = false;
            this.OdbiorcaLBL.Text = "Przykładowa Firma Anna Kowalska";
            // 
            // TopMargin
            // 
            this.TopMargin.Dpi = 254F;
            this.TopMargin.HeightF = 48F;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // BottomMargin
            // 
            this.BottomMargin.Dpi = 254F;
            this.BottomMargin.HeightF = 26F;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // odbiorcaBank
            // 
            this.odbiorcaBank.Dpi = 254F;
            this.odbiorcaBank.Font = new DevExpress.Drawing.DXFont("Courier New", 13.25F);
            this.odbiorcaBank.LocationFloat = new DevExpress.Utils.PointFloat(109.9999F, 210.1458F);
            this.odbiorcaBank.Name = "odbiorcaBank";
            this.odbiorcaBank.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.odbiorcaBank.SizeF = new System.Drawing.SizeF(1143F, 58.42F);
            this.odbiorcaBank.StylePriority.UseFont = false;
            this.odbiorcaBank.Text = "PKOBP";
            // 
            // numerRachunkuOdb
            // 
            this.numerRachunkuOdb.Dpi = 254F;
            this.numerRachunkuOdb.Font = new DevExpress.Drawing.DXFont("Courier New", 13.25F);
            this.numerRachunkuOdb.LocationFloat = new DevExpress.Utils.PointFloat(110F, 300F);
            this.numerRachunkuOdb.Name = "numerRachunkuOdb";
            this.numerRachunkuOdb.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.numerRachunkuOdb.SizeF = new System.Drawing.SizeF(1143F, 58.42F);
            this.numerRachunkuOdb.StylePriority.UseFont = false;
            this.numerRachunkuOdb.Text = "12 123456789012345678901234";
            // 
            // kwota
            // 
            this.kwota.Dpi = 254F;
            this.kwota.Font = new DevExpress.Drawing.DXFont("Courier New", 13.25F);
            this.kwota.LocationFloat = new DevExpress.Utils.PointFloat(880F, 390F);
            this.kwota.Name = "kwota";
            this.kwota.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.kwota.SizeF = new System.Drawing.SizeF(558.2708F, 58.41998F);
            this.kwota.StylePriority.UseFont = false;
            this.kwota.Text = "201,60";
            // 
            // nrRachunkuZle
            // 
            this.nrRachunkuZle.Dpi = 254F;
            this.nrRachunkuZle.Font = new DevExpress.Drawing.DXFont("Courier New", 13.25F);
            this.nrRachunkuZle.LocationFloat = new DevExpress.Utils.PointFloat(110F, 472.0833F);
            this.nrRachunkuZle.Name = "nrRachunkuZle";
            this.nrRachunkuZle.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.nrRachunkuZle.SizeF = new System.Drawing.SizeF(1143F, 58.42F);
            this.nrRachunkuZle.StylePriority.UseFont = false;
            this.nrRachunkuZle.Text = "12 123456789012345678901234";
            // 
            // nazwa1
            // 
            this.nazwa1.Dpi = 254F;
            this.nazwa1.Font = new DevExpress.Drawing.DXFont("Courier New", 13.25F);
            this.nazwa1.LocationFloat = new DevExpress.Utils.PointFloat(110F, 556.75F);
            this.nazwa1.Name = "nazwa1";
            this.nazwa1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.nazwa1.SizeF = new System.Drawing.SizeF(1143F, 58.42F);
            this.nazwa1.StylePriority.UseFont = false;
            this.nazwa1.Text = "Jan Nowak firma jakas tam";
            // 
            // nazwa2
            // 
            this.nazwa2.Dpi = 254F;
            this.nazwa2.Font = new DevExpress.Drawing.DXFont("Courier New", 13.25F);
            this.nazwa2.LocationFloat = new DevExpress.Utils.PointFloat(110F, 636.125F);
            this.nazwa2.Name = "nazwa2";
            this.nazwa2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.nazwa2.SizeF = new System.Drawing.SizeF(1444.625F, 58.41998F);
            this.nazwa2.StylePriority.UseFont = false;
            this.nazwa2.Text = "ul.Przykładowa 1/2 00-001 Miasto";
            // 
            // tytulem1
            // 
            this.tytulem1.Dpi = 254F;
            this.tytulem1.Font = new DevExpress.Drawing.DXFont("Courier New", 13.25F);
            this.tytulem1.LocationFloat = new DevExpress.Utils.PointFloat(109.9999F, 720.7917F);
            this.tytulem1.Name = "tytulem1";
            this.tytulem1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.tytulem1.SizeF = new System.Drawing.SizeF(1444.625F, 58.41998F);
            this.tytulem1.StylePriority.UseFont = false;
            this.tytulem1.Text = "faktura nr 3/2014";
            // 
            // tytulem2
            // 
            this.tytulem2.Dpi = 254F;
            this.tytulem2.Font = new DevExpress.Drawing.DXFont("Courier New", 13.25F);
            this.tytulem2.LocationFloat = new DevExpress.Utils.PointFloat(109.9999F, 802.8125F);
            this.tytulem2.Name = "tytulem2";
            this.tytulem2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.tytulem2.SizeF = new System.Drawing.SizeF(1444.625F, 58.41998F);
            this.tytulem2.StylePriority.UseFont = false;
            // 
            // data
            // 
            this.data.Dpi = 254F;
            this.data.Font = new DevExpress.Drawing.DXFont("Courier New", 13.25F);
            this.data.LocationFloat = new DevExpress.Utils.PointFloat(109.9999F, 887.4791F);
            this.data.Name = "data";
            this.data.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.data.SizeF = new System.Drawing.SizeF(595.3126F, 58.42004F);
            this.data.StylePriority.UseFont = false;
            this.data.Text = "20-08-2015";
            // 
            // xrLabel1
            // 
            this.xrLabel1.Dpi = 254F;
            this.xrLabel1.Font = new DevExpress.Drawing.DXFont("Courier New", 13.25F);
            this.xrLabel1.LocationFloat = new DevExpress.Utils.PointFloat(110F, 1214.399F);
            this.xrLabel1.Name = "xrLabel1";
            this.xrLabel1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel1.SizeF = new System.Drawing.SizeF(1143F, 58.42F);
            this.xrLabel1.StylePriority.UseFont = false;
            this.xrLabel1.Text = "Przykładowa Firma Anna Kowalska";
            // 
            // xrLabel2
            // 
            this.xrLabel2.Dpi = 254F;
            this.xrLabel2.Font = new DevExpress.Drawing.DXFont("Courier New", 13.25F);
            this.xrLabel2.LocationFloat = new DevExpress.Utils.PointFloat(109.9999F, 1294.545F);
            this.xrLabel2.Name = "xrLabel2";
            this.xrLabel2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel2.SizeF = new System.Drawing.SizeF(1143F, 58.42F);
            this.xrLabel2.StylePriority.UseFont = false;
            this.xrLabel2.Text = "PKOBP";
            // 
            // xrLabel3
            // 
            this.xrLabel3.Dpi = 254F;
            this.xrLabel3.Font = new DevExpress.Drawing.DXFont("Courier New", 13.25F);
            this.xrLabel3.LocationFloat = new DevExpress.Utils.PointFloat(110F, 1384.399F);
            this.xrLabel3.Name = "xrLabel3";
            this.xrLabel3.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel3.SizeF = new System.Drawing.SizeF(1143F, 58.42F);
            this.xrLabel3.StylePriority.UseFont = false;
            this.xrLabel3.Text = "12 123456789012345678901234";
            // 
            // xrLabel4
            // 
            this.xrLabel4.Dpi = 254F;
            this.xrLabel4.Font = new DevExpress.Drawing.DXFont("Courier New", 13.25F);
            this.xrLabel4.LocationFloat = new DevExpress.Utils.PointFloat(879.9998F, 1474.399F);
            this.xrLabel4.Name = "xrLabel4";
            this.xrLabel4.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel4.SizeF = new System.Drawing.SizeF(558.2708F, 58.41998F);
            this.xrLabel4.StylePriority.UseFont = false;
            this.xrLabel4.Text = "201,60";
            // 
            // xrLabel5
            // 
            this.xrLabel5.Dpi = 254F;
            this.xrLabel5.Font = new DevExpress.Drawing.DXFont("Courier New", 13.25F);
            this.xrLabel5.LocationFloat = new DevExpress.Utils.PointFloat(110F, 1556.483F);
            this.xrLabel5.Name = "xrLabel5";
            this.xrLabel5.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel5.SizeF = new System.Drawing.SizeF(1143F, 58.42F);
            this.xrLabel5.StylePriority.UseFont = false;
            this.xrLabel5.Text = "12 123456789012345678901234";
            // 
            // xrLabel6
            // 
            this.xrLabel6.Dpi = 254F;
            this.xrLabel6.Font = new DevExpress.Drawing.DXFont("Courier New", 13.25F);
            this.xrLabel6.LocationFloat = new DevExpress.Utils.PointFloat(110F, 1641.149F);
            this.xrLabel6.Name = "xrLabel6";
            this.xrLabel6.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel6.SizeF = new System.Drawing.SizeF(1143F, 58.42F);
            this.xrLabel6.StylePriority.UseFont = false;
            this.xrLabel6.Text = "Jan Nowak firma jakas tam";
            // 
            // xrLabel7
            // 
            this.xrLabel7.Dpi = 254F;
            this.xrLabel7.Font = new DevExpress.Drawing.DXFont("Courier New", 13.25F);
            this.xrLabel7.LocationFloat = new DevExpress.Utils.PointFloat(110F, 1720.524F);
            this.xrLabel7.Name = "xrLabel7";
            this.xrLabel7.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel7.SizeF = new System.Drawing.SizeF(1444.625F, 58.41998F);
            this.xrLabel7.StylePriority.UseFont = false;
            this.xrLabel7.Text = "ul.Przykładowa 1/2 00-001 Miasto";
            // 
            // xrLabel8
            // 
            this.xrLabel8.Dpi = 254F;
            this.xrLabel8.Font = new DevExpress.Drawing.DXFont("Courier New", 13.25F);
            this.xrLabel8.LocationFloat = new DevExpress.Utils.PointFloat(109.9999F, 1805.191F);
            this.xrLabel8.Name = "xrLabel8";
            this.xrLabel8.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel8.SizeF = new System.Drawing.SizeF(1444.625F, 58.41998F);
            this.xrLabel8.StylePriority.UseFont = false;
            this.xrLabel8.Text = "faktura nr 3/2014";
            // 
            // xrLabel9
            // 
            this.xrLabel9.Dpi = 254F;
            this.xrLabel9.Font = new DevExpress.Drawing.DXFont("Courier New", 13.25F);
            this.xrLabel9.LocationFloat = new DevExpress.Utils.PointFloat(109.9999F, 1887.212F);
            this.xrLabel9.Name = "xrLabel9";
            this.xrLabel9.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel9.SizeF = new System.Drawing.SizeF(1444.625F, 58.41998F);
            this.xrLabel9.StylePriority.UseFont = false;
            // 
            // xrLabel10
            // 
            this.xrLabel10.Dpi = 254F;
            this.xrLabel10.Font = new DevExpress.Drawing.DXFont("Courier New", 13.25F);
            this.xrLabel10.LocationFloat = new DevExpress.Utils.PointFloat(109.9999F, 1971.878F);
            this.xrLabel10.Name = "xrLabel10";
            this.xrLabel10.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabel10.SizeF = new System.Drawing.SizeF(595.3126F, 58.42004F);
            this.xrLabel10.StylePriority.UseFont = false;
            this.xrLabel10.Text = "20-08-2015";
            // 
            // PrzelewZwyklyReport
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail,
            this.TopMargin,
            this.BottomMargin});
            this.Dpi = 254F;
            this.Margins = new DevExpress.Drawing.DXMargins(254, 254, 48, 26);
            this.PageHeight = 2970;
            this.PageWidth = 2100;
            this.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4;
            this.ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            this.Version = "14.2";
            this.Watermark.Image = ((System.Drawing.Image)(resources.GetObject("PrzelewZwyklyReport.Watermark.Image")));
            this.Watermark.ImageViewMode = DevExpress.XtraPrinting.Drawing.ImageViewMode.Zoom;
            this.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.PrzelewZwyklyReport_BeforePrint);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #endregion

        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.XRLabel OdbiorcaLBL;
        private DevExpress.XtraReports.UI.XRLabel odbiorcaBank;
        private DevExpress.XtraReports.UI.XRLabel numerRachunkuOdb;
        private DevExpress.XtraReports.UI.XRLabel kwota;
        private DevExpress.XtraReports.UI.XRLabel nrRachunkuZle;
        private DevExpress.XtraReports.UI.XRLabel nazwa2;
        private DevExpress.XtraReports.UI.XRLabel nazwa1;
        private DevExpress.XtraReports.UI.XRLabel tytulem1;
        private DevExpress.XtraReports.UI.XRLabel tytulem2;
        private DevExpress.XtraReports.UI.XRLabel data;
        private DevExpress.XtraReports.UI.XRLabel xrLabel1;
        private DevExpress.XtraReports.UI.XRLabel xrLabel2;
        private DevExpress.XtraReports.UI.XRLabel xrLabel3;
        private DevExpress.XtraReports.UI.XRLabel xrLabel4;
        private DevExpress.XtraReports.UI.XRLabel xrLabel5;
        private DevExpress.XtraReports.UI.XRLabel xrLabel6;
        private DevExpress.XtraReports.UI.XRLabel xrLabel7;
        private DevExpress.XtraReports.UI.XRLabel xrLabel8;
        private DevExpress.XtraReports.UI.XRLabel xrLabel9;
        private DevExpress.XtraReports.UI.XRLabel xrLabel10;
    }
}
