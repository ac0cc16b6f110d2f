/*
 * Code-behind for a DevExpress grid of FakturaCykliczna records. It fills two unbound columns from
 * each record's documents and dates, exports the table view to XLSX, PDF or CSV through a save
 * dialog, and keeps the user's grid layout in an XML file beside the executable, restoring it on
 * load and saving it on unload.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using FakturaData;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Desktop2.Views;

public partial class FakturaCyklicznaCollectionView : UserControl
{
    private void ExportToXlsx_ItemClick(object sender, ItemClickEventArgs e)
    {
        ExportToFile(ExportFormat.Xlsx);
    }

    private void ExportToPdf_ItemClick(object sender, ItemClickEventArgs e)
    {
        ExportToFile(ExportFormat.Pdf);
    }

    private void ExportToCsv_ItemClick(object sender, ItemClickEventArgs e)
    {
        ExportToFile(ExportFormat.Csv);
    }

    private enum ExportFormat { Xlsx, Pdf, Csv }

    /// <summary>
    /// Does nothing if the XAML has no element named "tableView" of type TableView, or if the user
    /// cancels the dialog; the `_` branches of both switches stand for Csv.
    /// </summary>
    private void ExportToFile(ExportFormat format)
    {
        if (FindName("tableView") is not TableView tableView)
        {
            return;
        }

        var dialog = new SaveFileDialog
        {
            AddExtension = true,
            Filter = format switch
            {
                ExportFormat.Xlsx => "Excel Workbook (*.xlsx)|*.xlsx",
                ExportFormat.Pdf => "PDF Document (*.pdf)|*.pdf",
                _ => "CSV (Comma delimited) (*.csv)|*.csv"
            },
            DefaultExt = format switch
            {
                ExportFormat.Xlsx => ".xlsx",
                ExportFormat.Pdf => ".pdf",
                _ => ".csv"
            }
        };

        if (dialog.ShowDialog() != true)
        {
            return;
        }

        switch (format)
        {
            case ExportFormat.Xlsx:
                tableView.ExportToXlsx(dialog.FileName);
                break;
            case ExportFormat.Pdf:
                tableView.ExportToPdf(dialog.FileName);
                break;
            case ExportFormat.Csv:
                tableView.ExportToCsv(dialog.FileName);
                break;
        }
    }

    public FakturaCyklicznaCollectionView()
    {
        InitializeComponent();
    }

    void gridControl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
    {

        if (e.Column.FieldName == "OstatnioWystawiona" && e.IsGetData)
        {
            // Assumes the grid's ItemsSource implements IList and holds FakturaCykliczna items in
            // source order; otherwise the cast throws.
            var fc = (FakturaCykliczna)((IList)((GridControl)sender).ItemsSource)[e.ListSourceRowIndex];
            // A record with no documents leaves OstatnioWystawiona unset, so the cell stays empty.
            if (fc.Dokumenty.Count > 0)
            {
                e.Value = fc.Dokumenty.Max(x => x.DataWystawienia);
            }
        }
        // Pozostalo is filled only when DataWystawieniaDO is set and not earlier than the start
        // date, and only for the dzien and miesiac intervals; other cases leave the cell empty.
        if (e.Column.FieldName == "Pozostalo" && e.IsGetData)
        {
            var fc = (FakturaCykliczna)((IList)((GridControl)sender).ItemsSource)[e.ListSourceRowIndex];
            if (fc.DataWystawieniaDO != null)
            {
                // The count starts from the latest issued document, or from DataWystawieniaOD when
                // none exist yet.
                DateTime startDate = fc.Dokumenty.Count > 0 ? fc.Dokumenty.Max(x => x.DataWystawienia) : fc.DataWystawieniaOD;

                if (fc.DataWystawieniaDO >= startDate)
                {
                    if (fc.Interwal.TypInterwalu == TypInterwalu.dzien)
                    {
                        TimeSpan difference = fc.DataWystawieniaDO.GetValueOrDefault() - startDate;
                        // Days drops any partial day, so a gap of 10 days and 6 hours gives 10.
                        int daysDifference = difference.Days;
                        e.Value = daysDifference;
                    }
                    if (fc.Interwal.TypInterwalu == TypInterwalu.miesiac)
                    {
                        // Counts calendar months and ignores days: an end in month 2 of year Y+1
                        // from a start in month 11 of year Y gives 2 - 11 + 12 * 1 = 3.
                        e.Value = Math.Abs(fc.DataWystawieniaDO.GetValueOrDefault().Month - startDate.Month + 12 * (fc.DataWystawieniaDO.GetValueOrDefault().Year - startDate.Year));
                    }
                }
            }
        }
    }

    static string LayoutPath => System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyklicznaLayout.xml");

    private void gridControlCykliczna_Loaded(object sender, RoutedEventArgs e)
    {
        if (System.IO.File.Exists(LayoutPath))
        {
            gridControlCykliczna.RestoreLayoutFromXml(LayoutPath);
        }

        // Runs on every load, so the search panel starts hidden whatever the saved layout holds.
        tableView.HideSearchPanel();
    }

    private void gridControlCykliczna_Unloaded(object sender, RoutedEventArgs e)
    {
        // Access and IO errors are swallowed, so a failed save does not stop the view from
        // unloading; the previous layout file, if any, stays.
        try { gridControlCykliczna.SaveLayoutToXml(LayoutPath); } catch (UnauthorizedAccessException) { } catch (System.IO.IOException) { }
    }
}
