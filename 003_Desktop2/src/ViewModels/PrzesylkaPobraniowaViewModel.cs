/*
 * Prints cash-on-delivery parcel labels for the contractors the user selected, one label per
 * contractor. The view model loads contractors through its base collection class and keeps the
 * printing options the view binds to. On construction it restores the chosen bank account,
 * contract number and signature from application settings. Drukuj builds a report whose controls
 * are added in its BeforePrint handler and filled from the option properties and contractor
 * fields. It then writes the three remembered options back to settings and shows the print
 * preview.
 */
namespace Desktop2.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.Linq;
    using DevExpress.Mvvm;
    using DevExpress.Mvvm.POCO;
    using DevExpress.XtraReports.UI;
    using DevExpress.Xpf.Printing;
    using FakturaData;
    using Desktop2.Common.ViewModel;
    using Desktop2.FakturaDBContextDataModel;
    using Desktop2.Reports;

    /// <summary>
    /// Przygotowuje i drukuje etykiety przesyłki pobraniowej — jedna etykieta na każdego
    /// wybranego kontrahenta, z jego nazwą i adresem oraz danymi pobrania.
    /// </summary>
    public class PrzesylkaPobraniowaViewModel : CollectionViewModel<Kotrahent, int, IFakturaDBContextUnitOfWork>
    {
        public static PrzesylkaPobraniowaViewModel Create(Common.DataModel.IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new PrzesylkaPobraniowaViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// Falls back to the shared unit-of-work factory when none is passed; the base class reads
        /// contractors from the Kotrahenci set.
        /// </summary>
        protected PrzesylkaPobraniowaViewModel(Common.DataModel.IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null) : base(
            unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Kotrahenci)
        {
            this.SelectedEntities = new ObservableCollection<Kotrahent>();
            var ustawienia = Properties.Settings.Default;
            // A stored 0 or empty string is treated as not set and leaves the property at its
            // default of 0 or null.
            if (ustawienia.AdrPrzesylkaKontoID != 0) this.KontoBankoweId = ustawienia.AdrPrzesylkaKontoID;
            if (ustawienia.AdrPrzesylkaUmowa != 0) this.UmowaNr = ustawienia.AdrPrzesylkaUmowa;
            if (!string.IsNullOrEmpty(ustawienia.AdrPrzesylkaPodpis)) this.Podpis = ustawienia.AdrPrzesylkaPodpis;
        }

        public ObservableCollection<Kotrahent> SelectedEntities { get; set; }

        /// <summary>Konta bankowe podatnika — do wyboru konta, na które klient wpłaca pobranie.</summary>
        public ObservableCollection<KontoBankowe> KontaBankowe
        {
            // Each read opens a new unit of work and copies its accounts into a new collection, so
            // bindings and Drukuj each get a separate snapshot.
            get { return new ObservableCollection<KontoBankowe>(this.CreateUnitOfWork().KontaBankowe); }
        }

        public int KontoBankoweId { get; set; }
        public bool PrzekazacNaRachunek { get; set; }
        public bool Priorytetowa { get; set; }
        public bool PotwierdzenieOdbioru { get; set; }
        public bool SprawdzenieZawartosci { get; set; }
        public decimal KwotaPobrania { get; set; }
        public decimal Wartosc { get; set; }

        /// <summary>Numerowanie etykiet — numer nadania zwiększa się o 1 z każdą kolejną
        /// etykietą. NumerujOd = 0 wyłącza numerowanie; NumerujDo = 0 oznacza brak górnej granicy.</summary>
        public int NumerujOd { get; set; }
        public int NumerujDo { get; set; }

        /// <summary>Numer umowy widoczny na etykiecie; 0 = nie drukuj.</summary>
        public int UmowaNr { get; set; }
        /// <summary>
        /// Defaults to today's date and appears only on the contract line, so it has no effect
        /// while UmowaNr is 0.
        /// </summary>
        public DateTime Dzien { get; set; } = DateTime.Today;
        public string? Podpis { get; set; }

        /// <summary>
        /// Drukuje etykiety dla wszystkich wybranych kontrahentów (po jednej na rekord),
        /// zapisuje wybrane konto, numer umowy i podpis w ustawieniach i otwiera podgląd wydruku.
        /// </summary>
        public void Drukuj()
        {
            var report = new PrzesylkaPobraniowaReport();
            var numerKonta = "";
            // If no account matches the chosen id, the account text stays empty, but the account
            // line is still printed.
            var konto = KontaBankowe.FirstOrDefault(x => x.KontoBankoweId == KontoBankoweId);
            if (konto != null) numerKonta = KontoBankoweFormat.Opisz(konto);
            // The data source is a copy of the selection; a null or empty selection gives an empty
            // list rather than null.
            var kontrahenci = SelectedEntities != null && SelectedEntities.Count > 0 ? SelectedEntities.ToList() : new List<Kotrahent>();
            report.DataSource = kontrahenci;
            // With no contractors, one detail band is still printed, so the preview shows a single
            // label with the option texts; with data, the band repeats once per contractor.
            report.ReportPrintOptions.DetailCountOnEmptyDataSource = kontrahenci.Count > 0 ? 0 : 1;
            ((XRControl)report).BeforePrint += delegate (object? s, System.ComponentModel.CancelEventArgs e)
            {
                var detail = ((XtraReportBase)report).Bands.OfType<DetailBand>().FirstOrDefault();
                if (detail == null) return;
                var panel = detail.Controls.OfType<XRPanel>().FirstOrDefault();
                if (panel == null) return;
                // Controls are added only when the panel is empty, so a later BeforePrint on the
                // same report does not stack a second set of labels. The option texts are read
                // from the view model at that moment.
                if (panel.Controls.Count == 0)
                {
                    var etykieta1 = NowaEtykieta(5, 5, 345, 34, new Font("Arial", 8, FontStyle.Bold));
                    etykieta1.Text = "PRZESYŁKA POBRANIOWA";
                    panel.Controls.Add(etykieta1);
                    var etykieta2 = NowaEtykieta(5, 40, 345, 20, new Font("Arial", 9, FontStyle.Bold));
                    // These four labels are bound by member name to the current contractor, so
                    // they change per record while the others hold fixed text.
                    etykieta2.DataBindings.Add(new XRBinding("Text", null, "Name"));
                    panel.Controls.Add(etykieta2);
                    var etykieta3 = NowaEtykieta(5, 60, 345, 18, new Font("Arial", 9));
                    etykieta3.DataBindings.Add(new XRBinding("Text", null, "Adress"));
                    panel.Controls.Add(etykieta3);
                    var etykieta4 = NowaEtykieta(5, 78, 70, 18, new Font("Arial", 9));
                    etykieta4.DataBindings.Add(new XRBinding("Text", null, "Code"));
                    panel.Controls.Add(etykieta4);
                    var etykieta5 = NowaEtykieta(75, 78, 275, 18, new Font("Arial", 9));
                    etykieta5.DataBindings.Add(new XRBinding("Text", null, "City"));
                    panel.Controls.Add(etykieta5);
                    var etykieta6 = NowaEtykieta(5, 100, 345, 18, new Font("Arial", 9, FontStyle.Bold));
                    etykieta6.Text = "Kwota pobrania: " + KwotaPobrania.ToString("c2") + "   Wartość: " + Wartosc.ToString("c2");
                    panel.Controls.Add(etykieta6);
                    var etykieta7 = NowaEtykieta(5, 118, 345, 18, new Font("Arial", 8));
                    etykieta7.Text = (PrzekazacNaRachunek ? "Na rachunek: " : "Konto: ") + numerKonta;
                    panel.Controls.Add(etykieta7);
                    var etykietaOpcje = NowaEtykieta(5, 136, 345, 16, new Font("Arial", 7));
                    // Each selected option adds a bracketed tag. The contract part appears only
                    // when UmowaNr is above 0, for example "Umowa nr 15 z dnia" followed by
                    // Dzien's short date. With nothing selected, the line is empty.
                    etykietaOpcje.Text = (Priorytetowa ? "[priorytetowa] " : "")
                        + (PotwierdzenieOdbioru ? "[potw. odbioru] " : "")
                        + (SprawdzenieZawartosci ? "[sprawdzenie zawartości] " : "")
                        + (UmowaNr > 0 ? "Umowa nr " + UmowaNr.ToString() + " z dnia " + Dzien.ToShortDateString() : "");
                    panel.Controls.Add(etykietaOpcje);
                    if (!string.IsNullOrEmpty(Podpis))
                    {
                        var etykietaPodpis = NowaEtykieta(5, 152, 345, 14, new Font("Arial", 7));
                        etykietaPodpis.Text = "Podpis: " + Podpis;
                        panel.Controls.Add(etykietaPodpis);
                    }
                    if (NumerujOd > 0)
                    {
                        var lblNumer = NowaEtykieta(200, 5, 150, 16, new Font("Arial", 8, FontStyle.Bold));
                        panel.Controls.Add(lblNumer);
                        // The counter lives in this closure. The detail band's handler shows it
                        // before each record, then adds one until it reaches NumerujDo. With
                        // NumerujOd 10 and NumerujDo 12, four labels read 10, 11, 12, 12, while
                        // NumerujDo 0 numbers without limit.
                        var biezacyNumer = NumerujOd;
                        ((XRControl)detail).BeforePrint += delegate (object? s2, System.ComponentModel.CancelEventArgs e2)
                        {
                            lblNumer.Text = "Nr nadania: " + biezacyNumer.ToString();
                            if (NumerujDo <= 0 || biezacyNumer < NumerujDo) biezacyNumer += 1;
                        };
                    }
                }
            };
            // Settings are saved before the preview opens, including zero values. A null signature
            // is stored as an empty string, which the constructor then reads as unset.
            var ustawienia = Properties.Settings.Default;
            ustawienia.AdrPrzesylkaKontoID = KontoBankoweId;
            ustawienia.AdrPrzesylkaUmowa = UmowaNr;
            ustawienia.AdrPrzesylkaPodpis = Podpis ?? "";
            ustawienia.Save();
            PrintHelper.ShowPrintPreview(System.Windows.Application.Current.MainWindow, report);
        }

        /// <summary>Etykieta raportu o stałym rozmiarze (bez rozciągania).</summary>
        private static XRLabel NowaEtykieta(float x, float y, float szerokosc, float wysokosc, Font font)
        {
            // CanGrow is false, so text longer than the box does not enlarge the label, and the
            // panel's fixed vertical layout keeps its positions.
            return new XRLabel { LocationFloat = new DevExpress.Utils.PointFloat(x, y), SizeF = new System.Drawing.SizeF(szerokosc, wysokosc), Font = font, CanGrow = false };
        }
    }
}
