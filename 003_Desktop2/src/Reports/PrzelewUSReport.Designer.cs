namespace Desktop2.Reports
{
    partial class PrzelewUSReport
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.XRLabel nazwaUrzedu;
        private DevExpress.XtraReports.UI.XRLabel numerKonta;
        private DevExpress.XtraReports.UI.XRLabel kwota;
        private DevExpress.XtraReports.UI.XRLabel numerKontaWplacajacego;
        private DevExpress.XtraReports.UI.XRLabel NazwaFirmy;
        private DevExpress.XtraReports.UI.XRLabel adres;
        private DevExpress.XtraReports.UI.XRLabel Identyfikator;
        private DevExpress.XtraReports.UI.XRLabel typIdentyfikatora;
        private DevExpress.XtraReports.UI.XRLabel Rok;
        private DevExpress.XtraReports.UI.XRLabel typOkresu;
        private DevExpress.XtraReports.UI.XRLabel numerOkresu;
        private DevExpress.XtraReports.UI.XRLabel symbolFormularza;
        private DevExpress.XtraReports.UI.XRLabel IdentyfikacjaZob;
        private DevExpress.XtraReports.UI.XRLabel xrLabel2;
        private DevExpress.XtraReports.UI.XRLabel xrLabel3;
        private DevExpress.XtraReports.UI.XRLabel xrLabel4;
        private DevExpress.XtraReports.UI.XRLabel xrLabel5;
        private DevExpress.XtraReports.UI.XRLabel xrLabel6;
        private DevExpress.XtraReports.UI.XRLabel xrLabel7;
        private DevExpress.XtraReports.UI.XRLabel xrLabel8;
        private DevExpress.XtraReports.UI.XRLabel xrLabel9;
        private DevExpress.XtraReports.UI.XRLabel xrLabel10;
        private DevExpress.XtraReports.UI.XRLabel xrLabel11;
        private DevExpress.XtraReports.UI.XRLabel xrLabel12;
        private DevExpress.XtraReports.UI.XRLabel xrLabel13;
        private DevExpress.XtraReports.UI.XRLabel xrLabel14;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Desktop2.Reports.PrzelewUSReport));
            Detail = new DevExpress.XtraReports.UI.DetailBand();
            nazwaUrzedu = new DevExpress.XtraReports.UI.XRLabel();
            TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            numerKonta = new DevExpress.XtraReports.UI.XRLabel();
            kwota = new DevExpress.XtraReports.UI.XRLabel();
            numerKontaWplacajacego = new DevExpress.XtraReports.UI.XRLabel();
            NazwaFirmy = new DevExpress.XtraReports.UI.XRLabel();
            adres = new DevExpress.XtraReports.UI.XRLabel();
            Identyfikator = new DevExpress.XtraReports.UI.XRLabel();
            typIdentyfikatora = new DevExpress.XtraReports.UI.XRLabel();
            Rok = new DevExpress.XtraReports.UI.XRLabel();
            typOkresu = new DevExpress.XtraReports.UI.XRLabel();
            numerOkresu = new DevExpress.XtraReports.UI.XRLabel();
            symbolFormularza = new DevExpress.XtraReports.UI.XRLabel();
            IdentyfikacjaZob = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel2 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel3 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel4 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel5 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel6 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel7 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel8 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel9 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel10 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel11 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel12 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel13 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel14 = new DevExpress.XtraReports.UI.XRLabel();
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();
            //
            // Detail
            //
            Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabel2, xrLabel3, xrLabel4, xrLabel5, xrLabel6, xrLabel7, xrLabel8, xrLabel9, xrLabel10, xrLabel11, xrLabel12, xrLabel13, xrLabel14, IdentyfikacjaZob, symbolFormularza, numerOkresu, typOkresu, Rok, typIdentyfikatora, Identyfikator, adres, NazwaFirmy, numerKontaWplacajacego, kwota, numerKonta, nazwaUrzedu });
            Detail.Dpi = 254F;
            Detail.HeightF = 2140.479F;
            Detail.Name = "Detail";
            Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0F, 0F, 0F, 0F, 254F);
            Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            //
            // nazwaUrzedu
            //
            nazwaUrzedu.Dpi = 254F;
            nazwaUrzedu.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            nazwaUrzedu.LocationFloat = new DevExpress.Utils.PointFloat(110F, 185F);
            nazwaUrzedu.Name = "nazwaUrzedu";
            nazwaUrzedu.Padding = new DevExpress.XtraPrinting.PaddingInfo(5F, 5F, 0F, 0F, 254F);
            nazwaUrzedu.SizeF = new System.Drawing.SizeF(1354.667F, 58.42F);
            nazwaUrzedu.StylePriority.UseFont = false;
            nazwaUrzedu.Text = "URZĄD SKARBOWY W SANDOMIERZU";
            //
            // TopMargin
            //
            TopMargin.Dpi = 254F;
            TopMargin.HeightF = 66F;
            TopMargin.Name = "TopMargin";
            TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0F, 0F, 0F, 0F, 254F);
            TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            //
            // BottomMargin
            //
            BottomMargin.Dpi = 254F;
            BottomMargin.HeightF = 77F;
            BottomMargin.Name = "BottomMargin";
            BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0F, 0F, 0F, 0F, 254F);
            BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            //
            // numerKonta
            //
            numerKonta.Dpi = 254F;
            numerKonta.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            numerKonta.LocationFloat = new DevExpress.Utils.PointFloat(110F, 350F);
            numerKonta.Name = "numerKonta";
            numerKonta.Padding = new DevExpress.XtraPrinting.PaddingInfo(5F, 5F, 0F, 0F, 254F);
            numerKonta.SizeF = new System.Drawing.SizeF(1354.667F, 58.42F);
            numerKonta.StylePriority.UseFont = false;
            numerKonta.Text = "20 1010 1674 004 3322 2100 0000";
            //
            // kwota
            //
            kwota.Dpi = 254F;
            kwota.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            kwota.LocationFloat = new DevExpress.Utils.PointFloat(880F, 420F);
            kwota.Name = "kwota";
            kwota.Padding = new DevExpress.XtraPrinting.PaddingInfo(5F, 5F, 0F, 0F, 254F);
            kwota.SizeF = new System.Drawing.SizeF(616.4791F, 58.41998F);
            kwota.StylePriority.UseFont = false;
            kwota.Text = "2000,67";
            //
            // numerKontaWplacajacego
            //
            numerKontaWplacajacego.Dpi = 254F;
            numerKontaWplacajacego.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            numerKontaWplacajacego.LocationFloat = new DevExpress.Utils.PointFloat(110F, 500F);
            numerKontaWplacajacego.Name = "numerKontaWplacajacego";
            numerKontaWplacajacego.Padding = new DevExpress.XtraPrinting.PaddingInfo(5F, 5F, 0F, 0F, 254F);
            numerKontaWplacajacego.SizeF = new System.Drawing.SizeF(1386.479F, 58.42001F);
            numerKontaWplacajacego.StylePriority.UseFont = false;
            numerKontaWplacajacego.Text = "20 1010 1674 004 3322 2100 0000";
            //
            // NazwaFirmy
            //
            NazwaFirmy.Dpi = 254F;
            NazwaFirmy.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            NazwaFirmy.LocationFloat = new DevExpress.Utils.PointFloat(110F, 580F);
            NazwaFirmy.Name = "NazwaFirmy";
            NazwaFirmy.Padding = new DevExpress.XtraPrinting.PaddingInfo(5F, 5F, 0F, 0F, 254F);
            NazwaFirmy.SizeF = new System.Drawing.SizeF(1386.479F, 58.42001F);
            NazwaFirmy.StylePriority.UseFont = false;
            NazwaFirmy.Text = "Przykładowy Podatnik";
            //
            // adres
            //
            adres.Dpi = 254F;
            adres.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            adres.LocationFloat = new DevExpress.Utils.PointFloat(110F, 660F);
            adres.Name = "adres";
            adres.Padding = new DevExpress.XtraPrinting.PaddingInfo(5F, 5F, 0F, 0F, 254F);
            adres.SizeF = new System.Drawing.SizeF(1386.479F, 58.42001F);
            adres.StylePriority.UseFont = false;
            adres.Text = "UL. PRZYKŁADOWA 1/2 00-000 MIASTO";
            //
            // Identyfikator
            //
            Identyfikator.Dpi = 254F;
            Identyfikator.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            Identyfikator.LocationFloat = new DevExpress.Utils.PointFloat(110F, 750F);
            Identyfikator.Name = "Identyfikator";
            Identyfikator.Padding = new DevExpress.XtraPrinting.PaddingInfo(5F, 5F, 0F, 0F, 254F);
            Identyfikator.SizeF = new System.Drawing.SizeF(685.3331F, 58.42004F);
            Identyfikator.StylePriority.UseFont = false;
            Identyfikator.Text = "AAA 33345234";
            //
            // typIdentyfikatora
            //
            typIdentyfikatora.Dpi = 254F;
            typIdentyfikatora.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            typIdentyfikatora.LocationFloat = new DevExpress.Utils.PointFloat(880F, 750F);
            typIdentyfikatora.Name = "typIdentyfikatora";
            typIdentyfikatora.Padding = new DevExpress.XtraPrinting.PaddingInfo(5F, 5F, 0F, 0F, 254F);
            typIdentyfikatora.SizeF = new System.Drawing.SizeF(92.66638F, 58.42004F);
            typIdentyfikatora.StylePriority.UseFont = false;
            typIdentyfikatora.Text = "P";
            //
            // Rok
            //
            Rok.Dpi = 254F;
            Rok.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            Rok.LocationFloat = new DevExpress.Utils.PointFloat(1080.75F, 750F);
            Rok.Name = "Rok";
            Rok.Padding = new DevExpress.XtraPrinting.PaddingInfo(5F, 5F, 0F, 0F, 254F);
            Rok.SizeF = new System.Drawing.SizeF(84.729F, 58.42004F);
            Rok.StylePriority.UseFont = false;
            Rok.Text = "15";
            //
            // typOkresu
            //
            typOkresu.Dpi = 254F;
            typOkresu.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            typOkresu.LocationFloat = new DevExpress.Utils.PointFloat(1190F, 750F);
            typOkresu.Name = "typOkresu";
            typOkresu.Padding = new DevExpress.XtraPrinting.PaddingInfo(5F, 5F, 0F, 0F, 254F);
            typOkresu.SizeF = new System.Drawing.SizeF(49.45837F, 58.41998F);
            typOkresu.StylePriority.UseFont = false;
            typOkresu.Text = "M";
            //
            // numerOkresu
            //
            numerOkresu.Dpi = 254F;
            numerOkresu.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            numerOkresu.LocationFloat = new DevExpress.Utils.PointFloat(1250F, 750F);
            numerOkresu.Name = "numerOkresu";
            numerOkresu.Padding = new DevExpress.XtraPrinting.PaddingInfo(5F, 5F, 0F, 0F, 254F);
            numerOkresu.SizeF = new System.Drawing.SizeF(150F, 58.42F);
            numerOkresu.StylePriority.UseFont = false;
            numerOkresu.Text = "06";
            //
            // symbolFormularza
            //
            symbolFormularza.Dpi = 254F;
            symbolFormularza.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            symbolFormularza.LocationFloat = new DevExpress.Utils.PointFloat(110F, 836.7499F);
            symbolFormularza.Name = "symbolFormularza";
            symbolFormularza.Padding = new DevExpress.XtraPrinting.PaddingInfo(5F, 5F, 0F, 0F, 254F);
            symbolFormularza.SizeF = new System.Drawing.SizeF(370.479F, 58.42004F);
            symbolFormularza.StylePriority.UseFont = false;
            symbolFormularza.Text = "PIT-37";
            //
            // IdentyfikacjaZob
            //
            IdentyfikacjaZob.Dpi = 254F;
            IdentyfikacjaZob.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            IdentyfikacjaZob.LocationFloat = new DevExpress.Utils.PointFloat(480.479F, 836.7499F);
            IdentyfikacjaZob.Name = "IdentyfikacjaZob";
            IdentyfikacjaZob.Padding = new DevExpress.XtraPrinting.PaddingInfo(5F, 5F, 0F, 0F, 254F);
            IdentyfikacjaZob.SizeF = new System.Drawing.SizeF(370.479F, 58.42004F);
            IdentyfikacjaZob.StylePriority.UseFont = false;
            IdentyfikacjaZob.Text = "podatek";
            //
            // xrLabel2
            //
            xrLabel2.Dpi = 254F;
            xrLabel2.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            xrLabel2.LocationFloat = new DevExpress.Utils.PointFloat(110F, 1215.217F);
            xrLabel2.Name = "xrLabel2";
            xrLabel2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5F, 5F, 0F, 0F, 254F);
            xrLabel2.SizeF = new System.Drawing.SizeF(1354.667F, 58.42F);
            xrLabel2.StylePriority.UseFont = false;
            xrLabel2.Text = "URZĄD SKARBOWY W SANDOMIERZU";
            //
            // xrLabel3
            //
            xrLabel3.Dpi = 254F;
            xrLabel3.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            xrLabel3.LocationFloat = new DevExpress.Utils.PointFloat(110F, 1380.217F);
            xrLabel3.Name = "xrLabel3";
            xrLabel3.Padding = new DevExpress.XtraPrinting.PaddingInfo(5F, 5F, 0F, 0F, 254F);
            xrLabel3.SizeF = new System.Drawing.SizeF(1354.667F, 58.42F);
            xrLabel3.StylePriority.UseFont = false;
            xrLabel3.Text = "20 1010 1674 004 3322 2100 0000";
            //
            // xrLabel4
            //
            xrLabel4.Dpi = 254F;
            xrLabel4.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            xrLabel4.LocationFloat = new DevExpress.Utils.PointFloat(880F, 1450.217F);
            xrLabel4.Name = "xrLabel4";
            xrLabel4.Padding = new DevExpress.XtraPrinting.PaddingInfo(5F, 5F, 0F, 0F, 254F);
            xrLabel4.SizeF = new System.Drawing.SizeF(616.4791F, 58.41998F);
            xrLabel4.StylePriority.UseFont = false;
            xrLabel4.Text = "2000,67";
            //
            // xrLabel5
            //
            xrLabel5.Dpi = 254F;
            xrLabel5.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            xrLabel5.LocationFloat = new DevExpress.Utils.PointFloat(110F, 1530.217F);
            xrLabel5.Name = "xrLabel5";
            xrLabel5.Padding = new DevExpress.XtraPrinting.PaddingInfo(5F, 5F, 0F, 0F, 254F);
            xrLabel5.SizeF = new System.Drawing.SizeF(1386.479F, 58.42001F);
            xrLabel5.StylePriority.UseFont = false;
            xrLabel5.Text = "20 1010 1674 004 3322 2100 0000";
            //
            // xrLabel6
            //
            xrLabel6.Dpi = 254F;
            xrLabel6.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            xrLabel6.LocationFloat = new DevExpress.Utils.PointFloat(110F, 1610.217F);
            xrLabel6.Name = "xrLabel6";
            xrLabel6.Padding = new DevExpress.XtraPrinting.PaddingInfo(5F, 5F, 0F, 0F, 254F);
            xrLabel6.SizeF = new System.Drawing.SizeF(1386.479F, 58.42001F);
            xrLabel6.StylePriority.UseFont = false;
            xrLabel6.Text = "Przykładowy Podatnik";
            //
            // xrLabel7
            //
            xrLabel7.Dpi = 254F;
            xrLabel7.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            xrLabel7.LocationFloat = new DevExpress.Utils.PointFloat(110F, 1690.217F);
            xrLabel7.Name = "xrLabel7";
            xrLabel7.Padding = new DevExpress.XtraPrinting.PaddingInfo(5F, 5F, 0F, 0F, 254F);
            xrLabel7.SizeF = new System.Drawing.SizeF(1386.479F, 58.42001F);
            xrLabel7.StylePriority.UseFont = false;
            xrLabel7.Text = "UL. PRZYKŁADOWA 1/2 00-000 MIASTO";
            //
            // xrLabel8
            //
            xrLabel8.Dpi = 254F;
            xrLabel8.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            xrLabel8.LocationFloat = new DevExpress.Utils.PointFloat(110F, 1780.217F);
            xrLabel8.Name = "xrLabel8";
            xrLabel8.Padding = new DevExpress.XtraPrinting.PaddingInfo(5F, 5F, 0F, 0F, 254F);
            xrLabel8.SizeF = new System.Drawing.SizeF(685.3331F, 58.42004F);
            xrLabel8.StylePriority.UseFont = false;
            xrLabel8.Text = "AAA 33345234";
            //
            // xrLabel9
            //
            xrLabel9.Dpi = 254F;
            xrLabel9.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            xrLabel9.LocationFloat = new DevExpress.Utils.PointFloat(880F, 1780.217F);
            xrLabel9.Name = "xrLabel9";
            xrLabel9.Padding = new DevExpress.XtraPrinting.PaddingInfo(5F, 5F, 0F, 0F, 254F);
            xrLabel9.SizeF = new System.Drawing.SizeF(92.66638F, 58.42004F);
            xrLabel9.StylePriority.UseFont = false;
            xrLabel9.Text = "P";
            //
            // xrLabel10
            //
            xrLabel10.Dpi = 254F;
            xrLabel10.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            xrLabel10.LocationFloat = new DevExpress.Utils.PointFloat(1080.75F, 1780.217F);
            xrLabel10.Name = "xrLabel10";
            xrLabel10.Padding = new DevExpress.XtraPrinting.PaddingInfo(5F, 5F, 0F, 0F, 254F);
            xrLabel10.SizeF = new System.Drawing.SizeF(84.729F, 58.42004F);
            xrLabel10.StylePriority.UseFont = false;
            xrLabel10.Text = "15";
            //
            // xrLabel11
            //
            xrLabel11.Dpi = 254F;
            xrLabel11.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            xrLabel11.LocationFloat = new DevExpress.Utils.PointFloat(1190F, 1780.217F);
            xrLabel11.Name = "xrLabel11";
            xrLabel11.Padding = new DevExpress.XtraPrinting.PaddingInfo(5F, 5F, 0F, 0F, 254F);
            xrLabel11.SizeF = new System.Drawing.SizeF(49.45837F, 58.41998F);
            xrLabel11.StylePriority.UseFont = false;
            xrLabel11.Text = "M";
            //
            // xrLabel12
            //
            xrLabel12.Dpi = 254F;
            xrLabel12.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            xrLabel12.LocationFloat = new DevExpress.Utils.PointFloat(1250F, 1780.217F);
            xrLabel12.Name = "xrLabel12";
            xrLabel12.Padding = new DevExpress.XtraPrinting.PaddingInfo(5F, 5F, 0F, 0F, 254F);
            xrLabel12.SizeF = new System.Drawing.SizeF(150F, 58.42F);
            xrLabel12.StylePriority.UseFont = false;
            xrLabel12.Text = "06";
            //
            // xrLabel13
            //
            xrLabel13.Dpi = 254F;
            xrLabel13.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            xrLabel13.LocationFloat = new DevExpress.Utils.PointFloat(110F, 1866.967F);
            xrLabel13.Name = "xrLabel13";
            xrLabel13.Padding = new DevExpress.XtraPrinting.PaddingInfo(5F, 5F, 0F, 0F, 254F);
            xrLabel13.SizeF = new System.Drawing.SizeF(370.479F, 58.42004F);
            xrLabel13.StylePriority.UseFont = false;
            xrLabel13.Text = "PIT-37";
            //
            // xrLabel14
            //
            xrLabel14.Dpi = 254F;
            xrLabel14.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            xrLabel14.LocationFloat = new DevExpress.Utils.PointFloat(480.4789F, 1866.967F);
            xrLabel14.Name = "xrLabel14";
            xrLabel14.Padding = new DevExpress.XtraPrinting.PaddingInfo(5F, 5F, 0F, 0F, 254F);
            xrLabel14.SizeF = new System.Drawing.SizeF(370.479F, 58.42004F);
            xrLabel14.StylePriority.UseFont = false;
            xrLabel14.Text = "podatek";
            //
            // Bands
            //
            Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { Detail, TopMargin, BottomMargin });
            Dpi = 254F;
            Margins = new System.Drawing.Printing.Margins(254, 254, 66, 77);
            PageHeight = 2970;
            PageWidth = 2100;
            PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4;
            ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            Version = "14.2";
            Watermark.Image = (System.Drawing.Image)resources.GetObject("PrzelewUSReport.Watermark.Image");
            Watermark.ImageViewMode = DevExpress.XtraPrinting.Drawing.ImageViewMode.Zoom;
            BeforePrint += PrzelewUSReport_BeforePrint;
            ((System.ComponentModel.ISupportInitialize)this).EndInit();
        }

        #endregion
    }
}
