// Stand-in for the DevExpress rich text document server (DevExpress.XtraRichEdit), written from the
// calls in Desktop2; not DevExpress's code. It reads the plain text out of an RTF document:
// control words and destination groups ({\fonttbl ...}, {\*\...}) are dropped, \par and \line
// become line breaks, \tab a tab, \'hh and \uN escapes their characters.
using System;
using System.Text;

namespace DevExpress.XtraRichEdit
{
    public class RichEditDocumentServer : IDisposable
    {
        private static readonly string[] Pomijane = { "fonttbl", "colortbl", "stylesheet", "info", "pict", "header", "footer", "listtable", "listoverridetable", "generator", "themedata", "datastore", "latentstyles", "rsidtbl" };

        public string RtfText { get; set; }

        /// <summary>
        /// Text is worked out from RtfText on each read and has no setter. DevExpress's
        /// RichEditDocumentServer.Text can also be set, and setting it replaces the document.
        /// </summary>
        public string Text => RtfText == null ? null : NaTekst(RtfText);

        public void Dispose() { }

        private static string NaTekst(string rtf)
        {
            var sb = new StringBuilder();
            var pominGrupe = new System.Collections.Generic.Stack<bool>();
            bool pomin = false;
            int pominZnaki = 0;
            int uc = 1;
            Encoding kodowanie = Encoding.Latin1;
            for (int i = 0; i < rtf.Length; i++)
            {
                char c = rtf[i];
                if (c == '{')
                {
                    pominGrupe.Push(pomin);
                }
                else if (c == '}')
                {
                    pomin = pominGrupe.Count > 0 && pominGrupe.Pop();
                }
                else if (c == '\\')
                {
                    if (i + 1 >= rtf.Length) break;
                    char n = rtf[i + 1];
                    if (n == '\\' || n == '{' || n == '}')
                    {
                        if (!pomin) sb.Append(n);
                        i++;
                    }
                    else if (n == '*')
                    {
                        pomin = true;
                        i++;
                    }
                    else if (n == '\'')
                    {
                        if (i + 3 < rtf.Length && !pomin)
                        {
                            if (pominZnaki > 0) pominZnaki--;
                            else sb.Append(kodowanie.GetString(new[] { Convert.ToByte(rtf.Substring(i + 2, 2), 16) }));
                        }
                        i += 3;
                    }
                    else if (char.IsLetter(n))
                    {
                        int p = i + 1;
                        while (p < rtf.Length && char.IsLetter(rtf[p])) p++;
                        string slowo = rtf.Substring(i + 1, p - i - 1);
                        int q = p;
                        if (q < rtf.Length && (rtf[q] == '-' || char.IsDigit(rtf[q])))
                        {
                            q++;
                            while (q < rtf.Length && char.IsDigit(rtf[q])) q++;
                        }
                        string parametr = rtf.Substring(p, q - p);
                        if (q < rtf.Length && rtf[q] == ' ') q++;
                        i = q - 1;
                        if (Array.IndexOf(Pomijane, slowo) >= 0) pomin = true;
                        if (pomin) continue;
                        switch (slowo)
                        {
                            case "par":
                            case "line":
                                sb.Append(Environment.NewLine);
                                break;
                            case "tab":
                                sb.Append('\t');
                                break;
                            case "uc":
                                uc = int.Parse(parametr);
                                break;
                            case "ansicpg":
                                try { kodowanie = CodePagesEncodingProvider.Instance.GetEncoding(int.Parse(parametr)) ?? kodowanie; } catch (ArgumentException) { }
                                break;
                            case "u":
                                int kod = int.Parse(parametr);
                                sb.Append((char)(kod < 0 ? kod + 65536 : kod));
                                pominZnaki = uc;
                                break;
                        }
                    }
                    else
                    {
                        i++;
                    }
                }
                else if (c == '\r' || c == '\n')
                {
                }
                else if (!pomin)
                {
                    if (pominZnaki > 0) pominZnaki--;
                    else sb.Append(c);
                }
            }
            return sb.ToString().TrimEnd('\r', '\n');
        }
    }
}

namespace DevExpress.Xpf.RichEdit
{
    /// <summary>Edytor tekstu sformatowanego: wczytuje plik (RTF albo zwykły tekst) i trzyma jego tekst.</summary>
    public class RichEditControl : System.Windows.Controls.Control
    {
        public string FileName { get; private set; }
        public string Text { get; set; }

        /// <summary>
        /// A file counts as RTF only when it starts with {\rtf after leading white space. Any other
        /// file, DOCX or HTML included, is kept as raw text, whereas DevExpress's control loads
        /// those formats as documents.
        /// </summary>
        public void LoadDocument(string fileName)
        {
            string tresc = System.IO.File.ReadAllText(fileName);
            FileName = fileName;
            Text = tresc.TrimStart().StartsWith(@"{\rtf", StringComparison.Ordinal)
                ? new DevExpress.XtraRichEdit.RichEditDocumentServer { RtfText = tresc }.Text
                : tresc;
        }
    }
}
