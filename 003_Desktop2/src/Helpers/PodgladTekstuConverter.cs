using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Data;
using DevExpress.XtraRichEdit;

namespace Desktop2.Helpers
{
    // Zamienia tekst szablonu dokumentu (czasem RTF, czasem HTML, czasem zwykły
    // tekst) na zwykły tekst do komórki siatki BEZ zmiany treści szablonu.
    // Zastosuj tam, gdzie wyświetlana jest treść szablonu, żeby jego zawartość
    // nie rozwalała tabeli.
    public class PodgladTekstuConverter : IValueConverter
    {
        // Maksymalna liczba znaków podglądu.
        private const int MaksDlugosc = 300;

        /// <summary>
        /// Keyed by the full source text. Entries are never removed, so the cache holds one preview
        /// for each distinct template text seen.
        /// </summary>
        private static readonly Dictionary<string, string> Cache = new Dictionary<string, string>();
        private static readonly object Zamek = new object();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string zrodlo = value as string;
            // Null, non-string and whitespace-only values give an empty string and are not cached.
            if (string.IsNullOrWhiteSpace(zrodlo)) return "";
            // The lock covers only the lookup and the store. Two threads can convert the same text
            // at once, and both store the same result.
            lock (Zamek)
            {
                if (Cache.TryGetValue(zrodlo, out string z)) return z;
            }
            string tekst = zrodlo;
            // Text counts as RTF only if it starts with "{\rtf" after leading whitespace, in any
            // case. Any other text containing '<' is treated as HTML.
            if (zrodlo.TrimStart().StartsWith("{\\rtf", StringComparison.OrdinalIgnoreCase))
                tekst = RtfNaTekst(zrodlo); // szablon zapisany jako RTF
            else if (zrodlo.IndexOf('<') >= 0)
                tekst = OdrzucHtml(zrodlo); // szablon HTML
            // Only the "TYTUŁ=" marker at the very start of the text is removed; the title itself
            // stays in the preview. Both Ł and L are accepted.
            tekst = Regex.Replace(tekst, @"^\s*TYTU[ŁL]\s*=\s*", "", RegexOptions.IgnoreCase);
            // This runs after the markup is stripped, so line breaks from RTF and the spaces left
            // by HTML tags collapse into single spaces.
            tekst = Regex.Replace(tekst, @"\s+", " "); // szablony mają dużo białych znaków
            tekst = tekst.Trim();
            // For example, 450 characters become the first 300 plus "…", 301 characters in all.
            if (tekst.Length > MaksDlugosc)
                tekst = tekst.Substring(0, MaksDlugosc) + "…";

            lock (Zamek)
            {
                Cache[zrodlo] = tekst; // cache: siatka renderuje te same wartości ciągle od nowa
            }
            return tekst;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();

        // TYTUŁ z linii "TYTUŁ=" – pierwsza linia po znaku "=".
        public static string TytulZSzablonu(string rtf)
        {
            if (string.IsNullOrWhiteSpace(rtf)) return "";
            string tekst = rtf.TrimStart().StartsWith("{\\rtf", StringComparison.OrdinalIgnoreCase)
                ? RtfNaTekst(rtf) : rtf;
            // The match is not anchored, so the first "TYTUŁ=" anywhere in the text counts. "."
            // also matches '\r', so the value is cut at the first line break.
            var m = Regex.Match(tekst, @"TYTU[ŁL]\s*=\s*(.+)", RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[1].Value.Split('\r', '\n')[0].Trim() : "";
        }

        // Pełny tekst szablonu bez linii "TYTUŁ=".
        public static string PelnyTekstZRtf(string rtf)
        {
            if (string.IsNullOrWhiteSpace(rtf)) return "";
            string tekst = rtf.TrimStart().StartsWith("{\\rtf", StringComparison.OrdinalIgnoreCase)
                ? RtfNaTekst(rtf) : rtf;
            // Without Multiline, ^ matches only at the start of the text. Only a first line
            // beginning with "TYTUŁ=" is removed.
            return Regex.Replace(tekst, @"^\s*TYTU[ŁL]\s*=.*(\r\n|\n|\r)?", "",
                RegexOptions.IgnoreCase).TrimStart();
        }

        // RTF → tekst przez RichEditDocumentServer. Jeśli serwer zawiedzie,
        // znaczniki RTF zdejmowane są regexem – UI nie pada.
        private static string RtfNaTekst(string rtf)
        {
            try
            {
                using var serwer = new RichEditDocumentServer();
                serwer.RtfText = rtf;
                string t = serwer.Text ?? "";
                return t;
            }
            catch
            {
                // The fallback replaces control words such as \par or \li-360 and braces with
                // spaces. \'xx escapes and the text of header groups stay in the result.
                return Regex.Replace(rtf, @"\\[a-zA-Z]+-?\d*\s?|[{}]", " ");
            }
        }

        // Szablon HTML → tekst.
        // HtmlDecode: szablony piszą symbole jako encje (&oacute; itd.).
        private static string OdrzucHtml(string html)
        {
            try
            {
                // Closing block tags become spaces first, so words from neighbouring paragraphs do
                // not run together once the other tags are removed.
                string bez = Regex.Replace(html, @"<br\s*/?>|</p>|</div>|</tr>", " ",
                    RegexOptions.IgnoreCase);
                bez = Regex.Replace(bez, @"<[^>]+>", "");
                // Entities are decoded after the tags are stripped, so an encoded "&lt;" shows as
                // a literal "<" and is not removed as a tag.
                return WebUtility.HtmlDecode(bez);
            }
            catch { return html; }
        }
    }
}
