/*
 * Two-page PIT form view model, plus a print preview of the VAT7 report. Exactly one of two
 * visibility strings is "Visible" at a time. Nastepna and Poprzednia swap them, and each setter
 * raises the change notification.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Printing;
using System.Windows;

namespace Desktop2.ViewModels {
    [POCOViewModel]
    public class PITViewModel : ViewModelBase {
        public string PierwszaStrona { get; set; }
        /// <summary>
        /// An auto-property alone raises no notification, so this setter is needed for the view to
        /// update.
        /// </summary>
        private void SetPierwszaStrona(string value) {
            PierwszaStrona = value;
            RaisePropertyChanged("PierwszaStrona"); 
        }
        public string DrugaStrona { get; set; }
        private void SetDrugaStrona(string value) {
            DrugaStrona = value;
            RaisePropertyChanged("DrugaStrona");
        }
        public PITViewModel() {
            // Starts on the first page.
            SetPierwszaStrona("Visible");
            SetDrugaStrona("Collapsed");
        }
        public virtual void Nastepna() {
            SetPierwszaStrona("Collapsed");
            SetDrugaStrona("Visible");
        }
        public virtual void Poprzednia() {
            SetPierwszaStrona("Visible");
            SetDrugaStrona("Collapsed");
        }
        public virtual void Drukuj() {
            // The report's object data source is pointed at the application settings, so the
            // printed fields come from the saved settings values.
            Reports.VAT7Report report = new Reports.VAT7Report();
            (report.DataSource as DevExpress.DataAccess.ObjectBinding.ObjectDataSource).DataSource = Properties.Settings.Default;
            PrintHelper.ShowPrintPreview(Application.Current.MainWindow, report);
        }
    }
}
