/*
 * Builds a two-column summary of book entries: one for the chosen date range and one running from
 * January 1 of the end date's year. Przelicz sets both ranges and headers, calls ObliczSumy once
 * per range and pairs the two arrays by index with eight fixed row names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop2.FakturaDBContextDataModel;

namespace Desktop2.ViewModels
{
    public class SumowanieKPiRViewModel
    {
        public DateTime DataOd { get; set; }
        public DateTime DataDo { get; set; }
        public string NaglowekZakres { get; private set; }
        public string NaglowekNarastajaco { get; private set; }
        public List<SumowanieKPiRWiersz> Wiersze { get; private set; } = new List<SumowanieKPiRWiersz>();

        /// <summary>
        /// The default range is the whole given month. For example, 2024 and 2 give 1 to 29
        /// February. An invalid month throws from DateTime.
        /// </summary>
        public SumowanieKPiRViewModel(int rok, int miesiac)
        {
            DataOd = new DateTime(rok, miesiac, 1);
            DataDo = DataOd.AddMonths(1).AddDays(-1);
        }

        public void Przelicz()
        {
            // An end date before the start is clamped to the start, which gives a one-day range.
            if (DataDo < DataOd)
                DataDo = DataOd;

            // The running range follows the year of DataDo, not DataOd.
            DateTime dOd = new DateTime(DataDo.Year, 1, 1);
            NaglowekZakres = $"{DataOd:dd.MM.yyyy} - {DataDo:dd.MM.yyyy}";
            NaglowekNarastajaco = $"{dOd:dd.MM.yyyy} - {DataDo:dd.MM.yyyy}";

            var sumyZakres = ObliczSumy(DataOd, DataDo);
            var sumyNar = ObliczSumy(dOd, DataDo);

            // The order of these names must match the array from ObliczSumy, since rows are paired
            // by index.
            string[] nazwy = {
                "Wartość sprzedanych towarów i usług", "Pozostałe przychody", "Razem przychód",
                "Zakup towarów handlowych i materiałów wg cen zakupu", "Koszty uboczne zakupu",
                "Wynagrodzenie w gotówce i w naturze", "Pozostałe wydatki", "Razem wydatki"
            };

            var lista = new List<SumowanieKPiRWiersz>();
            for (int i = 0; i < nazwy.Length; i++)
            {
                lista.Add(new SumowanieKPiRWiersz { Nazwa = nazwy[i], KwotaZakres = sumyZakres[i], KwotaNarastajaco = sumyNar[i] });
            }
            Wiersze = lista;
        }

        private decimal[] ObliczSumy(DateTime od, DateTime doDnia)
        {
            DateTime odDaty = od.Date;
            // Using the next midnight as an exclusive bound keeps entries with a time of day on
            // the last day.
            DateTime doDatyWylacznie = doDnia.Date.AddDays(1);

            var uow = UnitOfWorkSource.GetUnitOfWorkFactory().CreateUnitOfWork();
            var d = uow.KPiR.Where(x => x.DataZdarzenia >= odDaty && x.DataZdarzenia < doDatyWylacznie).ToList();

            decimal sp = d.Sum(x => x.WartSprzedanychTowarow);
            decimal pp = d.Sum(x => x.PozostalePrzychody);
            decimal zt = d.Sum(x => x.ZakupTowarowHandlowych);
            decimal ku = d.Sum(x => x.KosztyUboczneZakupu);
            decimal ws = d.Sum(x => x.Wynagrodzenie);
            decimal pw = d.Sum(x => x.PozostaleWydatki);

            // Index 2 is sp + pp and index 7 is ws + pw. An empty range gives all zeros.
            return new decimal[] { sp, pp, sp + pp, zt, ku, ws, pw, ws + pw };
        }
    }
}
