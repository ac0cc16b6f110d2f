/*
 * One line of a payment receipt. The rate and net amount are stored, while VAT and gross are
 * computed on each read. A change to either stored value raises change notifications for both
 * computed amounts and calls Changed so the owner can refresh its totals.
 */
using DevExpress.Mvvm;
using System;

namespace Desktop2.ViewModels
{
    public class DowodWplatyPozycjaRow : BindableBase
    {
        /// <summary>
        /// Optional callback; when it is null, only this row's notifications are raised.
        /// </summary>
        public Action Changed { get; set; }

        public decimal? Stawka
        {
            get { return GetProperty(() => Stawka); }
            set
            {
                // SetProperty returns false when the value is unchanged, so repeated sets do not
                // recalculate or call Changed.
                if (SetProperty(() => Stawka, value))
                {
                    Przelicz();
                }
            }
        }
        public decimal? Netto
        {
            get { return GetProperty(() => Netto); }
            set
            {
                if (SetProperty(() => Netto, value))
                {
                    Przelicz();
                }
            }
        }

        /// <summary>
        /// A missing rate counts as 0, and an empty row gives 0. Example: Netto 100 at Stawka 23
        /// gives 23.00.
        /// </summary>
        public decimal Vat
        {
            get
            {
                if (Netto == null)
                {
                    return 0m;
                }
                return Math.Round(Netto.Value * (Stawka ?? 0) / 100, 2);
            }
        }

        public decimal Brutto
        {
            get
            {
                if (Netto == null)
                {
                    return 0m;
                }
                // Rounded independently of Vat. Math.Round without a mode rounds midpoints to
                // even, so 0.115 becomes 0.12 and 0.125 becomes 0.12.
                return Math.Round(Netto.Value * (1m + (Stawka ?? 0) / 100), 2);
            }
        }

        void Przelicz()
        {
            RaisePropertyChanged(() => Vat);
            RaisePropertyChanged(() => Brutto);
            if(Changed!=null)
            {
                Changed();
            }
        }
    }
}
