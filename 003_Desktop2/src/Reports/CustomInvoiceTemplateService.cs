/*
 * Keeps a user-editable invoice layout file in the application's template folder and hands it out
 * as a DokumentReport, rebuilding it from the built-in layout whenever the file is missing,
 * unreadable or has no controls. A rebuild sets the report to its own-style mode and fills it with
 * an in-memory sample invoice. It then runs the report's non-public build methods by reflection,
 * pushes overlapping controls apart and rearranges a few named controls. The result is written to
 * disk through a temporary file. Loading for the designer repeats that preparation on the loaded
 * layout and writes it back, so opening the designer also rewrites the file.
 */
using DevExpress.XtraReports.UI;
using FakturaData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;

namespace Desktop2.Reports
{
    public static class CustomInvoiceTemplateService
    {
        private const string TemplateFileName = "styl_wlasny.repx";
        /// <summary>
        /// Upper size limit for a logo copied into the sample invoice: 2 × 1024 × 1024 = 2,097,152
        /// bytes; larger logos are left out.
        /// </summary>
        private const int MaxLogoProbkiBajtow = 2 * 1024 * 1024;

        public static string GetTemplatePath()
        {
            return Path.Combine(Desktop2.Helpers.AppDataPaths.Szablony, TemplateFileName);
        }

        /// <summary>
        /// True only when the file passes the header check in IsTemplateUsable, not merely when it
        /// exists.
        /// </summary>
        public static bool TemplateExists()
        {
            return IsTemplateUsable(GetTemplatePath());
        }

        /// <summary>
        /// Returns true when a usable file is already there or one was just written; any exception,
        /// including from directory creation, yields false instead of propagating.
        /// </summary>
        public static bool EnsureTemplateExists()
        {
            try
            {
                string templatePath = GetTemplatePath();
                if (IsTemplateUsable(templatePath))
                    return true;

                Directory.CreateDirectory(Path.GetDirectoryName(templatePath));
                return RecreateTemplateFromDefault(templatePath);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null when a missing or unusable file cannot be rebuilt. The result is always a
        /// DokumentReport even though the declared type is XtraReport, which
        /// LoadTemplateReportForDesigner relies on for its cast.
        /// </summary>
        public static XtraReport LoadTemplateReport()
        {
            string templatePath = GetTemplatePath();
            if (!IsTemplateUsable(templatePath))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(templatePath));
                if (!RecreateTemplateFromDefault(templatePath))
                    return null;
            }

            // The layout XML names these types, so they are registered with DevExpress
            // DeserializationSettings by both Type and name before LoadLayoutFromXml runs;
            // registration is repeated on every call.
            DevExpress.Utils.DeserializationSettings.RegisterTrustedAssembly(typeof(Dokument).Assembly);
            DevExpress.Utils.DeserializationSettings.RegisterTrustedAssembly("FakturaData");
            DevExpress.Utils.DeserializationSettings.RegisterTrustedClass(typeof(Dokument));
            DevExpress.Utils.DeserializationSettings.RegisterTrustedClass("FakturaData.Dokument");
            DevExpress.Utils.DeserializationSettings.RegisterTrustedClass(typeof(DokumentReport));

            DokumentReport report = new DokumentReport();
            try
            {
                report.LoadLayoutFromXml(templatePath);
                // A file can pass the header check yet deserialize to bands with no controls; such
                // a layout is discarded and replaced by a freshly built default.
                if (IsLikelyEmptyLayout(report))
                {
                    report.Dispose();
                    if (!RecreateTemplateFromDefault(templatePath))
                        return null;

                    // Once the file has been overwritten, a new instance reads it back instead of
                    // reusing the disposed one.
                    DokumentReport defaultReport = new DokumentReport();
                    defaultReport.LoadLayoutFromXml(templatePath);
                    return defaultReport;
                }

                return report;
            }
            catch
            {
                // A layout that throws while loading is also replaced by the default; if reading
                // the rebuilt file throws here, that exception leaves the method.
                report.Dispose();
                if (!RecreateTemplateFromDefault(templatePath))
                    return null;

                DokumentReport defaultReport = new DokumentReport();
                defaultReport.LoadLayoutFromXml(templatePath);
                return defaultReport;
            }
        }

        public static DokumentReport LoadTemplateReportForDesigner()
        {
            // The cast cannot fail for a non-null result because LoadTemplateReport only creates
            // DokumentReport instances.
            DokumentReport report = LoadTemplateReport() as DokumentReport;
            if (report == null)
                return null;

            // Bardzo ważne: czy styl wlasny, czy domyslny styl
            report.CzyStylWlasny = true;
            // Runs the same fill-and-normalize pass used when building the default, so a
            // hand-edited file is re-laid out against the sample data and saved again.
            PrepareFilledLayout(report);
            NormalizeStyle8Layout(report);
            try
            {
                SaveLayoutAtomically(report, GetTemplatePath());
            }
            catch
            {
                // auto-repair is best-effort; report can still be opened and manually fixed
            }

            return report;
        }

        private static bool RecreateTemplateFromDefault(string templatePath)
        {
            try
            {
                using (DokumentReport report = new DokumentReport())
                {
                    // Sets the print-style parameter to 0 as a short, then switches the shared
                    // report type into own-style mode before the layout is generated.
                    report.Parameters["StylWydruku"].Value = (short)0;

                    //ustawienie stylu niestandardowego bo korzystam z tego samego typu DokumentReport
                    report.CzyStylWlasny = true;
                    PrepareFilledLayout(report);
                    NormalizeStyle8Layout(report);
                    // The report is disposed only after saving, so the file holds the prepared
                    // layout, including the sample data source.
                    SaveLayoutAtomically(report, templatePath);
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        private static void PrepareFilledLayout(DokumentReport report)
        {
            if (report == null)
                return;

            // The sample is attached only when the report's data source is an ObjectDataSource;
            // any other source is left untouched, though the build methods below still run.
            Dokument sampleDokument = CreateSampleDokument();
            var objectDataSource = report.DataSource as DevExpress.DataAccess.ObjectBinding.ObjectDataSource;
            if (objectDataSource != null)
            {
                objectDataSource.DataSource = sampleDokument;
                report.DataSource = objectDataSource;
            }

            // Instance plus NonPublic finds the report's non-public methods by name; a missing
            // method makes GetMethod return null and the ?. skips that step without error.
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;

            // The order matters: dynamic controls are cleared first, then the document layout is
            // generated from the bound sample, and table sizes are adjusted last on the generated
            // controls.
            report.GetType()
               .GetMethod("ClearDynamicControls", flags)
               ?.Invoke(report, null);

            report.GetType()
                .GetMethod("CreateDokument", flags)
                ?.Invoke(report, null);

            report.GetType()
                .GetMethod("AdjustTablesSize", flags)
                ?.Invoke(report, null);
        }

        private static void NormalizeStyle8Layout(XtraReport report)
        {
            if (report == null)
                return;

            // Usable width inside the margins; for example, a page width of 827 with margins of 50
            // on each side gives 727 for every top-level control.
            float availableWidth = report.PageWidth - report.Margins.Left - report.Margins.Right;

            foreach (Band band in report.Bands.OfType<Band>())
            {
                NormalizeControlCollection(band.Controls, availableWidth);

                // A band only grows, never shrinks, to 2 units below its lowest visible control,
                // so controls pushed down by the overlap pass stay inside it.
                float bottomBand = GetControlsBottom(band.Controls);
                if (bottomBand > 0)
                    band.HeightF = Math.Max(band.HeightF, bottomBand + 2f);
            }

            // The named-control fixes run after the generic pass, so their positions and sizes win
            // over what NormalizeControlCollection set.
            FixKnownStyle8OverlapControls(report);
        }

        private static void FixKnownStyle8OverlapControls(XtraReport report)
        {
            // Walks every band depth-first and materializes the result, so the removals and
            // re-adds below do not change a sequence that is still being enumerated; the list
            // keeps removed lines, but it is only used for lookups by name.
            var allControls = report.Bands.OfType<Band>()
                .SelectMany(GetAllControls)
                .ToList();

            // Usuń wszystkie linie z raportu
            foreach (XRLine line in allControls.OfType<XRLine>().ToList())
            {
                // Every XRLine at any depth is detached from its parent; a line without a parent
                // is skipped.
                line.Parent?.Controls.Remove(line);
            }

            // Uporządkuj dwa panele kontrahenta: sprzedawca i nabywca
            foreach (string panelName in new[] { "sprzedawcaSprzedawca", "sprzedawcaNabywca" })
            {
                // Only the first control with that exact name counts; if it is missing or has no
                // parent, that panel is skipped.
                XRControl kontrahentPanel = allControls.FirstOrDefault(c => string.Equals(c.Name, panelName, StringComparison.Ordinal));
                if (kontrahentPanel?.Parent == null)
                    continue;

                if (kontrahentPanel.TopF < 4f)
                    kontrahentPanel.TopF = 4f;

                // Stacks all visible, non-degenerate siblings of the named panel, the panel itself
                // included, in top-then-left order. A control that starts above the previous
                // bottom plus 2 is moved down, so tops start from 0 and each later control sits at
                // least 2 units lower.
                var innerControls = kontrahentPanel.Parent.Controls
                    .OfType<XRControl>()
                    .Where(c => c.Visible && c.WidthF > 0.1f && c.HeightF > 0.1f)
                    .OrderBy(c => c.TopF)
                    .ThenBy(c => c.LeftF)
                    .ToList();

                float nextTop = 0f;
                foreach (XRControl control in innerControls)
                {
                    if (control.TopF < nextTop)
                        control.TopF = nextTop;

                    // Example: a control at top 0 with height 30 sets nextTop to 32, so a
                    // following control at top 20 moves to 32.
                    nextTop = control.BottomF + 2f;
                }

                // Only an XRPanel container is grown; its height becomes at least the lowest
                // stacked bottom plus 2.
                if (kontrahentPanel.Parent is XRPanel panelContainer && innerControls.Count > 0)
                    panelContainer.HeightF = Math.Max(panelContainer.HeightF, innerControls.Max(c => c.BottomF) + 2f);
            }

            // lblNumer + wystawiona: zachowuj się jak TextControler -> druga linia pod Numerem
            XRControl lblNumer = allControls.FirstOrDefault(c => string.Equals(c.Name, "lblNumer", StringComparison.Ordinal));
            XRControl wystawiona = allControls.FirstOrDefault(c => string.Equals(c.Name, "wystawiona", StringComparison.Ordinal));
            // Applied only when both labels exist and share a parent: the second label goes at
            // least 4 units under the first. With lblNumer bottom at 24, wystawiona moves to 28 if
            // it was higher.
            if (lblNumer != null && wystawiona != null && lblNumer.Parent == wystawiona.Parent)
            {
                float desiredWystawionaTop = lblNumer.BottomF + 4f;
                if (wystawiona.TopF < desiredWystawionaTop)
                    wystawiona.TopF = desiredWystawionaTop;

                if (wystawiona.Parent is XRPanel parentPanel)
                    parentPanel.HeightF = Math.Max(parentPanel.HeightF, wystawiona.BottomF + 4f);
            }

            // Panel NazwaiLogo: lblNumer i wystawiona nie mogą rosnąć w poziomie nad logiem.
            XRControl nazwaLogoPanel = allControls.FirstOrDefault(c => string.Equals(c.Name, "NazwaiLogo", StringComparison.Ordinal));
            // Inside this panel the two labels are rebuilt rather than moved. Only direct children
            // of the panel are searched, and their text is kept only if they are XRLabel
            // instances; otherwise the new labels start empty.
            if (nazwaLogoPanel is XRPanel panel)
            {
                XRControl oldLblNumer = panel.Controls.OfType<XRControl>().FirstOrDefault(c => string.Equals(c.Name, "lblNumer", StringComparison.Ordinal));
                XRControl oldWystawiona = panel.Controls.OfType<XRControl>().FirstOrDefault(c => string.Equals(c.Name, "wystawiona", StringComparison.Ordinal));
                string numerText = (oldLblNumer as XRLabel)?.Text ?? string.Empty;
                string wystawionaText = (oldWystawiona as XRLabel)?.Text ?? string.Empty;

                // Every direct child with either name is removed, including duplicates, so exactly
                // one of each exists afterwards.
                var numerLabels = panel.Controls.OfType<XRControl>()
                    .Where(c => string.Equals(c.Name, "lblNumer", StringComparison.Ordinal) || string.Equals(c.Name, "wystawiona", StringComparison.Ordinal))
                    .ToList();

                foreach (XRControl label in numerLabels)
                    panel.Controls.Remove(label);

                // A panel of width 1 or less is widened to the full printable width and moved to a
                // non-negative left edge.
                float panelWidth = panel.WidthF > 1f ? panel.WidthF : report.PageWidth - report.Margins.Left - report.Margins.Right;
                panel.WidthF = panelWidth;
                panel.LeftF = Math.Max(0f, panel.LeftF);

                // The labels take the right 48% of the panel; for a 600-wide panel that is left
                // 312 and width 288.
                float labelLeft = panelWidth * 0.52f;
                float labelWidth = panelWidth - labelLeft;

                // Growth, wrapping and multiline are all off, so a long number is clipped at the
                // fixed 24-unit height instead of spreading over the logo.
                XRLabel newLblNumer = new XRLabel
                {
                    Name = "lblNumer",
                    Text = numerText,
                    LeftF = labelLeft,
                    TopF = 0f,
                    WidthF = labelWidth,
                    HeightF = 24f,
                    CanGrow = false,
                    Multiline = false,
                    WordWrap = false,
                    Font = new System.Drawing.Font("Tahoma", 15f, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic),
                    TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight
                };

                panel.Controls.Add(newLblNumer);

                // Top is the first label's bottom plus 4, so 0 + 24 + 4 = 28, and the 15-unit
                // height puts its bottom at 43.
                XRLabel newWystawiona = new XRLabel
                {
                    Name = "wystawiona",
                    Text = wystawionaText,
                    LeftF = labelLeft,
                    TopF = newLblNumer.BottomF + 4f,
                    WidthF = labelWidth,
                    HeightF = 15f,
                    CanGrow = false,
                    Multiline = false,
                    WordWrap = false,
                    Font = new System.Drawing.Font("Tahoma", 9f, System.Drawing.FontStyle.Regular),
                    TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight
                };

                panel.Controls.Add(newWystawiona);
                // With the values above the panel ends up at least 43 + 4 = 47 high; it is never
                // made smaller.
                panel.HeightF = Math.Max(panel.HeightF, newWystawiona.BottomF + 4f);
            }
        }

        /// <summary>
        /// Lazy pre-order walk: each top-level control is yielded before all of its descendants,
        /// which GetAllChildren supplies recursively at any depth.
        /// </summary>
        private static IEnumerable<XRControl> GetAllControls(Band band)
        {
            foreach (XRControl control in band.Controls.OfType<XRControl>())
            {
                yield return control;
                foreach (XRControl child in GetAllChildren(control))
                    yield return child;
            }
        }

        private static IEnumerable<XRControl> GetAllChildren(XRControl parent)
        {
            foreach (XRControl child in parent.Controls.OfType<XRControl>())
            {
                yield return child;
                foreach (XRControl grandChild in GetAllChildren(child))
                    yield return grandChild;
            }
        }

        /// <summary>
        /// Works per container and recurses into child collections using each control's own width
        /// as the container width.
        /// </summary>
        private static void NormalizeControlCollection(XRControlCollection controls, float containerWidth)
        {
            if (controls == null || controls.Count == 0)
                return;

            // Every control is clamped first, including lines, shapes and hidden ones, which the
            // overlap pass below ignores.
            foreach (XRControl control in controls)
            {
                ClampToWidth(control, containerWidth);
            }

            // Lines, shapes, the control named logoPodatnika and anything hidden or under 0.1 in
            // width or height are excluded, so they neither move nor push others. Order is by
            // original top, then left.
            var sorted = controls.OfType<XRControl>()
                .Where(c => c.Visible && c.WidthF > 0.1f && c.HeightF > 0.1f)
                .Where(c => !(c is XRLine) && !(c is XRShape))
                .Where(c => !string.Equals(c.Name, "logoPodatnika", StringComparison.Ordinal))
                .OrderBy(c => c.TopF)
                .ThenBy(c => c.LeftF)
                .ToList();

            // Each control is compared with all earlier ones in the sorted order, using their
            // already adjusted positions, and moved only downward to just below the lowest one it
            // overlaps.
            for (int i = 1; i < sorted.Count; i++)
            {
                XRControl current = sorted[i];
                float newTop = current.TopF;

                for (int j = 0; j < i; j++)
                {
                    XRControl previous = sorted[j];
                    if (!Overlaps(previous, current))
                        continue;

                    // Example: previous at top 0, height 20 and current at top 10 overlapping
                    // horizontally gives desiredTop 21, so current moves from 10 to 21.
                    float desiredTop = previous.BottomF + 1f;
                    if (desiredTop > newTop)
                        newTop = desiredTop;
                }

                if (newTop > current.TopF)
                    current.TopF = newTop;
            }

            // Children are handled after their parent has moved; only an XRPanel parent is then
            // grown to 2 units below its lowest visible child.
            foreach (XRControl control in controls)
            {
                if (control.Controls.Count == 0)
                    continue;

                // Math.Max keeps the width at least 1, so a zero-width container still yields a
                // positive clamp range.
                NormalizeControlCollection(control.Controls, Math.Max(1f, control.WidthF));
                float innerBottom = GetControlsBottom(control.Controls);
                if (innerBottom <= 0)
                    continue;

                if (control is XRPanel panel)
                    panel.HeightF = Math.Max(panel.HeightF, innerBottom + 2f);
            }
        }

        /// <summary>
        /// Forces a control into [0, containerWidth]: left is kept non-negative and no further than
        /// containerWidth - 1, and width is cut to what remains, at least 1. With width 500, left
        /// 520 becomes 499 and width 1; left 100 with width 450 becomes width 400.
        /// </summary>
        private static void ClampToWidth(XRControl control, float containerWidth)
        {
            if (control == null)
                return;

            if (control.LeftF < 0)
                control.LeftF = 0;

            if (control.LeftF > containerWidth - 1f)
                control.LeftF = Math.Max(0f, containerWidth - 1f);

            float maxWidth = Math.Max(1f, containerWidth - control.LeftF);
            if (control.WidthF > maxWidth)
                control.WidthF = maxWidth;
        }

        /// <summary>
        /// Lowest bottom among visible direct children, or 0 when there are none, which callers
        /// treat as nothing to fit.
        /// </summary>
        private static float GetControlsBottom(XRControlCollection controls)
        {
            float result = 0f;
            foreach (XRControl control in controls)
            {
                if (!control.Visible)
                    continue;

                if (control.BottomF > result)
                    result = control.BottomF;
            }

            return result;
        }

        /// <summary>
        /// Rectangles overlap only when they share more than 0.1 in both directions, so edges that
        /// touch do not count. With a.Right 100 and b.Left 100, 100 &gt; 100.1 is false.
        /// </summary>
        private static bool Overlaps(XRControl a, XRControl b)
        {
            if (a == null || b == null)
                return false;

            bool xOverlap = a.LeftF < b.RightF - 0.1f && a.RightF > b.LeftF + 0.1f;
            bool yOverlap = a.TopF < b.BottomF - 0.1f && a.BottomF > b.TopF + 0.1f;
            return xOverlap && yOverlap;
        }

        /// <summary>
        /// Needs a file of at least 32 bytes whose first 256 bytes or fewer, decoded as UTF-8,
        /// contain the XtraReportsLayoutSerializer tag in any letter case. Any I/O error counts as
        /// unusable instead of being thrown.
        /// </summary>
        private static bool IsTemplateUsable(string templatePath)
        {
            if (string.IsNullOrWhiteSpace(templatePath) || !File.Exists(templatePath))
                return false;

            try
            {
                var fileInfo = new FileInfo(templatePath);
                if (fileInfo.Length < 32)
                    return false;

                using (FileStream stream = File.OpenRead(templatePath))
                {
                    byte[] sample = new byte[Math.Min(256, fileInfo.Length)];
                    int read = stream.Read(sample, 0, sample.Length);
                    if (read <= 0)
                        return false;

                    string header = Encoding.UTF8.GetString(sample, 0, read);
                    return header.IndexOf("<XtraReportsLayoutSerializer", StringComparison.OrdinalIgnoreCase) >= 0;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes to a uniquely named sibling file, then replaces the target. The temp file is in
        /// the same directory, so File.Move is a rename within one folder.
        /// </summary>
        private static void SaveLayoutAtomically(XtraReport report, string targetPath)
        {
            if (report == null)
                throw new ArgumentNullException(nameof(report));

            string targetDirectory = Path.GetDirectoryName(targetPath);
            Directory.CreateDirectory(targetDirectory);

            // The N format gives the GUID as 32 hex digits without dashes, giving a name like the
            // template name, a dot, the digits and .tmp.
            string tempPath = Path.Combine(
                targetDirectory,
                $"{Path.GetFileName(targetPath)}.{Guid.NewGuid():N}.tmp"
            );

            report.SaveLayoutToXml(tempPath);

            var fileInfo = new FileInfo(tempPath);
            // A file under 32 bytes aborts with an IOException before the existing template is
            // deleted, so the old file stays in place.
            if (fileInfo.Length < 32)
                throw new IOException("Temporary REPX file is empty.");

            if (File.Exists(targetPath))
                File.Delete(targetPath);

            File.Move(tempPath, targetPath);
        }

        /// <summary>
        /// Counts only controls placed directly on bands; nested controls are not included, and any
        /// direct control makes the layout non-empty.
        /// </summary>
        private static bool IsLikelyEmptyLayout(XtraReport report)
        {
            int totalControls = 0;
            foreach (Band band in report.Bands)
                totalControls += band.Controls.Count;

            return totalControls == 0;
        }

        /// <summary>
        /// Copies the logo of the first taxpayer row the query returns into the sample. Rows with
        /// no logo, an empty logo or one over MaxLogoProbkiBajtow are skipped, and a database error
        /// is ignored, leaving the sample without a logo.
        /// </summary>
        private static void WczytajLogoDoProbki(Podatnik probka)
        {
            // Wczytanie logo z pierwszego rekordu podatnika (jeżeli jest).
            try
            {
                using (var db = new FakturaDBContext())
                {
                    Podatnik firstPodatnik = db.Podatnicy.FirstOrDefault();
                    if (firstPodatnik?.LogoPhoto == null || firstPodatnik.LogoPhoto.Length == 0)
                        return;

                    var logoBytes = firstPodatnik.LogoPhoto;
                    if (logoBytes.Length > MaxLogoProbkiBajtow)
                        return;

                    // The byte array is assigned together with its resolution value and the isLogo
                    // flag, so the layout generated from the sample includes the logo area.
                    probka.LogoPhoto = logoBytes;
                    probka.LogoRozdzielczosc = firstPodatnik.LogoRozdzielczosc;
                    probka.isLogo = true;
                }
            }
            catch
            {
                // Silent fallback to sample defaults.
            }
        }

        /// <summary>
        /// Builds a complete in-memory invoice graph that is never saved: document type, issuer,
        /// buyer, currency, payment form, language, one VAT rate, one unit of measure and two line
        /// items. Its purpose is to give the generated layout filled fields.
        /// </summary>
        private static Dokument CreateSampleDokument()
        {
            var typDokument = new TypDokumentu
            {
                TypDokumentuID = 8,
                Name = "Faktura",
                TypyDokumentowEnum = TypyDokumentowEnum.FVSprzedaz,
                KategoriaDokumentowID = 1,
                KategoriaDokumentow = new KategoriaDokumentow
                {
                    KategoriaDokumentowID = 1,
                    Name = "Dokumenty sprzedażowe",
                    KategorieDokumentowEnum = KategorieDokumentowEnum.DokumentySprzedazowe
                }
            };


            Podatnik praktyczyPodatnik = new Podatnik()
            {
                PodatnikID = 1,
                Name = "DALNEMEX Sp. z o.o.",
                Adress = "ul. Przykładowa 1",
                Code = "00-001",
                City = "Warszawa",
                NIP = "5250000000",
                Regon = "012345678",
                Phone = "22 100 10 10",
                Email = "biuro@firma-przykladowa.example",
                WWW = "www.firma-przykladowa.example",
                MiejscowoscWystawiania = "Warszawa",
                isLogo = false,
                DrukujPieczatkeIPodpis = false,
            };
            // The issuer starts with isLogo false; only a logo loaded from the database turns it
            // on.
            WczytajLogoDoProbki(praktyczyPodatnik);

            var kontrahent = new Kotrahent
            {
                KotrahentID = 1,
                Symbol = "K-001",
                Name = "Kontrahent Testowy Sp. z o.o.",
                Adress = "ul. Odbiorcy 10",
                Code = "30-001",
                City = "Kraków",
                NIP = "6790000000",
                Regon = "876543210",
                Phone = "12 200 20 20",
                Email = "zakupy@kontrahent.example",
                WWW = "www.kontrahent.example"
            };

            var waluta = new Waluta
            {
                WalutaID = 1,
                Name = "PLN",
                CultureInfo = "pl-PL"
            };

            var forma = new FormaPlatnosci
            {
                FormaPlatnosciID = 1,
                Name = "Przelew"
            };

            var wersja = new WersjaJezykowa
            {
                WersjaJezykowaID = 1,
                Name = "PL"
            };

            var stawka = new StawkaVAT
            {
                StawkaVATID = 1,
                Name = "23%",
                Wartosc = 23
            };

            var jm = new JednostkaMiary
            {
                JednostkaMiaryID = 1,
                Name = "szt."
            };

            var towarA = new Towar
            {
                TowarID = 1,
                Name = "Usługa wdrożeniowa",
                Symbol = "USL-01",
                JednostkaMiary = jm,
                StawkaVAT = stawka,
                CenaNettoA = 1000m,
                CenaBruttoA = 1230m
            };

            var towarB = new Towar
            {
                TowarID = 2,
                Name = "Abonament serwisowy",
                Symbol = "SERW-01",
                JednostkaMiary = jm,
                StawkaVAT = stawka,
                CenaNettoA = 500m,
                CenaBruttoA = 615m
            };

            // Line amounts are consistent with the 23% rate: 1 × 1000 net plus 230 VAT gives 1230
            // gross.
            var poz1 = new PozycjaDokumentu
            {
                PozycjaDokumentuID = 1,
                TowarID = towarA.TowarID,
                Towar = towarA,
                Ilosc = 1m,
                Rabat = 0,
                CenaNetto = 1000m,
                CenaBrutto = 1230m,
                KwotaVAT = 230m,
                WartoscNetto = 1000m,
                WartoscBrutto = 1230m,
                JednostkaMiaryID = jm.JednostkaMiaryID,
                JednostkaMiary = jm,
                StawkaVATID = stawka.StawkaVATID,
                StawkaVAT = stawka
            };

            // Two units at 500 give 1000 net, 230 VAT and 1230 gross, so both lines carry the same
            // totals.
            var poz2 = new PozycjaDokumentu
            {
                PozycjaDokumentuID = 2,
                TowarID = towarB.TowarID,
                Towar = towarB,
                Ilosc = 2m,
                Rabat = 0,
                CenaNetto = 500m,
                CenaBrutto = 615m,
                KwotaVAT = 230m,
                WartoscNetto = 1000m,
                WartoscBrutto = 1230m,
                JednostkaMiaryID = jm.JednostkaMiaryID,
                JednostkaMiary = jm,
                StawkaVATID = stawka.StawkaVATID,
                StawkaVAT = stawka
            };

            // Document totals match the lines: 1230 + 1230 = 2460 gross, and with 0 paid the
            // outstanding amount is also 2460. DokumentID is -1, and the dates are taken from the
            // current day.
            return new Dokument
            {
                DokumentID = -1,
                DataWystawienia = DateTime.Today,
                DataZakonczenia = DateTime.Today,
                NumerDokumentu = "FV/8/TEST/2026",
                NumerAsInt = 8,
                NumerMiesiaca = DateTime.Today.Month,
                NumerRoku = DateTime.Today.Year,

                TypDokumentuID = typDokument.TypDokumentuID,
                TypDokumentu = typDokument,

                MiejsceWystawienia = "Warszawa",

                FormaPlatnosciID = forma.FormaPlatnosciID,
                FormaPlatnosci = forma,

                WalutaID = waluta.WalutaID,
                Waluta = waluta,

                WersjaJezykowaID = wersja.WersjaJezykowaID,
                WersjaJezykowa = wersja,

                KotrahentID = kontrahent.KotrahentID,
                Kotrahent = kontrahent,

                PodatnikID = praktyczyPodatnik.PodatnikID,
                Podatnik = praktyczyPodatnik,

                KontoBankowe = "12 3456 7890 1234 5678 9012 3456",
                Uwagi = "Przykładowa uwaga do dokumentu.",
                DodatkowyTekst = "Dziękujemy za skorzystanie z usług.",
                Zaplacono = 0m,
                Pozostalo = 2460m,
                WartoscBrutto = 2460m,
                CzyPrzeliczycWalute = false,
                PrzelicznikWaluty = 1m,
                SymbolWaluty = "zł",
                OdbiorcaDokumentu = "Jan Kowalski",
                WystawcaDokumentu = "Anna Nowak",
                DrukujKwoteRabatu = true,

                PozycjeDokumentu =
                {
                    poz1,
                    poz2
                }
            };
        }
    }
}
