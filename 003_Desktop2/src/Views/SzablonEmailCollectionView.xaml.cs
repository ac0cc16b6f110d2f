/*
 * Lists e-mail templates in a grid and exports it to XLSX, PDF or CSV through a save dialog, in
 * the same way as the other collection views. When the process was started with the auto-edit
 * switch, the constructor subscribes to Loaded. That handler queues OtworzPierwszySzablon on the
 * dispatcher at idle priority. The queued method takes the first template from the
 * SzablonEmailCollectionViewModel in DataContext, selects it and opens it for editing.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using Desktop2.ViewModels;
using Microsoft.Win32;

namespace Desktop2.Views;

/// <summary>
///     Siatka listy szablonów e-mail. Wspiera eksport
///     do XLSX/PDF/CSV oraz start wprost w trybie edycji szablonu (argument
///     <c>--edytuj-szablon</c>).
/// </summary>
public partial class SzablonEmailCollectionView : UserControl
{
    /// <summary>
    /// Compared case-insensitively against every command-line argument, including the first one,
    /// which is the program path.
    /// </summary>
    private const string ArgumentAutoEdycji = "--edytuj-szablon";

    public SzablonEmailCollectionView()
    {
        InitializeComponent();

        // A match such as "--EDYTUJ-SZABLON" also counts. Without the switch, no Loaded handler is
        // attached and the view behaves as a plain list.
        if (Environment.GetCommandLineArgs().Any(a =>
                string.Equals(a, ArgumentAutoEdycji, StringComparison.OrdinalIgnoreCase)))
        {
            // Uruchamiany po załadowaniu widoku (asynchronicznie), z dispatchera.
            Loaded += (_, _) => Dispatcher.BeginInvoke(
                new Action(OtworzPierwszySzablon), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }
    }

    /// <summary>
    /// Returns silently when DataContext is not the expected view model, when Entities is null, or
    /// when it is empty.
    /// </summary>
    private void OtworzPierwszySzablon()
    {
        try
        {
            var viewModel = DataContext as SzablonEmailCollectionViewModel;
            var szablon = viewModel?.Entities?.FirstOrDefault();
            if (viewModel == null || szablon == null)
                return;

            // The same entity is made the selection and then passed to Edit, so the selected row
            // and the edited template match.
            viewModel.SelectedEntity = szablon;
            viewModel.Edit(szablon);
        }
        catch (Exception ex)
        {
            // Only the exception message is logged and nothing is rethrown, so a failed auto-edit
            // leaves the list usable.
            App.LogStartup("SzablonEmailCollectionView: auto-edycja nie powiodla sie - " + ex.Message);
        }
    }
    /// <summary>
    ///     Zapisuje siatkę do pliku XLSX.
    /// </summary>
    private void ExportToXlsx_ItemClick(object sender, ItemClickEventArgs e)
    {
        ExportToFile(ExportFormat.Xlsx);
    }

    /// <summary>
    ///     Zapisuje siatkę do pliku PDF.
    /// </summary>
    private void ExportToPdf_ItemClick(object sender, ItemClickEventArgs e)
    {
        ExportToFile(ExportFormat.Pdf);
    }

    /// <summary>
    ///     Zapisuje siatkę do pliku CSV.
    /// </summary>
    private void ExportToCsv_ItemClick(object sender, ItemClickEventArgs e)
    {
        ExportToFile(ExportFormat.Csv);
    }

    /// <summary>
    ///     Wykonuje eksport siatki do wybranego formatu.
    /// </summary>
    private void ExportToFile(ExportFormat format)
    {
        // The pattern match both checks the type and binds tableView; a missing element or one of
        // another type ends the export before any dialog appears.
        if (FindName("tableView") is not TableView tableView)
            return;

        SaveFileDialog saveFileDialog = new SaveFileDialog
        {
            Filter = format switch
            {
                ExportFormat.Xlsx => "Excel Workbook (*.xlsx)|*.xlsx",
                ExportFormat.Pdf => "PDF Document (*.pdf)|*.pdf",
                _ => "CSV (Comma delimited) (*.csv)|*.csv",
            },
            DefaultExt = format switch
            {
                ExportFormat.Xlsx => ".xlsx",
                ExportFormat.Pdf => ".pdf",
                _ => ".csv",
            },
            AddExtension = true,
        };

        // A null or false dialog result means no file was chosen and nothing is written.
        if (saveFileDialog.ShowDialog() != true)
            return;

        switch (format)
        {
            case ExportFormat.Xlsx:
                tableView.ExportToXlsx(saveFileDialog.FileName);
                break;
            case ExportFormat.Pdf:
                tableView.ExportToPdf(saveFileDialog.FileName);
                break;
            case ExportFormat.Csv:
                tableView.ExportToCsv(saveFileDialog.FileName);
                break;
        }
    }

    private enum ExportFormat
    {
        Xlsx,
        Pdf,
        Csv
    }
}
