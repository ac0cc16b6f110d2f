/*
 * Builds a yearly income-versus-expense analysis from stored documents, as a twelve-month table
 * plus a totals row, and as one chart series per chosen year. The constructor loads the list of
 * years that have documents and sets defaults: the current year for the table, the current year
 * ticked for the chart, and chart mode 2. CalculateCommand runs Calculate, which reads document
 * types and documents from a fresh database context. It replaces the Wiersze and SeriePunktow
 * collections with new ones and then raises their change notifications. The small classes at the
 * end are the row, year, series, point and mode records that the view binds to.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using FakturaData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Desktop2.ViewModels
{
    [POCOViewModel]
    public class AnalizaZyskuViewModel : ViewModelBase
    {
        // --- Dane ---
        public ObservableCollection<WierszZysku> Wiersze { get; set; }
        public ObservableCollection<RokAnalizy> DostepneLata { get; set; }
        
        // Rok dla tabelki
        public int SelectedRok { get; set; }

        private List<object> selectedLata;
        /// <summary>
        /// Holds boxed year values from the view's multi-select; Calculate converts each item with
        /// Convert.ToInt32, so items that are not numbers are skipped.
        /// </summary>
        public List<object> SelectedLata
        {
            get { return selectedLata; }
            set { selectedLata = value; RaisePropertyChanged(); } // Ważne dla wykresu
        }

        // Dane do wykresu
        public ObservableCollection<SeriaRoku> SeriePunktow { get; set; }

        // Opcje widoku
        public ObservableCollection<TrybWykresuZysku> TrybyWykresu { get; set; }
        
        public int SelectedTrybWykresu { get; set; } // 1 = Sprzedaż Brutto, 2 = Zysk

        static readonly List<TypyDokumentowEnum> SprzedazEnums = new List<TypyDokumentowEnum>
        {
            TypyDokumentowEnum.FVSprzedaz,
            TypyDokumentowEnum.FKorekta,
            TypyDokumentowEnum.Paragon,
            TypyDokumentowEnum.Rachunek
        };

        public AnalizaZyskuViewModel()
        {
            Wiersze = new ObservableCollection<WierszZysku>();
            SeriePunktow = new ObservableCollection<SeriaRoku>();
            selectedLata = new List<object>(); // Inicjalizacja list

            // Definicja opcji "Typ Wykresu:"
            TrybyWykresu = new ObservableCollection<TrybWykresuZysku>
            {
                new TrybWykresuZysku { TrybID = 1, Name = "Sprzedaż brutto" },
                new TrybWykresuZysku { TrybID = 2, Name = "Orientacyjny zysk" }
            };

            // Domyślnie wybieramy Zysk (2)
            SelectedTrybWykresu = 2;
            DostepneLata = new ObservableCollection<RokAnalizy>();

            using (var context = new FakturaDBContext())
            {
                // Distinct years of all issue dates, newest first, so the year picker reflects
                // only years that actually have documents.
                var roki = context.Dokumenty
                                  .Select(d => d.DataWystawienia.Year)
                                  .Distinct()
                                  .OrderByDescending(r => r)
                                  .ToList();

                // The current year is always offered, even before any document exists in it,
                // because both defaults below select it.
                if (!roki.Contains(DateTime.Now.Year))
                {
                    roki.Insert(0, DateTime.Now.Year);
                }

                foreach (int rok in roki)
                {
                    DostepneLata.Add(new RokAnalizy { Rok = rok });
                }
            }

            SelectedRok = DateTime.Now.Year;
            // Domyślnie zaznaczony bieżący rok w checkboxach (dla wykresu)
            selectedLata.Add(DateTime.Now.Year);
        }

        public ICommand CalculateCommand
        {
            get
            {
                // The command is created once on first access and reused afterwards.
                if (_CalculateCommand == null)
                {
                    _CalculateCommand = new DelegateCommand(Calculate);
                }
                return _CalculateCommand;
            }
        }
        ICommand _CalculateCommand;

        void Calculate()
        {
            // --- Formatowanie ---
            var ci = new System.Globalization.CultureInfo("pl-PL");

            using (var context = new FakturaDBContext())
            {
                // --- KROK 1: Pobranie ID typów sprzedaży i zakupu ---
                var wszystkieTypy = context.TypyDokumentow
                    .Select(t => new 
                    { 
                        ID = t.TypDokumentuID, 
                        Enum = t.TypyDokumentowEnum 
                    })
                    .ToList();

                // A type counts as a sale only if its enum is in SprzedazEnums; purchase types are
                // chosen by DokumentTypy.CzyDokumentZakupu, so other document types are left out
                // of both sums.
                var sprzedazIds = new HashSet<int>(wszystkieTypy
                    .Where(t => SprzedazEnums.Contains(t.Enum))
                    .Select(t => t.ID));
                
                var zakupIds = new HashSet<int>(wszystkieTypy
                    .Where(t => DokumentTypy.CzyDokumentZakupu(t.Enum)) 
                    .Select(t => t.ID));

                // The combined ID list restricts both document queries to sale and purchase types,
                // so no other rows are loaded.
                var wszystkieIds = sprzedazIds.Concat(zakupIds).ToList();

                // --- KROK 2: Obliczenia TABELKI (jeden rok) ---
                int rok = SelectedRok > 0 ? SelectedRok : DateTime.Now.Year;
                // The range is half-open, from 1 January to the next 1 January, so the last day of
                // the year is fully included without a time-of-day edge case.
                var rokStart = new DateTime(rok, 1, 1);
                var rokEnd = rokStart.AddYears(1);

                var dokumentyRok = context.Dokumenty
                    .Where(d => d.DataWystawienia >= rokStart && 
                                d.DataWystawienia < rokEnd &&
                                wszystkieIds.Contains(d.TypDokumentuID))
                    .Select(d => new 
                    { 
                        Month = d.DataWystawienia.Month,
                        TypDokumentuID = d.TypDokumentuID,
                        WartoscBrutto = d.WartoscBrutto
                    })
                    .ToList();

                Wiersze = new ObservableCollection<WierszZysku>();
                decimal totalDochody = 0;
                decimal totalWydatki = 0;

                // Per-month sums are taken in memory over the single loaded list; a month with no
                // documents sums to 0 rather than failing.
                for (int m = 1; m <= 12; m++)
                {
                    // Sumowanie tylko dokumentów sprzedaży i zakupu
                    decimal dochody = dokumentyRok
                        .Where(d => d.Month == m && sprzedazIds.Contains(d.TypDokumentuID))
                        .Sum(d => d.WartoscBrutto);

                    decimal wydatki = dokumentyRok
                        .Where(d => d.Month == m && zakupIds.Contains(d.TypDokumentuID))
                        .Sum(d => d.WartoscBrutto);

                    totalDochody += dochody;
                    totalWydatki += wydatki;

                    // The month name is formatted in pl-PL and title-cased for the row label.
                    string nazwaMiesiaca = ci.TextInfo.ToTitleCase(new DateTime(rok, m, 1).ToString("MMMM", ci));

                    Wiersze.Add(new WierszZysku
                    {
                        Okres = nazwaMiesiaca,
                        Dochody = dochody,
                        Wydatki = wydatki
                    });
                }
                
                // The thirteenth row carries the year totals; CzySuma marks it so the view can
                // tell it from the monthly rows.
                Wiersze.Add(new WierszZysku
                {
                    Okres = "RAZEM",
                    Dochody = totalDochody,
                    Wydatki = totalWydatki,
                    CzySuma = true
                });

                // --- KROK 3: Obliczenia WYKRESU ---
                var wybraneLata = new List<int>();
                if (selectedLata != null)
                {
                    foreach (var item in selectedLata)
                    {
                        if (item != null)
                        {
                            try { wybraneLata.Add(Convert.ToInt32(item)); } catch { }
                        }
                    }
                }
                // With no valid year selected, the chart falls back to the table's year; sorting
                // puts the series in ascending year order.
                if (wybraneLata.Count == 0) wybraneLata.Add(rok);
                wybraneLata.Sort();

                // One query covers every year from the smallest to the largest selected year. For
                // example, selecting 2021 and 2024 loads 2021-01-01 up to 2025-01-01, and rows
                // from 2022 and 2023 are loaded but matched by no series.
                var lataStart = new DateTime(wybraneLata.Min(), 1, 1);
                var lataEnd = new DateTime(wybraneLata.Max() + 1, 1, 1);

                var dokumentyLata = context.Dokumenty
                    .Where(d => d.DataWystawienia >= lataStart && 
                                d.DataWystawienia < lataEnd &&
                                wszystkieIds.Contains(d.TypDokumentuID))
                    .Select(d => new 
                    { 
                        Year = d.DataWystawienia.Year,
                        Month = d.DataWystawienia.Month,
                        TypDokumentuID = d.TypDokumentuID,
                        WartoscBrutto = d.WartoscBrutto
                    })
                    .ToList();

                // Any mode other than 2 plots gross sales only.
                bool czyLiczycZysk = (SelectedTrybWykresu == 2); 

                SeriePunktow = new ObservableCollection<SeriaRoku>();

                foreach (var r in wybraneLata)
                {
                    var seria = new SeriaRoku { Name = r.ToString() };
                    
                    for (int m = 1; m <= 12; m++)
                    {
                        // Sale sum for one year and month; with no matching documents it is 0.
                        decimal sBrutto = dokumentyLata
                            .Where(d => d.Year == r && d.Month == m && sprzedazIds.Contains(d.TypDokumentuID))
                            .Sum(d => d.WartoscBrutto);

                        decimal val = sBrutto; 

                        if (czyLiczycZysk)
                        {
                            decimal zBrutto = dokumentyLata
                                .Where(d => d.Year == r && d.Month == m && zakupIds.Contains(d.TypDokumentuID))
                                .Sum(d => d.WartoscBrutto);
                            
                            // Zysk: Sprzedaż - Zakup
                            val = sBrutto - zBrutto; 
                        }

                        // The label uses a fixed year only to get the abbreviated month name, so
                        // every series has the same twelve category labels and they line up.
                        seria.Points.Add(new PunktMiesiaca 
                        { 
                            Miesiac = ci.TextInfo.ToTitleCase(new DateTime(2000, m, 1).ToString("MMM", ci)), 
                            Wartosc = val
                        });
                    }
                    SeriePunktow.Add(seria);
                }
            }

            // Both collections were replaced rather than modified, and their properties raise no
            // notification themselves, so without this call the view would keep showing the old
            // collections.
            RaisePropertiesChanged(nameof(Wiersze), nameof(SeriePunktow));
        }
    }

    public class WierszZysku
    {
        public string Okres { get; set; }
        public decimal Dochody { get; set; }
        public decimal Wydatki { get; set; }
        /// <summary>
        /// Profit is gross income minus gross expenses, computed on each read. For example, 1000
        /// and 750 give 250.
        /// </summary>
        public decimal Zysk => Dochody - Wydatki;
        /// <summary>
        /// A ratio, not a percentage: 1000 income and 750 expenses give 0.25. It is null when
        /// income is zero, which avoids dividing by zero; negative income gives a ratio with a
        /// flipped sign.
        /// </summary>
        public decimal? MarzaProc => Dochody == 0 ? (decimal?)null : (Dochody - Wydatki) / Dochody;
        public bool CzySuma { get; set; }
    }

    public class RokAnalizy
    {
        public int Rok { get; set; }
    }

    public class SeriaRoku
    {
        /// <summary>
        /// Points is created here so Calculate can add twelve points without a null check.
        /// </summary>
        public SeriaRoku() { Points = new List<PunktMiesiaca>(); }
        public string Name { get; set; }
        public List<PunktMiesiaca> Points { get; set; }
    }

    public class PunktMiesiaca
    {
        public string Miesiac { get; set; }
        public decimal Wartosc { get; set; }
    }
    public class TrybWykresuZysku
    {
        public int TrybID { get; set; }
        public string Name { get; set; }
    }
}
