// Stand-in for the DevExpress drawing types (DevExpress.Drawing, DevExpress.Drawing.Printing), written
// from the calls in Desktop2; not DevExpress's code. DXFont only holds its name, size and style:
// no GDI+ font is made until the caller converts it to System.Drawing.Font, so it also works on
// systems without GDI+.
using System;

namespace DevExpress.Drawing
{
    [Flags]
    public enum DXFontStyle
    {
        Regular = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4,
        Strikeout = 8
    }

    public enum DXStringTrimming
    {
        None,
        Character,
        Word,
        EllipsisCharacter,
        EllipsisWord,
        EllipsisPath
    }

    public enum DXDashStyle
    {
        Solid,
        Dash,
        Dot,
        DashDot,
        DashDotDot,
        Custom
    }

    /// <summary>Czcionka: nazwa, rozmiar (w punktach) i styl.</summary>
    public class DXFont
    {
        public DXFont(string familyName, float size) : this(familyName, size, DXFontStyle.Regular) { }

        public DXFont(string familyName, float size, DXFontStyle style)
        {
            Name = familyName;
            Size = size;
            Style = style;
        }

        public DXFont(string familyName, float size, System.Drawing.FontStyle style)
            : this(familyName, size, (DXFontStyle)(int)style) { }

        public DXFont(DXFont prototype, DXFontStyle style)
            : this(prototype.Name, prototype.Size, style) { }

        public string Name { get; }
        public float Size { get; }
        public DXFontStyle Style { get; }

        public static implicit operator DXFont(System.Drawing.Font font)
        {
            if (font == null) return null;
            return new DXFont(font.Name, font.Size, (DXFontStyle)(int)font.Style);
        }

        public static implicit operator System.Drawing.Font(DXFont font)
        {
            if (font == null) return null;
            return new System.Drawing.Font(font.Name, font.Size, (System.Drawing.FontStyle)(int)font.Style);
        }

        public override string ToString() => $"{Name}, {Size}pt, {Style}";
    }

    /// <summary>Marginesy strony w jednostkach raportu.</summary>
    public class DXMargins
    {
        public DXMargins(float left, float right, float top, float bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public float Left { get; set; }
        public float Right { get; set; }
        public float Top { get; set; }
        public float Bottom { get; set; }

        public static implicit operator DXMargins(System.Drawing.Printing.Margins m)
            => m == null ? null : new DXMargins(m.Left, m.Right, m.Top, m.Bottom);

        public static implicit operator System.Drawing.Printing.Margins(DXMargins m)
            => m == null ? null : new System.Drawing.Printing.Margins((int)Math.Round(m.Left), (int)Math.Round(m.Right),
                (int)Math.Round(m.Top), (int)Math.Round(m.Bottom));

        public override string ToString() => $"[Left={Left} Right={Right} Top={Top} Bottom={Bottom}]";
    }
}

namespace DevExpress.Drawing.Printing
{
    /// <summary>
    /// Only ten paper kinds are declared, each with the number of its
    /// System.Drawing.Printing.PaperKind counterpart. DevExpress's DXPaperKind mirrors the whole
    /// PaperKind list, so kinds such as A6 or Tabloid are missing here.
    /// </summary>
    public enum DXPaperKind
    {
        Custom = 0,
        Letter = 1,
        Legal = 5,
        A3 = 8,
        A4 = 9,
        A5 = 11,
        DLEnvelope = 27,
        C5Envelope = 28,
        C6Envelope = 31,
        B5Envelope = 34
    }

    public enum DXPageOrientation
    {
        Default,
        Portrait,
        Landscape
    }

    /// <summary>Wymiary papieru (portret) w setnych częściach cala.</summary>
    internal static class DXPaperSizes
    {
        internal static System.Drawing.SizeF GetSize(DXPaperKind kind)
        {
            switch (kind)
            {
                case DXPaperKind.Letter: return new System.Drawing.SizeF(850, 1100);
                case DXPaperKind.Legal: return new System.Drawing.SizeF(850, 1400);
                case DXPaperKind.A3: return Mm(297, 420);
                case DXPaperKind.A5: return Mm(148, 210);
                case DXPaperKind.DLEnvelope: return Mm(110, 220);
                case DXPaperKind.C5Envelope: return Mm(162, 229);
                case DXPaperKind.C6Envelope: return Mm(114, 162);
                case DXPaperKind.B5Envelope: return Mm(176, 250);
                default: return Mm(210, 297);
            }
        }

        private static System.Drawing.SizeF Mm(float szerokosc, float wysokosc)
            => new System.Drawing.SizeF(szerokosc * 100f / 25.4f, wysokosc * 100f / 25.4f);
    }
}
