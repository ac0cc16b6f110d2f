/*
 * Lays out a VAT OSS declaration for a FakturaData.DeklaracjaVIUD object, whose Pozycje rows fill
 * the detail table. Rows are grouped by Pozycje.ZPolski in descending order. Each group shows a
 * section label and column headers and ends with its own VAT subtotal. The report footer shows the
 * VAT total over all rows. Before printing, the BeforePrint handler stretches the wide controls to
 * the printable width and fills in the title and the amount in words from the bound object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DevExpress.XtraReports.UI;
using Desktop2.ViewModels;

namespace Desktop2.Reports.DeklaracjaVIUD
{
    public class DeklaracjaVIUDReport : XtraReport
    {
        private System.ComponentModel.IContainer components = null;

        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
        private DevExpress.XtraReports.UI.XRLabel naglowek;
        private DevExpress.XtraReports.UI.XRTable xrTableHeader;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRowHeader;
        private DevExpress.XtraReports.UI.XRTableCell hcKraj;
        private DevExpress.XtraReports.UI.XRTableCell hcStawka;
        private DevExpress.XtraReports.UI.XRTableCell hcNetto;
        private DevExpress.XtraReports.UI.XRTableCell hcVat;
        private DevExpress.XtraReports.UI.XRTable xrTableDetail;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRowDetail;
        private DevExpress.XtraReports.UI.XRTableCell dcKraj;
        private DevExpress.XtraReports.UI.XRTableCell dcStawka;
        private DevExpress.XtraReports.UI.XRTableCell dcNetto;
        private DevExpress.XtraReports.UI.XRTableCell dcVat;
        private DevExpress.XtraReports.UI.ReportFooterBand ReportFooter;
        private DevExpress.XtraReports.UI.XRLabel razemSekcja;
        private DevExpress.XtraReports.UI.XRLabel razemTotal;
        private DevExpress.XtraReports.UI.XRLabel slownie;
        private DevExpress.XtraReports.UI.XRLabel podpis;
        private DevExpress.XtraReports.UI.XRLabel podatnikNazwa;
        private DevExpress.XtraReports.UI.XRLabel podatnikNIP;
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader1;
        private DevExpress.XtraReports.UI.GroupFooterBand GroupFooter1;
        private DevExpress.XtraReports.UI.XRLabel sekcjaLabel;
        /// <summary>
        /// At design time this holds only the type, so the caller must assign a DeklaracjaVIUD
        /// instance before the BeforePrint handler can read the period and positions.
        /// </summary>
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;

        public DeklaracjaVIUDReport()
        {
            InitializeComponent();
        }

        private void DeklaracjaVIUDReport_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Printable width is the page width minus both margins; with margins 18 and 14, a page
            // width of 850 gives 818, the designed width.
            naglowek.WidthF = PageWidth - Margins.Left - Margins.Right;
            xrTableHeader.WidthF = PageWidth - Margins.Left - Margins.Right;
            xrTableDetail.WidthF = PageWidth - Margins.Left - Margins.Right;
            slownie.WidthF = PageWidth - Margins.Left - Margins.Right;
            // `as` yields null when the source is still the design-time Type, and then the title
            // and words label keep their designer text.
            var source = (objectDataSource1.DataSource as FakturaData.DeklaracjaVIUD);
            if (source != null)
            {
                naglowek.Text = "DEKLARACJA VIU-D (VAT OSS) za " + source.Kwartal.ToString() + " kwartał " + source.Rok.ToString() + " r.";
                if (source.Pozycje != null)
                {
                    // Sums every position across all groups, matching the report-level razemTotal
                    // summary; an empty list gives 0.
                    decimal total = source.Pozycje.Sum(p => p.KwotaVAT);
                    slownie.Text = "VAT do zapłaty słownie: " + Calculations.KwotaSlownie(total, "EUR");
                }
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

        /// <summary>
        /// Besides building the bands, this subscribes the BeforePrint handler that fills the title
        /// and the words label.
        /// </summary>
        private void InitializeComponent()
        {
            DevExpress.XtraReports.UI.XRSummary xrSummary1 = new DevExpress.XtraReports.UI.XRSummary();
            DevExpress.XtraReports.UI.XRSummary xrSummary2 = new DevExpress.XtraReports.UI.XRSummary();
            DevExpress.XtraReports.UI.GroupField groupField1 = new DevExpress.XtraReports.UI.GroupField();
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
            this.naglowek = new DevExpress.XtraReports.UI.XRLabel();
            this.podatnikNazwa = new DevExpress.XtraReports.UI.XRLabel();
            this.podatnikNIP = new DevExpress.XtraReports.UI.XRLabel();
            this.objectDataSource1 = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource();
            this.GroupHeader1 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            this.sekcjaLabel = new DevExpress.XtraReports.UI.XRLabel();
            this.xrTableHeader = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRowHeader = new DevExpress.XtraReports.UI.XRTableRow();
            this.hcKraj = new DevExpress.XtraReports.UI.XRTableCell();
            this.hcStawka = new DevExpress.XtraReports.UI.XRTableCell();
            this.hcNetto = new DevExpress.XtraReports.UI.XRTableCell();
            this.hcVat = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableDetail = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRowDetail = new DevExpress.XtraReports.UI.XRTableRow();
            this.dcKraj = new DevExpress.XtraReports.UI.XRTableCell();
            this.dcStawka = new DevExpress.XtraReports.UI.XRTableCell();
            this.dcNetto = new DevExpress.XtraReports.UI.XRTableCell();
            this.dcVat = new DevExpress.XtraReports.UI.XRTableCell();
            this.GroupFooter1 = new DevExpress.XtraReports.UI.GroupFooterBand();
            this.razemSekcja = new DevExpress.XtraReports.UI.XRLabel();
            this.ReportFooter = new DevExpress.XtraReports.UI.ReportFooterBand();
            this.razemTotal = new DevExpress.XtraReports.UI.XRLabel();
            this.slownie = new DevExpress.XtraReports.UI.XRLabel();
            this.podpis = new DevExpress.XtraReports.UI.XRLabel();
            ((System.ComponentModel.ISupportInitialize)(this.objectDataSource1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTableHeader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTableDetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();

            // 
            // Detail
            // 
            this.Detail.Controls.AddRange(new XRControl[] { this.xrTableDetail });
            this.Detail.HeightF = 25F;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0F, 0F, 0F, 0F, 100F);
            this.Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // TopMargin
            // 
            this.TopMargin.HeightF = 40F;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0F, 0F, 0F, 0F, 100F);
            this.TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // BottomMargin
            // 
            this.BottomMargin.HeightF = 40F;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0F, 0F, 0F, 0F, 100F);
            this.BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // ReportHeader
            // 
            this.ReportHeader.Controls.AddRange(new XRControl[] { this.podatnikNazwa, this.podatnikNIP, this.naglowek });
            this.ReportHeader.HeightF = 120F;
            this.ReportHeader.Name = "ReportHeader";
            // 
            // podatnikNazwa
            // 
            this.podatnikNazwa.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] { new DevExpress.XtraReports.UI.XRBinding("Text", null, "Podatnik.Name") });
            this.podatnikNazwa.Font = new DevExpress.Drawing.DXFont("Times New Roman", 11F, System.Drawing.FontStyle.Bold);
            this.podatnikNazwa.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.podatnikNazwa.Name = "podatnikNazwa";
            this.podatnikNazwa.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.podatnikNazwa.SizeF = new System.Drawing.SizeF(500F, 23F);
            this.podatnikNazwa.StylePriority.UseFont = false;
            // 
            // podatnikNIP
            // 
            this.podatnikNIP.LocationFloat = new DevExpress.Utils.PointFloat(0F, 23F);
            this.podatnikNIP.Name = "podatnikNIP";
            this.podatnikNIP.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.podatnikNIP.SizeF = new System.Drawing.SizeF(500F, 23F);
            this.podatnikNIP.Text = "NIP: [Podatnik.NIP]";
            // 
            // naglowek
            // 
            this.naglowek.Font = new DevExpress.Drawing.DXFont("Times New Roman", 16F, System.Drawing.FontStyle.Bold);
            this.naglowek.LocationFloat = new DevExpress.Utils.PointFloat(0F, 70F);
            this.naglowek.Name = "naglowek";
            this.naglowek.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.naglowek.SizeF = new System.Drawing.SizeF(818F, 30F);
            this.naglowek.StylePriority.UseFont = false;
            this.naglowek.StylePriority.UseTextAlignment = false;
            this.naglowek.Text = "DEKLARACJA VIU-D";
            this.naglowek.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            // 
            // objectDataSource1
            // 
            this.objectDataSource1.DataSource = typeof(FakturaData.DeklaracjaVIUD);
            this.objectDataSource1.Name = "objectDataSource1";
            // 
            // GroupHeader1
            //
            this.GroupHeader1.Controls.AddRange(new XRControl[] { this.sekcjaLabel, this.xrTableHeader });
            groupField1.FieldName = "Pozycje.ZPolski";
            groupField1.SortOrder = DevExpress.XtraReports.UI.XRColumnSortOrder.Descending;
            this.GroupHeader1.GroupFields.AddRange(new DevExpress.XtraReports.UI.GroupField[] { groupField1 });
            this.GroupHeader1.HeightF = 50F;
            this.GroupHeader1.Name = "GroupHeader1";
            // 
            // sekcjaLabel
            // 
            this.sekcjaLabel.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] { new DevExpress.XtraReports.UI.XRBinding("Text", null, "Pozycje.SekcjaOpis", "Sekcja: {0}") });
            this.sekcjaLabel.Font = new DevExpress.Drawing.DXFont("Times New Roman", 11F, System.Drawing.FontStyle.Bold);
            this.sekcjaLabel.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.sekcjaLabel.Name = "sekcjaLabel";
            this.sekcjaLabel.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.sekcjaLabel.SizeF = new System.Drawing.SizeF(600F, 23F);
            this.sekcjaLabel.StylePriority.UseFont = false;
            // 
            // xrTableHeader
            // 
            this.xrTableHeader.BackColor = System.Drawing.Color.DarkGray;
            this.xrTableHeader.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableHeader.LocationFloat = new DevExpress.Utils.PointFloat(0F, 25F);
            this.xrTableHeader.Name = "xrTableHeader";
            this.xrTableHeader.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] { this.xrTableRowHeader });
            this.xrTableHeader.SizeF = new System.Drawing.SizeF(818F, 25F);
            this.xrTableHeader.StylePriority.UseBackColor = false;
            this.xrTableHeader.StylePriority.UseBorders = false;
            // 
            // xrTableRowHeader
            // 
            this.xrTableRowHeader.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.hcKraj, this.hcStawka, this.hcNetto, this.hcVat });
            this.xrTableRowHeader.Name = "xrTableRowHeader";
            this.xrTableRowHeader.Weight = 1D;
            // 
            // hcKraj
            // 
            this.hcKraj.Name = "hcKraj";
            this.hcKraj.Text = "Kraj konsumpcji";
            this.hcKraj.Weight = 2D;
            // 
            // hcStawka
            // 
            this.hcStawka.Name = "hcStawka";
            this.hcStawka.Text = "Stawka VAT [%]";
            this.hcStawka.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.hcStawka.StylePriority.UseTextAlignment = false;
            this.hcStawka.Weight = 1.5D;
            // 
            // hcNetto
            // 
            this.hcNetto.Name = "hcNetto";
            this.hcNetto.Text = "Wartość netto";
            this.hcNetto.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.hcNetto.StylePriority.UseTextAlignment = false;
            this.hcNetto.Weight = 1.5D;
            // 
            // hcVat
            // 
            this.hcVat.Name = "hcVat";
            this.hcVat.Text = "Kwota VAT";
            this.hcVat.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.hcVat.StylePriority.UseTextAlignment = false;
            this.hcVat.Weight = 1.5D;
            // 
            // xrTableDetail
            // 
            this.xrTableDetail.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableDetail.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrTableDetail.Name = "xrTableDetail";
            this.xrTableDetail.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] { this.xrTableRowDetail });
            this.xrTableDetail.SizeF = new System.Drawing.SizeF(818F, 25F);
            this.xrTableDetail.StylePriority.UseBorders = false;
            // 
            // xrTableRowDetail
            // 
            this.xrTableRowDetail.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.dcKraj, this.dcStawka, this.dcNetto, this.dcVat });
            this.xrTableRowDetail.Name = "xrTableRowDetail";
            this.xrTableRowDetail.Weight = 1D;
            // 
            // dcKraj
            // 
            this.dcKraj.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] { new DevExpress.XtraReports.UI.XRBinding("Text", null, "Pozycje.KrajKonsumpcji") });
            this.dcKraj.Name = "dcKraj";
            this.dcKraj.Weight = 2D;
            // 
            // dcStawka
            // 
            this.dcStawka.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] { new DevExpress.XtraReports.UI.XRBinding("Text", null, "Pozycje.StawkaVAT", "{0:n2} %") });
            this.dcStawka.Name = "dcStawka";
            this.dcStawka.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.dcStawka.StylePriority.UseTextAlignment = false;
            this.dcStawka.Weight = 1.5D;
            // 
            // dcNetto
            // 
            this.dcNetto.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] { new DevExpress.XtraReports.UI.XRBinding("Text", null, "Pozycje.WartoscNetto", "{0:n2}") });
            this.dcNetto.Name = "dcNetto";
            this.dcNetto.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.dcNetto.StylePriority.UseTextAlignment = false;
            this.dcNetto.Weight = 1.5D;
            // 
            // dcVat
            // 
            this.dcVat.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] { new DevExpress.XtraReports.UI.XRBinding("Text", null, "Pozycje.KwotaVAT", "{0:n2}") });
            this.dcVat.Name = "dcVat";
            this.dcVat.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.dcVat.StylePriority.UseTextAlignment = false;
            this.dcVat.Weight = 1.5D;
            // 
            // GroupFooter1
            // 
            this.GroupFooter1.Controls.AddRange(new XRControl[] { this.razemSekcja });
            this.GroupFooter1.HeightF = 28F;
            this.GroupFooter1.Name = "GroupFooter1";
            // 
            // razemSekcja
            // 
            this.razemSekcja.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] { new DevExpress.XtraReports.UI.XRBinding("Text", null, "Pozycje.KwotaVAT") });
            xrSummary1.FormatString = "Razem VAT sekcji: {0:n2}";
            xrSummary1.Running = DevExpress.XtraReports.UI.SummaryRunning.Group;
            this.razemSekcja.Summary = xrSummary1;
            this.razemSekcja.Font = new DevExpress.Drawing.DXFont("Times New Roman", 10F, System.Drawing.FontStyle.Bold);
            this.razemSekcja.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2F);
            this.razemSekcja.Name = "razemSekcja";
            this.razemSekcja.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            this.razemSekcja.SizeF = new System.Drawing.SizeF(818F, 23F);
            this.razemSekcja.StylePriority.UseFont = false;
            this.razemSekcja.StylePriority.UseTextAlignment = false;
            this.razemSekcja.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // ReportFooter
            // 
            this.ReportFooter.Controls.AddRange(new XRControl[] { this.razemTotal, this.slownie, this.podpis });
            this.ReportFooter.HeightF = 120F;
            this.ReportFooter.Name = "ReportFooter";
            // 
            // razemTotal
            // 
            this.razemTotal.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] { new DevExpress.XtraReports.UI.XRBinding("Text", null, "Pozycje.KwotaVAT") });
            xrSummary2.FormatString = "SUMA VAT DO ZAPŁATY: {0:n2}";
            xrSummary2.Running = DevExpress.XtraReports.UI.SummaryRunning.Report;
            this.razemTotal.Summary = xrSummary2;
            this.razemTotal.Font = new DevExpress.Drawing.DXFont("Times New Roman", 12F, System.Drawing.FontStyle.Bold);
            this.razemTotal.LocationFloat = new DevExpress.Utils.PointFloat(0F, 10F);
            this.razemTotal.Name = "razemTotal";
            this.razemTotal.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            this.razemTotal.SizeF = new System.Drawing.SizeF(818F, 25F);
            this.razemTotal.StylePriority.UseFont = false;
            this.razemTotal.StylePriority.UseTextAlignment = false;
            this.razemTotal.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // slownie
            // 
            this.slownie.Font = new DevExpress.Drawing.DXFont("Times New Roman", 10F);
            this.slownie.LocationFloat = new DevExpress.Utils.PointFloat(0F, 40F);
            this.slownie.Name = "slownie";
            this.slownie.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            this.slownie.SizeF = new System.Drawing.SizeF(818F, 23F);
            this.slownie.StylePriority.UseFont = false;
            this.slownie.Text = "VAT do zapłaty słownie:";
            // 
            // podpis
            // 
            this.podpis.Font = new DevExpress.Drawing.DXFont("Times New Roman", 9F);
            this.podpis.LocationFloat = new DevExpress.Utils.PointFloat(500F, 85F);
            this.podpis.Multiline = true;
            this.podpis.Name = "podpis";
            this.podpis.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            this.podpis.SizeF = new System.Drawing.SizeF(300F, 35F);
            this.podpis.StylePriority.UseFont = false;
            this.podpis.StylePriority.UseTextAlignment = false;
            this.podpis.Text = "..............................................\r\n(podpis podatnika)";
            this.podpis.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;

            // 
            // DeklaracjaVIUDReport
            //
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { this.Detail, this.TopMargin, this.BottomMargin, this.ReportHeader, this.GroupHeader1, this.GroupFooter1, this.ReportFooter });
            this.ComponentStorage.AddRange(new System.ComponentModel.IComponent[] { this.objectDataSource1 });
            this.DataMember = "Pozycje";
            this.DataSource = this.objectDataSource1;
            this.Margins = new DevExpress.Drawing.DXMargins(18, 14, 40, 40);
            this.Version = "14.2";
            this.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.DeklaracjaVIUDReport_BeforePrint);
            ((System.ComponentModel.ISupportInitialize)(this.objectDataSource1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTableHeader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTableDetail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
    }
}
