/*
 * Code-behind for a grid list view that exports the grid named "tableView" to Excel, PDF or CSV
 * through a save dialog. It also gives the "Opcje składek" button an Alt+P shortcut. The shortcut
 * is registered in an AkceleratorRejestr when the control loads, and Wyczysc is called on that
 * same registry when it unloads. The three export handlers only differ in the format they pass to
 * ExportToFile. ExportToFile sets the dialog's filter and extension from that format and exports
 * only when the dialog is confirmed.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using Microsoft.Win32;
using Desktop2.Views.Common;     // dla AkceleratorRejestr, AkceleratorHelper
using System.Windows.Input;

#nullable disable
namespace Desktop2.Views;

public partial class SkladkaZUSCollectionView : UserControl
{
    private void ExportToXlsx_ItemClick(object sender, ItemClickEventArgs e) {
        ExportToFile(ExportFormat.Xlsx);
    }

    private void ExportToPdf_ItemClick(object sender, ItemClickEventArgs e) {
        ExportToFile(ExportFormat.Pdf);
    }

    private void ExportToCsv_ItemClick(object sender, ItemClickEventArgs e) {
        ExportToFile(ExportFormat.Csv);
    }

    private void ExportToFile(ExportFormat format) {
        // If no TableView is named "tableView" in the XAML, the export is skipped without a
        // message.
        TableView tableView = base.FindName("tableView") as TableView;
        if ((object)tableView == null) {
            return;
        }
        SaveFileDialog dlg = new SaveFileDialog();
        ((FileDialog)dlg).AddExtension = true;
        ((FileDialog)dlg).Filter = format switch {
            ExportFormat.Xlsx => "Excel Workbook (*.xlsx)|*.xlsx", 
            ExportFormat.Pdf => "PDF Document (*.pdf)|*.pdf", 
            _ => "CSV (Comma delimited) (*.csv)|*.csv", 
        };
        ((FileDialog)dlg).DefaultExt = format switch {
            ExportFormat.Xlsx => ".xlsx", 
            ExportFormat.Pdf => ".pdf", 
            _ => ".csv", 
        };
        // A cancelled or null dialog result means nothing is exported.
        if (!((CommonDialog)dlg).ShowDialog().GetValueOrDefault()) {
            return;
        }
        switch (format) {
            case ExportFormat.Xlsx:
                ((DataViewBase)tableView).ExportToXlsx(((FileDialog)dlg).FileName);
                break;
            case ExportFormat.Pdf:
                ((DataViewBase)tableView).ExportToPdf(((FileDialog)dlg).FileName);
                break;
            case ExportFormat.Csv:
                ((DataViewBase)tableView).ExportToCsv(((FileDialog)dlg).FileName);
                break;
        }
    }

    /// <summary>
    /// One registry per control instance holds the shortcuts that Loaded adds, and Unloaded calls
    /// Wyczysc on the same instance.
    /// </summary>
    private readonly AkceleratorRejestr _akc = new AkceleratorRejestr();

    public SkladkaZUSCollectionView()
    {
        // This must run first so that txtOpcjeSkladek and btnOpcjeSkladek exist before the lines
        // below use them.
        InitializeComponent();
        
        // Podkreślenie akceleratorów
        AkceleratorHelper.PodkreslLitere(txtOpcjeSkladek, "O_pcje składek...");
        
        // The Alt+P shortcut runs the button's bound command with the button's own
        // CommandParameter. The null-conditional call makes it do nothing when no command is
        // bound. In the label "O_pcje", the letter after the underscore is the same P.
        this.Loaded += (s, e) => {
            _akc.Zarejestruj(this, Key.P, ModifierKeys.Alt, () => btnOpcjeSkladek.Command?.Execute(btnOpcjeSkladek.CommandParameter));        
        };
        
        this.Unloaded += (s, e) => {
            _akc.Wyczysc();
        };
    }

    private enum ExportFormat {
        Xlsx,
        Pdf,
        Csv
    }
}
