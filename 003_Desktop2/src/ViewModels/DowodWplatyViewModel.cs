/*
 * Backs a payment receipt form with five editable VAT lines and running totals. Each row's Changed
 * callback refreshes the three totals. The form can be prefilled from a DokumentKasowy, and Drukuj
 * copies the header fields, the filled rows and the totals into DowodWplatyReport before showing a
 * print preview.
 */
using DevExpress.Mvvm;
using FakturaData;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Desktop2.ViewModels
{
    public class DowodWplatyViewModel : BindableBase
    {
        /// <summary>
        /// Defaults to today's date, number "1/" plus the current year, and five blank rows, each
        /// wired to OdswiezSumy.
        /// </summary>
        public DowodWplatyViewModel()
        {
            this.Data = System.DateTime.Now;
            this.NumerDW = "1/" + System.DateTime.Now.Year.ToString();
            this.Pozycje = new ObservableCollection<DowodWplatyPozycjaRow>();
            for (int i = 0; i < 5; i++)
            {
                var row = new DowodWplatyPozycjaRow();
                row.Changed = OdswiezSumy;
                this.Pozycje.Add(row);
            }
        }

        /// <summary>
        /// Runs the default constructor first, so a null document leaves the defaults in place. A
        /// blank document number keeps the default number.
        /// </summary>
        public DowodWplatyViewModel(DokumentKasowy dk) : this()
        {
            int stawkaVat = 23;
            if (dk == null) return;

            if (!string.IsNullOrWhiteSpace(dk.NumerDokumentu))
            {
                this.NumerDW = dk.NumerDokumentu;
            }
            this.Data = dk.DataWystawienia;
            this.NumerESVAT = dk.NrESVAT;
            this.Tekst = dk.Tytulem;

            if (dk.Kotrahent != null && !string.IsNullOrWhiteSpace(dk.Kotrahent.Name))
            {
                // The contractor name is appended after " - " only when a title exists; otherwise
                // the name alone is used.
                this.Tekst = (string.IsNullOrWhiteSpace(this.Tekst) ? "" : this.Tekst + " - ") + dk.Kotrahent.Name;
            }
            if (dk.Kasa != 0)
            {
                // The rate is set before the net amount so that the Netto setter's recalculation
                // already uses 23%.
                this.Pozycje[0].Stawka = stawkaVat;
                // Kasa is treated as a gross amount at 23% and reduced to net. Example: 123.00
                // gives 100.00; 100.00 gives 81.30, whose gross rounds back to 100.00.
                this.Pozycje[0].Netto = Math.Round(dk.Kasa / (1 + stawkaVat / 100.0m), 2);
            }




        }

        public string NumerDW { get { return GetProperty(() => NumerDW); } set { SetProperty(() => NumerDW, value); } }
        public DateTime Data { get { return GetProperty(() => Data); } set { SetProperty(() => Data, value); } }
        public string NumerPKPiR { get { return GetProperty(() => NumerPKPiR); } set { SetProperty(() => NumerPKPiR, value); } }
        public string NumerESVAT { get { return GetProperty(() => NumerESVAT); } set { SetProperty(() => NumerESVAT, value); } }
        public string Tekst { get { return GetProperty(() => Tekst); } set { SetProperty(() => Tekst, value); } }

        public ObservableCollection<DowodWplatyPozycjaRow> Pozycje { get; private set; }

        /// <summary>
        /// Sums all five rows, counting an empty row as 0.
        /// </summary>
        public decimal RazemNetto
        {
            get
            {
                return Pozycje.Sum(x => x.Netto ?? 0);
            }
        }

        public decimal RazemVat
        {
            get
            {
                return Pozycje.Sum(x => x.Vat);
            }
        }
        public decimal RazemBrutto
        {
            get
            {
                return Pozycje.Sum(x => x.Brutto);
            }
        }

        /// <summary>
        /// Called by each row's Changed callback whenever that row's rate or net amount changes.
        /// </summary>
        void OdswiezSumy()
        {
            RaisePropertyChanged(() => RazemNetto);
            RaisePropertyChanged(() => RazemVat);
            RaisePropertyChanged(() => RazemBrutto);
        }

        ICommand drukujCommand;
        public ICommand DrukujCommand
        {
            get
            {
                if (drukujCommand == null)
                {
                    drukujCommand = new DelegateCommand(Drukuj);
                }
                return drukujCommand;
            }
        }

        void Drukuj()
        {
            var report = new Reports.DowodWplatyReport();

            report.NumerDW = NumerDW;
            report.Data = Data.ToString("dd.MM.yyyy");
            report.NumerPKPiR = NumerPKPiR;
            report.NumerESVAT = NumerESVAT;
            report.Tekst = Tekst;
            // Only rows with a net amount are sent to the report. The rate is printed as "0.##",
            // so 23 shows as "23" and 8.5 as "8.5", and a missing rate prints as an empty string.
            report.Pozycje = Pozycje.Where(x => x.Netto.HasValue).Select(x => new Reports.DowodWplatyReportPozycja()
            {
                Stawka = x.Stawka.HasValue ? x.Stawka.Value.ToString("0.##") : "",
                Netto = x.Netto ?? 0,
                Vat = x.Vat,
                Brutto = x.Brutto
            }).ToList();

            // The totals include every row, but empty rows add 0, so they match the filtered
            // lines.
            report.RazemNetto = RazemNetto;
            report.RazemVat = RazemVat;
            report.RazemBrutto = RazemBrutto;

            report.CreateDocument();

           DevExpress.Xpf.Printing.PrintHelper.ShowPrintPreview(System.Windows.Application.Current.MainWindow, report);
        }
    }
}
