/*
 * Renders plain change-history text as a FlowDocument in a FlowDocumentScrollViewer through the
 * attached Tekst property. Each change rebuilds the whole document, so new text replaces the old
 * content. Blank lines are dropped, and every other line becomes a heading, a bullet or a plain
 * paragraph.
 */
using System;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows;
using System.Windows.Media;

namespace Desktop2.Helpers
{
    /// <summary>
    /// Attached Property: formatuje tekst historii zmian (recznie pisane)
    /// na FlowDocument. Naglowki (zaczynajace sie od "===", "##", "1.", "[...]")
    /// sa pogrubione i powiekszone, punkty poprzedzone "-" staja sie listami.
    /// </summary>
    public static class HistoriaZmianFormatter
    {
        /// <summary>
        /// With a null default, the callback does not run until a non-null value is set.
        /// </summary>
        public static readonly DependencyProperty TekstProperty =
            DependencyProperty.RegisterAttached("Tekst", typeof(string), typeof(HistoriaZmianFormatter),
                new PropertyMetadata(null, OnTekstChanged));

        public static string GetTekst(DependencyObject obj) => (string)obj.GetValue(TekstProperty);
        public static void SetTekst(DependencyObject obj, string value) => obj.SetValue(TekstProperty, value);

        private static void OnTekstChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // On any other target the value is stored but nothing is rendered.
            if (d is not FlowDocumentScrollViewer viewer) return;
            viewer.Document = Zbuduj(e.NewValue as string, viewer);
        }

        /// <summary>
        /// Font family and size are copied from the viewer when the document is built; a
        /// non-positive size falls back to 12.
        /// </summary>
        private static FlowDocument Zbuduj(string? tekst, Control wlasciciel)
        {
            var doc = new FlowDocument
            {
                FontFamily = wlasciciel.FontFamily,
                FontSize = wlasciciel.FontSize > 0 ? wlasciciel.FontSize : 12,
                PagePadding = new Thickness(0),
                TextAlignment = TextAlignment.Left
            };

            // Blank text still yields a fresh empty document, which clears any earlier content.
            if (string.IsNullOrWhiteSpace(tekst))
                return doc;

            bool pierwszaSekcja = true;
            foreach (var liniaOryginalna in (tekst ?? string.Empty)
                .Replace("\r\n", "\n")
                .Split('\n'))
            {
                var linia = liniaOryginalna.Trim();
                if (linia.Length == 0) continue;

                if (JestNaglowkiem(linia))
                {
                    // Surrounding '=', '#', spaces and tabs are stripped, so "=== Wersja 2 ==="
                    // shows as "Wersja 2". Only the first heading has no top margin.
                    var p = new Paragraph(new Bold(new Run(OczyscNaglowek(linia))))
                    {
                        FontSize = doc.FontSize + 1,
                        Margin = new Thickness(0, pierwszaSekcja ? 0 : 12, 0, 4)
                    };
                    doc.Blocks.Add(p);
                    pierwszaSekcja = false;
                }
                else if (linia.StartsWith("-", StringComparison.Ordinal) ||
                         linia.StartsWith("*", StringComparison.Ordinal))
                {
                    // Only the single marker character is cut, so "-  Poprawka" becomes "•
                    // Poprawka".
                    var p = new Paragraph(new Run("•  " + linia.Substring(1).Trim()))
                    {
                        Margin = new Thickness(12, 0, 0, 2)
                    };
                    doc.Blocks.Add(p);
                }
                else
                {
                    var p = new Paragraph(new Run(linia))
                    {
                        Margin = new Thickness(0, 0, 0, 2)
                    };
                    doc.Blocks.Add(p);
                }
            }

            return doc;
        }

        /// <summary>
        /// A line is a heading if it starts with "===" or "##", starts with "[" and has a "]"
        /// anywhere, or uses digit-dot-digit numbering. "1.2 Zmiany" qualifies but "1. Zmiany" does
        /// not, because the character after the first dot must be a digit.
        /// </summary>
        private static bool JestNaglowkiem(string t)
        {
            // "=== ... ===", "## ...", "[kod]", "1.1 ..." itd.
            if (t.StartsWith("===", StringComparison.Ordinal)) return true;
            if (t.StartsWith("##", StringComparison.Ordinal)) return true;
            if (t.StartsWith("[", StringComparison.Ordinal) && t.Contains("]")) return true;
            if (t.Length >= 3 && char.IsDigit(t[0]))
            {
                var p = t.IndexOf('.');
                if (p > 0 && p < t.Length - 1 && char.IsDigit(t[p + 1])) return true;
            }
            return false;
        }

        private static string OczyscNaglowek(string t)
            => t.Trim(new[] { '=', '#', ' ', '\t' });
    }
}
