using System;
using System.Collections.Generic;

namespace FakturaData
{
    /// <summary>
    /// Zaimportowany wyciąg bankowy (tabela WyciagiBankowe).
    /// </summary>
    public class WyciagBankowy
    {
        public WyciagBankowy()
        {
            Operacje = new HashSet<OperacjaBankowa>();
        }

        public int WyciagBankowyId { get; set; }
        public string NazwaPliku { get; set; }
        public string HashPliku { get; set; }
        public string NumerWyciagu { get; set; }
        public DateTime DataOd { get; set; }
        public DateTime DataDo { get; set; }
        public decimal SaldoOtwarcia { get; set; }
        public decimal SaldoZamkniecia { get; set; }
        public string WalutaRachunku { get; set; }
        public DateTime DataImportu { get; set; }
        public string SymbolKonta { get; set; }
        public int LiczbaOperacji { get; set; }
        public string Uuid { get; set; }
        public int? KontoBankoweId { get; set; }
        public virtual KontoBankowe KontoBankowe { get; set; }
        public int? ProfilImportuWyciaguId { get; set; }
        public virtual ProfilImportuWyciagu ProfilImportuWyciagu { get; set; }
        public virtual ICollection<OperacjaBankowa> Operacje { get; set; }
    }
}
