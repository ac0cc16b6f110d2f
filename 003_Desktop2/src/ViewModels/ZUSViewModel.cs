/*
 * Shows a contribution summary for one selected year. The constructor fills Years from the stored
 * contribution options and selects one. Each change of Year runs OdswiezPodsumowanie, which reads
 * that year's option row, computes the amounts due from its bases, sums the payments linked to
 * that row, and derives the remainder and the January due date. Each read opens its own unit of
 * work from UnitOfWorkSource.
 */
using DevExpress.Mvvm.DataAnnotations;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Desktop2.ViewModels
{
    [POCOViewModel]
    public class ZUSViewModel
    {
        public virtual ObservableCollection<string> Years { get; set; } = new ObservableCollection<string>();

        public ZUSViewModel()
        {
            OdswiezLata();
            if (Years.Count > 0)
            {
                // Years is sorted newest first, so this picks the latest year, and the assignment
                // triggers the first summary through OnYearChanged.
                Year = Years[0];
            }
        }

        public virtual string? Year { get; set; }

        public virtual decimal SpoleczneNalezne { get; set; }

        public virtual decimal ZdrowotneNalezne { get; set; }

        public virtual decimal FunduszNalezne { get; set; }

        public virtual decimal RazemNalezne { get; set; }

        public virtual decimal SpoleczneZaplacone { get; set; }

        public virtual decimal ZdrowotneZaplacone { get; set; }

        public virtual decimal FunduszZaplacone { get; set; }

        public virtual decimal RazemZaplacone { get; set; }

        public virtual decimal Pozostalo { get; set; }

        public virtual string Termin { get; set; }

        /// <summary>
        /// The DevExpress POCO proxy calls this after Year changes, which is why Year and the other
        /// properties are virtual.
        /// </summary>
        protected void OnYearChanged()
        {
            OdswiezPodsumowanie();
        }

        private void OdswiezLata()
        {
            Years.Clear();
            var uow = UnitOfWorkSource.GetUnitOfWorkFactory().CreateUnitOfWork();
            // Years are compared as strings, which orders four-digit years like numbers, e.g. 2025
            // before 2024; blanks and duplicates are dropped after the rows are loaded.
            var lata = uow.OpcjeSkladekZUS.Select(x => x.Rok).ToList()
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .Distinct()
                .OrderByDescending(x => x)
                .ToList();
            if (lata.Count == 0)
            {
                lata.Add(DateTime.Now.Year.ToString());
            }
            foreach (var rok in lata)
            {
                Years.Add(rok);
            }
        }

        private void OdswiezPodsumowanie()
        {
            if (string.IsNullOrWhiteSpace(Year))
            {
                return;
            }
            var uow = UnitOfWorkSource.GetUnitOfWorkFactory().CreateUnitOfWork();
            var opcja = uow.OpcjeSkladekZUS.FirstOrDefault(x => x.Rok == Year);
            if (opcja == null)
            {
                SpoleczneNalezne = 0m;
                ZdrowotneNalezne = 0m;
                FunduszNalezne = 0m;
                RazemNalezne = 0m;
                SpoleczneZaplacone = 0m;
                ZdrowotneZaplacone = 0m;
                FunduszZaplacone = 0m;
                RazemZaplacone = 0m;
                Pozostalo = 0m;
                Termin = string.Empty;
                return;
            }
            // Due amounts are fixed percentages of the bases: social 31% and fund 2.45% of
            // PodstawaSpoleczne, health 9% of PodstawaZdrowotne; e.g. bases 4000 and 3000 give
            // 1240, 98 and 270, total 1608.
            SpoleczneNalezne = (opcja.PodstawaSpoleczne / 100m) * 31.0m;
            ZdrowotneNalezne = (opcja.PodstawaZdrowotne / 100m) * 9m;
            FunduszNalezne = (opcja.PodstawaSpoleczne / 100m) * 2.45m;
            RazemNalezne = SpoleczneNalezne + ZdrowotneNalezne + FunduszNalezne;
            var skladki = uow.SkladkiZUS.Where(x => x.OpcjaSkladekZUSID == opcja.OpcjaSkladekZUSID).ToList();
            SpoleczneZaplacone = skladki.Sum(x => x.Spoleczne);
            ZdrowotneZaplacone = skladki.Sum(x => x.Zdrowotne);
            FunduszZaplacone = skladki.Sum(x => x.Fundusz);
            RazemZaplacone = SpoleczneZaplacone + ZdrowotneZaplacone + FunduszZaplacone;
            Pozostalo = RazemNalezne - RazemZaplacone;
            // A day of zero or less falls back to 10, and the day is capped at January's 31 days,
            // so 40 yields the 31st; an unparsable Year uses the current year.
            var dzien = opcja.TerminDzien <= 0 ? 10 : opcja.TerminDzien;
            int rok;
            if (!int.TryParse(Year, out rok))
            {
                rok = DateTime.Now.Year;
            }
            Termin = new DateTime(rok, 1, Math.Min(dzien, DateTime.DaysInMonth(rok, 1))).ToString("dd.MM.yyyy");
        }
    }
}
