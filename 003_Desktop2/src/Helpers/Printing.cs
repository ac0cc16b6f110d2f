/*
 * Builds and places XtraReports panels, labels and underline lines, reusing any control already
 * found by name, so repeated calls update it rather than add a copy. The usable width, page width
 * minus left and right margins, drives panel width, half-width label wrapping and label alignment.
 * CreateLabel finds or creates the label, sets its font and text, sizes it from the measured text
 * with SetLabelWidth, then aligns it with SetLabelPosition and, if asked, underlines it with
 * CreateLineOnLbLBottom. The shorter CreateLabel overload goes through the same path with no line
 * and no half-width limit.
 */
using DevExpress.XtraReports.UI;
using System;
using System.Drawing;
using System.Linq;

namespace Desktop2.Helpers
{
    public static class Printing
    {
        public static XRPanel CreatePanel(string panelName, bool border, float YPosition, XtraReport report)
        {
            XRPanel panel = null;
            // Bands are searched in order, and the first panel with a matching name wins.
            foreach (Band band in report.Bands)
            {
                panel = band.Controls.OfType<XRPanel>().FirstOrDefault(p => p.Name == panelName);
                if (panel != null)
                    break;
            }
            // A new panel is only returned here, not added to any band of the report.
            if (panel == null)
                panel = new XRPanel();

            panel.Name = panelName;
            panel.TopF = YPosition;

            // Example: PageWidth 850 and margins of 100 on each side give a width of 650.
            float width = report.PageWidth - report.Margins.Right - report.Margins.Left;
            panel.WidthF = width;
            if (border)
                panel.Borders = DevExpress.XtraPrinting.BorderSide.All;

            return panel;
        }

        public enum LabelPosition
        {
            Left,
            Right,
            Center
        }

        public static void SetLabelWidth(XtraReport report, XRLabel lbl, bool breakIfHalfSize)
        {
            int LabMul;

            // A screen Graphics is used only to measure the text, and it is disposed at the end.
            Graphics MyGraBmp = Graphics.FromHwnd(IntPtr.Zero);
            // Any unit other than hundredths of an inch is measured in millimetres with a factor
            // of 10. Example: text 1.5 inches wide gives 150 report units.
            if (report.ReportUnit == ReportUnit.HundredthsOfAnInch)
            {
                MyGraBmp.PageUnit = GraphicsUnit.Inch;
                LabMul = 100;
            }
            else
            {
                MyGraBmp.PageUnit = GraphicsUnit.Millimeter;
                LabMul = 10;
            }
            // lbl.Font to DevExpress.Drawing.DXFont – do pomiaru rzutowany jawnie
            // na System.Drawing.Font
            SizeF LabRozmiar = MyGraBmp.MeasureString(lbl.Text, (Font)lbl.Font);
            //Szerokosc
            if (Convert.ToInt32(LabRozmiar.Width * LabMul) > ((report.PageWidth - report.Margins.Right - report.Margins.Left) / 2f) & breakIfHalfSize == true)
            {
                // Example: usable width 650 gives a half of 325, so text measuring 400 units is
                // set to 325 - 50 = 275 and allowed to shrink.
                lbl.CanShrink = true;
                lbl.WidthF = ((report.PageWidth - report.Margins.Right - report.Margins.Left) / 2f) - 50f;
            }
            else
            {
                lbl.Width = Convert.ToInt32(LabRozmiar.Width * LabMul);
            }

            //Wysokość
            lbl.Height = Convert.ToInt32(LabRozmiar.Height * LabMul);
            MyGraBmp.Dispose();
        }

        public static void SetLabelPosition(XtraReport report, LabelPosition pos, XRLabel lbl, float XOffset = 0)
        {
            if (pos == LabelPosition.Right)
            {
                // Right alignment puts the label's right edge at the usable width, then shifts it
                // by XOffset.
                float widthOfAll = (report.PageWidth - report.Margins.Right - report.Margins.Left);
                lbl.LeftF = widthOfAll - lbl.WidthF + XOffset;
            }
            else if (pos == LabelPosition.Left)
            {
                lbl.LeftF = 0 + XOffset;
            }
            else if (pos == LabelPosition.Center)
            {
                // Centring ignores XOffset. Example: usable width 650 and label width 150 give
                // LeftF = 250.
                float widthOfAll = (report.PageWidth - report.Margins.Right - report.Margins.Left);
                widthOfAll = widthOfAll - lbl.WidthF;
                lbl.LeftF = widthOfAll / 2;
            }
        }

        public static void CreateLineOnLbLBottom(XtraReport report, XRLabel lbl, XRControlCollection col)
        {
            // The line is matched by the label's name plus "_line", so each label keeps one
            // underline.
            XRLine line = col.OfType<XRLine>().FirstOrDefault(x => x.Name == lbl.Name + "_line");
            if (line == null)
            {
                line = new XRLine();
                col.Add(line);
            }

            line.Name = lbl.Name + "_line";
            line.WidthF = lbl.WidthF;
            line.LeftF = lbl.LeftF;
            // The line copies the label's current bounds, so it must run after the label is sized
            // and placed. It sits 5 units above the label's bottom edge.
            line.TopF = lbl.BottomF - 5;
        }

        // createLineBottom = true powoduje utworzenie linii na dole tworzonej etykiety
        public static XRLabel CreateLabel(XtraReport report, XRControlCollection col, string text, LabelPosition pos, Font font,
            string ControlName, bool createLineBottom, float YOffset, float XOffset, bool updateYPosition, bool breakIfHalfSize = false)
        {
            XRLabel lbl = col.OfType<XRLabel>().FirstOrDefault(x => x.Name == ControlName);
            if (lbl == null)
            {
                lbl = new XRLabel();
                col.Add(lbl);
            }

            lbl.Name = ControlName;
            // XtraReports v26+ XRControl.Font ma typ DevExpress.Drawing.DXFont
            // (wrapper na System.Drawing.Font) - cast explicit.
            lbl.Font = (DevExpress.Drawing.DXFont)font;
            lbl.Text = text;

            // The X set here is replaced by SetLabelPosition. Only Y is kept from this location.
            lbl.LocationF = new PointF(XOffset, YOffset);
            // Sizing has to come before positioning, because right and centre alignment use the
            // new WidthF.
            SetLabelWidth(report, lbl, breakIfHalfSize);									//Wielkość labela
            SetLabelPosition(report, pos, lbl, XOffset);										//położenie
            if (createLineBottom == true)
            {
                CreateLineOnLbLBottom(report, lbl, col);
            }
            return lbl;
        }

        /// <summary>
        /// Etykieta bez linii pod spodem; top to pozycja Y. multiline ustawia zawijanie wierszy,
        /// positionFromLabel odpowiada updateYPosition.
        /// </summary>
        public static XRLabel CreateLabel(XtraReport report, XRControlCollection col, string text, LabelPosition pos, Font font,
            string ControlName, bool multiline = false, float top = 0, float XOffset = 0, bool positionFromLabel = false)
        {
            XRLabel lbl = CreateLabel(report, col, text, pos, font, ControlName, false, top, XOffset, positionFromLabel, false);
            // Multiline is set after sizing, so the label's width and height come from a single
            // measurement of the text.
            lbl.Multiline = multiline;
            return lbl;
        }
    }
}
