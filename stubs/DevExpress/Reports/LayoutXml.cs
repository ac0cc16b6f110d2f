// Stand-in for saving and loading a DevExpress report layout (XtraReport.SaveLayoutToXml /
// LoadLayoutFromXml) and for DevExpress.Utils.DeserializationSettings, written from the calls in
// Desktop2; not DevExpress's code and not its file format. The layout is a plain XML tree under a
// root element <XtraReportsLayoutSerializer>: the report's page settings, its bands and, in each,
// its controls with their names, texts, positions, sizes and look.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using DevExpress.Drawing;
using DevExpress.Drawing.Printing;
using DevExpress.XtraPrinting;

namespace DevExpress.Utils
{
    /// <summary>Typy i zestawy dopuszczone do wczytania z układu raportu.</summary>
    public static class DeserializationSettings
    {
        private static readonly HashSet<string> zaufaneZestawy = new HashSet<string>();
        private static readonly HashSet<string> zaufaneKlasy = new HashSet<string>();

        public static void RegisterTrustedAssembly(Assembly assembly) => zaufaneZestawy.Add(assembly.GetName().Name);

        public static void RegisterTrustedAssembly(string assemblyName) => zaufaneZestawy.Add(assemblyName);

        public static void RegisterTrustedClass(Type type) => zaufaneKlasy.Add(type.FullName);

        public static void RegisterTrustedClass(string typeName) => zaufaneKlasy.Add(typeName);

        internal static bool IsTrusted(string typeName, string assemblyName)
            => zaufaneKlasy.Contains(typeName) || zaufaneZestawy.Contains(assemblyName);
    }
}

namespace DevExpress.XtraReports.UI
{
    internal static class UkladRaportu
    {
        private const string Korzen = "XtraReportsLayoutSerializer";
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        internal static XDocument Zapisz(XtraReport raport)
        {
            var root = new XElement(Korzen,
                new XAttribute("ReportType", raport.GetType().FullName),
                new XAttribute("Name", raport.Name ?? ""),
                new XAttribute("PaperKind", raport.PaperKind),
                new XAttribute("Landscape", raport.Landscape),
                new XAttribute("ReportUnit", raport.ReportUnit),
                new XAttribute("Margins", string.Join(";", new[] { raport.Margins.Left, raport.Margins.Right, raport.Margins.Top, raport.Margins.Bottom }.Select(v => v.ToString(Inv)))));
            foreach (var b in raport.Bands) root.Add(ZapiszKontrolke(b));
            return new XDocument(root);
        }

        /// <summary>
        /// Only the attributes listed here are written. A control's data bindings, expression
        /// bindings, styles and other properties are therefore lost on a save and reload, whereas a
        /// DevExpress layout keeps them.
        /// </summary>
        private static XElement ZapiszKontrolke(XRControl c)
        {
            var f = c.Font;
            var e = new XElement("Control",
                new XAttribute("Type", c.GetType().Name),
                new XAttribute("Name", c.Name ?? ""),
                new XAttribute("Text", c.Text ?? ""),
                new XAttribute("LeftF", c.LeftF.ToString(Inv)),
                new XAttribute("TopF", c.TopF.ToString(Inv)),
                new XAttribute("WidthF", c.WidthF.ToString(Inv)),
                new XAttribute("HeightF", c.HeightF.ToString(Inv)),
                new XAttribute("Visible", c.Visible),
                new XAttribute("Borders", c.Borders),
                new XAttribute("TextAlignment", c.TextAlignment),
                new XAttribute("Multiline", c.Multiline),
                new XAttribute("CanGrow", c.CanGrow),
                new XAttribute("WordWrap", c.WordWrap),
                new XAttribute("ForeColor", c.ForeColor.ToArgb().ToString(Inv)),
                new XAttribute("BackColor", c.BackColor.ToArgb().ToString(Inv)),
                new XAttribute("Font", f.Name + ";" + f.Size.ToString(Inv) + ";" + (int)f.Style));
            if (c is XRTableCell cell) e.Add(new XAttribute("Weight", cell.Weight.ToString(Inv)));
            if (c is XRTableRow row) e.Add(new XAttribute("Weight", row.Weight.ToString(Inv)));
            if (c is GroupBand gb) e.Add(new XAttribute("Level", gb.Level.ToString(Inv)));
            foreach (var child in c.Children) e.Add(ZapiszKontrolke(child));
            return e;
        }

        internal static void Wczytaj(XtraReport raport, XDocument doc)
        {
            var root = doc.Root;
            if (root == null || root.Name.LocalName != Korzen)
                throw new FormatException("Plik nie zawiera układu raportu.");
            raport.PaperKind = (DXPaperKind)Enum.Parse(typeof(DXPaperKind), (string)root.Attribute("PaperKind"));
            raport.Landscape = (bool)root.Attribute("Landscape");
            raport.ReportUnit = (ReportUnit)Enum.Parse(typeof(ReportUnit), (string)root.Attribute("ReportUnit"));
            var m = ((string)root.Attribute("Margins")).Split(';').Select(v => float.Parse(v, Inv)).ToArray();
            raport.Margins = new DXMargins(m[0], m[1], m[2], m[3]);

            foreach (var eb in root.Elements("Control"))
            {
                string nazwa = (string)eb.Attribute("Name");
                var pasmo = raport.Bands.FirstOrDefault(b => b.Name == nazwa && b.GetType().Name == (string)eb.Attribute("Type"));
                if (pasmo == null)
                {
                    pasmo = (Band)Utworz(eb);
                    raport.Bands.Add(pasmo);
                }
                pasmo.Controls.Clear();
                if (pasmo is XtraReportBase podraport) podraport.Bands.Clear();
                Ustaw(pasmo, eb);
                foreach (var ec in eb.Elements("Control")) Dodaj(pasmo, WczytajKontrolke(ec));
            }
        }

        private static XRControl Utworz(XElement e)
        {
            var typ = typeof(XRControl).Assembly.GetType("DevExpress.XtraReports.UI." + (string)e.Attribute("Type"));
            if (typ == null || !typeof(XRControl).IsAssignableFrom(typ))
                throw new FormatException("Nieznany typ kontrolki: " + (string)e.Attribute("Type"));
            return (XRControl)Activator.CreateInstance(typ);
        }

        private static XRControl WczytajKontrolke(XElement e)
        {
            var c = Utworz(e);
            Ustaw(c, e);
            foreach (var ec in e.Elements("Control")) Dodaj(c, WczytajKontrolke(ec));
            return c;
        }

        private static void Dodaj(XRControl rodzic, XRControl dziecko)
        {
            if (rodzic is XtraReportBase rb && dziecko is Band b) rb.Bands.Add(b);
            else if (rodzic is XRTable t && dziecko is XRTableRow r) t.Rows.Add(r);
            else if (rodzic is XRTableRow w && dziecko is XRTableCell k) w.Cells.Add(k);
            else rodzic.Controls.Add(dziecko);
        }

        private static void Ustaw(XRControl c, XElement e)
        {
            c.Name = (string)e.Attribute("Name");
            c.Text = (string)e.Attribute("Text");
            c.LeftF = float.Parse((string)e.Attribute("LeftF"), Inv);
            c.TopF = float.Parse((string)e.Attribute("TopF"), Inv);
            if (!(c is Band) && !(c is XRTableRow)) c.WidthF = float.Parse((string)e.Attribute("WidthF"), Inv);
            if (!(c is XRTableCell)) c.HeightF = float.Parse((string)e.Attribute("HeightF"), Inv);
            c.Visible = (bool)e.Attribute("Visible");
            c.Borders = (BorderSide)Enum.Parse(typeof(BorderSide), (string)e.Attribute("Borders"));
            c.TextAlignment = (TextAlignment)Enum.Parse(typeof(TextAlignment), (string)e.Attribute("TextAlignment"));
            c.Multiline = (bool)e.Attribute("Multiline");
            c.CanGrow = (bool)e.Attribute("CanGrow");
            c.WordWrap = (bool)e.Attribute("WordWrap");
            c.ForeColor = Color.FromArgb(int.Parse((string)e.Attribute("ForeColor"), Inv));
            c.BackColor = Color.FromArgb(int.Parse((string)e.Attribute("BackColor"), Inv));
            var f = ((string)e.Attribute("Font")).Split(';');
            c.Font = new DXFont(f[0], float.Parse(f[1], Inv), (DXFontStyle)int.Parse(f[2], Inv));
            if (c is XRTableCell cell) cell.Weight = double.Parse((string)e.Attribute("Weight"), Inv);
            if (c is XRTableRow row) row.Weight = double.Parse((string)e.Attribute("Weight"), Inv);
            if (c is GroupBand gb) gb.Level = int.Parse((string)e.Attribute("Level"), Inv);
        }
    }
}
