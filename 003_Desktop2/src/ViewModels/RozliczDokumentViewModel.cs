/*
 * Holds the values shown and entered in the payment dialog opened by Rozlicz. The caller fills the
 * read-only document figures and the defaults, the user edits the payment amount, date and
 * cash-report flag, and Rozlicz reads them back after confirmation.
 */
using System;
using DevExpress.Mvvm;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Desktop2.ViewModels
{
    /// <summary>
    /// Display names come from the Resources keys named after each property, and ReadOnly marks the
    /// document figures the form should not let the user change.
    /// </summary>
    public class RozliczDokumentViewModel : ViewModelBase
    {
        [Display(Name = "NumerDokumentu", ResourceType = typeof(Desktop2.Properties.Resources))]
        [ReadOnly(true)]
        public virtual string NumerDokumentu { get; set; }
        [Display(Name = "WartoscBrutto", ResourceType = typeof(Desktop2.Properties.Resources))]
        [ReadOnly(true)]
        public virtual decimal WartoscBrutto { get; set; }
        [Display(Name = "JuzZaplacono", ResourceType = typeof(Desktop2.Properties.Resources))]
        [ReadOnly(true)]
        public virtual decimal JuzZaplacono { get; set; }
        [Display(Name = "PozostaloDoZaplaty", ResourceType = typeof(Desktop2.Properties.Resources))]
        [ReadOnly(true)]
        public virtual decimal PozostaloDoZaplaty { get; set; }
        /// <summary>
        /// Defaults to the current time and is saved as the document's payment date.
        /// </summary>
        [Display(Name = "DataZaplaty", ResourceType = typeof(Desktop2.Properties.Resources))]
        public virtual DateTime DataZaplaty { get; set; }
        /// <summary>
        /// It has no Display attribute, so its label is not taken from resources.
        /// </summary>
        public virtual bool DodajDoRaportuKasowego { get; set; }
        [Display(Name = "NazwaKontrahenta", ResourceType = typeof(Desktop2.Properties.Resources))]
        public virtual string NazwaKontrahenta { get; set; }
        [Display(Name = "AdresKontrahenta", ResourceType = typeof(Desktop2.Properties.Resources))]
        public virtual string AdresKontrahenta { get; set; }
        [Display(Name = "KodKontrahenta", ResourceType = typeof(Desktop2.Properties.Resources))]
        public virtual string KodKontrahenta { get; set; }
        [Display(Name = "MiejscowoscKontrahenta", ResourceType = typeof(Desktop2.Properties.Resources))]
        public virtual string MiejscowoscKontrahenta { get; set; }
        [Display(Name = "NazwaDokumentu", ResourceType = typeof(Desktop2.Properties.Resources))]
        [ReadOnly(true)]
        public virtual string NazwaDokumentu { get; set; }
        /// <summary>
        /// Defaults to the remaining amount; Rozlicz adds it to the sum already paid, so a partial
        /// amount leaves a remainder.
        /// </summary>
        [Display(Name = "KwotaWplaty", ResourceType = typeof(Desktop2.Properties.Resources))]
        public virtual decimal KwotaWplaty { get; set; }
    }
}
