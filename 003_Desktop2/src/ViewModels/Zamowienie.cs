/*
 * Plain data holder for one order: its date, payment method, amounts, customer details and status.
 * It also carries PrestaSharp order rows and imported items, and it has no logic of its own.
 */
using System;
using System.Collections.Generic;

namespace Desktop2.ViewModels
{
    public class Zamowienie
    {
        public long Id { get; set; }
        public DateTime DataZamowienia { get; set; }
        public string SposobPlatnosci { get; set; }
        public decimal Wartosc { get; set; }
        /// <summary>
        /// Nullable, so an order without a delivery date keeps null here.
        /// </summary>
        public DateTime? DataDostarczenia { get; set; }

        public string KlientName { get; set; }
        public string KlientNIP {  get; set; }
        public string KlientCity { get; set; }
        public string KlientCode { get; set; }
        public string KlientAdress { get; set; }
        public string Status { get; set; }
        public string NumerZam { get; set; }
        public decimal WartoscBrutto { get; set; }
        /// <summary>
        /// Typed with the PrestaSharp order_row entity. It is not initialised, so it is null until
        /// assigned.
        /// </summary>
        public List<Bukimedia.PrestaSharp.Entities.order_row> OrderRows { get; set; }
        /// <summary>
        /// Also starts as null unless the creator assigns a list.
        /// </summary>
        public List<ImportedStoreOrderItem> ImportedItems { get; set; }
    }
}
