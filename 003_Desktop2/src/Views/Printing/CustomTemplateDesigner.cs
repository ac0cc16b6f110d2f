/*
 * Runs the report designer as a modal dialog over a template from CustomInvoiceTemplateService and
 * compares the layout's XML before and after. Only a changed layout is written to the template
 * path and reported as true; a missing template or any exception shows an error and yields false.
 */
using System;
using System.IO;
using System.Windows;
using Desktop2.Reports;
using DevExpress.XtraReports.UI;

namespace Desktop2.Views
{
    /// <summary>
    /// Edycja własnego wzoru faktury (styl 8) w projektancie raportów: wzór wczytany z pliku,
    /// po zamknięciu projektanta zapisany z powrotem, jeśli się zmienił.
    /// </summary>
    public static class CustomTemplateDesigner
    {
        /// <summary>
        /// Otwiera projektant wzoru; true, gdy zapisano zmieniony wzór.
        /// </summary>
        public static bool Edytuj(DependencyObject owner)
        {
            try
            {
                DokumentReport report = CustomInvoiceTemplateService.LoadTemplateReportForDesigner();
                if (report == null)
                {
                    Helpers.Komunikaty.Blad("Nie udało się przygotować wzoru wydruku.", "Styl własny");
                    return false;
                }
                using (report)
                {
                    // Snapshot taken before the dialog; the designer edits this same report
                    // object, so the second snapshot shows what the user changed.
                    byte[] przed = Uklad(report);
                    using (var projektant = new ReportDesignTool(report))
                        projektant.ShowRibbonDesignerDialog();
                    byte[] po = Uklad(report);
                    // Identical bytes mean the user made no change, so the file is not rewritten.
                    if (przed.AsSpan().SequenceEqual(po))
                        return false;
                    File.WriteAllBytes(CustomInvoiceTemplateService.GetTemplatePath(), po);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Helpers.Komunikaty.Blad("Nie udało się zapisać wzoru wydruku: " + ex.Message, "Styl własny");
                return false;
            }
        }

        private static byte[] Uklad(XtraReport report)
        {
            using (var strumien = new MemoryStream())
            {
                report.SaveLayoutToXml(strumien);
                return strumien.ToArray();
            }
        }
    }
}
