/*
 * Backs a two-page VAT-7K form and its printout. PierwszaStrona and DrugaStrona hold WPF
 * Visibility names and are always set in opposite states, so only one page shows at a time;
 * Nastepna and Poprzednia swap them. Drukuj creates the report, calls the taxpayer settings sync,
 * binds the application's saved settings as the report's data and opens a print preview owned by
 * the main window.
 */
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Xpf.Printing;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Reports;
using DevExpress.Mvvm.DataAnnotations;
using FakturaData;
using DevExpress.Mvvm.UI;


namespace Desktop2.ViewModels
{
    [POCOViewModel]
    public class VAT7KViewModel : ViewModelBase
    {
        public string PierwszaStrona { get; set; }
        /// <summary>
        /// The auto-property setter sends no change notification, so page switches go through this
        /// method to update bindings.
        /// </summary>
        private void SetPierwszaStrona(string value)
        {
            PierwszaStrona = value;
            RaisePropertyChanged(nameof(PierwszaStrona));
        }

        public string DrugaStrona { get; set; }

        private void SetDrugaStrona(string value)
        {
            DrugaStrona = value;
            RaisePropertyChanged(nameof(DrugaStrona));
        }

        public VAT7KViewModel()
        {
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
            VAT7KReport report = new VAT7KReport();
            Desktop2.Vat.VatReportTaxpayerSettingsSync.ApplyCurrentTaxpayer();
            (report.DataSource as DevExpress.DataAccess.ObjectBinding.ObjectDataSource).DataSource = Desktop2.Properties.Settings.Default;
            PrintHelper.ShowPrintPreview(Application.Current.MainWindow, report);
        }
    }
}
