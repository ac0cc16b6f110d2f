using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using DevExpress.XtraReports.UI;
using FakturaData;

namespace Desktop2.Integrations.KSeF
{
    /// <summary>
    /// Wizualizacja faktury KSeF (FA(2)) w formacie HTML:
    /// XML z <see cref="KSeFXmlGenerator"/> przekształcany arkuszem XSLT do HTML, z numerem KSeF
    /// i datą nadania wstawionymi w nagłówek („Numer KSeF:” / „Data nadania numeru KSeF:”) oraz
    /// pozycją weryfikacyjną u dołu (Numer KSeF + link weryfikacyjny + kod QR).
    /// </summary>
    public static class KSeFVisualizationService
    {
        private const string XsltResourceName = "Desktop2.Resources.KSeF.ksef_official_fa2.xsl";
        private static readonly object _lock = new object();
        private static XslCompiledTransform? _cachedTransform;

        /// <summary>Buduje kompletny HTML wizualizacji faktury z numerem KSeF (lub bez, jeśli brak).</summary>
        /// <param name="dok">Dokument faktury.</param>
        /// <param name="podatnik">Dane sprzedawcy.</param>
        /// <exception cref="ArgumentNullException">Gdy brak dokumentu.</exception>
        public static string BuildHtml(Dokument dok, Podatnik podatnik)
        {
            if (dok == null) throw new ArgumentNullException(nameof(dok));

            // 1) XML FA(2).
            string xml = KSeFXmlGenerator.GenerateXml(dok, podatnik);

            // 2) Transformacja XSLT (namespace FA(2) 2025 -> 2023).
            string xmlForXslt = xml.Replace(
                "http://crd.gov.pl/wzor/2025/06/25/13775/",
                "http://crd.gov.pl/wzor/2023/06/29/12648/");

            XslCompiledTransform xslt = GetTransform();
            // With no XML declaration, the output starts directly with the markup produced by the
            // stylesheet.
            var xmlSettings = xslt.OutputSettings!.Clone();
            xmlSettings.OmitXmlDeclaration = true;
            xmlSettings.Encoding = new UTF8Encoding(false);
            xmlSettings.ConformanceLevel = ConformanceLevel.Auto;

            string rendered;
            using (var reader = new StringReader(xmlForXslt))
            using (var xmlReader = XmlReader.Create(reader))
            {
                var sb = new StringBuilder();
                using (var writer = XmlWriter.Create(sb, xmlSettings))
                {
                    // No parameters are passed to the stylesheet.
                    xslt.Transform(xmlReader, (XsltArgumentList?)null, writer);
                }
                rendered = sb.ToString();
            }

            // Wymuszamy jasne, białe tło dokumentu.
            rendered = ForceLightPaper(rendered);

            // 3) Wstaw numer KSeF i datę nadania w nagłówek oraz pozycję weryfikacyjną (stopka KSeF + QR).
            string numer = (dok.NumerKSeF ?? string.Empty).Trim();
            // Only a non-blank, trimmed number adds the header entries and the verification
            // section. Without one, the output is just the transformed XML plus the light-paper
            // style.
            if (numer.Length > 0)
            {
                rendered = InjectKSeFNumberIntoHeader(rendered, numer, dok);
                rendered = AppendKSeFVerificationSection(rendered, numer, WyslanyXml(dok) ?? xml);
            }

            return rendered;
        }

        /// <summary>XML wysłany do KSeF (archiwum out klienta KSeF); null, gdy go tam nie ma.</summary>
        private static string? WyslanyXml(Dokument dok)
        {
            string plik = Path.Combine(KSeFService.Instance.OutArchivePath, Importing.Vb6FlatFileExporter.GetNazwaDokumentu(dok) + ".xml");
            return File.Exists(plik) ? File.ReadAllText(plik, new UTF8Encoding(false)) : null;
        }

        // ---------------------------------------------------------------------
        // XSLT
        // ---------------------------------------------------------------------

        private static XslCompiledTransform GetTransform()
        {
            // The transform is compiled once and shared across calls. The check is repeated inside
            // the lock so that concurrent first calls compile it only once.
            if (_cachedTransform != null) return _cachedTransform;
            lock (_lock)
            {
                if (_cachedTransform != null) return _cachedTransform;

                Stream? xsltStream = System.Reflection.Assembly.GetExecutingAssembly()
                    .GetManifestResourceStream(XsltResourceName);
                // A missing resource throws before anything is cached, so every later call tries
                // again and throws again.
                if (xsltStream == null)
                    throw new InvalidOperationException(
                        $"Nie znaleziono zasobu XSLT wizualizacji KSeF: {XsltResourceName}");

                // Bez DTD.
                var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit };
                var transform = new XslCompiledTransform();
                using (xsltStream)
                using (var xsltReader = XmlReader.Create(xsltStream, readerSettings))
                    transform.Load(xsltReader, XsltSettings.Default, null);
                _cachedTransform = transform;
                return _cachedTransform;
            }
        }

        // ---------------------------------------------------------------------
        // Wstawianie numeru KSeF / daty nadania w nagłówek
        // ---------------------------------------------------------------------

        private static string InjectKSeFNumberIntoHeader(string html, string numer, Dokument dok)
        {
            // Szukamy wnętrza <div class="header-info">…</div> — kontener prawej kolumny nagłówka.
            // Numer KSeF wstawiamy bezpośrednio przed zamykającym </div> kontenera.
            int openTag = html.IndexOf(
                "<div class=\"header-info\">",
                StringComparison.OrdinalIgnoreCase);
            // Without the header container, the number is not added to the header. The
            // verification section at the bottom is still appended.
            if (openTag < 0) return html;

            // Znajdź pasujący znacznik zamykający, licząc zagnieżdżenia <div*> i </div>.
            int innerStart = openTag + "<div class=\"header-info\">".Length;
            // This counts nested div openings against closings. Each step moves past the tag it
            // found ("<div" is 4 characters, "</div>" is 6), so when depth reaches zero, i sits
            // just after the matching closing tag.
            int depth = 1;
            int i = innerStart;
            while (i < html.Length && depth > 0)
            {
                int nextOpen = html.IndexOf("<div", i, StringComparison.OrdinalIgnoreCase);
                int nextClose = html.IndexOf("</div>", i, StringComparison.OrdinalIgnoreCase);
                if (nextClose < 0) return html; // HTML zepsuty
                if (nextOpen >= 0 && nextOpen < nextClose)
                {
                    depth++;
                    i = nextOpen + 4;
                }
                else
                {
                    depth--;
                    i = nextClose + 6;
                }
            }

            // Zamknięcie ostatniego diva zaczyna się przy (i - 6).
            int insertPos = i - 6;

            string dataNadania = FormatKSeFAcquisitionDate(numer);

            // Wstawiamy dwa kolejne bloki <label-data-info> w naturalnym stylu faktury.
            var ksefBlocks = new StringBuilder();
            ksefBlocks.Append("<span class=\"label-data-info\">" +
                              "<span class=\"label-data-info--name\">Numer KSeF: </span>" +
                              "<span class=\"label-data-info--value\">").Append(HtmlEncode(numer)).Append("</span></span>");

            // The date block is omitted when the number's format does not allow a date to be
            // extracted.
            if (dataNadania.Length > 0)
            {
                ksefBlocks.Append("<span class=\"label-data-info\">" +
                                  "<span class=\"label-data-info--name\">Data nadania numeru KSeF: </span>" +
                                  "<span class=\"label-data-info--value\">").Append(HtmlEncode(dataNadania)).Append("</span></span>");
            }

            // Inserting before the container's closing tag makes the number and date its last
            // children.
            return html.Substring(0, insertPos) + ksefBlocks.ToString() + html.Substring(insertPos);
        }

        // ---------------------------------------------------------------------
        // Pozycja weryfikacyjna u dołu wizualizacji
        // ---------------------------------------------------------------------

        private static string AppendKSeFVerificationSection(string html, string numer, string xml)
        {
            string verificationLink = BuildVerificationLink(numer, xml);
            string qrDataUri = BuildQrDataUriFromLink(verificationLink);

            var sb = new StringBuilder();
            sb.Append("<div style=\"width:100%;box-sizing:border-box;margin-top:16px;padding-top:12px;" +
                      "border-top:1px solid #bababa;font-family:'Open Sans',Arial,sans-serif;color:#343a40;\">");
            sb.Append("<div style=\"font-weight:700;font-size:13px;margin-bottom:8px;\">" +
                      "Sprawdz, czy Twoja faktura znajduje sie w KSeF!</div>");
            sb.Append("<div style=\"display:flex;align-items:flex-start;gap:14px;\">");

            if (qrDataUri.Length > 0)
            {
                sb.Append("<img src=\"").Append(qrDataUri)
                  .Append("\" alt=\"QR KSeF\" style=\"width:120px;height:120px;flex:0 0 auto;\" />");
            }

            sb.Append("<div style=\"font-size:11px;\">");
            sb.Append("<div style=\"margin-bottom:4px;\">Numer KSeF: <b style=\"word-break:break-all;\">")
              .Append(HtmlEncode(numer)).Append("</b></div>");
            if (verificationLink.Length > 0)
            {
                sb.Append("<div>Link weryfikacyjny:</div>");
                sb.Append("<div style=\"word-break:break-all;color:#0645ad;\">")
                  .Append("<a href=\"").Append(HtmlEncode(verificationLink))
                  .Append("\" style=\"color:#0645ad;\">")
                  .Append(HtmlEncode(verificationLink)).Append("</a></div>");
            }
            else if (qrDataUri.Length == 0)
            {
                // This message appears only when both the link and the QR code are empty. With an
                // empty link, no QR code is built either.
                sb.Append("<div style=\"font-style:italic;color:#6c757d;\">(kod QR niedostepny)</div>");
            }
            sb.Append("</div></div></div>");

            string section = sb.ToString();

            // The section is placed before the last closing body tag. If there is no body tag, it
            // is appended at the end of the text.
            int bodyEnd = html.LastIndexOf("</body>", StringComparison.OrdinalIgnoreCase);
            if (bodyEnd >= 0)
                return html.Substring(0, bodyEnd) + section + html.Substring(bodyEnd);
            return html + section;
        }

        /// <summary>
        /// Wstrzykuje styl CSS wymuszający białe tło i ciemny kolor tekstu dokumentu
        /// (przed &lt;/head&gt;, na początku &lt;body&gt; albo na początku dokumentu).
        /// </summary>
        private static string ForceLightPaper(string html)
        {
            // Wstrzykujemy CSS wymuszający jasny kolor tła.
            int headEnd = html.IndexOf("</head>", StringComparison.OrdinalIgnoreCase);
            // The style goes at the end of head so it follows the stylesheet's own styles.
            // Together with !important, this makes it win.
            if (headEnd >= 0)
                return html.Substring(0, headEnd) +
                       "<style>html,body{background:#ffffff !important;color:#343a40 !important;}</style>" +
                       html.Substring(headEnd);

            // Fallback: wstaw jako pierwszy element <body>.
            int bodyStart = html.IndexOf("<body", StringComparison.OrdinalIgnoreCase);
            if (bodyStart >= 0)
            {
                int bodyOpenEnd = html.IndexOf('>', bodyStart);
                if (bodyOpenEnd >= 0)
                    return html.Substring(0, bodyOpenEnd + 1) +
                           "<style>html,body{background:#ffffff !important;color:#343a40 !important;}</style>" +
                           html.Substring(bodyOpenEnd + 1);
            }

            // Brak <head> i <body> — styl na początku dokumentu.
            return "<style>html,body{background:#ffffff !important;color:#343a40 !important;}</style>" + html;
        }

        // ---------------------------------------------------------------------
        // Pomocnicze
        // ---------------------------------------------------------------------

        /// <summary>
        /// Wyciąga datę nadania numeru KSeF z fragmentu YYYYMMDD numeru i zwraca ją jako DD.MM.YYYY.
        /// Zwraca pusty string, gdy numer nie jest w poprawnym formacie.
        /// </summary>
        private static string FormatKSeFAcquisitionDate(string numer)
        {
            // This only checks the length and the dash at index 10, not the one at index 19. So a
            // number can show a date in the header yet have no verification link. The digits are
            // not validated. For example, "1234567890-20250115-…" gives "15.01.2025".
            if (numer.Length < 20 || numer[10] != '-') return string.Empty;
            string datePart = numer.Substring(11, 8);
            return datePart.Substring(6, 2) + "." + datePart.Substring(4, 2) + "." + datePart.Substring(0, 4);
        }

        /// <summary>
        /// Buduje kod QR (URL weryfikacji KSeF) jako data URI PNG do osadzenia w HTML.
        /// Zwraca pusty string, gdy kod nie może być zbudowany.
        /// </summary>
        private static string BuildQrDataUriFromLink(string link)
        {
            // Any failure while rendering the QR code yields an empty string, so the rest of the
            // HTML is still produced without the image.
            try
            {
                if (string.IsNullOrEmpty(link)) return string.Empty;

                using var image = GenerateQrImage(link);
                if (image == null) return string.Empty;

                using var ms = new MemoryStream();
                image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                return "data:image/png;base64," + Convert.ToBase64String(ms.ToArray());
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Buduje link weryfikacyjny KSeF:
        /// https://qr[-env].ksef.mf.gov.pl/invoice/{NIP}/{DD-MM-YYYY}/{SHA256-Base64URL}.
        /// </summary>
        private static string BuildVerificationLink(string numerKSeF, string xml)
        {
            // The number must have a 10-character prefix, a dash at index 10 and a dash at index
            // 19. For example, "1234567890-20250115-…" gives the prefix "1234567890" and the date
            // "15-01-2025". Any other shape yields an empty link, which also means no QR code.
            if (numerKSeF.Length < 20 || numerKSeF[10] != '-' || numerKSeF[19] != '-') return string.Empty;

            string nip = numerKSeF.Substring(0, 10);
            string yyyymmdd = numerKSeF.Substring(11, 8);
            string ddMmYyyy = yyyymmdd.Substring(6, 2) + "-" + yyyymmdd.Substring(4, 2) + "-" + yyyymmdd.Substring(0, 4);

            // The hash is taken over the XML as sent to KSeF (the archived file), not over the
            // namespace-rewritten text for the stylesheet, which would produce a different link.
            // The 32-byte digest is 44 Base64 characters ending in one '='. It becomes URL-safe
            // ('+'→'-', '/'→'_'), and trimming the padding leaves 43 characters.
            byte[] hashBytes = SHA256.HashData(Encoding.UTF8.GetBytes(xml));
            string hashB64Url = Convert.ToBase64String(hashBytes)
                .Replace('+', '-')
                .Replace('/', '_')
                .TrimEnd('=');

            string host = GetQrHost();
            return $"https://{host}/invoice/{nip}/{ddMmYyyy}/{hashB64Url}";
        }

        private static string GetQrHost()
        {
            // The environment of the KSeF client's configuration (TEST, DEMO or PROD).
            string env = KSeFConfig.GetEnvironment();
            return env switch
            {
                "DEMO" => "qr-demo.ksef.mf.gov.pl",
                "TEST" => "qr-test.ksef.mf.gov.pl",
                _ => "qr.ksef.mf.gov.pl"
            };
        }

        /// <summary>Generator QR: wersja automatyczna, poziom korekcji L, bez marginesu.</summary>
        private static System.Drawing.Image GenerateQrImage(string text)
        {
            // The code is drawn at 200×200 with no padding and shown in the HTML scaled down to
            // 120×120.
            var barCode = new XRBarCode
            {
                AutoModule = true,
                ShowText = false,
                Text = text,
                LocationF = new DevExpress.Utils.PointFloat(0f, 0f),
                WidthF = 200f,
                HeightF = 200f,
                Padding = new DevExpress.XtraPrinting.PaddingInfo(0f, 0f, 0f, 0f, 96f),
                Symbology = new DevExpress.XtraPrinting.BarCode.QRCodeGenerator
                {
                    CompactionMode = DevExpress.XtraPrinting.BarCode.QRCodeCompactionMode.Byte,
                    ErrorCorrectionLevel = DevExpress.XtraPrinting.BarCode.QRCodeErrorCorrectionLevel.L,
                    Version = DevExpress.XtraPrinting.BarCode.QRCodeVersion.AutoVersion
                }
            };

            // The page size matches the barcode and the margins are zero, so the exported single
            // image contains only the code.
            using var report = new XtraReport();
            report.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.Custom;
            report.PageWidth = 200;
            report.PageHeight = 200;
            report.Margins = new System.Drawing.Printing.Margins(0, 0, 0, 0);

            var band = new DetailBand { HeightF = 200f };
            band.Controls.Add(barCode);
            report.Bands.Add(band);
            report.CreateDocument();

            var options = new DevExpress.XtraPrinting.ImageExportOptions
            {
                Format = System.Drawing.Imaging.ImageFormat.Png,
                Resolution = 96,
                ExportMode = DevExpress.XtraPrinting.ImageExportMode.SingleFile
            };

            using var stream = new MemoryStream();
            report.ExportToImage(stream, options);
            stream.Position = 0;
            // An image loaded with FromStream depends on its stream staying open. The copy into a
            // new Bitmap lets both the stream and the image be disposed here.
            using var img = System.Drawing.Image.FromStream(stream);
            // Bitmap alokowany niezależnie od strumienia/obrazu — zwrócony wywołującemu.
            return new System.Drawing.Bitmap(img);
        }

        /// <summary>
        /// The ampersand is replaced first so the entities added by later replacements are not
        /// escaped again. A null input gives an empty string.
        /// </summary>
        private static string HtmlEncode(string s) =>
            (s ?? string.Empty)
                .Replace("&", "&amp;")
                .Replace("<", "&lt;")
                .Replace(">", "&gt;")
                .Replace("\"", "&quot;");
    }
}
