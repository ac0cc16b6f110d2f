/*
 * Carries the values for recording a payment against one document: its number, name and gross
 * value, the paid and remaining amounts, the new payment amount and date, a cash-report flag, and
 * contractor details.
 */
using System;
using DevExpress.Mvvm;

namespace Desktop2.ViewModels
{
    public class RozliczDokumentViewModel : DevExpress.Mvvm.ViewModelBase
    {
        public string NumerDokumentu { get; set; }
        public decimal WartoscBrutto { get; set; }
        public decimal JuzZaplacono { get; set; }
        /// <summary>
        /// Nothing here derives this from WartoscBrutto and JuzZaplacono; whoever fills the model
        /// sets it.
        /// </summary>
        public decimal PozostaloDoZaplaty { get; set; }

        public decimal KwotaWplaty { get; set; }
        public DateTime DataZaplaty { get; set; }
        public bool DodajDoRaportuKasowego { get; set; }

        public string NazwaKontrahenta { get; set; }
        public string AdresKontrahenta { get; set; }
        public string KodKontrahenta { get; set; }
        public string MiejscowoscKontrahenta { get; set; }
        public string NazwaDokumentu { get; set; }
    }
}
