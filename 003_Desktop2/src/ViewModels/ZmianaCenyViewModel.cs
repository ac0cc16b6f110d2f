/*
 * Holds the data for a price-change dialog: the new price entered by the user, the title texts, a
 * second amount and whether the discount-amount part is shown.
 */
using System;
using System.Windows;

using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;

namespace Desktop2.ViewModels
{
    [POCOViewModel]
    public class ZmianaCenyViewModel : ViewModelBase
    {
        /// <summary>
        /// Nowa cena
        /// </summary>
        public Decimal Cena { get; set; }

        #region Do wyświetlenia zależnie od okoliczności

        public string Tytul { get; set; }
        
        public string TytulKwota { get; set; }
        
        public Decimal Kwota2 { get; set; }
        
        /// <summary>
        /// Collapsed by default, so this part takes no layout space unless the caller sets it to
        /// another value.
        /// </summary>
        public Visibility PokazUpustKwota { get; set; } = Visibility.Collapsed;
        #endregion
    }
}
