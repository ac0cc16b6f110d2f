/*
 * Maps a single bank statement operation with its amount, direction, counterpart details, state
 * and approval flag. Each row belongs to a required WyciagBankowy and may point to a
 * KategoriaKosztu.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    /// <summary>
    /// Jedna operacja wyciągu bankowego (tabela OperacjeBankowe).
    /// </summary>
    public class OperacjaBankowa
    {
        public int OperacjaBankowaId { get; set; }
        public int LpWyciagu { get; set; }
        public DateTime DataOperacji { get; set; }
        /// <summary>
        /// Unlike DataOperacji, this date is nullable, so an operation can be stored without a
        /// booking date.
        /// </summary>
        public DateTime? DataKsiegowania { get; set; }
        /// <summary>
        /// Nothing here sets a sign rule for the amount; the direction is held separately in
        /// Kierunek.
        /// </summary>
        public decimal Kwota { get; set; }
        public KierunekOperacji Kierunek { get; set; }
        public string StronaPrzeciwna { get; set; }
        public string RachunekStronyPrzeciwnej { get; set; }
        public string TytulOperacji { get; set; }
        public string NumerSzczegolowy { get; set; }
        public string TypOperacji { get; set; }
        public string KategoriaOperacji { get; set; }
        public string Waluta { get; set; }
        public string HashOperacji { get; set; }
        public StanOperacji Stan { get; set; }
        public bool Zatwierdzona { get; set; }
        public string Uwagi { get; set; }
        public string Uuid { get; set; }
        public int WyciagBankowyId { get; set; }
        public virtual WyciagBankowy WyciagBankowy { get; set; }
        /// <summary>
        /// The foreign key is nullable, so an operation may have no cost category, while
        /// WyciagBankowyId above is required.
        /// </summary>
        public int? KategoriaKosztuId { get; set; }
        public virtual KategoriaKosztu KategoriaKosztu { get; set; }
    }
}
