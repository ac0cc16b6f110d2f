/*
 * Builds a yearly per-month summary of sales documents for a view with a table and a chart. The
 * constructor reads the distinct issue years from the database into the year list, always adds the
 * current year, and preselects it. CalculateCommand runs Calculate, which loads the selected
 * year's documents of the types in SprzedazEnums and sums gross value, paid and remaining per
 * month. Calculate then replaces both collections and raises change notifications. Wiersze gets
 * twelve month rows plus a total row, while DaneWykresu gets only the twelve month rows.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using FakturaData;

namespace Desktop2.ViewModels
{
    [POCOViewModel]
    public class PrzychodyZaplatyViewModel : ViewModelBase
    {
        public ObservableCollection<WierszPrzychodyZaplaty> Wiersze { get; set; }
        public ObservableCollection<WierszPrzychodyZaplaty> DaneWykresu { get; set; }

        public ObservableCollection<RokAnalizy> DostepneLata { get; set; }
        public int SelectedRok { get; set; }

        public PrzychodyZaplatyViewModel()
        {
            Wiersze = new ObservableCollection<WierszPrzychodyZaplaty>();
            DaneWykresu = new ObservableCollection<WierszPrzychodyZaplaty>();
            DostepneLata = new ObservableCollection<RokAnalizy>();

            using (var db = new FakturaDBContext())
            {
                // Years are sorted newest first, and if the current year has no documents it is
                // inserted at the top so it can still be chosen.
                var latas = db.Dokumenty.Select(d => d.DataWystawienia.Year).Distinct().OrderByDescending(r => r).ToList();
                if (!latas.Contains(System.DateTime.Now.Year))
                {
                    latas.Insert(0, System.DateTime.Now.Year);
                }
                foreach (var r in latas)
                    DostepneLata.Add(new RokAnalizy { Rok = r });
            }
            SelectedRok = System.DateTime.Now.Year;
            
        }

        private ICommand _CalculateCommand;

        public ICommand CalculateCommand
        {
            get
            {
                // Created lazily on first read, and the same instance is returned afterwards.
                if (_CalculateCommand == null)
                {
                    _CalculateCommand = new DelegateCommand(Calculate);
                }

                return _CalculateCommand;
            }
        }

        private void Calculate()
        {
            System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("pl-PL");
            using (FakturaDBContext imd = new FakturaDBContext())
            {
                // The enum values are resolved to type IDs first, so the document query can filter
                // on TypDokumentuID against a local list.
                var sprzedazIds = imd.TypyDokumentow.Where(t => SprzedazEnums.Contains(t.TypyDokumentowEnum)).Select(t => t.TypDokumentuID).ToList();
                
                // A zero or negative year falls back to the current year.
                int currentSelectedYear = SelectedRok > 0 ? SelectedRok : System.DateTime.Now.Year;
                System.DateTime rokStart = new System.DateTime(currentSelectedYear, 1, 1);
                // The range is half-open, start inclusive and end exclusive, so any time on the
                // last day of the year counts but nothing from the next year does.
                System.DateTime rokEnd = rokStart.AddYears(1);

                var dok = imd.Dokumenty.Where(d => d.DataWystawienia >= rokStart && d.DataWystawienia < rokEnd && sprzedazIds.Contains(d.TypDokumentuID));
                
                // Only the month and three amounts are projected and loaded once, and the monthly
                // loop then filters in memory instead of querying twelve times.
                var allDokumenty = dok.Select(d => new { Month = d.DataWystawienia.Month, d.WartoscBrutto, d.Zaplacono, d.Pozostalo }).ToList();

                // New instances replace the old collections instead of clearing them, which is why
                // the notifications after the loop are needed for the view to rebind.
                Wiersze = new ObservableCollection<WierszPrzychodyZaplaty>();
                DaneWykresu = new ObservableCollection<WierszPrzychodyZaplaty>();

                decimal totalPrzychody = 0, totalZaplacono = 0, totalPozostalo = 0;

                for (int m = 1; m <= 12; m++)
                {
                    // A month with no documents still produces a row, with all sums zero.
                    var doc = allDokumenty.Where(d => d.Month == m).ToList();
                    
                    var monthData = new WierszPrzychodyZaplaty
                    {
                        Okres = culture.TextInfo.ToTitleCase(new System.DateTime(currentSelectedYear, m, 1).ToString("MMMM", culture)),
                        Przychody = doc.Sum(d => d.WartoscBrutto),
                        Zaplacono = doc.Sum(d => d.Zaplacono),
                        Pozostalo = doc.Sum(d => d.Pozostalo)
                    };
                    
                    totalPrzychody += monthData.Przychody;
                    totalZaplacono += monthData.Zaplacono;
                    totalPozostalo += monthData.Pozostalo;

                    Wiersze.Add(monthData);
                    // The same row object is shared by both collections.
                    DaneWykresu.Add(monthData);
                }

                // Add total row
                Wiersze.Add(new WierszPrzychodyZaplaty
                {
                    Okres = "RAZEM",
                    Przychody = totalPrzychody,
                    Zaplacono = totalZaplacono,
                    Pozostalo = totalPozostalo
                });
            }
            RaisePropertyChanged(nameof(Wiersze));
            RaisePropertyChanged(nameof(DaneWykresu));
        }

        /// <summary>
        /// Only these three types count as sales, and correction amounts are summed with whatever
        /// sign they are stored with.
        /// </summary>
        private static readonly List<TypyDokumentowEnum> SprzedazEnums = new List<TypyDokumentowEnum>
        {
            TypyDokumentowEnum.FVSprzedaz,
            TypyDokumentowEnum.FKorekta,
            TypyDokumentowEnum.Fzaliczkowa,
        };
    }

    public class WierszPrzychodyZaplaty
    {
        public string Okres { get; set; }
        public decimal Przychody { get; set; }
        public decimal Zaplacono { get; set; }
        public decimal Pozostalo { get; set; }
    }
}
