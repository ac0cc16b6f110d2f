/*
 * Builds a twelve-month table of distance, trip costs and expenses for one chosen year, over all
 * loaded vehicles or one picked vehicle. The collection base loads Samochod entities, and
 * OnEntitiesLoaded then refreshes the vehicle picker and the year list. Choosing a year or a
 * vehicle runs PrzeliczTabele, which clears KilometryC and refills it with one Kilometry row per
 * month. FilterSamochod (null means all vehicles) and WybranyRok are the state that every
 * recomputation reads. Edit and Delete act on the filtered vehicle, not on the row passed in.
 */
using System.Collections.ObjectModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using static FakturaData.Enums;
using System.Linq;
using System;
using FakturaData;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using System.Globalization;
using System.ComponentModel;

namespace Desktop2.ViewModels
{
    /// <summary>
    /// Pairs the text shown in the year list with the numeric year; Liczba is what dates are
    /// compared against, and Name only goes into the month labels.
    /// </summary>
    public class Rok
    {
        public Rok(string name, int liczba)
        {
            Name = name;
            Liczba = liczba;
        }
        public string Name { get; set; }
        public int Liczba { get; set; }
    }
    public class KiloCollectionViewModel
       : CollectionViewModel<Samochod, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Holds one row per month after a recomputation; PrzeliczTabele clears and refills the
        /// same instance, so bindings to it stay attached.
        /// </summary>
        public ObservableCollection<Kilometry> KilometryC { get; set; }
        private List<Rok> _Lata;
        private Rok _WybranyRok;
        public List<Rok> Lata
        {
            get => _Lata;
            set { _Lata = value; }
        }
        /// <summary>
        /// The table is recomputed before the change is raised, so listeners already see rows for
        /// the new year.
        /// </summary>
        public Rok WybranyRok
        {
            get => _WybranyRok;
            set { _WybranyRok = value; PrzeliczTabele(); RaisePropertyChanged(nameof(WybranyRok)); }
        }

        private Samochod _FilterSamochod;
        /// <summary>
        /// Null means all vehicles; the setter recomputes the table but raises no change itself,
        /// and WybranySamochodFilter raises it for the combo.
        /// </summary>
        public Samochod FilterSamochod
        {
            get => _FilterSamochod;
            set { _FilterSamochod = value; PrzeliczTabele(); }
        }

        // Lista do combo „Pojazd” — z wariantem „Wszystkie” na górze
        private List<Samochod> _SamochodyDoWyboru;
        public List<Samochod> SamochodyDoWyboru
        {
            get => _SamochodyDoWyboru;
            set { _SamochodyDoWyboru = value; RaisePropertyChanged(nameof(SamochodyDoWyboru)); }
        }

        // Sentinel „Wszystkie pojazdy” — SamochodId = 0
        public static readonly Samochod WszystkieSentinel = new Samochod
        {
            SamochodId = 0,
            Name = "Wszystkie pojazdy"
        };

        // Two-way bind z combo Pojazd albo: null ↔ sentinel (lub null = wszystkie)
        public Samochod WybranySamochodFilter
        {
            // With no filter the getter returns the sentinel, so the combo shows the "all" entry
            // rather than a blank.
            get => _FilterSamochod ?? WszystkieSentinel;
            set
            {
                // Any vehicle whose id is 0 clears the filter, so the sentinel is recognised by id
                // and not by reference.
                FilterSamochod = (value == null || value.SamochodId == 0) ? null : value;
                RaisePropertyChanged(nameof(WybranySamochodFilter));
            }
        }

        /// <summary>
        /// The sentinel always comes first, followed by the loaded vehicles in Entities order.
        /// </summary>
        private void OdswiezSamochodyDoWyboru()
        {
            var lista = new List<Samochod> { WszystkieSentinel };
            if (Entities != null)
                lista.AddRange(Entities);
            SamochodyDoWyboru = lista;
            // wymuś ustawienie combo na sentinel, gdy wcześniej było null
            RaisePropertyChanged(nameof(WybranySamochodFilter));
        }

        /// <summary>
        /// The passed row is ignored and the filtered vehicle is edited; when all vehicles are
        /// shown, only a message appears.
        /// </summary>
        public override void Edit(Samochod projectionEntity)
        {
            if (FilterSamochod == null)
            {
                MessageBoxService.ShowMessage(
                    Desktop2.Properties.Resources.KiloCollection_WybierzPojazd,
                    Desktop2.Properties.Resources.Kilometrowka,
                    MessageButton.OK,
                    MessageIcon.Information);
                return;
            }
            base.Edit(FilterSamochod);
        }

        /// <summary>
        /// Like Edit: deletes the filtered vehicle, and only shows a message when no single vehicle
        /// is chosen.
        /// </summary>
        public override void Delete(Samochod projectionEntity)
        {
            if (FilterSamochod == null)
            {
                MessageBoxService.ShowMessage(
                    Desktop2.Properties.Resources.KiloCollection_WybierzPojazd,
                    Desktop2.Properties.Resources.Kilometrowka,
                    MessageButton.OK,
                    MessageIcon.Information);
                return;
            }
            base.Delete(FilterSamochod);
        }

        /// <summary>
        /// The constructor is protected, so instances come from here as DevExpress POCO proxies,
        /// which the private RaisePropertyChanged depends on.
        /// </summary>
        public static KiloCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(
                () => new KiloCollectionViewModel(unitOfWorkFactory)
            );
        }
        /// <summary>
        /// The base works on the Samochody set; a null factory falls back to the default from
        /// UnitOfWorkSource.
        /// </summary>
        protected KiloCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null)
            : base(unitOfWorkFactory
                  ?? UnitOfWorkSource.GetUnitOfWorkFactory(),
                  x => x.Samochody)
        {
            KilometryC = new ObservableCollection<Kilometry>();

        }

        void PrzeliczTabele()
        {
            // With no year chosen the existing rows are left untouched.
            if (WybranyRok == null)
                return;

            KilometryC ??= new ObservableCollection<Kilometry>();
            KilometryC.Clear();
            CultureInfo cultureInfo = new CultureInfo("pl-PL");

            // The filter vehicle is matched by id among the loaded entities, so a vehicle missing
            // from Entities yields an empty table.
            var allCars = Entities?.ToList() ?? new List<Samochod>();
            var cars = FilterSamochod != null
                ? allCars.Where(x => x.SamochodId == FilterSamochod.SamochodId).ToList()
                : allCars.ToList();

            // With no vehicles the table stays empty, but the change is still raised so the grid
            // clears.
            if (cars.Count == 0)
            {
                RaisePropertyChanged(nameof(KilometryC));
                return;
            }

            // Running totals start at zero on every call, so each year's cumulative columns begin
            // in January.
            int ostatniStanKM = 0;
            decimal ostatniStanKosztow = 0;
            decimal ostatniStanWydatkow = 0;
            decimal sumaKsiegowania = 0;
            // Example: January with 120 km and February with 80 km give KM 120 and 80, and NKM 120
            // and 200.
            for (int month = 1; month <= 12; month++)
            {
                var km = new Kilometry();

                km.Miesiac = cultureInfo.DateTimeFormat.GetMonthName(month) + " " + _WybranyRok.Name;

                int przejechaneKM = 0;
                decimal koszty = 0;
                decimal wydatki = 0;

                foreach (var car in cars)
                {
                    // Trips and expenses with no date are skipped; both year and month must match,
                    // and the sums add up across all selected vehicles.
                    var przejazdy = car.Przejazdy.Where(y => y.Data.HasValue && (y.Data.Value.Year == WybranyRok.Liczba && y.Data.Value.Month == month)).ToList();
                    int przejechaneKmCar = przejazdy.Sum(x => x.Dystans);
                    decimal kosztyCar = przejazdy.Sum(x => x.Koszt);
                    koszty += kosztyCar;
                    przejechaneKM += przejechaneKmCar;

                    var wydatki_tmp = car.Wydatki.Where(y => y.DataWydatku.HasValue && (y.DataWydatku.Value.Year == WybranyRok.Liczba && y.DataWydatku.Value.Month == month)).ToList();
                    var wydatkiCar = wydatki_tmp.Sum(x => x.KwotaWydatku);
                    wydatki += wydatkiCar;
                }

                km.KM = przejechaneKM;
                ostatniStanKM += przejechaneKM;
                km.NKM = ostatniStanKM;

                km.Koszty = koszty;
                ostatniStanKosztow += koszty;
                km.NKoszty = ostatniStanKosztow;

                km.Wydatki = wydatki;
                ostatniStanWydatkow += wydatki;
                km.NWydatki = ostatniStanWydatkow;

                // The lower of the cumulative costs and expenses may be booked; each month books
                // what it adds to the booked total. Example: January costs 100 and expenses 150
                // give cumulative 100 ≤ 150, so 100 is booked. February costs 100 and expenses 0
                // give 200 > 150, so 150 − 100 = 50 is booked and the booked total reaches 150.
                if (ostatniStanKosztow > ostatniStanWydatkow)
                {
                    km.Ksiegowanie = ostatniStanWydatkow - sumaKsiegowania;
                }
                else
                {
                    km.Ksiegowanie = ostatniStanKosztow - sumaKsiegowania;
                }

                // After this step the booked total always equals the lower of the cumulative costs
                // and expenses.
                sumaKsiegowania += km.Ksiegowanie;
                KilometryC.Add(km);
            }
            RaisePropertyChanged(nameof(KilometryC));
        }

        /// <summary>
        /// Raises through the POCO proxy interface so that the generated notification fires; this
        /// relies on the instance having been built by Create.
        /// </summary>
        void RaisePropertyChanged(string propName)
        {
            ((IPOCOViewModel)this).RaisePropertyChanged(propName);

        }

        // Wywoływane po inicjalizacji VM w runtime’ie (nie w designerze)
        protected override void OnInitializeInRuntime()
        {
            // The year list is refreshed here, after loading state changes and after entities
            // load, and each refresh also recomputes the table.
            base.OnInitializeInRuntime();
            OdswiezLata();     // lista lat do ComboBox
        }

        // Po zmianie flagi IsLoading — lista może już być zasilona/załadowana
        protected override void OnIsLoadingChanged()
        {
            base.OnIsLoadingChanged();
            OdswiezLata();     // przeliczamy listę lat
        }

        // Po załadowaniu encji (gdy Entities ustawione)
        protected override void OnEntitiesLoaded(IFakturaDBContextUnitOfWork unitOfWork, IEnumerable<Samochod> entities)
        {
            base.OnEntitiesLoaded(unitOfWork, entities);
            OdswiezSamochodyDoWyboru();
            OdswiezLata();
        }

        // Zbiera lata z przejazdów i wydatków wszystkich pojazdów oraz rok bieżący
        private void OdswiezLata()
        {
            // The current year is always added, so the list is never empty, even with no trips or
            // expenses.
            var lata = new HashSet<int> { DateTime.Now.Year };

            if (Entities != null)
            {
                foreach (var samochod in Entities)
                {
                    foreach (var year in samochod.Przejazdy.Where(x => x.Data.HasValue).Select(x => x.Data.Value.Year))
                        lata.Add(year);
                    foreach (var year in samochod.Wydatki.Where(x => x.DataWydatku.HasValue).Select(x => x.DataWydatku.Value.Year))
                        lata.Add(year);
                }
            }

            // Years are sorted newest first, so the default pick is the latest year.
            Lata = lata.OrderByDescending(x => x)
                       .Select(x => new Rok(x.ToString(), x))
                       .ToList();
            RaisePropertyChanged(nameof(Lata));

            if (Lata.Count == 0)
                return;

            // Jeśli dotychczasowy wybór nie występuje w nowej liście, ustaw pierwszy (najnowszy)
            if (WybranyRok == null || !Lata.Any(x => x.Liczba == WybranyRok.Liczba))
                WybranyRok = Lata.First();
            else
                // Wymuś przeliczenie nawet, gdy wybór się „nie zmienił” (setter nie odpali ponownie)
                PrzeliczTabele();
        }
    }
    /// <summary>
    /// One row of the monthly table; the N-prefixed values are cumulative since January. The
    /// properties raise no change, so the table is updated by rebuilding its rows.
    /// </summary>
    public class Kilometry : INotifyPropertyChanged
    {
        public string Miesiac { get; set; }

        public int KM { get; set; }
        public int NKM { get; set; }
        public decimal Koszty { get; set; }
        public decimal NKoszty { get; set; }
        public decimal Wydatki { get; set; }
        public decimal NWydatki { get; set; }
        public decimal Ksiegowanie { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        void RaisePropertyChanged(string propName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
    }
}
