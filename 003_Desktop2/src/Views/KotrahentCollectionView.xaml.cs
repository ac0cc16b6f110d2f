/*
 * Code-behind for a DevExpress grid of Kotrahent records. On load it restores the grid and docking
 * layouts from XML files in the application folder, and it saves them again on unload. It groups
 * rows by group name when the restored layout does not already do so. It copies the current
 * selection into static properties of KotrahentCollectionViewModel for dialog mode. It also
 * exports the table view to XLSX, PDF or CSV at a path picked in a save dialog.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using Desktop2.ViewModels;
using Microsoft.Win32;

namespace Desktop2.Views;

public partial class KotrahentCollectionView : UserControl
{
    public KotrahentCollectionView()
    {
        InitializeComponent();
        // Poza trybem dialogu przycisk OK na dolnym pasku nie jest używany.
        Loaded += (s, e) =>
        {
            // IsDialogMode is static and is read on every Loaded, so the value at display time
            // decides.
            if (!KotrahentCollectionViewModel.IsDialogMode)
                dolnyPasek.OkCommand = null;
        };
    }

    /// <summary>
    /// These paths are static, so every instance of this view reads and writes the same two files.
    /// </summary>
    private static string LayoutPath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "KotrahenciLayout.xml");
    private static string DockLayoutPath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "KotrahenciDockLayout.xml");

    private void gridControl_Loaded(object sender, RoutedEventArgs e)
    {
        // With no saved file, the grid keeps the layout defined in XAML.
        if (File.Exists(LayoutPath))
            gridControlKotrahent.RestoreLayoutFromXml(LayoutPath);

        // Układ paneli dokowania
        if (File.Exists(DockLayoutPath))
        {
            // A dock layout that fails to restore leaves the current docking unchanged.
            try { dockManager.RestoreLayoutFromXml(DockLayoutPath); } catch { }
        }

        // Grouping is forced only when the column exists and is ungrouped. For example, GroupIndex
        // -1 becomes 0, and a restored layout that already groups by this column is left as it is.
        if (gridControlKotrahent.Columns["KotrahentGrupa.Name"] is { } grupa && grupa.GroupIndex < 0)
        {
            grupa.GroupIndex = 0;
            gridControlKotrahent.ExpandAllGroups();
        }
    }

    private void gridControlKotrahent_Unloaded(object sender, RoutedEventArgs e)
    {
        // The layout is saved on every unload and restored on the next Loaded; a failed save is ignored.
        try { gridControlKotrahent.SaveLayoutToXml(LayoutPath); } catch { }

        // Zapisz układ paneli dokowania
        try { dockManager.SaveLayoutToXml(DockLayoutPath); } catch { }
    }

    // Zapamiętuje ostatnio zaznaczoną firmę (DialogSelectionResult) oraz wszystkie
    // zaznaczone firmy (DialogSelectionResults) dla trybu dialogu.
    private void gridControlKotrahent_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
    {
        // This is null when nothing is selected or the selected item is not a Kotrahent.
        KotrahentCollectionViewModel.DialogSelectionResult = gridControlKotrahent.SelectedItem as FakturaData.Kotrahent;
        // OfType drops any item that is not a Kotrahent. ToList stores a snapshot, so later
        // selection changes do not alter it.
        KotrahentCollectionViewModel.DialogSelectionResults = gridControlKotrahent.SelectedItems
            .OfType<FakturaData.Kotrahent>().ToList();
    }

    // Pusta grupa kontrahenta jest wyświetlana jako "Główna".
    private void gridControlKotrahent_CustomGroupDisplayText(object sender, CustomGroupDisplayTextEventArgs e)
    {
        // Convert.ToString turns a null value into an empty string, so both null and whitespace
        // group names show as "Główna".
        if (e.Column?.FieldName == "KotrahentGrupa.Name" &&
            string.IsNullOrWhiteSpace(Convert.ToString(e.Value)))
        {
            e.DisplayText = "Główna";
        }
    }

    // Eksport siatki do pliku wskazanego w oknie zapisu.
    private void ExportToXlsx_ItemClick(object sender, ItemClickEventArgs e) => ExportToFile(ExportFormat.Xlsx);
    private void ExportToPdf_ItemClick(object sender, ItemClickEventArgs e) => ExportToFile(ExportFormat.Pdf);
    private void ExportToCsv_ItemClick(object sender, ItemClickEventArgs e) => ExportToFile(ExportFormat.Csv);

    private void ExportToFile(ExportFormat format)
    {
        // If no element named tableView is found, the export does nothing.
        if (FindName("tableView") is not TableView view) return;

        // The filter and the extension come from the same format, and Csv falls to the default arm
        // of each switch.
        SaveFileDialog dlg = new SaveFileDialog
        {
            AddExtension = true,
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
        };

        // ShowDialog returns a nullable bool, so cancelling or a null result both stop the export.
        if (dlg.ShowDialog() != true) return;

        switch (format)
        {
            case ExportFormat.Xlsx: view.ExportToXlsx(dlg.FileName); break;
            case ExportFormat.Pdf: view.ExportToPdf(dlg.FileName); break;
            case ExportFormat.Csv: view.ExportToCsv(dlg.FileName); break;
        }
    }

    /// <summary>
    /// Used only to pick the filter, the extension and the export call.
    /// </summary>
    private enum ExportFormat { Xlsx, Pdf, Csv }
}
