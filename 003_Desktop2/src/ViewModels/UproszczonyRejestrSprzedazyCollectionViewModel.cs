/*
 * Lists simplified sales register entries for a chosen year and month and works out running totals
 * from the start of each year. Setting OkresRok or OkresMiesiac rebuilds FilterExpression by
 * joining the non-zero filters with AndAlso. After every load, the list of available years is
 * recomputed and running totals are refilled into a dictionary keyed by entry id, which
 * GetNarastajaco reads. PrzygotujRaport queries the selected period again, refreshes the totals
 * and passes both to UproszczonyRejestrSprzedazyReport, which Drukuj shows in a print preview.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Reports;
using FakturaData;

namespace Desktop2.ViewModels
{
    /// <summary>Lista.</summary>
    public class UproszczonyRejestrSprzedazyCollectionViewModel : CollectionViewModel<UproszczonyRejestrSprzedazy, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>Metoda wytwórcza.</summary>
        /// <param name="unitOfWorkFactory">Źródło bazy dancyh.</param>
        /// <returns>Widok modelu.</returns>
        public static UproszczonyRejestrSprzedazyCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new UproszczonyRejestrSprzedazyCollectionViewModel(unitOfWorkFactory));
        }

        /// <summary>Konstruktor.</summary>
        /// <param name="unitOfWorkFactory">Źródło bazy dancyh.</param>
        protected UproszczonyRejestrSprzedazyCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.UproszczoneRejestrySprzedazy)
        {
            // The backing properties are set instead of OkresRok and OkresMiesiac, so the filter
            // is built once at the end and not after each assignment.
            OkresMiesiace = Miesiac.GetMiesiace();
            _OkresRok = DateTime.Now.Year;
            _OkresMiesiac = DateTime.Now.Month;

            UstawLata();

            setFilterExpression();
        }

        /// <summary>Dostępne lata.</summary>
        public List<int> OkresLata { get; set; }

        /// <summary>Dostępne miesiące.</summary>
        public List<Miesiac> OkresMiesiace { get; set; }

        /// <summary>Wybrany rok.</summary>
        public int _OkresRok { get; set; }

        /// <summary>Wybrany rok.</summary>
        public int OkresRok
        {
            get => _OkresRok;
            set
            {
                // Zero means no year filter; any other value is compared with DataSprzedazy.Year
                // when the filter is rebuilt.
                _OkresRok = value;
                setFilterExpression();
            }
        }

        /// <summary>Wybrany miesiąc.</summary>
        public int _OkresMiesiac { get; set; }

        /// <summary>Wybrany miesiąc.</summary>
        public int OkresMiesiac
        {
            get => _OkresMiesiac;
            set
            {
                _OkresMiesiac = value;
                setFilterExpression();
            }
        }

        /// <summary>Ustawienie wyrażeń filtrów.</summary>
        private void setFilterExpression()
        {
            var listaFiltrow = new List<System.Linq.Expressions.Expression<Func<UproszczonyRejestrSprzedazy, bool>>>();

            // Filtr roku

            if (OkresRok != 0)
            {
                // The lambda captures this, so OkresRok is read when the expression is evaluated,
                // not when it is built.
                listaFiltrow.Add(x => x.DataSprzedazy.Year == OkresRok);
            }

            // Filtr miesiąca

            if (OkresMiesiac != 0)
            {
                listaFiltrow.Add(x => x.DataSprzedazy.Month == OkresMiesiac);
            }

            // Łączenie filtrów

            if (listaFiltrow.Count == 0)
            {
                // With both values at zero, FilterExpression is cleared.
                FilterExpression = null;
                return;
            }

            var complexPredicate = listaFiltrow[0];

            for (int i = 1; i < listaFiltrow.Count; i++)
            {
                // Each filter has its own parameter, so SwapVisitor is given the accumulated
                // parameter and the next one and visits the accumulated body before AndAlso joins
                // it with the next body under the next filter's parameters; with a year and a
                // month selected, the result is one lambda testing both.
                complexPredicate = System.Linq.Expressions.Expression.Lambda<Func<UproszczonyRejestrSprzedazy, bool>>(
                    System.Linq.Expressions.Expression.AndAlso(
                        new SwapVisitor(complexPredicate.Parameters[0], listaFiltrow[i].Parameters[0]).Visit(complexPredicate.Body),
                        listaFiltrow[i].Body
                    ),
                    listaFiltrow[i].Parameters
                );
            }

            FilterExpression = complexPredicate;
        }

        /// <inheritdoc/>
        protected override void OnEntitiesLoaded(IFakturaDBContextUnitOfWork unitOfWork, IEnumerable<UproszczonyRejestrSprzedazy> entities)
        {
            // Years and running totals are refreshed after every load, so new or edited entries
            // show up in both.
            base.OnEntitiesLoaded(unitOfWork, entities);
            UstawLata();
            PrzeliczNarastajaco();
        }

        /// <summary>Wyznaczenie dostępnych lat.</summary>
        private void UstawLata()
        {
            // The current year is always offered, even with no entries; years of 0 or less are
            // skipped.
            var lata = new HashSet<int> { DateTime.Now.Year };

            // A new unit of work reads every entry, not just the filtered ones, so the year list
            // covers all the data.
            foreach (var rok in CreateUnitOfWork().UproszczoneRejestrySprzedazy.Select(x => x.DataSprzedazy.Year).Distinct().ToList())
            {
                if (rok > 0)
                {
                    lata.Add(rok);
                }
            }

            OkresLata = lata.OrderByDescending(x => x).ToList();

            // If the selected year is missing, it falls back to the newest, which is first after
            // the descending sort; the backing property is set, so the filter is not rebuilt here.
            if (!OkresLata.Contains(_OkresRok))
            {
                _OkresRok = OkresLata.First();
            }

            // Raises change notification for the view model's properties, so the view rereads
            // OkresLata and the year.
            this.RaisePropertiesChanged();
        }

        private void PrzeliczNarastajaco()
        {
            _narastajacoPerId = new Dictionary<int, decimal>();

            // A year of 0 falls back to the current year.
            var rok = _OkresRok != 0 ? _OkresRok : DateTime.Now.Year;

            // Totals run over the whole year, whatever the month filter. Sorting by date, then id
            // gives same-day entries a fixed order: amounts 100, 50 and 25 give totals 100, 150
            // and 175.
            var rejestr = CreateUnitOfWork().UproszczoneRejestrySprzedazy
                .Where(x => x.DataSprzedazy.Year == rok)
                .OrderBy(x => x.DataSprzedazy)
                .ThenBy(x => x.UproszczonyRejestrSprzedazyId)
                .ToList();

            decimal kwotaNarastajaco = 0;

            foreach (var p in rejestr)
            {
                kwotaNarastajaco += p.Kwota;
                _narastajacoPerId[p.UproszczonyRejestrSprzedazyId] = kwotaNarastajaco;
            }
        }

        private Dictionary<int, decimal> _narastajacoPerId = new();

        /// <summary>Narastajaco.</summary>
        public decimal GetNarastajaco(int id)
        {
            // Ids outside the computed year, or asked for before any load, return 0.
            return _narastajacoPerId.TryGetValue(id, out var val) ? val : 0;
        }

        /// <summary>Drukowanie</summary>
        public virtual void Drukuj()
        {
            PrintHelper.ShowPrintPreview(System.Windows.Application.Current.MainWindow, PrzygotujRaport());
        }

        /// <summary>Wydruk rejestru wybranego okresu z kwotami narastająco od początku roku.</summary>
        internal UproszczonyRejestrSprzedazyReport PrzygotujRaport()
        {
            var rok = _OkresRok != 0 ? _OkresRok : DateTime.Now.Year;
            var miesiac = _OkresMiesiac;

            // A month of 0 lists the whole year; otherwise only that month is listed, while the
            // totals still count from January.
            var rejestr = CreateUnitOfWork().UproszczoneRejestrySprzedazy
                .Where(x => x.DataSprzedazy.Year == rok && (miesiac == 0 || x.DataSprzedazy.Month == miesiac))
                .OrderBy(x => x.DataSprzedazy)
                .ThenBy(x => x.UproszczonyRejestrSprzedazyId)
                .ToList();

            // Totals are recomputed here so the report matches current data even without a reload
            // since the last edit.
            PrzeliczNarastajaco();

            // The month name is found by Wartosc; for month 0, or when no match is found, it is
            // empty.
            var nazwaMiesiaca = OkresMiesiace?.FirstOrDefault(m => m.Wartosc == miesiac)?.Nazwa ?? string.Empty;

            return new UproszczonyRejestrSprzedazyReport(rejestr, _narastajacoPerId, rok, nazwaMiesiaca);
        }
    }
}
