/*
 * Lays out a printable sales document as a DevExpress report whose header is built in code each
 * time the document is generated. On BeforePrint it reads the Dokument held by the object data
 * source and stacks, in the Detail band, a heading with type and number, the issue date and place,
 * an optional logo, and the seller and buyer contact panels. It also adds a signature table to
 * GroupFooter2. Line items come from the TabelaDokumentu subreport, which is handed the same data
 * source, and the page footer table is filled from application settings. LastYPosition is the
 * shared vertical cursor between these steps. Labels, lines and panels are looked up by name and
 * reused, so rebuilding after a margin or paper change updates them instead of adding copies.
 */
using DevExpress.XtraReports.UI;
using System.Drawing;
using System.IO;
using System;
using System.Collections.Generic;
using DevExpress.XtraPrinting;
using System.Linq;
using FakturaData;
using Desktop2.Properties;
using DevExpress.XtraPrinting.BarCode;

namespace Desktop2.Reports
{
    /// <summary>
    /// Summary description for Sprzedaż.
    /// </summary>
    public class Sprzedaż : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Selects whether a label or contact panel is placed against the left edge of the area
        /// between the margins or against its right edge.
        /// </summary>
        public enum LabelPosition
        {
            Left,
            Right
        };
        /// <summary>
        /// Vertical cursor, in report units, for the next block in the Detail band. CreateLabel
        /// moves it to a label's bottom when asked. CreateSprzedawcaNabywca starts 10 units below
        /// it and leaves it at the seller panel's bottom. Both page event handlers reset it to 0
        /// before the document is rebuilt.
        /// </summary>
        private float LastYPosition { get; set; }

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        /// <summary>
        /// Typed to Dokument in InitializeComponent; every builder below casts DataSource back to
        /// this kind of source and reads its DataSource as a Dokument.
        /// </summary>
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;
        /// <summary>
        /// wartoscNettoPozycji is the net line value, Ilosc × CenaNetto. kwotaVatPozycji is the
        /// VAT on it, with the rate stored as a percent. wartoscBruttoPozycji is the gross value.
        /// For 3 × 10.00 at rate 23 they give 30.00, 6.90 and 36.90; the VAT and gross fields
        /// depend on the net one.
        /// </summary>
        private DevExpress.XtraReports.UI.CalculatedField wartoscNettoPozycji;
        private DevExpress.XtraReports.UI.CalculatedField kwotaVatPozycji;
        private DevExpress.XtraReports.UI.CalculatedField wartoscBruttoPozycji;
        /// <summary>
        /// Holds the line-item subreport; GroupFooter2, at group level 1, starts empty and receives
        /// the signature table at print time.
        /// </summary>
        private DevExpress.XtraReports.UI.GroupFooterBand GroupFooter1;
        private DevExpress.XtraReports.UI.XRSubreport xrSubreport1;
        private DevExpress.XtraReports.UI.GroupFooterBand GroupFooter2;
        private DevExpress.XtraReports.UI.PageFooterBand PageFooter;
        /// <summary>
        /// Page footer table with three rows: the settlement-method cell on top, then the two rows
        /// of footer text that StopkaTable_BeforePrint fills from settings.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable StopkaTable;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow1;
        private DevExpress.XtraReports.UI.XRTableCell Lewy1;
        private DevExpress.XtraReports.UI.XRTableCell Srodek;
        private DevExpress.XtraReports.UI.XRTableCell Prawy1;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow2;
        private DevExpress.XtraReports.UI.XRTableCell Lewy2;
        private DevExpress.XtraReports.UI.XRTableCell Srodek2;
        private DevExpress.XtraReports.UI.XRTableCell Prawy2;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow4;
        private DevExpress.XtraReports.UI.XRTableCell Sposobrozliczenia;
        private DevExpress.XtraReports.UI.XRTableCell CenaNettoColumn = new DevExpress.XtraReports.UI.XRTableCell();
        private DevExpress.XtraReports.UI.XRTableCell WartNettoColumn = new DevExpress.XtraReports.UI.XRTableCell();
        private DevExpress.XtraReports.UI.XRTableCell VATColumn = new DevExpress.XtraReports.UI.XRTableCell();
        private DevExpress.XtraReports.UI.XRTableCell kwotaVATColumn = new DevExpress.XtraReports.UI.XRTableCell();
        private DevExpress.XtraReports.UI.XRTableCell WartBruttoColumn = new DevExpress.XtraReports.UI.XRTableCell();
        public Sprzedaż()
        {
            
            // InitializeComponent has to run first, because the handlers attached below and the
            // layout code rely on the printing system, bands and data source it sets up.
            InitializeComponent();
            this.PrintingSystem.AfterMarginsChange += new DevExpress.XtraPrinting.MarginsChangeEventHandler(this.PrintingSystem_AfterMarginsChange);
            this.PrintingSystem.PageSettingsChanged += new System.EventHandler(this.PrintingSystem_PageSettingsChanged);
            this.LastYPosition = 0;

        }
        /// <summary>
        /// Raised when paper size or orientation is changed in the print preview; it follows the
        /// same path as the margins handler.
        /// </summary>
        void PrintingSystem_PageSettingsChanged(object sender, EventArgs e)
        {
            // The cursor is reset so the rebuilt header starts again at the top of the Detail band
            // rather than below the previous pass.
            this.LastYPosition=0;
            this.ChangeReportSettings(sender);
        }
        void PrintingSystem_AfterMarginsChange(object sender, DevExpress.XtraPrinting.MarginsChangeEventArgs e)
        {
            this.LastYPosition = 0;
            this.ChangeReportSettings(sender);
        }
        /// <summary>
        /// Copies margins, paper kind, paper name and orientation from the printing system into the
        /// report, then calls CreateDocument. That raises BeforePrint again and re-runs the whole
        /// dynamic layout against the new page width. The sender must be a PrintingSystemBase; both
        /// handlers pass their event sender through unchanged.
        /// </summary>
        void ChangeReportSettings(object sender)
        {
            PrintingSystemBase ps = sender as PrintingSystemBase;
            this.Margins.Top = ps.PageMargins.Top;
            this.Margins.Bottom = ps.PageMargins.Bottom;
            this.Margins.Left = ps.PageMargins.Left;
            this.Margins.Right = ps.PageMargins.Right;
            this.PaperKind = ps.PageSettings.PaperKind;
            this.PaperName = ps.PageSettings.PaperName;
            this.Landscape = ps.PageSettings.Landscape;
            this.CreateDocument();
        }
        /// <summary>
        /// Sizes a label to its text, measured with GDI+ and converted into the report unit. In
        /// hundredths of an inch, a width measured in inches is multiplied by 100; otherwise
        /// millimetres are multiplied by 10 to give tenths of a millimetre. For example, 1.5 in
        /// becomes 150.
        /// </summary>
        private void SetLabelWidth(DevExpress.XtraReports.UI.XRLabel lbl, bool breakIfHalfSize)
        {
            int mul;
            // A Graphics for the desktop handle is used only for measuring and is disposed at the
            // end of the method.
            System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(IntPtr.Zero);
            if (this.ReportUnit == ReportUnit.HundredthsOfAnInch)
            {
               graphics.PageUnit = GraphicsUnit.Inch;
               mul = 100;
            }
            else
            {
               graphics.PageUnit = GraphicsUnit.Millimeter;
               mul = 10;  
            }
            System.Drawing.SizeF sizeF = graphics.MeasureString(lbl.Text, lbl.Font);
            // The width is capped only when the caller asked for it and the text is wider than
            // half the area between the margins. The half uses integer arithmetic on the int page
            // width and margins.
            if((Convert.ToInt32(sizeF.Width*mul)> (((this.PageWidth - this.Margins.Right) - this.Margins.Left)/2 )) & breakIfHalfSize)
            {
                lbl.CanShrink = true;
                // With page width 827 and margins 16 and 18, the area is 793, half of it is 396,
                // and the capped width is 346. CanShrink is switched on at the same time.
                lbl.WidthF = ((this.PageWidth - this.Margins.Right) - this.Margins.Left)/2 -50;
            }
            else
            {
                lbl.Width = Convert.ToInt32(sizeF.Width * mul);
            }
            
            // The height comes from the measured text in both branches, including when the width
            // was capped.
            lbl.Height = Convert.ToInt32(sizeF.Height * mul);
            graphics.Dispose();
        }

        /// <summary>
        /// Sets only LeftF. Right aligns the label's right edge with the right margin; Left puts it
        /// at 0. XOffset is added in both cases. Example: area 793 and label width 300 with offset
        /// 0 give LeftF 493.
        /// </summary>
        private void SetLabelPosition(LabelPosition pos, DevExpress.XtraReports.UI.XRLabel lbl, float XOffset = 0)
        {
            // Set left position.
            if (pos == LabelPosition.Right)
            {
                float reportLocalClientWidth = ((this.PageWidth - this.Margins.Right) - this.Margins.Left);
                lbl.LeftF = reportLocalClientWidth - lbl.WidthF + XOffset;
            }
            else if (pos == LabelPosition.Left)
                lbl.LeftF = 0 + XOffset;
        }

        /// <summary>
        /// Finds a label by name anywhere in the report, or creates one in Detail, then sets its
        /// name, font, text, location, size and horizontal place. Because lookup is by name, every
        /// call site must use a distinct ControlName, or two texts would share one label. When
        /// updateYPosition is set, LastYPosition becomes the label's bottom; createLineBottom adds
        /// an underline.
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel CreateLabel(string text, LabelPosition pos, System.Drawing.Font font, string ControlName, bool createLineBottom, float YOffset, float XOffset, bool updateYPosition, bool breakIfHalfSize = false)
        {
           
            DevExpress.XtraReports.UI.XRLabel lbl = this.Report.FindControl(ControlName, true) as DevExpress.XtraReports.UI.XRLabel;
            //  Create a new label.
            if (lbl == null)
            {
                lbl = new DevExpress.XtraReports.UI.XRLabel();
                this.Detail.Controls.Add(lbl);
            }
            
            lbl.Name = ControlName;
            lbl.Font = font;
            lbl.Text = text;
         
            //  Set label location.
            lbl.LocationF = new System.Drawing.PointF(XOffset, YOffset);

            // Resize a label to fit its text.
            SetLabelWidth(lbl, breakIfHalfSize);

            // Set the horizontal position of a label.
            SetLabelPosition(pos, lbl, XOffset);

            if (updateYPosition)
            {
                this.LastYPosition = lbl.BottomF;
            }
            if (createLineBottom)
                this.CreateLineOnLbLBottom(lbl);

            return lbl;

        }

        /// <summary>
        /// Creates or reuses a line named after the label plus "_line", as wide as the label and
        /// aligned with it. Its top sits 5 units above the label's bottom, so it is drawn across
        /// the lower part of the text box. New lines are added to Detail.
        /// </summary>
        private void CreateLineOnLbLBottom(DevExpress.XtraReports.UI.XRLabel lbl)
        {
            DevExpress.XtraReports.UI.XRLine LineNIPSprzedawcy = this.Report.FindControl(lbl.Name + "_line", true) as DevExpress.XtraReports.UI.XRLine;
            if (LineNIPSprzedawcy == null)
            {
                LineNIPSprzedawcy = new DevExpress.XtraReports.UI.XRLine();
                Detail.Controls.Add(LineNIPSprzedawcy);
            }
            
            LineNIPSprzedawcy.Name = lbl.Name +"_line";
            LineNIPSprzedawcy.WidthF = lbl.WidthF;
            LineNIPSprzedawcy.LeftF = lbl.LeftF;
            LineNIPSprzedawcy.TopF = lbl.BottomF - 5;
            
        }

        /// <summary>
        /// Decodes an encoded image byte array through a MemoryStream. The stream is not disposed
        /// here, because GDI+ images built from a stream keep reading from it.
        /// </summary>
        public System.Drawing.Image byteArrayToImage(byte[] byteArrayIn)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream(byteArrayIn);
            System.Drawing.Image returnImage = System.Drawing.Image.FromStream(ms);
            return returnImage;
        }
        /// <summary>
        /// Builds the document header and calls the contact-panel and signature builders. It needs
        /// DataSource to be an ObjectDataSource whose DataSource is a Dokument with a non-null
        /// Podatnik.
        /// </summary>
        private void CreateDokumentPreview()
        {
          
            var obj = (DataSource as DevExpress.DataAccess.ObjectBinding.ObjectDataSource).DataSource as FakturaData.Dokument;
            string TypeText = "";
            // Without a document type, the heading falls back to the text "Faktura".
            if (obj.TypDokumentu != null)
                TypeText = FakturaData.DokumentTypy.NazwaTypu(obj.TypDokumentu.TypyDokumentowEnum);
            else
                TypeText = "Faktura";

            // The heading sits at Y 0, aligned right and underlined, and updates the cursor. The
            // date label is then placed 10 units below the heading's bottom.
            DevExpress.XtraReports.UI.XRLabel DokType = this.CreateLabel(TypeText + " nr: " + obj.NumerDokumentu, LabelPosition.Right,
                new System.Drawing.Font("Tahoma", 18, System.Drawing.FontStyle.Bold), "NumerDokumentu", true, 0, 0,true);
            
            // The date is turned into a string and parsed back with the current culture, then
            // printed in short date form.
            var dataWystawienia = DateTime.Parse(obj.DataWystawienia.ToString());
            string mw ="Wystawiona w dniu: " + dataWystawienia.ToShortDateString() + ", " + obj.MiejsceWystawienia;
            DevExpress.XtraReports.UI.XRLabel MiejscowoscWystawienia = this.CreateLabel(mw, LabelPosition.Right,
               new System.Drawing.Font("Tahoma", 10, System.Drawing.FontStyle.Regular), "DataWystawienia",
               false,
               DokType.BottomF + 10, 0,true);

           // The logo box is half the width between the margins and as tall as the header down to
           // the date label's bottom. No location is set for it. Unlike labels, it is not looked
           // up by name before being added.
           if(obj.Podatnik.isLogo == true)
            {
                DevExpress.XtraReports.UI.XRPictureBox pb = new DevExpress.XtraReports.UI.XRPictureBox();
                pb.WidthF = ((this.PageWidth - this.Margins.Left) - this.Margins.Right)/2;
                pb.HeightF = MiejscowoscWystawienia.BottomF;
                Image logoPicture = Image.FromStream(new MemoryStream((obj.Podatnik.LogoPhoto)));
                pb.Image = logoPicture;
                this.Detail.Controls.Add(pb);
            }
            CreateSprzedawcaNabywca();

            // The signature table is added only while no control named "Podpisy" exists, so
            // rebuilds after page changes do not stack a second table.
            if(!((this.Report.FindControl("Podpisy", true)) is DevExpress.XtraReports.UI.XRTable))
                this.GroupFooter2.Controls.Add(CreatePodpisy());
        }
        /// <summary>
        /// Returns a 50×50 QR code control using byte compaction, error correction level M and an
        /// automatically chosen version. AutoModule makes the module size follow the control size.
        /// </summary>
        public DevExpress.XtraReports.UI.XRBarCode CreateQRCodeBarCode(string BarCodeText)
        {
            DevExpress.XtraReports.UI.XRBarCode bc = new DevExpress.XtraReports.UI.XRBarCode()
            {
                Symbology = new QRCodeGenerator(),
                Text = BarCodeText,
                Width = 50,
                Height = 50,

                AutoModule = true
            };
            ((QRCodeGenerator)bc.Symbology).CompactionMode = QRCodeCompactionMode.Byte;
            ((QRCodeGenerator)bc.Symbology).ErrorCorrectionLevel = QRCodeErrorCorrectionLevel.M;
            ((QRCodeGenerator)bc.Symbology).Version = QRCodeVersion.AutoVersion;
            return bc;
        }
        /// <summary>
        /// Builds a bordered two-row table named "DolnaStopka". Its first column holds a QR code
        /// with a fixed text in row one and is empty in row two. The other cells take their text
        /// and alignment from application settings. The BeforePrint handler stretches the table
        /// across the margins at print time.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable CreateDolnaStopka()
        {
            float height = 25;
            DevExpress.XtraReports.UI.XRTable table = new DevExpress.XtraReports.UI.XRTable();

            table.Borders = DevExpress.XtraPrinting.BorderSide.All;
            table.BeginInit();
            table.Name = "DolnaStopka";
            DevExpress.XtraReports.UI.XRTableRow row1 = new DevExpress.XtraReports.UI.XRTableRow();
            row1.HeightF = height;

            DevExpress.XtraReports.UI.XRTableCell qrcell = new DevExpress.XtraReports.UI.XRTableCell();
            qrcell.Name = "QRCell";
            qrcell.Controls.Add(CreateQRCodeBarCode("012345"));
            qrcell.Borders = DevExpress.XtraPrinting.BorderSide.All;
            qrcell.BorderDashStyle = DevExpress.XtraPrinting.BorderDashStyle.Solid;
            row1.Cells.Add(qrcell);
            DevExpress.XtraReports.UI.XRTableCell Lewy1 = new DevExpress.XtraReports.UI.XRTableCell();
            Lewy1.Text = Desktop2.Properties.Settings.Default.DolnaStopkaLewa1;
            Lewy1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            Lewy1.Borders = DevExpress.XtraPrinting.BorderSide.All;
            Lewy1.BorderDashStyle = DevExpress.XtraPrinting.BorderDashStyle.Solid;
            row1.Cells.Add(Lewy1);
            DevExpress.XtraReports.UI.XRTableCell Srodek = new DevExpress.XtraReports.UI.XRTableCell();
            Srodek.Text = Desktop2.Properties.Settings.Default.DolnaStopkaSrodek;
            Srodek.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            Srodek.Borders = DevExpress.XtraPrinting.BorderSide.All;
            Srodek.BorderDashStyle = DevExpress.XtraPrinting.BorderDashStyle.Solid;
            row1.Cells.Add(Srodek);
            DevExpress.XtraReports.UI.XRTableCell Prawy1 = new DevExpress.XtraReports.UI.XRTableCell();
            Prawy1.Text = Desktop2.Properties.Settings.Default.DolnaStopkaPrawa1;
            Prawy1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            Prawy1.Borders = DevExpress.XtraPrinting.BorderSide.All;
            Prawy1.BorderDashStyle = DevExpress.XtraPrinting.BorderDashStyle.Solid;
            row1.Cells.Add(Prawy1);
            table.Rows.Add(row1);



            DevExpress.XtraReports.UI.XRTableRow row2 = new DevExpress.XtraReports.UI.XRTableRow();
            DevExpress.XtraReports.UI.XRTableCell qrcell2 = new DevExpress.XtraReports.UI.XRTableCell();
            qrcell2.Name = "QRCell2";
            row2.Cells.Add(qrcell2);
            DevExpress.XtraReports.UI.XRTableCell Lewy2 = new DevExpress.XtraReports.UI.XRTableCell();
            Lewy2.Text = Desktop2.Properties.Settings.Default.DolnaStopkaLewa2;
            Lewy2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft; 
            row2.Cells.Add(Lewy2);
            DevExpress.XtraReports.UI.XRTableCell Srodek2 = new DevExpress.XtraReports.UI.XRTableCell();
            Srodek2.Text = "";
            Srodek2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;                       
            row2.Cells.Add(Srodek2);
            DevExpress.XtraReports.UI.XRTableCell Prawy2 = new DevExpress.XtraReports.UI.XRTableCell();
            Prawy2.Text = Desktop2.Properties.Settings.Default.DolnaStopkaPrawa2;
            Prawy2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
           
            row2.Cells.Add(Prawy2);
            table.Rows.Add(row2);
            // AdjustSize and EndInit close the batch opened by BeginInit, so the rows and cells
            // added above are laid out together.
            table.AdjustSize();
            table.EndInit();
            table.BeforePrint += tableStopka_BeforePrint;
            return table;
        }

       

        /// <summary>
        /// Moves the sender to the top left of its band and stretches it to the width between the
        /// margins on every print, so margin changes are picked up.
        /// </summary>
        void tableStopka_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            DevExpress.XtraReports.UI.XRControl cell = sender as DevExpress.XtraReports.UI.XRControl;

            cell.LocationF = new DevExpress.Utils.PointFloat(0, 0);
            cell.WidthF = (PageWidth - Margins.Left - Margins.Right);
            cell.Borders= DevExpress.XtraPrinting.BorderSide.All;
            
        }
        /// <summary>
        /// Builds the borderless "Podpisy" table. Its upper row holds one line per cell, and its
        /// lower row holds the captions printed under those lines. tablePodpisy_BeforePrint sizes
        /// the lines later.
        /// </summary>
        private XRTable CreatePodpisy()
        {
            var obj = (DataSource as DevExpress.DataAccess.ObjectBinding.ObjectDataSource).DataSource as FakturaData.Dokument;
            string Podpis1 ="podpis osoby upoważnionej do odbioru faktury";
            string Podpis2 = "podpis osoby upoważnionej do wystawienia faktury";
            // With a null document type, the null-conditional comparison is false, so the default
            // captions are kept.
            if(obj.TypDokumentu?.TypyDokumentowEnum == FakturaData.TypyDokumentowEnum.FRR)
            {
                Podpis1 = "Imię i nazwisko oraz podpis rolnika ryczałtowego lub osoby upoważnionej do odbioru faktury";
            }
                float height = 25;
            DevExpress.XtraReports.UI.XRTable table = new DevExpress.XtraReports.UI.XRTable();

            table.Borders = DevExpress.XtraPrinting.BorderSide.None;
            table.BeginInit();
            table.Name = "Podpisy";
            DevExpress.XtraReports.UI.XRLine whereAmI = new DevExpress.XtraReports.UI.XRLine();
            DevExpress.XtraReports.UI.XRTableRow row2 = new DevExpress.XtraReports.UI.XRTableRow();
            row2.HeightF = height;
            DevExpress.XtraReports.UI.XRTableCell Left = new DevExpress.XtraReports.UI.XRTableCell();
            Left.Controls.Add(whereAmI);
            row2.Cells.Add(Left);
            DevExpress.XtraReports.UI.XRTableCell right = new DevExpress.XtraReports.UI.XRTableCell();
            DevExpress.XtraReports.UI.XRLine whereAmI2 = new DevExpress.XtraReports.UI.XRLine();
          
            right.Controls.Add(whereAmI2);
            row2.Cells.Add(right);
            table.Rows.Add(row2);
    

            DevExpress.XtraReports.UI.XRTableRow row1 = new DevExpress.XtraReports.UI.XRTableRow();
            row1.HeightF = height;
            DevExpress.XtraReports.UI.XRTableCell left = new DevExpress.XtraReports.UI.XRTableCell();
            left.Text = Podpis1;
            left.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            row1.Cells.Add(left);
            DevExpress.XtraReports.UI.XRTableCell Right = new DevExpress.XtraReports.UI.XRTableCell();          
            Right.Text = Podpis2;
            Right.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
        
            row1.Cells.Add(Right);
            table.Rows.Add(row1);
            table.BeforePrint += tablePodpisy_BeforePrint;
            table.AdjustSize();
            table.EndInit();
           
            return table;
        }

        /// <summary>
        /// Sizes the signature lines. It measures the fixed right caption with the printing
        /// system's graphics in document units (1/300 inch) and converts the result to the report
        /// unit. Any other report unit keeps the document-unit value as is.
        /// </summary>
        private void tablePodpisy_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string textRight = "podpis osoby upoważnionej do wystawienia faktury";
            float cellWidth;
            float textWidth;
            System.Drawing.SizeF size = base.PrintingSystem.Graph.MeasureString(textRight);
            textWidth = size.Width;
            switch (base.ReportUnit)
            {
                case DevExpress.XtraReports.UI.ReportUnit.HundredthsOfAnInch:
                    textWidth = (GraphicsUnitConverter.Convert(textWidth, GraphicsUnit.Document, GraphicsUnit.Inch) * 100);
                    break;
                case DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter:
                    textWidth = (GraphicsUnitConverter.Convert(textWidth, GraphicsUnit.Document, GraphicsUnit.Millimeter) * 10);
                    break;
            }
            DevExpress.XtraReports.UI.XRTable table = (DevExpress.XtraReports.UI.XRTable)sender;
            table.LocationF = new DevExpress.Utils.PointFloat(0, 0);
            table.WidthF = (PageWidth - Margins.Left - Margins.Right);
            table.Borders = DevExpress.XtraPrinting.BorderSide.None;
            // Both cells use this one width, taken from the right caption, so the two lines come
            // out equally long.
            cellWidth = textWidth;
            
            foreach (DevExpress.XtraReports.UI.XRTableRow item in table.Rows)
            {
                foreach (DevExpress.XtraReports.UI.XRTableCell cell in item.Cells)
                {
                    foreach (DevExpress.XtraReports.UI.XRControl ctrl in cell.Controls)
                        if (ctrl is DevExpress.XtraReports.UI.XRLine)
                        {
                            DevExpress.XtraReports.UI.XRLine line = ctrl as DevExpress.XtraReports.UI.XRLine;
                            // Each line is 85% of the measured width and centred in its cell. For
                            // example, a width of 300 gives a line of 255, and in a 396-wide cell
                            // its left edge is (396−255)/2 = 70.5.
                            line.WidthF = (cellWidth) - (cellWidth * 0.15f);
                            line.LeftF = (cell.WidthF - line.WidthF)/2;
                            line.TopF = cell.BottomF;
                            line.LineStyle = DevExpress.Drawing.DXDashStyle.Solid;
                        } 
                }
            }


        }

       

        /// <summary>
        /// Finds a panel by name anywhere in the report, or adds a new one to col, then sets its
        /// name and top. Borders are only set when asked and are never cleared here. Reuse by name
        /// keeps rebuilds from duplicating panels.
        /// </summary>
        private XRPanel CreatePanel(string panelName, bool border, float YPosition, XRControlCollection col)
        {
           

            XRPanel panel = this.Report.FindControl(panelName, true) as DevExpress.XtraReports.UI.XRPanel;
            if (panel == null)
            {
                panel = new XRPanel();
                col.Add(panel);
            }
            
            panel.Name = panelName;
            panel.TopF = YPosition;

            if (border)
                panel.Borders = DevExpress.XtraPrinting.BorderSide.All;

            return panel;
        }

        /// <summary>
        /// Builds a contact panel by stacking labels, each starting at the previous label's bottom
        /// from Y 0 and X 5. The title comes first, then the name (capped at half width) and the
        /// address. Next come either PESEL and ID-card lines, for a natural person with ktr given,
        /// or the NIP/Regon, phone and e-mail lines. Label names are a field prefix plus titleText,
        /// so panels with different titles never share labels.
        /// </summary>
        private XRPanel CreatePanelWithKotrahentData(string titleText, string name, string symbol, string adres, string nipRegon, string telefon, string adresEmail, LabelPosition align, float YPosition, bool geerateCode = false, bool isOsobaFizyczna = false, FakturaData.Kotrahent ktr = null)
        {
            float maxHeight = 0;
            XRPanel panelFirma = CreatePanel(titleText, true, YPosition, Detail.Controls);
            panelFirma.CanGrow = false;

            // These labels also move LastYPosition to their own bottoms; CreateSprzedawcaNabywca
            // sets the cursor again after both panels exist.
            DevExpress.XtraReports.UI.XRLabel TytulBox = this.CreateLabel(titleText, LabelPosition.Left, 
                new System.Drawing.Font("Tahoma", 10, FontStyle.Bold), "sprzedawca" +titleText , false, 0, 5, true);
            panelFirma.Controls.Add(TytulBox);

            DevExpress.XtraReports.UI.XRLabel nazwa = this.CreateLabel(name, LabelPosition.Left, 
                new System.Drawing.Font("Tahoma", 10, FontStyle.Regular), "spName" + titleText , false, TytulBox.BottomF, 5, true, true);

           

            panelFirma.Controls.Add(nazwa);
            DevExpress.XtraReports.UI.XRLabel spAdres= this.CreateLabel(adres, LabelPosition.Left,
                new System.Drawing.Font("Tahoma", 10, FontStyle.Regular), "spAdres" + titleText , false, nazwa.BottomF, 5, true, false);

            panelFirma.Controls.Add(spAdres);
            if (isOsobaFizyczna && ktr != null)
            {

                DevExpress.XtraReports.UI.XRLabel spISeriaINr = this.CreateLabel(ktr.PeselOrNIP, LabelPosition.Left,
                new System.Drawing.Font("Tahoma", 10, FontStyle.Regular), "Pesel" + titleText, false, spAdres.BottomF, 5, true,false);

                panelFirma.Controls.Add(spISeriaINr);
                DevExpress.XtraReports.UI.XRLabel SeriaINr = this.CreateLabel("Numer dowodu osobistego: " + ktr.SeriaINrDowodu, LabelPosition.Left,
                    new System.Drawing.Font("Tahoma", 10, FontStyle.Regular), "SeriaINr" + titleText, false, spISeriaINr.BottomF, 5, true,false);

                panelFirma.Controls.Add(SeriaINr);
                DevExpress.XtraReports.UI.XRLabel Wydany = this.CreateLabel("Wydany dnia: " + ktr.wydanyDnia +", przez: " + ktr.WydanyPrzez , LabelPosition.Left,
                    new System.Drawing.Font("Tahoma", 10, FontStyle.Regular), "WydanyPrzez" + titleText, false, SeriaINr.BottomF, 5, true, false);

                panelFirma.Controls.Add(Wydany);

               
                maxHeight = Wydany.BottomF;
            }
            else
            {
                DevExpress.XtraReports.UI.XRLabel spNIP = this.CreateLabel(nipRegon, LabelPosition.Left,
               new System.Drawing.Font("Tahoma", 10, FontStyle.Regular), "spNIP" + titleText, false, spAdres.BottomF, 5, true,false);

                panelFirma.Controls.Add(spNIP);

                DevExpress.XtraReports.UI.XRLabel SpTel = this.CreateLabel(telefon, LabelPosition.Left,
                    new System.Drawing.Font("Tahoma", 10, FontStyle.Regular), "spTel" + titleText, false, spNIP.BottomF, 5, true, false);

                panelFirma.Controls.Add(SpTel);

                DevExpress.XtraReports.UI.XRLabel SpEmail = this.CreateLabel(adresEmail, LabelPosition.Left,
                    new System.Drawing.Font("Tahoma", 10, FontStyle.Regular), "spMail" + titleText, false, SpTel.BottomF, 5, true, false);

                panelFirma.Controls.Add(SpEmail);

                maxHeight = SpEmail.BottomF;
            }


            // Borders are cleared on each child so only the panel's border is drawn. The panel's
            // width becomes that of its widest child.
            float maxWidth = 0;
            foreach (DevExpress.XtraReports.UI.XRControl ctrl in panelFirma.Controls)
            {
                ctrl.Borders =DevExpress.XtraPrinting.BorderSide.None;
                if (ctrl.WidthF > maxWidth)
                {
                    maxWidth = ctrl.WidthF;
                }
                    
            }
            panelFirma.WidthF = maxWidth;
            // The height runs from the title's top to the last label's bottom. For example, a
            // title at 0 and a last bottom of 120 give 120.
            panelFirma.HeightF = maxHeight - TytulBox.TopF;
            if (align == LabelPosition.Right)
            {
                // Right alignment puts the panel's right edge on the right margin; otherwise it
                // keeps its current left position.
                float reportLocalClientWidth = ((this.PageWidth - this.Margins.Right) - this.Margins.Left);
                panelFirma.LeftF = reportLocalClientWidth - panelFirma.WidthF;
            }
           
            return panelFirma;
        }


        /// <summary>
        /// Returns an EAN-13 barcode control showing the integer as text; no size is set on it.
        /// </summary>
        public DevExpress.XtraReports.UI.XRBarCode CreateEAN13BarCode(int BarCodeText)
        {
            DevExpress.XtraReports.UI.XRBarCode bc = new DevExpress.XtraReports.UI.XRBarCode()
            {
                Symbology = new DevExpress.XtraPrinting.BarCode.EAN13Generator(),
                Text = BarCodeText.ToString(),
            };
            return bc;
        }
        /// <summary>
        /// Draws the seller panel from Podatnik 10 units below the cursor. Unless the document is
        /// ZamowienieOdKlienta, it also draws the counterparty panel at the same Y and equalises
        /// the two heights. For FRR the sides swap: Podatnik is titled "Nabywca" on the right, and
        /// the counterparty is titled as the flat-rate farmer seller on the left, with personal ID
        /// lines.
        /// </summary>
        private void CreateSprzedawcaNabywca()
        {
            var obj = (DataSource as DevExpress.DataAccess.ObjectBinding.ObjectDataSource).DataSource as FakturaData.Dokument;
            float YPosition = LastYPosition + 10;
            string NipRegon = "";
            // Both values null give an empty line, and only a NIP gives "NIP: x". Every other case
            // prints both, so a Regon with a null NIP gives "NIP: ,Regon: y".
            if(obj.Podatnik.NIP == null && obj.Podatnik.Regon == null)
            {
                NipRegon = "";
            }
         else if (obj.Podatnik.Regon == null && obj.Podatnik.NIP != null)
            {
                NipRegon = "NIP: " + obj.Podatnik.NIP;
            }
            else
            {
                NipRegon = "NIP: " + obj.Podatnik.NIP + ",Regon: " + obj.Podatnik.Regon;
            }

            string email = "";
            // Same pattern for e-mail and WWW: both null give an empty line, only an e-mail gives
            // the e-mail, and otherwise both are printed.
            if(obj.Podatnik.Email == null && obj.Podatnik.WWW == null)
            {
                email = "";
            }
            else if (obj.Podatnik.WWW == null && obj.Podatnik.Email != null)
            {
                email = "E-mail: " + obj.Podatnik.Email;
            }
            else
            {
                email = "E-mail: " + obj.Podatnik.Email + ",WWW: " + obj.Podatnik.WWW;
            }
            string titleText = "Sprzedawca";
            Sprzedaż.LabelPosition lblPosition = LabelPosition.Left;
            if(obj.TypDokumentu?.TypyDokumentowEnum == FakturaData.TypyDokumentowEnum.FRR)
            {
                titleText = "Nabywca";
                 lblPosition = LabelPosition.Right;
            }
            XRPanel panelFirma = CreatePanelWithKotrahentData(titleText, obj.Podatnik.Name, "000", obj.Podatnik.Adress + ", " + obj.Podatnik.Code + " " + obj.Podatnik.City, NipRegon, "Telefon: " + obj.Podatnik.Phone, email, lblPosition,YPosition);
            if(obj.TypDokumentu?.TypyDokumentowEnum != FakturaData.TypyDokumentowEnum.ZamowienieOdKlienta)
            {

                // The counterparty values are tested with IsNullOrEmpty, so empty strings count as
                // missing here, while the seller checks above only test for null.
                string nabywcaNIP = obj.NIPNabywcyZFaktury();
                string nabywcaRegon = obj.RegonNabywcyZFaktury();
                string nabywcaEmail = obj.EmailNabywcyZFaktury();
                string nabywcaWWW = obj.WWWNabywcyZFaktury();
                NipRegon = "";
                if (string.IsNullOrEmpty(nabywcaNIP) && string.IsNullOrEmpty(nabywcaRegon))
                {
                    NipRegon = "";
                }
                else if (string.IsNullOrEmpty(nabywcaRegon) && !string.IsNullOrEmpty(nabywcaNIP))
                {
                    NipRegon = "NIP: " + nabywcaNIP;
                }
                else
                {
                    NipRegon = "NIP: " + nabywcaNIP + ",Regon: " + nabywcaRegon;
                }

                email = "";
                if (string.IsNullOrEmpty(nabywcaEmail) && string.IsNullOrEmpty(nabywcaWWW))
                {
                    email = "";
                }
                else if (string.IsNullOrEmpty(nabywcaWWW) && !string.IsNullOrEmpty(nabywcaEmail))
                {
                    email = "E-mail :" + nabywcaEmail;
                }
                else
                {
                    email = "E-mail: " + nabywcaEmail + ",WWW: " + nabywcaWWW;
                }

                titleText = "Nabywca";
                lblPosition = LabelPosition.Right;
                bool czyKodOsobyFizycznej = false;
                FakturaData.Kotrahent ktr = obj.Kotrahent;
                if (obj.TypDokumentu?.TypyDokumentowEnum == FakturaData.TypyDokumentowEnum.FRR)
                {
                    titleText = "Sprzedawca - Rolnik ryczałtowy";
                    lblPosition = LabelPosition.Left;
                    czyKodOsobyFizycznej = true;
                }
                XRPanel panelNab = CreatePanelWithKotrahentData(titleText, obj.NazwaNabywcyZFaktury(), obj.SymbolNabywcyZFaktury(), obj.AdresNabywcyZFaktury() + ", " + obj.KodNabywcyZFaktury() + " " + obj.MiejscowoscNabywcyZFaktury(), NipRegon, "Telefon: " + obj.TelefonNabywcyZFaktury(), email, lblPosition,YPosition,true,czyKodOsobyFizycznej, ktr);

                // The shorter panel is stretched to the taller one, so both boxes end at the same
                // bottom.
                if (panelFirma.HeightF > panelNab.HeightF)
                    panelNab.HeightF = panelFirma.HeightF;
                else
                    panelFirma.HeightF = panelNab.HeightF;
            }
            
            // After equalising, this bottom is shared by both panels, so the next block starts
            // below both.
            this.LastYPosition = panelFirma.BottomF;
        }

        /// <summary>
        /// Report BeforePrint: rebuilds the header on every document generation and stretches the
        /// subreport to the full PageWidth.
        /// </summary>
        private void Sprzedaż_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
          
            CreateDokumentPreview();
            xrSubreport1.WidthF = (float) this.PageWidth;
        }

        private void xrTable2_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            
        }

        private void TopMargin_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
           
        }

        /// <summary>
        /// Gives the subreport's ObjectDataSource the main report's DataSource object. This
        /// requires the subreport to use an ObjectDataSource of its own.
        /// </summary>
        private void xrSubreport1_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var subreport = (DevExpress.XtraReports.UI.XRSubreport)sender;
            DevExpress.XtraReports.UI.XtraReport r = subreport.ReportSource;
            (r.DataSource as DevExpress.DataAccess.ObjectBinding.ObjectDataSource).DataSource = DataSource;

        }

        /// <summary>
        /// Shows the page footer table only when either of the two settings flags is on. It then
        /// places the table at X 50, sizes it to the width between the margins minus 50, and fills
        /// cells by name from settings.
        /// </summary>
        private void StopkaTable_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {

            var dokument = (DataSource as DevExpress.DataAccess.ObjectBinding.ObjectDataSource).DataSource as FakturaData.Dokument;
            var table = sender as DevExpress.XtraReports.UI.XRTable;
            var wlasnaStopka = Desktop2.Properties.Settings.Default.isWlasnaStopka || Desktop2.Properties.Settings.Default.czyWlasnaStopka;
            table.Visible = wlasnaStopka;
            if (wlasnaStopka == false)
                return;
            table.LocationF = new DevExpress.Utils.PointFloat(50, 0);
            table.WidthF = (PageWidth - Margins.Left - Margins.Right-50);
            // Enumerating an XRTable yields its rows, and enumerating a row yields its cells.
            foreach(DevExpress.XtraReports.UI.XRTableRow rows in table)
            {
                foreach (DevExpress.XtraReports.UI.XRTableCell cell in rows)
                {
                    if (cell.Name == "Lewy1")
                    {
                        cell.Text = Desktop2.Properties.Settings.Default.DolnaStopkaLewa1;
                        cell.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
                    }
                    else if (cell.Name == "Lewy2")
                    {
                        cell.Text = Desktop2.Properties.Settings.Default.DolnaStopkaLewa2;
                        cell.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
                    }
                    else if (cell.Name == "Prawy1")
                    {
                        cell.Text = Desktop2.Properties.Settings.Default.DolnaStopkaPrawa1;
                        cell.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
                    }
                    else if (cell.Name == "Prawy2")
                    {
                        cell.Text = Desktop2.Properties.Settings.Default.DolnaStopkaPrawa2;
                        cell.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
                    }
                    else if (cell.Name == "Srodek")
                    {
                        cell.Text = Desktop2.Properties.Settings.Default.DolnaStopkaSrodek;
                        cell.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
                    }
                    else if(cell.Name == "Sposobrozliczenia")
                    {
                        // The Sposobrozliczenia cell gets the name of the first settlement method
                        // named "Metoda kasowa", read through a new FakturaDBContext, only when
                        // the document's method id equals that row's id. Otherwise the cell keeps
                        // its current text.
                        List<FakturaData.SposobRozliczenia> lstSR = new List<FakturaData.SposobRozliczenia>();
                        var ctx = new FakturaData.FakturaDBContext();
                        if(dokument.SposobRozliczeniaID == ctx.SposobyRozliczenia.Where(x=>x.Name=="Metoda kasowa").FirstOrDefault().SposobRozliczeniaID)
                        {
                            cell.Text = ctx.SposobyRozliczenia.Where(x => x.Name == "Metoda kasowa").FirstOrDefault().Name;
                            cell.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
                      }
                    }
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
        /// Designer setup. Detail starts at zero height and grows with the controls added at
        /// runtime. GroupFooter1 holds the TabelaDokumentu subreport. GroupFooter2 at Level 1
        /// starts empty. PageFooter holds StopkaTable. The three calculated fields run on
        /// PozycjeDokumentu. The page is A4 at 827×1169 hundredths of an inch, with margins 16, 18,
        /// 20 and 14 for left, right, top and bottom.
        /// </summary>
        private void InitializeComponent()
        {
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.wartoscNettoPozycji = new DevExpress.XtraReports.UI.CalculatedField();
            this.kwotaVatPozycji = new DevExpress.XtraReports.UI.CalculatedField();
            this.wartoscBruttoPozycji = new DevExpress.XtraReports.UI.CalculatedField();
            this.GroupFooter1 = new DevExpress.XtraReports.UI.GroupFooterBand();
            this.xrSubreport1 = new DevExpress.XtraReports.UI.XRSubreport();
            this.GroupFooter2 = new DevExpress.XtraReports.UI.GroupFooterBand();
            this.PageFooter = new DevExpress.XtraReports.UI.PageFooterBand();
            this.StopkaTable = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow4 = new DevExpress.XtraReports.UI.XRTableRow();
            this.Sposobrozliczenia = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow1 = new DevExpress.XtraReports.UI.XRTableRow();
            this.Lewy1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.Srodek = new DevExpress.XtraReports.UI.XRTableCell();
            this.Prawy1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow2 = new DevExpress.XtraReports.UI.XRTableRow();
            this.Lewy2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.Srodek2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.Prawy2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.objectDataSource1 = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource();
            ((System.ComponentModel.ISupportInitialize)(this.StopkaTable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.objectDataSource1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            this.Detail.Expanded = false;
            this.Detail.HeightF = 0F;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // TopMargin
            // 
            this.TopMargin.HeightF = 20.41667F;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.TopMargin.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.TopMargin_BeforePrint);
            // 
            // BottomMargin
            // 
            this.BottomMargin.HeightF = 13.54167F;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // wartoscNettoPozycji
            // 
            this.wartoscNettoPozycji.DataMember = "PozycjeDokumentu";
            this.wartoscNettoPozycji.Expression = "[Ilosc] * [CenaNetto]";
            this.wartoscNettoPozycji.Name = "wartoscNettoPozycji";
            // 
            // kwotaVatPozycji
            // 
            this.kwotaVatPozycji.DataMember = "PozycjeDokumentu";
            this.kwotaVatPozycji.Expression = "[wartoscNettoPozycji] * [StawkaVAT.Wartosc]/100";
            this.kwotaVatPozycji.Name = "kwotaVatPozycji";
            // 
            // wartoscBruttoPozycji
            // 
            this.wartoscBruttoPozycji.DataMember = "PozycjeDokumentu";
            this.wartoscBruttoPozycji.Expression = "[wartoscNettoPozycji] + [kwotaVatPozycji]";
            this.wartoscBruttoPozycji.Name = "wartoscBruttoPozycji";
            // 
            // GroupFooter1
            // 
            this.GroupFooter1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrSubreport1});
            this.GroupFooter1.HeightF = 151.0417F;
            this.GroupFooter1.Name = "GroupFooter1";
            // 
            // xrSubreport1
            // 
            this.xrSubreport1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrSubreport1.Name = "xrSubreport1";
            this.xrSubreport1.ReportSource = new TabelaDokumentu();
            this.xrSubreport1.SizeF = new System.Drawing.SizeF(721.0001F, 100F);
            this.xrSubreport1.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.xrSubreport1_BeforePrint);
            // 
            // GroupFooter2
            // 
            this.GroupFooter2.HeightF = 0F;
            this.GroupFooter2.Level = 1;
            this.GroupFooter2.Name = "GroupFooter2";
            // 
            // PageFooter
            // 
            this.PageFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.StopkaTable});
            this.PageFooter.HeightF = 75F;
            this.PageFooter.Name = "PageFooter";
            // 
            // StopkaTable
            // 
            this.StopkaTable.Borders = DevExpress.XtraPrinting.BorderSide.Top;
            this.StopkaTable.LocationFloat = new DevExpress.Utils.PointFloat(10.00001F, 0F);
            this.StopkaTable.Name = "StopkaTable";
            this.StopkaTable.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow4,
            this.xrTableRow1,
            this.xrTableRow2});
            this.StopkaTable.SizeF = new System.Drawing.SizeF(783F, 75F);
            this.StopkaTable.StylePriority.UseBorders = false;
            this.StopkaTable.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.StopkaTable_BeforePrint);
            // 
            // xrTableRow4
            // 
            this.xrTableRow4.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.Sposobrozliczenia});
            this.xrTableRow4.Name = "xrTableRow4";
            this.xrTableRow4.Weight = 1D;
            // 
            // Sposobrozliczenia
            // 
            this.Sposobrozliczenia.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.Sposobrozliczenia.Name = "Sposobrozliczenia";
            this.Sposobrozliczenia.StylePriority.UseBorders = false;
            this.Sposobrozliczenia.Weight = 3.5464480617758904D;
            // 
            // xrTableRow1
            // 
            this.xrTableRow1.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.Lewy1,
            this.Srodek,
            this.Prawy1});
            this.xrTableRow1.Name = "xrTableRow1";
            this.xrTableRow1.Weight = 1D;
            // 
            // Lewy1
            // 
            this.Lewy1.Name = "Lewy1";
            this.Lewy1.Text = "Lewy1";
            this.Lewy1.Weight = 1.5464480617758904D;
            // 
            // Srodek
            // 
            this.Srodek.Name = "Srodek";
            this.Srodek.Text = "Srodek";
            this.Srodek.Weight = 1D;
            // 
            // Prawy1
            // 
            this.Prawy1.Name = "Prawy1";
            this.Prawy1.Text = "Prawy1";
            this.Prawy1.Weight = 1D;
            // 
            // xrTableRow2
            // 
            this.xrTableRow2.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.Lewy2,
            this.Srodek2,
            this.Prawy2});
            this.xrTableRow2.Name = "xrTableRow2";
            this.xrTableRow2.Weight = 1D;
            // 
            // Lewy2
            // 
            this.Lewy2.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.Lewy2.Name = "Lewy2";
            this.Lewy2.StylePriority.UseBorders = false;
            this.Lewy2.Text = "Lewy2";
            this.Lewy2.Weight = 1.5464480617758904D;
            // 
            // Srodek2
            // 
            this.Srodek2.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.Srodek2.Name = "Srodek2";
            this.Srodek2.StylePriority.UseBorders = false;
            this.Srodek2.Weight = 1D;
            // 
            // Prawy2
            // 
            this.Prawy2.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.Prawy2.Name = "Prawy2";
            this.Prawy2.StylePriority.UseBorders = false;
            this.Prawy2.Text = "Prawy2";
            this.Prawy2.Weight = 1D;
            // 
            // objectDataSource1
            // 
            this.objectDataSource1.DataSource = typeof(FakturaData.Dokument);
            this.objectDataSource1.Name = "objectDataSource1";
            // 
            // Sprzedaż
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail,
            this.TopMargin,
            this.BottomMargin,
            this.GroupFooter1,
            this.GroupFooter2,
            this.PageFooter});
            this.CalculatedFields.AddRange(new DevExpress.XtraReports.UI.CalculatedField[] {
            this.wartoscNettoPozycji,
            this.kwotaVatPozycji,
            this.wartoscBruttoPozycji});
            this.ComponentStorage.AddRange(new System.ComponentModel.IComponent[] {
            this.objectDataSource1});
            this.DataSource = this.objectDataSource1;
            this.Margins = new System.Drawing.Printing.Margins(16, 18, 20, 14);
            this.PageHeight = 1169;
            this.PageWidth = 827;
            this.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4;
            this.Version = "14.2";
            this.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.Sprzedaż_BeforePrint);
            ((System.ComponentModel.ISupportInitialize)(this.StopkaTable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.objectDataSource1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
    }
}
