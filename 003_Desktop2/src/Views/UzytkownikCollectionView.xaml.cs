/*
 * Exports the control's tableView grid to an XLSX, PDF or CSV file. Each of the three menu
 * handlers passes its format to ExportToFile, which asks for a path and calls the matching grid
 * export.
 */
using System.Windows.Controls;

namespace Desktop2.Views;

public partial class UzytkownikCollectionView : UserControl
  {
  void ExportToXlsx_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
    {
    ExportToFile(ExportFormat.Xlsx);
    }

  void ExportToPdf_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
    {
    ExportToFile(ExportFormat.Pdf);
    }

  void ExportToCsv_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
    {
    ExportToFile(ExportFormat.Csv);
    }

  void ExportToFile(ExportFormat format)
    {
    // Looks the grid up by name at runtime; if no TableView named tableView exists, the export
    // silently does nothing.
    if(!(FindName("tableView") is DevExpress.Xpf.Grid.TableView view))
      return;

    var dialog = new Microsoft.Win32.SaveFileDialog();
    dialog.AddExtension = true;
    // The filter and default extension are picked from the same format; any value other than Xlsx
    // or Pdf falls to CSV.
    dialog.Filter = format switch
      {
      ExportFormat.Xlsx => "Excel Workbook (*.xlsx)|*.xlsx",
      ExportFormat.Pdf => "PDF Document (*.pdf)|*.pdf",
      _ => "CSV (Comma delimited) (*.csv)|*.csv"
      };

    dialog.DefaultExt = format switch
      {
      ExportFormat.Xlsx => ".xlsx",
      ExportFormat.Pdf => ".pdf",
      _ => ".csv"
      };

    // A cancelled dialog yields false or null, and either ends the export without writing a file.
    if(!dialog.ShowDialog().GetValueOrDefault())
      return;

    switch(format)
     {
      case ExportFormat.Xlsx: view.ExportToXlsx(dialog.FileName); break;

      case ExportFormat.Pdf: view.ExportToPdf(dialog.FileName); break;

      case ExportFormat.Csv: view.ExportToCsv(dialog.FileName); break;
      }
    }

  enum ExportFormat { Xlsx, Pdf, Csv }

  public UzytkownikCollectionView()
    {
    InitializeComponent();
    }
  }
