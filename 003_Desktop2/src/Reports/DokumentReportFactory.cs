using DevExpress.DataAccess.ObjectBinding;
using DevExpress.XtraReports.UI;
using FakturaData;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;

namespace Desktop2.Reports
{
    /// <summary>
    /// Fabryka raportu faktury. Buduje gotowy XtraReport z podpiętym dokumentem i stylem wydruku.
    /// </summary>
    public static class DokumentReportFactory
    {
        /// <summary>
        /// Tworzy raport dokumentu i umieszcza podaną adnotację w górnym marginesie.
        /// </summary>
        public static XtraReport CreateZAdnotacja(Dokument dokument, int styleId, string adnotacja)
        {
            // Without an annotation the report is returned exactly as Create built it.
            XtraReport report = Create(dokument, styleId);

            if (string.IsNullOrEmpty(adnotacja))
                return report;

            // An existing top margin band is reused, so the annotation never adds a second one.
            var topMargin = report.Bands.OfType<TopMarginBand>().FirstOrDefault();

            if (topMargin == null)
            {
                // A new band takes the report's top margin as its height, so the page layout does
                // not move.
                topMargin = new TopMarginBand
                {
                    HeightF = report.Margins.Top
                };

                report.Bands.Add(topMargin);
            }

            // Positions are measured from the left margin, so the printable width is the page
            // minus both margins. The 100-wide label ends at its right edge: a page of 850 with
            // margins of 100 gives x = 550, and the label ends at 650.
            var lbl = new XRLabel
            {
                Text = adnotacja,
                Font = new Font("Arial", 10, FontStyle.Bold),
                ForeColor = Color.Red,
                LocationF = new PointF(
                    report.PageWidthF - report.Margins.Right - report.Margins.Left - 100f,
                    5f),
                SizeF = new SizeF(100f, 20f),
                TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight
            };

            topMargin.Controls.Add(lbl);
            return report;
        }

        /// <summary>
        /// Tworzy raport wydruku dokumentu we wskazanym stylu i podpina dokument do raportu.
        /// Styl 8 oznacza szablon użytkownika: gdy szablonu nie da się wczytać,
        /// renderowany jest domyślny DokumentReport w stylu 1.
        /// </summary>
        /// <param name="dokument">Dokument do wydruku.</param>
        /// <param name="styleId">Identyfikator stylu wydruku.</param>
        /// <returns>Gotowy raport XtraReport.</returns>
        public static XtraReport Create(Dokument dokument, int styleId)
        {
            int normalized = StylWydrukuFactory.NormalizeStyleId(styleId);

            // STYL 8 – SZABLON UŻYTKOWNIKA
            if (normalized == 8)
            {
                XtraReport customReport = CustomInvoiceTemplateService.LoadTemplateReport();

                if (customReport != null)
                {
                    // Only a template derived from DokumentReport is marked as the user's own
                    // style.
                    if (customReport is DokumentReport dokRep)
                    {
                        dokRep.CzyStylWlasny = true;
                    }

                    BindDokument(customReport, dokument);
                    return customReport;
                }

                // When the template cannot be loaded, printing falls back to style 1 in the
                // default report.
                normalized = 1;
            }

            var report = new DokumentReport();

            if (report.Parameters["StylWydruku"] != null)
            {
                // The parameter is zero-based, so style 1 is stored as 0. It is skipped when the
                // report does not declare it.
                report.Parameters["StylWydruku"].Value = (short)(normalized - 1);
            }

            BindDokument(report, dokument);

            return report;
        }

        /// <summary>
        /// An ObjectDataSource is preferred, first on DataSource and then in ComponentStorage, so
        /// bindings made against it keep working. Only when none exists is the document assigned
        /// directly.
        /// </summary>
        private static void BindDokument(XtraReport report, Dokument dokument)
        {
            if (report.DataSource is ObjectDataSource ods)
            {
                ods.DataSource = dokument;
                report.DataSource = ods;
            }
            else if (report.ComponentStorage?.OfType<ObjectDataSource>().FirstOrDefault() is ObjectDataSource detectedOds)
            {
                detectedOds.DataSource = dokument;
                report.DataSource = detectedOds;
            }
            else
            {
                report.DataSource = dokument;
            }
        }
    }
}
