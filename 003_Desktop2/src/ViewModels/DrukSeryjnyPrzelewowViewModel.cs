/*
 * Turns a sequence of PrzelewUS transfers into a list of checkable rows, keeps a count and total
 * of the checked rows, and prints one transfer report per checked row. LoadFromPrzelewy has to run
 * first: it fills Items and subscribes the view model to each row's PropertyChanged, so ticking a
 * row or editing its Kwota recalculates RazemInfo and RazemKwota. The print commands read the
 * checked rows when they run and build each report through CreateReportForItem. Drukuj merges all
 * pages into one preview, while DrukujBezPodgladu sends each report as its own print job.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using FakturaData;
using Desktop2.Reports;
using DevExpress.Xpf.Printing;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Desktop2.ViewModels {
    /// <summary>
    /// One transfer row for the grid. Only IsChecked, Kwota and Tytulem raise PropertyChanged, so
    /// the view is not told when any other field is reassigned after the row is created.
    /// </summary>
    public class DrukSeryjnyItem : INotifyPropertyChanged {
        /// <summary>
        /// A 1-based position, assigned in load order by LoadFromPrzelewy.
        /// </summary>
        public int Lp { get; set; }
        private bool _isChecked;
        public bool IsChecked {
            get { return _isChecked; }
            set { _isChecked = value; OnPropertyChanged("IsChecked"); }
        }

        public string NazwaOdbiorcy { get; set; }
        public string AdresOdbiorcy { get; set; }
        private decimal _kwota;
        public decimal Kwota {
            get { return _kwota; }
            set { _kwota = value; OnPropertyChanged("Kwota"); }
        }
        private string _tytulem;
        public string Tytulem {
            get { return _tytulem; }
            set { _tytulem = value; OnPropertyChanged("Tytulem"); }
        }
        public string NumerRachunkuOdbiorcy { get; set; }
        public string SymbolRachunkuOdbiorcy { get; set; }
        public string BankOdbiorcy { get; set; }

        public string NazwaZleceniodawcy { get; set; }
        public string AdresZleceniodawcy { get; set; }
        public string NumerRachunkuZleceniodawcy { get; set; }
        public string SymbolRachunkuZleceniodawcy { get; set; }
        public string BankZleceniodawcy { get; set; }
        public System.DateTime DataPrzelewu { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>
    /// The POCO attribute, the virtual properties and the protected constructor mean instances come
    /// from Create. The generated subclass raises change notification when RazemInfo, RazemKwota,
    /// Items or SelectedItem are assigned, which is how UpdateSummary's results reach the view.
    /// </summary>
    [POCOViewModel]
    public class DrukSeryjnyPrzelewowViewModel {
        public virtual ObservableCollection<DrukSeryjnyItem> Items { get; set; }
        public virtual DrukSeryjnyItem SelectedItem { get; set; }
        public virtual string RazemInfo { get; set; }
        public virtual string RazemKwota { get; set; }

        public static DrukSeryjnyPrzelewowViewModel Create() {
            return ViewModelSource.Create<DrukSeryjnyPrzelewowViewModel>(() => new DrukSeryjnyPrzelewowViewModel());
        }
        protected DrukSeryjnyPrzelewowViewModel() {
            Items = new ObservableCollection<DrukSeryjnyItem>();
        }

        /// <summary>
        /// Replaces the list contents. Every text field that is null becomes an empty string, every
        /// row starts checked, and rows are numbered from 1. An empty sequence leaves Items empty
        /// and the summary at 0 pieces and zero formatted with N2.
        /// </summary>
        public void LoadFromPrzelewy(IEnumerable<PrzelewUS> przelewy) {
            Items.Clear();
            int lp = 1;
            foreach (var p in przelewy) {
                var item = new DrukSeryjnyItem {
                    Lp = lp++,
                    IsChecked = true,
                    NazwaOdbiorcy = p.NazwaOdbiorcy ?? "",
                    AdresOdbiorcy = p.AdresOdbiorcy ?? "",
                    Kwota = p.Kwota,
                    Tytulem = p.Tytulem ?? "",
                    NumerRachunkuOdbiorcy = p.NumerRachunkuOdbiorcy ?? "",
                    SymbolRachunkuOdbiorcy = p.SymbolRachunkuOdbiorcy ?? "",
                    BankOdbiorcy = p.BankOdbiorcy ?? "",
                    NazwaZleceniodawcy = p.NazwaZleceniodawcy ?? "",
                    AdresZleceniodawcy = p.AdresZleceniodawcy ?? "",
                    NumerRachunkuZleceniodawcy = p.NumerRachunkuZleceniodawcy ?? "",
                    SymbolRachunkuZleceniodawcy = p.SymbolRachunkuZleceniodawcy ?? "",
                    BankZleceniodawcy = p.BankZleceniodawcy ?? "",
                    DataPrzelewu = p.DataPrzelewu
                };
                // The initializer's setters run before this subscription, so building the row
                // fires no summary updates. UpdateSummary runs once after the loop instead.
                item.PropertyChanged += Item_PropertyChanged;
                Items.Add(item);
            }
            UpdateSummary();
        }

        /// <summary>
        /// Only the two properties that feed the totals trigger a recalculation. A change to
        /// Tytulem is ignored here.
        /// </summary>
        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == "IsChecked" || e.PropertyName == "Kwota") {
                UpdateSummary();
            }
        }

        /// <summary>
        /// Recomputes both totals from scratch over all rows. For example, checked rows with Kwota
        /// 100, 250.5 and 49.5 give "Razem: 3 szt." and 400.00 plus " PLN". Unchecking the 250.5
        /// row gives 2 pieces and 150.00. The N2 separators follow the current culture.
        /// </summary>
        private void UpdateSummary() {
            int checkedCount = Items.Count(i => i.IsChecked);
            decimal sum = Items.Where(i => i.IsChecked).Sum(i => i.Kwota);
            RazemInfo = "Razem: " + checkedCount + " szt.";
            RazemKwota = sum.ToString("N2") + " PLN";
        }

        /// <summary>
        /// Created on the first get and then cached, so bindings always see the same command
        /// instance.
        /// </summary>
        private ICommand _ZaznaczWszystkoCommand;
        public ICommand ZaznaczWszystkoCommand {
            get {
                if (_ZaznaczWszystkoCommand == null)
                    _ZaznaczWszystkoCommand = new DelegateCommand(ZaznaczWszystko);
                return _ZaznaczWszystkoCommand;
            }
        }
        /// <summary>
        /// Each assignment raises IsChecked, so the summary is recalculated once per row.
        /// </summary>
        private void ZaznaczWszystko() {
            foreach (var item in Items) item.IsChecked = true;
        }

        private ICommand _OdznaczWszystkoCommand;
        public ICommand OdznaczWszystkoCommand {
            get {
                if (_OdznaczWszystkoCommand == null)
                    _OdznaczWszystkoCommand = new DelegateCommand(OdznaczWszystko);
                return _OdznaczWszystkoCommand;
            }
        }
        private void OdznaczWszystko() {
            foreach (var item in Items) item.IsChecked = false;
        }

        private ICommand _DrukujCommand;
        public ICommand DrukujCommand {
            get {
                if (_DrukujCommand == null)
                    _DrukujCommand = new DelegateCommand(Drukuj);
                return _DrukujCommand;
            }
        }
        /// <summary>
        /// Shows an informational message and returns when nothing is checked. Otherwise one
        /// preview is shown holding a page set for every checked row, in list order.
        /// </summary>
        private void Drukuj() {
            var toPrint = Items.Where(i => i.IsChecked).ToList();
            if (toPrint.Count == 0) {
                Desktop2.Helpers.Komunikaty.Informacja("Nie zaznaczono zadnych przelewow do wydruku.", "Druk seryjny");
                return;
            }

            // The first row's report becomes the container for the whole preview. Each later
            // report only contributes its already generated pages.
            var firstReport = CreateReportForItem(toPrint[0]);
            for (int i = 1; i < toPrint.Count; i++) {
                var r = CreateReportForItem(toPrint[i]);
                firstReport.Pages.AddRange(r.Pages);
            }

            PrintHelper.ShowPrintPreview(System.Windows.Application.Current.MainWindow, firstReport);
        }

        private ICommand _DrukujBezPodgladuCommand;
        public ICommand DrukujBezPodgladuCommand {
            get {
                if (_DrukujBezPodgladuCommand == null)
                    _DrukujBezPodgladuCommand = new DelegateCommand(DrukujBezPodgladu);
                return _DrukujBezPodgladuCommand;
            }
        }
        /// <summary>
        /// Prints every checked row as a separate job. An exception stops the loop, leaving the
        /// rows already sent printed, and shows a warning instead of the count message. On success
        /// the message reports the number of checked rows.
        /// </summary>
        private void DrukujBezPodgladu() {
            var toPrint = Items.Where(i => i.IsChecked).ToList();
            if (toPrint.Count == 0) {
                Desktop2.Helpers.Komunikaty.Informacja("Nie zaznaczono zadnych przelewow do wydruku.", "Druk seryjny");
                return;
            }

            try {
                foreach (var item in toPrint) {
                    var report = CreateReportForItem(item);
                    report.Print("");
                }
                Desktop2.Helpers.Komunikaty.Informacja("Wydrukowano " + toPrint.Count + " przelewow.", "Druk seryjny");
            } catch (System.Exception ex) {
                Desktop2.Helpers.Komunikaty.Ostrzezenie("Blad drukowania: " + ex.Message, "Druk seryjny");
            }
        }

        /// <summary>
        /// Copies the row into a report and formats Kwota as N2 text. CreateDocument generates the
        /// pages, which Drukuj merges and DrukujBezPodgladu prints.
        /// </summary>
        private PrzelewZwyklyReport CreateReportForItem(DrukSeryjnyItem item) {
            var report = new PrzelewZwyklyReport {
                NazwaOdbiorcy = item.NazwaOdbiorcy,
                AdresOdbiorcy = item.AdresOdbiorcy,
                BankOdbiorcy = item.BankOdbiorcy,
                SymbolRachunkuOdbiorcy = item.SymbolRachunkuOdbiorcy,
                NumerRachunkuOdbiorcy = item.NumerRachunkuOdbiorcy,
                Kwota = item.Kwota.ToString("N2"),
                NazwaZleceniodawcy = item.NazwaZleceniodawcy,
                AdresZleceniodawcy = item.AdresZleceniodawcy,
                BankZleceniodawcy = item.BankZleceniodawcy,
                SymbolRachunkuZleceniodawcy = item.SymbolRachunkuZleceniodawcy,
                NumerRachunkuZleceniodawcy = item.NumerRachunkuZleceniodawcy,
                Tytulem = item.Tytulem,
                DataPrzelewu = item.DataPrzelewu
            };
            report.CreateDocument();
            return report;
        }
    }
}
