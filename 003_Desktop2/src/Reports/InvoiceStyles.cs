/*
 * Converts print fonts to and from a stored settings string and defines the options that describe
 * an invoice print style. FontyWydruku writes a font as "Family;Size;Bold;Italic" and reads it
 * back, returning the caller's fallback font whenever the stored text is blank, malformed or out
 * of range. Its named properties pair one stored setting with a default font, so an empty setting
 * gives the built-in look. StylWydruku is the abstract base for print styles: subclasses build the
 * panels and supply colours and fonts, while the virtual options default to off and an 18-point
 * bold, italic, underlined title. InvoiceStyleDef is a record with the same kinds of options as
 * one set of values.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using static Desktop2.Helpers.Printing;
using System;
using System.Drawing;

namespace Desktop2.Reports
{
    public static class FontyWydruku
    {
        // Font picker settings are stored as "Family;Size;Bold(0/1);Italic(0/1)".
        public static string ToSetting(Font font) => font == null ? string.Empty
            : $"{font.FontFamily.Name};{font.Size.ToString(System.Globalization.CultureInfo.InvariantCulture)};{(font.Bold ? 1 : 0)};{(font.Italic ? 1 : 0)}";

        /// <summary>
        /// Needs at least a family and a size, and the size must be above 0 and no more than 50.
        /// For example, "Arial;12,5;1" parses as Arial 12.5 pt bold, while "Arial;60" returns the
        /// fallback.
        /// </summary>
        public static Font FromSetting(string setting, Font fallback)
        {
            if (string.IsNullOrWhiteSpace(setting))
                return fallback;
            // Any exception, such as a size that is not a number, returns the fallback rather than
            // propagating.
            try
            {
                var p = setting.Split(';');
                if (p.Length < 2 || string.IsNullOrWhiteSpace(p[0]))
                    return fallback;
                // The comma is replaced so a size written with a comma decimal separator still
                // parses under the invariant culture.
                var size = float.Parse(p[1].Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                if (size <= 0 || size > 50)
                    return fallback;
                var style = FontStyle.Regular;
                // Only an exact "1" after trimming turns a style on, so missing or other values
                // leave the font regular.
                if (p.Length > 2 && p[2].Trim() == "1") style |= FontStyle.Bold;
                if (p.Length > 3 && p[3].Trim() == "1") style |= FontStyle.Italic;
                return new Font(p[0].Trim(), size, style);
            }
            catch { return fallback; }
        }

        /// <summary>
        /// Each read loads the setting again and returns a new Font, and the fallback font is built
        /// even when it is not used.
        /// </summary>
        public static Font Sprzedawca => FromSetting(Properties.Settings.Default.FontDrukSprzedawca, new Font("Tahoma", 10f));
        /// <summary>
        /// The caller picks the default here, for example NaglowekDomyslny.
        /// </summary>
        public static Font Naglowek(Font fallback) => FromSetting(Properties.Settings.Default.FontDrukNaglowekDok, fallback);
        public static Font NaglowekDomyslny => new Font("Tahoma", 18f, FontStyle.Bold | FontStyle.Italic);
        public static Font DoZaplaty => FromSetting(Properties.Settings.Default.FontDrukDoZaplaty, new Font("Tahoma", 10f, FontStyle.Bold));
        public static Font Slownie => FromSetting(Properties.Settings.Default.FontDrukSlownie, new Font("Tahoma", 8f));
    }

    /// <summary>
    /// Definicja jednego stylu wydruku.
    /// </summary>
    public record InvoiceStyleDef(
        string Name,
        BorderSide PanelBorders,
        Color TableHeaderColor,
        float TableBorderWidth,
        Font KontrahentFont,
        float KontrahentXOffset,
        bool KontrahentHeaderBottomLine,
        LabelPosition TitleAlignment,
        FontStyle TitleFontStyle,
        bool TitleUnderlineLine,
        bool DateOnSameRowAsTitle,
        bool TitleCaps,
        bool TitleTwoLine,
        bool TitleTrailingDoubleRule,
        bool ShowPieczetKolko,
        bool ShowBloczekPrzelewu,
        float TitleFontSize);

    public abstract class StylWydruku
    {
        public const string LogoControlName = "logoPodatnika";
        /// <summary>
        /// Subclasses build the layout panel for their style at the given vertical position in the
        /// report.
        /// </summary>
        public abstract XRPanel CreatePanel(string panelName, float YPosition, XtraReport report);
        public abstract float KotrahentXOffset { get; }
        public abstract System.Drawing.Color NaglowekTabeliBackColor { get; }
        public abstract Font KotrahentFont { get; }
        public abstract XRPanel CreateNazwaiLogo(XtraReport report, string nazwaDokumentu, string numer, string dataWystawienia, FakturaData.Dokument dok, float logoLeft, float logoTop);

        /// <summary>Grubość linii ramki tabeli produktów.</summary>
        public virtual float TableBorderWidth => 1f;

        /// <summary>Linia pod nagłówkiem KONTRAHENT/SPRZEDAWCA.</summary>
        public virtual bool KontrahentHeaderBottomLine => false;

        /// <summary>Rysuje pieczęć jako kółko.</summary>
        public virtual bool ShowPieczetKolko => false;

        /// <summary>Bloczek przelewu bankowego na dole faktury.</summary>
        public virtual bool ShowBloczekPrzelewu => false;

        /// <summary>Tytuł zawijany do dwóch wierszy.</summary>
        public virtual bool TitleTwoLine => false;

        /// <summary>Podwójna pozioma linia pod panelem tytułu.</summary>
        public virtual bool TitleTrailingDoubleRule => false;

        /// <summary>Tytuł WIELKIMI LITERAMI.</summary>
        public virtual bool TitleCaps => false;

        /// <summary>Podkreślenie pod tytułem.</summary>
        public virtual bool TitleUnderlineLine => false;

        /// <summary>Data w tym samym wierszu co tytuł.</summary>
        public virtual bool DateOnSameRowAsTitle => false;

        /// <summary>Styl czcionki tytułu.</summary>
        public virtual FontStyle TitleFontStyle => FontStyle.Bold | FontStyle.Italic | FontStyle.Underline;

        /// <summary>Rozmiar czcionki tytułu.</summary>
        public virtual float TitleFontSize => 18;
    }
}
