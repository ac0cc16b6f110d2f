namespace Desktop2.Reports {
    using System;
    using System.ComponentModel;
    using DevExpress.XtraReports.UI;

    public class KopertaReport : XtraReport {
        public float Rozmiar { get; set; }
        public float PozycjaX { get; set; }
        public float PozycjaY { get; set; }
        public bool DrukujSprzedawce { get; set; }
        public bool Priorytet { get; set; }
        public string NadawcaNazwa { get; set; }
        public string NadawcaAdres { get; set; }
        public string NadawcaKodMiasto { get; set; }

        public KopertaReport() {
            this.InitializeComponent();
            this.PrintingSystem.AfterMarginsChange += PrintingSystem_AfterMarginsChange;
            this.PrintingSystem.PageSettingsChanged += PrintingSystem_PageSettingsChanged;
        }

        void PrintingSystem_AfterMarginsChange(object sender, DevExpress.XtraPrinting.MarginsChangeEventArgs e) {
            ChangeReportSettings(sender);
        }

        void PrintingSystem_PageSettingsChanged(object sender, EventArgs e) {
            ChangeReportSettings(sender);
        }

        private void ChangeReportSettings(object sender) {
            var pss = sender as DevExpress.XtraPrinting.PrintingSystemBase;
            this.Margins.Top = pss.PageMargins.Top;
            this.Margins.Bottom = pss.PageMargins.Bottom;
            this.Margins.Left = pss.PageMargins.Left;
            this.Margins.Right = pss.PageMargins.Right;
            this.PaperKind = pss.PageSettings.PaperKind;
            this.PaperName = pss.PageSettings.PaperName;
            this.Landscape = pss.PageSettings.Landscape;
            this.CreateDocument();
        }

        private void CreateDokument() {
            FakturaData.Kotrahent klient = (this.DataSource as DevExpress.DataAccess.ObjectBinding.ObjectDataSource).DataSource as FakturaData.Kotrahent;

            var panel = Helpers.Printing.CreatePanel("Adres", false, 0, this);
            panel.Borders = DevExpress.XtraPrinting.BorderSide.None;

            var name = Helpers.Printing.CreateLabel(this, panel.Controls, klient.Name,
                Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", Rozmiar), "nazwa", false, 0, 0, true);
            name.Borders = DevExpress.XtraPrinting.BorderSide.None;
            var adr = Helpers.Printing.CreateLabel(this, panel.Controls, klient.Adress,
                Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", Rozmiar), "adres", false, name.BottomF, 0, true);
            adr.Borders = DevExpress.XtraPrinting.BorderSide.None;
            var kod = Helpers.Printing.CreateLabel(this, panel.Controls, klient.Code + " " + klient.City,
                Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", Rozmiar), "kod", false, adr.BottomF, 0, true);
            kod.Borders = DevExpress.XtraPrinting.BorderSide.None;
            panel.HeightF = kod.BottomF;

            panel.BeforePrint += Uwagi_BeforePrint;
            panel.CanGrow = false;
            Detail.Controls.Add(panel);

            if (DrukujSprzedawce && !string.IsNullOrWhiteSpace(NadawcaNazwa)) {
                var nadPanel = Helpers.Printing.CreatePanel("Nadawca", false, 0, this);
                nadPanel.Borders = DevExpress.XtraPrinting.BorderSide.None;
                var nadFont = new System.Drawing.Font("Tahoma", Math.Max(Rozmiar - 2, 8));

                var nadName = Helpers.Printing.CreateLabel(this, nadPanel.Controls, NadawcaNazwa,
                    Helpers.Printing.LabelPosition.Left, nadFont, "nadNazwa", false, 0, 0, true);
                nadName.Borders = DevExpress.XtraPrinting.BorderSide.None;
                var nadAdres = Helpers.Printing.CreateLabel(this, nadPanel.Controls, NadawcaAdres ?? "",
                    Helpers.Printing.LabelPosition.Left, nadFont, "nadAdres", false, nadName.BottomF, 0, true);
                nadAdres.Borders = DevExpress.XtraPrinting.BorderSide.None;
                var nadKod = Helpers.Printing.CreateLabel(this, nadPanel.Controls, NadawcaKodMiasto ?? "",
                    Helpers.Printing.LabelPosition.Left, nadFont, "nadKod", false, nadAdres.BottomF, 0, true);
                nadKod.Borders = DevExpress.XtraPrinting.BorderSide.None;
                nadPanel.HeightF = nadKod.BottomF;

                nadPanel.CanGrow = false;
                nadPanel.BeforePrint += Nadawca_BeforePrint;
                Detail.Controls.Add(nadPanel);
            }

            if (Priorytet) {
                var etykieta = Helpers.Printing.CreateLabel(this, Detail.Controls, "PRIORYTET",
                    Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 14, System.Drawing.FontStyle.Bold),
                    "priorytet", false, 0, 0, true);
                etykieta.Borders = DevExpress.XtraPrinting.BorderSide.None;
                etykieta.BeforePrint += Priorytet_BeforePrint;
            }
        }

        private void Nadawca_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
            int mnoznik;
            var gfx = System.Drawing.Graphics.FromHwnd(IntPtr.Zero);
            if (this.ReportUnit == DevExpress.XtraReports.UI.ReportUnit.HundredthsOfAnInch) {
                gfx.PageUnit = System.Drawing.GraphicsUnit.Inch;
                mnoznik = 100;	//setne cala
            } else {
                gfx.PageUnit = System.Drawing.GraphicsUnit.Millimeter;
                mnoznik = 10;	//setne mm
            }

            var panel = (DevExpress.XtraReports.UI.XRPanel)sender;
            float width = 0;
            float top = 0;
            foreach (DevExpress.XtraReports.UI.XRControl item in panel.Controls) {
                item.Borders = DevExpress.XtraPrinting.BorderSide.None;
                DevExpress.XtraReports.UI.XRLabel etykieta = (DevExpress.XtraReports.UI.XRLabel)item;
                System.Drawing.SizeF size = gfx.MeasureString(etykieta.Text, etykieta.Font);
                etykieta.Width = Convert.ToInt32(size.Width * mnoznik);
                etykieta.Height = Convert.ToInt32(size.Height * mnoznik);
                etykieta.Top = Convert.ToInt32(top);
                top = etykieta.Bottom;
                if (item.WidthF > width) width = item.WidthF;
            }
            panel.WidthF = width;
            panel.LeftF = 0;
            panel.TopF = 0;
        }

        private void Priorytet_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
            int mnoznik;
            var gfx = System.Drawing.Graphics.FromHwnd(IntPtr.Zero);
            if (this.ReportUnit == DevExpress.XtraReports.UI.ReportUnit.HundredthsOfAnInch) {
                gfx.PageUnit = System.Drawing.GraphicsUnit.Inch;
                mnoznik = 100;
            } else {
                gfx.PageUnit = System.Drawing.GraphicsUnit.Millimeter;
                mnoznik = 10;
            }

            var etykieta = (DevExpress.XtraReports.UI.XRLabel)sender;
            System.Drawing.SizeF size = gfx.MeasureString(etykieta.Text, etykieta.Font);
            etykieta.Width = Convert.ToInt32(size.Width * mnoznik);
            etykieta.Height = Convert.ToInt32(size.Height * mnoznik);
            etykieta.LeftF = this.PageWidth - this.Margins.Right - this.Margins.Left - etykieta.WidthF - 20;
            etykieta.TopF = 0;
        }

        private void Uwagi_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
            int mnoznik;
            System.Drawing.Graphics gfx = System.Drawing.Graphics.FromHwnd(IntPtr.Zero);
            if (this.ReportUnit == DevExpress.XtraReports.UI.ReportUnit.HundredthsOfAnInch) {
                gfx.PageUnit = System.Drawing.GraphicsUnit.Inch;
                mnoznik = 100;	//setne cala
            } else {
                gfx.PageUnit = System.Drawing.GraphicsUnit.Millimeter;
                mnoznik = 10;	//setne mm
            }
            DevExpress.XtraReports.UI.XRPanel panel = (DevExpress.XtraReports.UI.XRPanel)sender;
            float width = 0;
            float top = 0;
            foreach (DevExpress.XtraReports.UI.XRControl item in panel.Controls) {
                item.Borders = DevExpress.XtraPrinting.BorderSide.None;
                DevExpress.XtraReports.UI.XRLabel etykieta = (DevExpress.XtraReports.UI.XRLabel)item;
                System.Drawing.SizeF size = gfx.MeasureString(etykieta.Text, etykieta.Font);
                etykieta.Width = Convert.ToInt32(size.Width * mnoznik);
                etykieta.Height = Convert.ToInt32(size.Height * mnoznik);
                etykieta.Top = Convert.ToInt32(top);
                top = etykieta.Bottom;

                if (item.WidthF > width) width = item.WidthF;
            }
            panel.WidthF = width;
            panel.LeftF = this.PageWidth - this.Margins.Right - this.Margins.Left - panel.WidthF - (PozycjaX * 10);
            panel.TopF = this.PageHeight - this.Margins.Top - this.Margins.Bottom - panel.HeightF - (PozycjaY * 10);
        }

        private void KopertaReport_BeforePrint(object sender, CancelEventArgs e) {
            CreateDokument();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.CzcionkaSize = new DevExpress.XtraReports.Parameters.Parameter();
            this.objectDataSource1 = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource();
            ((System.ComponentModel.ISupportInitialize)(this.objectDataSource1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            this.Detail.Dpi = 254F;
            this.Detail.HeightF = 42F;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0F, 0F, 0F, 0F, 254F);
            this.Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // TopMargin
            // 
            this.TopMargin.Dpi = 254F;
            this.TopMargin.HeightF = 24F;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0F, 0F, 0F, 0F, 254F);
            this.TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // BottomMargin
            // 
            this.BottomMargin.Dpi = 254F;
            this.BottomMargin.HeightF = 19F;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0F, 0F, 0F, 0F, 254F);
            this.BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // CzcionkaSize
            // 
            this.CzcionkaSize.Description = "Parameter1";
            this.CzcionkaSize.Name = "CzcionkaSize";
            this.CzcionkaSize.Type = typeof(decimal);
            this.CzcionkaSize.ValueInfo = "10";
            this.CzcionkaSize.Visible = false;
            // 
            // objectDataSource1
            // 
            this.objectDataSource1.DataSource = typeof(FakturaData.Kotrahent);
            this.objectDataSource1.Name = "objectDataSource1";
            // 
            // KopertaReport
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail,
            this.TopMargin,
            this.BottomMargin});
            this.ComponentStorage.AddRange(new System.ComponentModel.IComponent[] {
            this.objectDataSource1});
            this.DataSource = this.objectDataSource1;
            this.Dpi = 254F;
            this.Margins = new DevExpress.Drawing.DXMargins(254, 254, 24, 19);
            this.PageHeight = 2794;
            this.PageWidth = 2159;
            this.Parameters.AddRange(new DevExpress.XtraReports.Parameters.Parameter[] {
            this.CzcionkaSize});
            this.ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            this.Version = "14.2";
            this.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.KopertaReport_BeforePrint);
            ((System.ComponentModel.ISupportInitialize)(this.objectDataSource1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion

        private IContainer components;

        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;
        private DevExpress.XtraReports.Parameters.Parameter CzcionkaSize;
    }
}
