/*
 * Code-behind for the DokumentMag grid. It exports the grid to XLSX, PDF or CSV through a save
 * dialog, and it builds a JPK_MAG XML export. For JPK_MAG, a period window supplies a year and a
 * month range. A unit of work then loads the first taxpayer record and the warehouse documents
 * issued in that range, keeps only PZ, WZ, RW and MM, asks for a target file and hands everything
 * to JpkMagExportService, reporting the outcome in message boxes. The grid layout is restored from
 * an XML file beside the executable when the grid loads and saved back when it unloads.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DevExpress.Xpf.Grid;
using FakturaData;

namespace Desktop2.Views
{
    /// <summary>
    /// Interaction logic for DokumentMagCollectionView.xaml
    /// </summary>
    public partial class DokumentMagCollectionView : UserControl
    {
        private enum ExportFormat
        {
            Xlsx,
            Pdf,
            Csv
        }

        private void ExportToXlsx_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            ExportToFile(ExportFormat.Xlsx);
        }

        private void ExportToPdf_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            ExportToFile(ExportFormat.Pdf);
        }

        private void ExportToCsv_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            ExportToFile(ExportFormat.Csv);
        }

        private void ExportToFile(ExportFormat format)
        {
            // If no element named tableView exists, the export quietly does nothing.
            var tableView = FindName("tableView") as TableView;
            if (tableView == null)
            {
                return;
            }

            // Csv is the default arm of both switches, so the filter and extension always match
            // the chosen format.
            var sfd = new Microsoft.Win32.SaveFileDialog
            {
                Filter = format switch
                {
                    ExportFormat.Xlsx => "Excel Workbook (*.xlsx)|*.xlsx",
                    ExportFormat.Pdf => "PDF Document (*.pdf)|*.pdf",
                    _ => "CSV (Comma delimited) (*.csv)|*.csv"
                },
                AddExtension = true,
                DefaultExt = format switch
                {
                    ExportFormat.Xlsx => ".xlsx",
                    ExportFormat.Pdf => ".pdf",
                    _ => ".csv"
                }
            };

            if (sfd.ShowDialog() != true)
            {
                return;
            }

            switch (format)
            {
                case ExportFormat.Xlsx:
                    tableView.ExportToXlsx(sfd.FileName);
                    break;
                case ExportFormat.Pdf:
                    tableView.ExportToPdf(sfd.FileName);
                    break;
                case ExportFormat.Csv:
                    tableView.ExportToCsv(sfd.FileName);
                    break;
            }
        }

        /// <summary>
        /// The bar item and the routed button click both lead to the same JPK_MAG routine.
        /// </summary>
        private void EksportJpkMag_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            EksportujJpkMag();
        }

        private void EksportjpkMag_Click(object sender, RoutedEventArgs e)
        {
            EksportujJpkMag();
        }

        private void EksportujJpkMag()
        {
            // The period window starts at the current year; setting Owner keeps it above and tied
            // to the hosting window.
            var okno = new Desktop2.Views.WyborOkresuJpkMagView(DateTime.Now.Year)
            {
                Owner = Window.GetWindow(this)
            };

            var wynik = okno.ShowDialog();
            if (wynik != true)
            {
                return;
            }

            int rok = okno.Rok;
            // The range covers whole months: MiesiacOd 2 and MiesiacDo 3 give the 1st of month 2
            // through the last day of month 3, with DaysInMonth handling leap years.
            var dataOd = new DateTime(rok, okno.MiesiacOd, 1);
            // The upper bound is the last day; documents of the whole day count (before the
            // next midnight).
            var dataDo = new DateTime(rok, okno.MiesiacDo, DateTime.DaysInMonth(rok, okno.MiesiacDo));

            // A fresh unit of work is created for this export.
            var dc = Desktop2.FakturaDBContextDataModel.UnitOfWorkSource.GetUnitOfWorkFactory().CreateUnitOfWork();

            // FirstOrDefault takes the first taxpayer row, or null if there is none; null is
            // passed on to the export service.
            var podatnik = dc.Podatnicy
                .Include(p => p.UrzadSkarbowy)
                .Include(p => p.Wojewodztwo)
                .FirstOrDefault();

            // The includes load type, contractor, both warehouses, and line items with product
            // units together, so the export service can read them from memory.
            var dokumenty = dc.DokumentyMag
                .Include(d => d.TypDokumentu)
                .Include(d => d.Kotrahent)
                .Include(d => d.MagazynZrodlowy)
                .Include(d => d.MagazynDocelowy)
                .Include(d => d.PozycjeDokumentuMag.Select(pz => pz.Towar.JednostkaMiary))
                .Where(d => d.DataWystawienia >= dataOd && d.DataWystawienia < dataDo.AddDays(1))
                .ToList();

            // The type filter runs on the loaded list; documents without a TypDokumentu are
            // dropped along with other types.
            dokumenty = dokumenty
                .Where(d => d.TypDokumentu != null && (
                    d.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.PZ ||
                    d.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.WZ ||
                    d.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.RW ||
                    d.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.MM))
                .ToList();

            // With nothing to export, the message states the searched period and the routine
            // returns before any file dialog opens.
            if (dokumenty.Count == 0)
            {
                Desktop2.Helpers.Komunikaty.Informacja(
                    "Brak dokumentów magazynowych (PZ/WZ/RW/MM) w okresie " + dataOd.ToString("yyyy-MM-dd") + " - " + dataDo.ToString("yyyy-MM-dd") + ".",
                    "Eksport JPK_MAG",
                    Window.GetWindow(this));
                return;
            }

            // The office code falls back to an empty string when there is no taxpayer, no office
            // or a blank code.
            string kodUrzedu = podatnik?.UrzadSkarbowy != null && !string.IsNullOrWhiteSpace(podatnik.UrzadSkarbowy.Code)
                ? podatnik.UrzadSkarbowy.Code!
                : "";

            // The default name pads months to two digits, for example JPK_MAG_<year>_02-03.xml for
            // months 2 to 3.
            var sfd = new Microsoft.Win32.SaveFileDialog
            {
                Title = "Zapisz plik JPK_MAG",
                AddExtension = true,
                Filter = "Plik XML (*.xml)|*.xml",
                DefaultExt = ".xml",
                FileName = "JPK_MAG_" + rok + "_" + okno.MiesiacOd.ToString("00") + "-" + okno.MiesiacDo.ToString("00") + ".xml",
                RestoreDirectory = true
            };

            if (sfd.ShowDialog() != true)
            {
                return;
            }

            try
            {
                // A false result shows no message; only success or an exception is reported.
                bool ok = Desktop2.Exporting.JpkMagExportService.Export(
                    dokumenty,
                    podatnik,
                    dataOd,
                    dataDo,
                    1,
                    kodUrzedu,
                    sfd.FileName);

                if (ok)
                {
                    Desktop2.Helpers.Komunikaty.Informacja(
                        "Wygenerowano JPK_MAG. Dokumentów: " + dokumenty.Count.ToString() + ".",
                        "Eksport JPK_MAG",
                        Window.GetWindow(this));
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is shown; the exception does not propagate further.
                Desktop2.Helpers.Komunikaty.Blad(
                    "Błąd podczas generowania JPK_MAG:\n" + ex.Message,
                    "Eksport JPK_MAG",
                    Window.GetWindow(this));
            }
        }

        public DokumentMagCollectionView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The layout file sits in the application base directory, so it is shared by every
        /// instance that runs from that folder.
        /// </summary>
        private static string LayoutPath => System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MagazynoweLayout.xml");

        /// <summary>
        /// A saved layout is applied only if the file exists; the search panel is hidden afterwards
        /// either way.
        /// </summary>
        private void gridControlMagazynowe_Loaded(object sender, RoutedEventArgs e)
        {
            if (System.IO.File.Exists(LayoutPath))
            {
                gridControlMagazynowe.RestoreLayoutFromXml(LayoutPath);
            }

            tableView.HideSearchPanel();
        }

        private void gridControlMagazynowe_Unloaded(object sender, RoutedEventArgs e)
        {
            // Access and IO failures while saving are swallowed so that unloading the view does
            // not throw; other exceptions still propagate.
            try { gridControlMagazynowe.SaveLayoutToXml(LayoutPath); } catch (UnauthorizedAccessException) { } catch (IOException) { }
        }
    }
}
