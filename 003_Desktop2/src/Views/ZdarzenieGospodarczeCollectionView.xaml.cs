/*
 * Exports the KPiR grid to an xlsx, pdf or csv file. Each bar item handler passes its format to
 * ExportToFile, which locates the TableView named tableView and asks for a target path with a
 * matching filter and extension. It then hands that file name to the grid's own export method for
 * the chosen format.
 */
using System.Windows.Controls;
using System.Windows;
using Microsoft.Win32;
using DevExpress.Utils;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using Desktop2.Helpers;
using Desktop2.Views.Common;
using Desktop2.ViewModels;

#nullable enable

namespace Desktop2.Views;

/// <summary>
/// Interaction logic for ZdarzenieGospodarczeCollectionView.xaml
/// </summary>
public partial class ZdarzenieGospodarczeCollectionView : UserControl
{
    public ZdarzenieGospodarczeCollectionView()
    {
        InitializeComponent();
    }

    // ===== EKSPORT KPiR (xlsx, pdf, csv) =====

    private enum ExportFormat { Xlsx, Pdf, Csv }

    private void ExportToXlsx_ItemClick(object sender, ItemClickEventArgs e) => ExportToFile(ExportFormat.Xlsx);
    private void ExportToPdf_ItemClick(object sender, ItemClickEventArgs e) => ExportToFile(ExportFormat.Pdf);
    private void ExportToCsv_ItemClick(object sender, ItemClickEventArgs e) => ExportToFile(ExportFormat.Csv);

    private void ExportToFile(ExportFormat format)
    {
        // If no TableView named tableView is found, the export quietly does nothing.
        if (FindName("tableView") is not TableView tv)
            return;

        // The discard arms hold the CSV settings, so any format other than Xlsx or Pdf gets the
        // CSV filter and extension.
        var sfd = new Microsoft.Win32.SaveFileDialog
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

        // Cancelling the dialog writes no file.
        if (sfd.ShowDialog() != true)
            return;

        switch (format)
        {
            case ExportFormat.Xlsx: tv.ExportToXlsx(sfd.FileName); break;
            case ExportFormat.Pdf: tv.ExportToPdf(sfd.FileName); break;
            case ExportFormat.Csv: tv.ExportToCsv(sfd.FileName); break;
        }
    }
}
