namespace Desktop2.Reports.NotaObciazeniowa
{
    using System.ComponentModel;

    public partial class NotaObciazeniowaReport
    {
        private IContainer components;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
        private DevExpress.XtraReports.UI.XRLabel wysNazwa;
        private DevExpress.XtraReports.UI.XRLabel artykul;
        private DevExpress.XtraReports.UI.XRLabel notaTitle;
        private DevExpress.XtraReports.UI.XRLabel miejsceData;
        private DevExpress.XtraReports.UI.XRLabel odbNIP;
        private DevExpress.XtraReports.UI.XRLabel odbKodCity;
        private DevExpress.XtraReports.UI.XRLabel odbAdres;
        private DevExpress.XtraReports.UI.XRLabel odbNazwa;
        private DevExpress.XtraReports.UI.XRLabel odbEtykieta;
        private DevExpress.XtraReports.UI.XRLabel wysNIP;
        private DevExpress.XtraReports.UI.XRLabel wysKodCity;
        private DevExpress.XtraReports.UI.XRLabel wysAdres;
        private DevExpress.XtraReports.UI.DetailReportBand DetailReport;
        private DevExpress.XtraReports.UI.DetailBand Detail1;
        private DevExpress.XtraReports.UI.XRTable xrTable2;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow2;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell8;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell10;
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader1;
        private DevExpress.XtraReports.UI.XRTable xrTable1;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow1;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell1;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell3;
        private DevExpress.XtraReports.UI.ReportFooterBand ReportFooter;
        private DevExpress.XtraReports.UI.GroupFooterBand GroupFooter1;
        private DevExpress.XtraReports.UI.XRLabel razem;
        private DevExpress.XtraReports.UI.XRLabel slownie;
        private DevExpress.XtraReports.UI.XRLabel konto;
        private DevExpress.XtraReports.UI.XRLabel podpisWystawca;
        private DevExpress.XtraReports.UI.XRLabel podpisOdbiorca;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            DevExpress.XtraReports.UI.XRSummary xrSummary = new DevExpress.XtraReports.UI.XRSummary();
            Detail = new DevExpress.XtraReports.UI.DetailBand();
            TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
            artykul = new DevExpress.XtraReports.UI.XRLabel();
            notaTitle = new DevExpress.XtraReports.UI.XRLabel();
            miejsceData = new DevExpress.XtraReports.UI.XRLabel();
            odbNIP = new DevExpress.XtraReports.UI.XRLabel();
            odbKodCity = new DevExpress.XtraReports.UI.XRLabel();
            odbAdres = new DevExpress.XtraReports.UI.XRLabel();
            odbNazwa = new DevExpress.XtraReports.UI.XRLabel();
            odbEtykieta = new DevExpress.XtraReports.UI.XRLabel();
            wysNIP = new DevExpress.XtraReports.UI.XRLabel();
            wysKodCity = new DevExpress.XtraReports.UI.XRLabel();
            wysAdres = new DevExpress.XtraReports.UI.XRLabel();
            wysNazwa = new DevExpress.XtraReports.UI.XRLabel();
            objectDataSource1 = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource();
            DetailReport = new DevExpress.XtraReports.UI.DetailReportBand();
            Detail1 = new DevExpress.XtraReports.UI.DetailBand();
            xrTable2 = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow2 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell8 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell10 = new DevExpress.XtraReports.UI.XRTableCell();
            GroupHeader1 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            xrTable1 = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow1 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell1 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell3 = new DevExpress.XtraReports.UI.XRTableCell();
            ReportFooter = new DevExpress.XtraReports.UI.ReportFooterBand();
            GroupFooter1 = new DevExpress.XtraReports.UI.GroupFooterBand();
            razem = new DevExpress.XtraReports.UI.XRLabel();
            slownie = new DevExpress.XtraReports.UI.XRLabel();
            konto = new DevExpress.XtraReports.UI.XRLabel();
            podpisWystawca = new DevExpress.XtraReports.UI.XRLabel();
            podpisOdbiorca = new DevExpress.XtraReports.UI.XRLabel();
            ((ISupportInitialize)objectDataSource1).BeginInit();
            ((ISupportInitialize)xrTable2).BeginInit();
            ((ISupportInitialize)xrTable1).BeginInit();
            ((ISupportInitialize)this).BeginInit();
            Detail.HeightF = 0F;
            Detail.Name = "Detail";
            Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            TopMargin.HeightF = 13.54167F;
            TopMargin.Name = "TopMargin";
            TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            BottomMargin.HeightF = 176.0417F;
            BottomMargin.Name = "BottomMargin";
            BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            ReportHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            artykul,
            notaTitle,
            miejsceData,
            odbNIP,
            odbKodCity,
            odbAdres,
            odbNazwa,
            odbEtykieta,
            wysNIP,
            wysKodCity,
            wysAdres,
            wysNazwa});
            ReportHeader.HeightF = 387.5F;
            ReportHeader.Name = "ReportHeader";
            wysNazwa.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "Podatnik.Name")});
            wysNazwa.Font = new DevExpress.Drawing.DXFont("Times New Roman", 11F, DevExpress.Drawing.DXFontStyle.Bold);
            wysNazwa.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            wysNazwa.Name = "wysNazwa";
            wysNazwa.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            wysNazwa.SizeF = new System.Drawing.SizeF(357.2917F, 23F);
            wysNazwa.StylePriority.UseFont = false;
            wysAdres.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "Podatnik.Adress")});
            wysAdres.LocationFloat = new DevExpress.Utils.PointFloat(0F, 23F);
            wysAdres.Name = "wysAdres";
            wysAdres.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            wysAdres.SizeF = new System.Drawing.SizeF(357.2917F, 23F);
            wysKodCity.LocationFloat = new DevExpress.Utils.PointFloat(0F, 46F);
            wysKodCity.Name = "wysKodCity";
            wysKodCity.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            wysKodCity.SizeF = new System.Drawing.SizeF(357.2917F, 23F);
            wysKodCity.Text = "[Podatnik.Code] [Podatnik.City]";
            wysNIP.LocationFloat = new DevExpress.Utils.PointFloat(0F, 69F);
            wysNIP.Name = "wysNIP";
            wysNIP.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            wysNIP.SizeF = new System.Drawing.SizeF(357.2917F, 23F);
            wysNIP.Text = "NIP: [Podatnik.NIP]";
            odbEtykieta.Font = new DevExpress.Drawing.DXFont("Times New Roman", 10F);
            odbEtykieta.LocationFloat = new DevExpress.Utils.PointFloat(460.7083F, 118.625F);
            odbEtykieta.Name = "odbEtykieta";
            odbEtykieta.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            odbEtykieta.SizeF = new System.Drawing.SizeF(357.2917F, 23F);
            odbEtykieta.StylePriority.UseFont = false;
            odbEtykieta.Text = "Odbiorca:";
            odbNazwa.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "Kotrahent.Name")});
            odbNazwa.Font = new DevExpress.Drawing.DXFont("Times New Roman", 12F, DevExpress.Drawing.DXFontStyle.Bold);
            odbNazwa.LocationFloat = new DevExpress.Utils.PointFloat(460.7083F, 141.625F);
            odbNazwa.Name = "odbNazwa";
            odbNazwa.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            odbNazwa.SizeF = new System.Drawing.SizeF(357.2917F, 22.99998F);
            odbNazwa.StylePriority.UseFont = false;
            odbAdres.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "Kotrahent.Adress")});
            odbAdres.Font = new DevExpress.Drawing.DXFont("Times New Roman", 12F);
            odbAdres.LocationFloat = new DevExpress.Utils.PointFloat(460.7083F, 164.625F);
            odbAdres.Name = "odbAdres";
            odbAdres.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            odbAdres.SizeF = new System.Drawing.SizeF(357.2917F, 23F);
            odbAdres.StylePriority.UseFont = false;
            odbKodCity.Font = new DevExpress.Drawing.DXFont("Times New Roman", 12F);
            odbKodCity.LocationFloat = new DevExpress.Utils.PointFloat(460.7083F, 187.625F);
            odbKodCity.Name = "odbKodCity";
            odbKodCity.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            odbKodCity.SizeF = new System.Drawing.SizeF(357.2917F, 23F);
            odbKodCity.StylePriority.UseFont = false;
            odbKodCity.Text = "[Kotrahent.Code] [Kotrahent.City]";
            odbNIP.Font = new DevExpress.Drawing.DXFont("Times New Roman", 12F);
            odbNIP.LocationFloat = new DevExpress.Utils.PointFloat(460.7083F, 210.625F);
            odbNIP.Name = "odbNIP";
            odbNIP.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            odbNIP.SizeF = new System.Drawing.SizeF(357.2917F, 23F);
            odbNIP.StylePriority.UseFont = false;
            odbNIP.Text = "NIP: [Kotrahent.NIP]";
            miejsceData.LocationFloat = new DevExpress.Utils.PointFloat(0F, 118.625F);
            miejsceData.Name = "miejsceData";
            miejsceData.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            miejsceData.SizeF = new System.Drawing.SizeF(357.2917F, 23F);
            miejsceData.Text = "[MiejsceWystawienia], dnia [DataWystawienia!dd.MM.yyyy]";
            notaTitle.Font = new DevExpress.Drawing.DXFont("Times New Roman", 18F, DevExpress.Drawing.DXFontStyle.Bold);
            notaTitle.LocationFloat = new DevExpress.Utils.PointFloat(0F, 271.1667F);
            notaTitle.Name = "notaTitle";
            notaTitle.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            notaTitle.SizeF = new System.Drawing.SizeF(818.0001F, 23F);
            notaTitle.StylePriority.UseFont = false;
            notaTitle.StylePriority.UseTextAlignment = false;
            notaTitle.Text = "NOTA OBCIĄŻENIOWA NR [NumerNotyObciazeniowej]";
            notaTitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            artykul.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "TytulObciazenia")});
            artykul.LocationFloat = new DevExpress.Utils.PointFloat(0F, 313.875F);
            artykul.Multiline = true;
            artykul.Name = "artykul";
            artykul.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            artykul.SizeF = new System.Drawing.SizeF(818.0001F, 55.29166F);
            objectDataSource1.DataSource = typeof(FakturaData.NotaObciazeniowa);
            objectDataSource1.Name = "objectDataSource1";
            DetailReport.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            Detail1,
            GroupHeader1,
            GroupFooter1});
            DetailReport.DataMember = "Pozycje";
            DetailReport.DataSource = objectDataSource1;
            DetailReport.Level = 0;
            DetailReport.Name = "DetailReport";
            Detail1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrTable2 });
            Detail1.HeightF = 25F;
            Detail1.Name = "Detail1";
            xrTable2.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTable2.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrTable2.Name = "xrTable2";
            xrTable2.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] { xrTableRow2 });
            xrTable2.SizeF = new System.Drawing.SizeF(600F, 25F);
            xrTable2.StylePriority.UseBorders = false;
            xrTableRow2.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            xrTableCell8,
            xrTableCell10});
            xrTableRow2.Name = "xrTableRow2";
            xrTableRow2.Weight = 1D;
            xrTableCell8.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "Pozycje.Opis")});
            xrTableCell8.Name = "xrTableCell8";
            xrTableCell8.Weight = 3D;
            xrTableCell10.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "Pozycje.Kwota", "{0:c2}")});
            xrTableCell10.Name = "xrTableCell10";
            xrTableCell10.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            xrTableCell10.StylePriority.UseTextAlignment = false;
            xrTableCell10.Weight = 1D;
            GroupHeader1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrTable1 });
            GroupHeader1.HeightF = 25F;
            GroupHeader1.Name = "GroupHeader1";
            xrTable1.BackColor = System.Drawing.Color.DarkGray;
            xrTable1.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTable1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrTable1.Name = "xrTable1";
            xrTable1.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] { xrTableRow1 });
            xrTable1.SizeF = new System.Drawing.SizeF(600F, 25F);
            xrTable1.StylePriority.UseBackColor = false;
            xrTable1.StylePriority.UseBorders = false;
            xrTableRow1.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            xrTableCell1,
            xrTableCell3});
            xrTableRow1.Name = "xrTableRow1";
            xrTableRow1.Weight = 1D;
            xrTableCell1.Name = "xrTableCell1";
            xrTableCell1.Text = "Opis obciążenia";
            xrTableCell1.Weight = 3D;
            xrTableCell3.Name = "xrTableCell3";
            xrTableCell3.Text = "Kwota";
            xrTableCell3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            xrTableCell3.StylePriority.UseTextAlignment = false;
            xrTableCell3.Weight = 1D;
            ReportFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            konto,
            podpisWystawca,
            podpisOdbiorca});
            ReportFooter.HeightF = 190F;
            ReportFooter.Name = "ReportFooter";
            GroupFooter1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            razem,
            slownie});
            GroupFooter1.HeightF = 70F;
            GroupFooter1.Name = "GroupFooter1";
            razem.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "Pozycje.Kwota")});
            razem.Font = new DevExpress.Drawing.DXFont("Times New Roman", 11F, DevExpress.Drawing.DXFontStyle.Bold);
            razem.LocationFloat = new DevExpress.Utils.PointFloat(1.589457E-05F, 19.70831F);
            razem.Name = "razem";
            razem.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            razem.SizeF = new System.Drawing.SizeF(200F, 23F);
            razem.StylePriority.UseFont = false;
            xrSummary.FormatString = "Razem: {0:c2}";
            xrSummary.Running = DevExpress.XtraReports.UI.SummaryRunning.Report;
            razem.Summary = xrSummary;
            slownie.Font = new DevExpress.Drawing.DXFont("Times New Roman", 11F);
            slownie.LocationFloat = new DevExpress.Utils.PointFloat(0F, 44.70831F);
            slownie.Name = "slownie";
            slownie.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            slownie.SizeF = new System.Drawing.SizeF(808F, 23F);
            slownie.StylePriority.UseFont = false;
            slownie.Text = "Kwota słownie:";
            konto.CanShrink = true;
            konto.Font = new DevExpress.Drawing.DXFont("Times New Roman", 11F);
            konto.LocationFloat = new DevExpress.Utils.PointFloat(0F, 28.45834F);
            konto.Multiline = true;
            konto.Name = "konto";
            konto.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            konto.SizeF = new System.Drawing.SizeF(808F, 50F);
            konto.StylePriority.UseFont = false;
            konto.Text = "Wymienioną kwotę prosimy przekazać na nasz rachunek bankowy nr: [KontoBankowe.Naz" +
    "waiNumerKonta] w terminie do [TerminPlatnosci!dd.MM.yyyy].";
            podpisWystawca.Font = new DevExpress.Drawing.DXFont("Times New Roman", 9F);
            podpisWystawca.LocationFloat = new DevExpress.Utils.PointFloat(0F, 145F);
            podpisWystawca.Multiline = true;
            podpisWystawca.Name = "podpisWystawca";
            podpisWystawca.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            podpisWystawca.SizeF = new System.Drawing.SizeF(250F, 35F);
            podpisWystawca.StylePriority.UseFont = false;
            podpisWystawca.StylePriority.UseTextAlignment = false;
            podpisWystawca.Text = "..............................................\r\n(podpis wystawcy)";
            podpisWystawca.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            podpisOdbiorca.Font = new DevExpress.Drawing.DXFont("Times New Roman", 9F);
            podpisOdbiorca.LocationFloat = new DevExpress.Utils.PointFloat(558F, 145F);
            podpisOdbiorca.Multiline = true;
            podpisOdbiorca.Name = "podpisOdbiorca";
            podpisOdbiorca.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            podpisOdbiorca.SizeF = new System.Drawing.SizeF(250F, 35F);
            podpisOdbiorca.StylePriority.UseFont = false;
            podpisOdbiorca.StylePriority.UseTextAlignment = false;
            podpisOdbiorca.Text = "..............................................\r\n(podpis odbiorcy)";
            podpisOdbiorca.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            Detail,
            TopMargin,
            BottomMargin,
            ReportHeader,
            DetailReport,
            ReportFooter});
            ComponentStorage.AddRange(new IComponent[] { objectDataSource1 });
            DataSource = objectDataSource1;
            Margins = new DevExpress.Drawing.DXMargins(18, 14, 14, 176);
            Version = "14.2";
            BeforePrint += NotaObciazeniowaReport_BeforePrint;
            ((ISupportInitialize)objectDataSource1).EndInit();
            ((ISupportInitialize)xrTable2).EndInit();
            ((ISupportInitialize)xrTable1).EndInit();
            ((ISupportInitialize)this).EndInit();
        }
    }
}
