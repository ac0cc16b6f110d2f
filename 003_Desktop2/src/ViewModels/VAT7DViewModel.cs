/*
 * Runs a two-page VAT-7D form and prints it. PierwszaStrona and DrugaStrona hold Visibility names
 * as strings. These properties are not virtual, so the Set helpers raise PropertyChanged by hand.
 * Nastepna and Poprzednia swap which page is visible, and Drukuj builds the report and shows its
 * print preview.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;

namespace Desktop2.ViewModels
{
     [POCOViewModel]
     public class VAT7DViewModel : ViewModelBase
     {
          public string PierwszaStrona { get; set; }
          private void SetPierwszaStrona(string value)
          {
               PierwszaStrona = value;
               RaisePropertyChanged("PierwszaStrona");
          }
          public string DrugaStrona { get; set; }
          private void SetDrugaStrona(string value)
          {
               DrugaStrona = value;
               RaisePropertyChanged("DrugaStrona");
          }
          public VAT7DViewModel()
          {
               // Both values are set together, so exactly one page shows at a time.
               SetPierwszaStrona("Visible");
               SetDrugaStrona("Collapsed");
          }
          public virtual void Nastepna()
          {
               SetPierwszaStrona("Collapsed");
               SetDrugaStrona("Visible");
          }
          public virtual void Poprzednia()
          {
               SetPierwszaStrona("Visible");
               SetDrugaStrona("Collapsed");
          }
          public virtual void Drukuj()
          {
               Reports.VAT7DReport report = new Reports.VAT7DReport();
               // ApplyCurrentTaxpayer runs first. The report's DataSource is then treated as an
               // ObjectDataSource, and its source is set to Properties.Settings.Default, so the
               // report's fields read values from the settings.
               Vat.VatReportTaxpayerSettingsSync.ApplyCurrentTaxpayer();
               (report.DataSource as DevExpress.DataAccess.ObjectBinding.ObjectDataSource).DataSource = Properties.Settings.Default;
               DevExpress.Xpf.Printing.PrintHelper.ShowPrintPreview(System.Windows.Application.Current.MainWindow, report);
          }
     }
}
