/*
 * Exports a grid of simplified sales register rows and fills two computed columns. The bar-item
 * handlers pass a format to ExportToFile, which finds tableView, asks for a path in a save dialog
 * and writes the file; nothing is written if the view is missing or the dialog is cancelled. The
 * grid calls gridControl_CustomUnboundColumnData for unbound cells. That handler numbers Lp itself
 * and takes Narastajaco from the view model in DataContext.
 */
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using Microsoft.Win32;

namespace Desktop2.Views;

public partial class UproszczonyRejestrSprzedazyCollectionView : UserControl
{
    public UproszczonyRejestrSprzedazyCollectionView()
    {
        InitializeComponent();
    }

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

    private void ExportToFile(ExportFormat format)
    {
        // A missing or non-TableView element ends the export before the dialog opens.
        var tableView = FindName("tableView") as TableView;
        if (tableView is null)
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

        // A nullable result of false or null is treated as a cancel.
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

    /// <summary>
    /// Only reads are served; when IsGetData is false the grid is passing back an edited value, and
    /// that value is ignored.
    /// </summary>
    private void gridControl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
    {
        if (!e.IsGetData)
        {
            return;
        }

        if (e.Column.FieldName == "Lp")
        {
            // Numbering follows the row's index in the source list, not the displayed order: index
            // 0 shows 1, index 4 shows 5.
            e.Value = e.ListSourceRowIndex + 1;
            return;
        }

        if (e.Column.FieldName == "Narastajaco")
        {
            var viewModel = DataContext as ViewModels.UproszczonyRejestrSprzedazyCollectionViewModel;
            var grid = sender as GridControl;
            var items = grid?.ItemsSource as System.Collections.IList;
            // The cell is left without a value if there is no such view model, if ItemsSource is
            // not an IList, or if the index falls outside the list.
            if (viewModel is null || items is null || e.ListSourceRowIndex < 0 || e.ListSourceRowIndex >= items.Count)
            {
                return;
            }

            // A row of any other type also leaves the cell without a value.
            if (items[e.ListSourceRowIndex] is not FakturaData.UproszczonyRejestrSprzedazy uproszczonyRejestrSprzedazy)
            {
                return;
            }

            // The view model is given only the row's id, so the row's position in the list plays
            // no part in this value.
            e.Value = viewModel.GetNarastajaco(uproszczonyRejestrSprzedazy.UproszczonyRejestrSprzedazyId);
        }
    }

    private enum ExportFormat
    {
        Xlsx,
        Pdf,
        Csv
    }
}
