/*
 * Builds statistics rankings and totals and switches the chart type for the statistics screen,
 * together with the small option and row classes its pickers and tables bind to. WypelnijRanking
 * sorts a query of DataRaport rows, keeps the top RankingLimit rows, can attach summed stock
 * levels, and appends the rows to Dane. SumDokumenty totals documents as gross or net, optionally
 * converted to PLN. UpdateChartStyle maps SelectedStylWykresu onto the visibility fields and
 * notifies the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;
using Desktop2.Helpers;

namespace Desktop2.ViewModels {
    public class DaneDlaKlientow
    {
        public string KotrahentName { get; set; }
        public decimal WartoscBrutto { get; set; }
    }

    public class RodzajRaportu
    {
        public int RodzajRaportuID { get; set; }
        public string Name { get; set; }

    }

    public class TrybKlientow
    {
        public int TrybID { get; set; }
        public string Name { get; set; }
    }

    public class Podzial  
    {
        public int PodzialID { get; set; }
        public string Name { get; set; }
    }

    public class RodzajTowaruWybor
    {
        public int RodzajID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Only Zaznaczony raises change notification through SetProperty, so checkbox bindings see
    /// ticks made in code, while the id and name stay plain properties.
    /// </summary>
    public class TypDokWybor : BindableBase
    {
        public int TypDokumentuID { get; set; }
        public string Name { get; set; }
        private bool zaznaczony;
        public bool Zaznaczony
        {
            get => zaznaczony;
            set => SetProperty(ref zaznaczony, value, nameof(Zaznaczony));
        }
    }

    public class DataRaport 
    {
        public int DataRaportID { get; set; }
        public string Name { get; set; }
        public decimal Wartosc { get; set; }
        public int TowarID { get; set; }
        /// <summary>
        /// Nullable, and filled only when WypelnijRanking is asked for stock levels; other rankings
        /// leave it null.
        /// </summary>
        public decimal? Stan { get; set; }
    }

	public class WartoscStatystyki
	{
		public int WartoscID { get; set; }
		public string Name { get; set; }
	}

	public class StylWykresuStatystyki
	{
		public int StylWykresuID { get; set; }
		public string Name { get; set; }
	}

	// Kierunek rankingu (najczęściej / najrzadziej kupowane).
	public class KierunekRankingu
	{
		public int KierunekID { get; set; }
		public string Name { get; set; }
	}

    public class StatystykiPreset
    {
        public int? Podzial { get; set; }
        public int? Kierunek { get; set; }
        public int? RodzajRaportu { get; set; }
        public int? RodzajTowaru { get; set; }
        public List<TypyDokumentowEnum> Typy { get; set; }
    }

	public partial class StatystykiViewModel : ViewModelBase {

        private void WypelnijRanking(IQueryable<DataRaport> q, FakturaDBContext dbCTX = null, bool zeStanami = false) {
            // A value of 2 sorts ascending, so the smallest values come first; any other value,
            // including 0, sorts descending.
            var wybrane = SelectedKierunekRankingu == 2
                ? q.OrderBy(x => x.Wartosc)
                : q.OrderByDescending(x => x.Wartosc);
            // Math.Max keeps at least one row, so a RankingLimit of 0 or -5 still takes 1 row.
            var lista = wybrane.Take(Math.Max(1, RankingLimit)).ToList();

            if (zeStanami && dbCTX != null) {
                PokazKolumneStan = true;
                // Rows with TowarID of 0 or less are left out of the stock query.
                var ids = lista.Where(x => x.TowarID > 0).Select(x => x.TowarID).ToList();
                // Sums Ilosc per product across all its stock rows in one grouped query, e.g. two
                // rows of 3 and 4 for one product give 7.
                var staniDict = dbCTX.StanyMagazynowe
                    .Where(s => ids.Contains(s.TowarID))
                    .GroupBy(s => s.TowarID)
                    .Select(g => new { TowarID = g.Key, Suma = g.Sum(x => x.Ilosc) })
                    .ToDictionary(x => x.TowarID, x => x.Suma);
                foreach (var d in lista) {
                    // A product with no stock rows gets 0 instead of null, and so does any row
                    // whose TowarID was left out above.
                    d.Stan = staniDict.ContainsKey(d.TowarID) ? staniDict[d.TowarID] : 0m;
                }
            }

            // Rows are appended, and Dane is not cleared here.
            foreach (var d in lista) Dane.Add(d);
        }

        // Suma wartości dla filtra "wartość raportu" (brutto / netto), z opcjonalnym
        // przeliczeniem na PLN.
        private decimal SumDokumenty(IEnumerable<Dokument> dokumenty) {
            // With value 2 the amount is the sum of position net values; a document with no
            // positions or a null collection falls back to its gross value. Any other value uses
            // the gross value.
            Func<Dokument, decimal> kwota = SelectedWartoscRaportu == 2
                ? d => (d.PozycjeDokumentu != null && d.PozycjeDokumentu.Count > 0)
                    ? d.PozycjeDokumentu.Sum(p => p.WartoscNetto)
                    : d.WartoscBrutto
                : d => d.WartoscBrutto;
            // Conversion is applied per document before summing, so each document goes through
            // NaPln with its own amount.
            return PrzeliczacNaPln ? dokumenty.Sum(d => NaPln(d, kwota(d))) : dokumenty.Sum(kwota);
        }

        private void UpdateChartStyle() {
            // Style 4 shows the pie chart and hides the XY chart, and the bar, line and area flags
            // all end up false. Styles 1, 2 and 3 show the XY chart with only the matching series.
            bool isPie = SelectedStylWykresu == 4;
            this.isPieChartVisible = isPie ? Visibility.Visible : Visibility.Collapsed;
            this.isXYChartVisible = isPie ? Visibility.Collapsed : Visibility.Visible;
            this.isBarSeriesVisible = SelectedStylWykresu == 1;
            this.isLineSeriesVisible = SelectedStylWykresu == 2;
            this.isAreaSeriesVisible = SelectedStylWykresu == 3;
            // The backing fields are written directly, so each change is raised by name here.
            // KulturaKwot and NaglowekZestawienia are also refreshed, so bindings that depend on
            // the chart style update too.
            RaisePropertyChanged(nameof(isBarSeriesVisible));
            RaisePropertyChanged(nameof(isLineSeriesVisible));
            RaisePropertyChanged(nameof(isAreaSeriesVisible));
            RaisePropertyChanged(nameof(isPieChartVisible));
            RaisePropertyChanged(nameof(isXYChartVisible));
            RaisePropertyChanged(nameof(KulturaKwot));
            RaisePropertyChanged(nameof(NaglowekZestawienia));
        }
    }
}
